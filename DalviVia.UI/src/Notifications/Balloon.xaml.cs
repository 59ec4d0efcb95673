/*
 * A popup window that shows one notification's icon, title and text in the bottom-right corner of
 * the desktop work area. It is its own DataContext, and each setter raises PropertyChanged so the
 * XAML refreshes. SetData fills the properties and turns ShowAnimation on. The timeline-completed
 * and button handlers turn it off and hide the window rather than close it, so NotificationManager
 * can reuse the same instance for the next item. Loaded, ContentRendered and SizeChanged each
 * re-anchor the window to the corner.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;

namespace DalviVia.UI.Notifications
{
    public partial class Balloon : Window, INotifyPropertyChanged
    {
        #region PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region DPs

        private ToolTipIcon _type;
        private string _titleText;

        public string TitleText
        {
            get { return _titleText; }
            set
            {
                // Equal values return early, so a no-op assignment raises no PropertyChanged.
                if (_titleText == value)
                    return;
                _titleText = value;
                OnPropertyChanged(nameof(TitleText));
            }
        }

        private string _text;

        public string Text
        {
            get { return _text; }
            set
            {
                if (_text == value)
                    return;
                _text = value;
                OnPropertyChanged(nameof(Text));
            }
        }

        public ToolTipIcon Type
        {
            get { return _type; }
            set
            {
                if (_type == value)
                    return;
                _type = value;
                OnPropertyChanged(nameof(Type));
            }
        }

        private bool _showAnimation;

        public bool ShowAnimation
        {
            get { return _showAnimation; }
            set
            {
                if (_showAnimation == value)
                    return;
                _showAnimation = value;
                OnPropertyChanged(nameof(ShowAnimation));
            }
        }

        #endregion

        public Balloon()
        {
            InitializeComponent();
            // Binding to itself lets the XAML read TitleText, Text, Type and ShowAnimation
            // directly.
            DataContext = this;
        }

        private void Timeline_OnCompleted(object sender, EventArgs e)
        {
            // Resetting to false matters because of the setters' equality check: if this stayed
            // true, the next SetData would assign true without raising PropertyChanged.
            ShowAnimation = false;
            HideWindow();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ShowAnimation = false;
            HideWindow();
        }

        private void Balloon_OnLoaded(object sender, RoutedEventArgs e)
        {
            ChangeLocation();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // ActualWidth and ActualHeight are 0 until layout has run, so the position is
            // recomputed once the content has rendered.
            ChangeLocation();
        }

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // New text can resize the window, so the corner anchor is recomputed for each size
            // change.
            ChangeLocation();
        }

        private void ChangeLocation()
        {
            // WorkArea excludes the taskbar; for example, right 1920 and bottom 1040 with a
            // 300x100 window give Left 1620 and Top 940.
            Rect wndSize = SystemParameters.WorkArea;
            Left = wndSize.Right - ActualWidth;
            Top = wndSize.Bottom - ActualHeight;
        }

        #region Métodos

        public void SetData(Tuple<string, string, ToolTipIcon> item)
        {
            ShowAnimation = true;
            Type = item.Item3;
            // A null or empty title is shown as "WF".
            TitleText = string.IsNullOrEmpty(item.Item2) ? "WF" : item.Item2;
            Text = item.Item1;
        }

        private void HideWindow()
        {
            // Hide keeps the window and its dispatcher thread alive for reuse.
            Hide();
        }

        #endregion
    }
}
