using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace WizzForms.License
{
    /// <summary>
    /// The trial nag shown to an unregistered copy on every fifth card: it asks the user to
    /// register and can be closed only after a few seconds.
    /// </summary>
    internal class TrialWaitWindow : Window
    {
        /// <summary>
        /// The seconds the window stays before it can be closed.
        /// </summary>
        private const int WaitSeconds = 5;

        private readonly DispatcherTimer _timer;
        private readonly Button _close;
        private int _left = WaitSeconds;

        /// <summary>
        /// Builds the window; its close button is enabled when the wait is over.
        /// </summary>
        public TrialWaitWindow()
        {
            Title = "WizzForms - " + Properties.Resources.Unregistered;
            Width = 380;
            Height = 170;
            ResizeMode = ResizeMode.NoResize;

            var panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(new TextBlock
            {
                Text = "This copy of WizzForms is not registered. Please register it to remove this wait.",
                TextWrapping = TextWrapping.Wrap
            });
            _close = new Button { Content = CloseText(), IsEnabled = false, Margin = new Thickness(0, 16, 0, 0), Width = 120 };
            _close.Click += (s, e) => Close();
            panel.Children.Add(_close);
            Content = panel;

            _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            _timer.Tick += OnTick;
            _timer.Start();
            Closing += (s, e) => e.Cancel = _left > 0;
        }

        private void OnTick(object sender, EventArgs e)
        {
            _left--;
            _close.Content = CloseText();
            if (_left <= 0)
            {
                _timer.Stop();
                _close.IsEnabled = true;
            }
        }

        private string CloseText()
        {
            return _left > 0 ? "Close (" + _left + ")" : "Close";
        }
    }
}
