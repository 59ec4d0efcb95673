using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CustomHotkey;
using CustomHotkeyControl;
using DalviVia.WF.Logging;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using WizzForms.Settings;

namespace WizzForms.SendKeys
{
    /// <summary>
    /// The Profile Editor: the view of SendKeySettingsController. On the left the keystrokes that
    /// can be added (card fields, special keys and custom hotkeys, free text, built-in fields), in
    /// the middle the expression for the chosen one, on the right the profile's keystrokes in
    /// order; below, the caption of the window the profile types into. Built by the keystroke work
    /// item (Items.AddNew), which supplies the profile repository.
    /// </summary>
    internal class SendKeysSettingsForm : Form
    {
        /// <summary>
        /// The tab of the free text, in the controller's order (card field, special key, free
        /// text, built-in field).
        /// </summary>
        private const int FreeTextIndex = 2;

        private readonly SendKeySettingsController _controller = new SendKeySettingsController();
        private readonly Dictionary<Type, ExpressionControl> _expressionControls = new Dictionary<Type, ExpressionControl>();

        private TabControl _typeTabs;
        private ListBox _cardFieldList;
        private ListBox _specialKeyList;
        private ListBox _builtInFieldList;
        private TextBox _freeTextBox;
        private HotkeyControl _customKeyBox;
        private Panel _expressionHost;
        private Label _noExpressionLabel;
        private ExpressionControl _currentExpressionControl;
        private ListBox _keystrokeList;
        private TextBox _windowCaptionBox;
        private Label _fileLabel;
        private string _savedWindowCaption = string.Empty;
        private IKeystrokeRepository _repository;

        public SendKeysSettingsForm()
        {
            BuildView();

            _controller.PropertyChanged += OnControllerPropertyChanged;
            _controller.SettingsChanged += (s, e) => SettingsChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Raised when another profile became the active one (New, Open): the work item rebuilds
        /// the Profiles menu.
        /// </summary>
        [EventPublication("event://Settings/Changed", PublicationScope.WorkItem)]
        public event EventHandler SettingsChanged;

        /// <summary>
        /// The profile repository of the work item; handed to the controller.
        /// </summary>
        [ServiceDependency]
        public IKeystrokeRepository Repository
        {
            get { return _repository; }
            set
            {
                _repository = value;
                _controller.Repository = value;
            }
        }

        /// <summary>
        /// Loads the active profile when the form opens.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _controller.Load();
            ShowProfile();
        }

        /// <summary>
        /// Unsaved changes are offered for saving; Cancel keeps the editor open.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (_controller.IsKeystrokesChanged || _controller.WindowCaption != _savedWindowCaption)
            {
                DialogResult answer = MessageBox.Show(this, "Save the changes of the profile?", Text,
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (answer == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                if (answer == DialogResult.Yes)
                {
                    Save();
                }
            }
            base.OnFormClosing(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _controller.Dispose();
            }
            base.Dispose(disposing);
        }

        private void BuildView()
        {
            Text = Properties.Resources.Profile_Editor;
            Size = new Size(960, 540);
            MinimumSize = new Size(820, 420);
            StartPosition = FormStartPosition.CenterScreen;

            // Top: the profile file.
            var newButton = NewButton("newButton", "New...", (s, e) => { _controller.New(); ShowProfile(); });
            var openButton = NewButton("openButton", "Open...", (s, e) => { _controller.Open(); ShowProfile(); });
            var saveButton = NewButton("saveButton", "Save", (s, e) => Save());
            _fileLabel = new Label { Name = "fileLabel", AutoSize = true, Padding = new Padding(8, 6, 0, 0) };
            var top = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 36, Padding = new Padding(4) };
            top.Controls.AddRange(new Control[] { newButton, openButton, saveButton, _fileLabel });

            // Bottom: the window to type into, and Close.
            _windowCaptionBox = new TextBox { Name = "windowCaptionBox", Width = 320 };
            _windowCaptionBox.TextChanged += (s, e) => _controller.WindowCaption = _windowCaptionBox.Text;
            var closeButton = NewButton("closeButton", "Close", (s, e) => Close());
            closeButton.Dock = DockStyle.Right;
            var captionRow = new FlowLayoutPanel { Dock = DockStyle.Fill };
            captionRow.Controls.Add(new Label { Text = "Type into the window (caption contains):", AutoSize = true, Padding = new Padding(0, 6, 0, 0) });
            captionRow.Controls.Add(_windowCaptionBox);
            var bottom = new Panel { Dock = DockStyle.Bottom, Height = 40, Padding = new Padding(4) };
            bottom.Controls.Add(captionRow);
            bottom.Controls.Add(closeButton);

            // Left: what can be added, one tab per kind, in the controller's order.
            _cardFieldList = NewCatalogueList("cardFieldList");
            _cardFieldList.DataSource = _controller.CardFieldKeystrokes;
            _cardFieldList.SelectedIndexChanged += (s, e) => _controller.CurrentCardFieldKeystroke = _cardFieldList.SelectedItem as Keystroke;

            _specialKeyList = NewCatalogueList("specialKeyList");
            _specialKeyList.DataSource = _controller.SpecialKeystrokes;
            _specialKeyList.SelectedIndexChanged += (s, e) => _controller.CurrentSpecialKeystroke = _specialKeyList.SelectedItem as Keystroke;
            _customKeyBox = new HotkeyControl { Name = "customKeyBox", Width = 130 };
            var addCustomKey = NewButton("addCustomKeyButton", "Add key", (s, e) => AddCustomKey());
            var customKeyRow = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34 };
            customKeyRow.Controls.Add(_customKeyBox);
            customKeyRow.Controls.Add(addCustomKey);

            _freeTextBox = new TextBox { Name = "freeTextBox", Dock = DockStyle.Top };
            _freeTextBox.TextChanged += (s, e) => _controller.FreeText = _freeTextBox.Text;

            _builtInFieldList = NewCatalogueList("builtInFieldList");
            _builtInFieldList.DataSource = _controller.BuiltInFieldKeystrokes;
            _builtInFieldList.SelectedIndexChanged += (s, e) => _controller.CurrentBuiltInFieldKeystroke = _builtInFieldList.SelectedItem as Keystroke;

            _typeTabs = new TabControl { Name = "typeTabs", Dock = DockStyle.Fill };
            _typeTabs.TabPages.Add(NewPage("Card field", _cardFieldList));
            _typeTabs.TabPages.Add(NewPage("Special key", _specialKeyList, customKeyRow));
            _typeTabs.TabPages.Add(NewPage("Free text", _freeTextBox));
            _typeTabs.TabPages.Add(NewPage("Built-in field", _builtInFieldList));
            _typeTabs.SelectedIndexChanged += (s, e) => _controller.CurrentKeystrokeTypeIndex = _typeTabs.SelectedIndex;
            var sourceGroup = new GroupBox { Text = "Keystroke", Dock = DockStyle.Left, Width = 320 };
            sourceGroup.Controls.Add(_typeTabs);

            // Middle: the expression of the keystroke to add.
            _noExpressionLabel = new Label { Text = "No expression for this keystroke", Dock = DockStyle.Top, ForeColor = SystemColors.GrayText };
            _expressionHost = new Panel { Name = "expressionHost", Dock = DockStyle.Fill };
            _expressionHost.Controls.Add(_noExpressionLabel);
            var addButton = NewButton("addButton", "Add >>", (s, e) => AddKeystroke());
            addButton.Dock = DockStyle.Bottom;
            var expressionGroup = new GroupBox { Text = "Expression", Dock = DockStyle.Left, Width = 270 };
            expressionGroup.Controls.Add(_expressionHost);
            expressionGroup.Controls.Add(addButton);

            // Right: the profile.
            _keystrokeList = new ListBox { Name = "keystrokeList", Dock = DockStyle.Fill, IntegralHeight = false, FormattingEnabled = true };
            _keystrokeList.Format += (s, e) => e.Value = ProfileText(e.ListItem as Keystroke);
            _keystrokeList.SelectedIndexChanged += (s, e) => _controller.CurrentDestKeystroke = _keystrokeList.SelectedItem as Keystroke;
            var listButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34 };
            listButtons.Controls.Add(NewButton("removeButton", "Remove", (s, e) => RemoveKeystroke()));
            listButtons.Controls.Add(NewButton("upButton", "Up", (s, e) => MoveKeystroke(-1)));
            listButtons.Controls.Add(NewButton("downButton", "Down", (s, e) => MoveKeystroke(1)));
            var profileGroup = new GroupBox { Text = "Profile", Dock = DockStyle.Fill };
            profileGroup.Controls.Add(_keystrokeList);
            profileGroup.Controls.Add(listButtons);

            Controls.Add(profileGroup);
            Controls.Add(expressionGroup);
            Controls.Add(sourceGroup);
            Controls.Add(bottom);
            Controls.Add(top);

            ShowExpressionEditor(_controller.CurrentKeystroke);
        }

        private static Button NewButton(string name, string text, EventHandler click)
        {
            var button = new Button { Name = name, Text = text, AutoSize = true };
            button.Click += click;
            return button;
        }

        private static ListBox NewCatalogueList(string name)
        {
            var list = new ListBox { Name = name, Dock = DockStyle.Fill, IntegralHeight = false, FormattingEnabled = true };
            list.Format += (s, e) => e.Value = DisplayTextOf(e.ListItem);
            return list;
        }

        private static TabPage NewPage(string text, params Control[] controls)
        {
            var page = new TabPage(text);
            page.Controls.AddRange(controls);
            return page;
        }

        /// <summary>
        /// A catalogue entry by its display text (each kind of keystroke has one).
        /// </summary>
        private static string DisplayTextOf(object keystroke)
        {
            if (keystroke == null)
            {
                return string.Empty;
            }
            var property = keystroke.GetType().GetProperty("DisplayText");
            return property != null ? Convert.ToString(property.GetValue(keystroke, null)) : keystroke.ToString();
        }

        /// <summary>
        /// A profile entry as its keystroke describes itself (INPUT, TYPE, PRESS ...); a keystroke
        /// whose expression cannot be described shows its code.
        /// </summary>
        private static string ProfileText(Keystroke keystroke)
        {
            if (keystroke == null)
            {
                return string.Empty;
            }
            try
            {
                return keystroke.ToString();
            }
            catch (Exception)
            {
                return keystroke.Code;
            }
        }

        private void OnControllerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "CurrentKeystroke":
                    ShowExpressionEditor(_controller.CurrentKeystroke);
                    break;
                case "Keystrokes":
                    _keystrokeList.DataSource = _controller.Keystrokes;
                    break;
                case "Title":
                    Text = _controller.Title;
                    break;
                case "FileName":
                    _fileLabel.Text = _controller.FileName;
                    break;
            }
        }

        /// <summary>
        /// Shows the profile the controller loaded: its file, keystrokes and window caption (the
        /// controller does not read the caption back, so it is taken from the file here).
        /// </summary>
        private void ShowProfile()
        {
            Text = _controller.Title;
            _fileLabel.Text = _controller.FileName;
            _keystrokeList.DataSource = _controller.Keystrokes;

            string caption = string.Empty;
            try
            {
                KeystrokeProfile profile = _repository != null ? _repository.Get(_controller.FileName) : null;
                if (profile != null)
                {
                    caption = profile.WindowCaption ?? string.Empty;
                }
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance.Exception(ex, "Cannot read the profile window", "ShowProfile");
            }
            _windowCaptionBox.Text = caption;
            _controller.WindowCaption = caption;
            _savedWindowCaption = caption;
        }

        /// <summary>
        /// Shows the expression editor for the kind of value the keystroke gives: delays and
        /// windows their actions, dates their formats (dates of a card without the time parts),
        /// anything else the text functions; special keys have none.
        /// </summary>
        private void ShowExpressionEditor(Keystroke keystroke)
        {
            ExpressionControl control = ExpressionControlFor(keystroke);
            if (control != _currentExpressionControl)
            {
                if (_currentExpressionControl != null)
                {
                    _currentExpressionControl.Visible = false;
                }
                _currentExpressionControl = control;
            }
            _noExpressionLabel.Visible = control == null;
            if (control != null)
            {
                control.Expression = null;
                control.Visible = true;
            }
        }

        private ExpressionControl ExpressionControlFor(Keystroke keystroke)
        {
            if (keystroke == null || keystroke is SpecialKeystroke)
            {
                return null;
            }

            Type valueType = keystroke.ValueType;
            Type kind;
            if (valueType == typeof(BuiltInFieldKeystrokeDelayArgs))
            {
                kind = typeof(DelayExpressionControl);
            }
            else if (valueType == typeof(BuiltInFieldKeystrokeFindWindowArgs))
            {
                kind = typeof(FindWindowExpressionControl);
            }
            else if (valueType == typeof(DateTime?))
            {
                kind = typeof(DateTimeExpiriedExpressionControl);
            }
            else if (valueType == typeof(DateTime))
            {
                kind = typeof(DateTimeExpressionControl);
            }
            else
            {
                kind = typeof(TextExpressionControl);
            }

            ExpressionControl control;
            if (!_expressionControls.TryGetValue(kind, out control))
            {
                control = (ExpressionControl)Activator.CreateInstance(kind, true);
                control.Name = kind.Name;
                control.Dock = DockStyle.Fill;
                control.Visible = false;
                _expressionHost.Controls.Add(control);
                _expressionControls.Add(kind, control);
            }
            return control;
        }

        /// <summary>
        /// Adds the chosen keystroke with its expression after the selected profile entry (at the
        /// end when none is selected) and selects it. Empty free text adds nothing.
        /// </summary>
        private void AddKeystroke()
        {
            // The controller keeps the free text in FreeTextKeystroke, which a text change
            // replaces without touching CurrentKeystroke.
            Keystroke source = _controller.CurrentKeystrokeTypeIndex == FreeTextIndex ? _controller.FreeTextKeystroke : _controller.CurrentKeystroke;
            KeystrokeList keystrokes = _controller.Keystrokes;
            if (source == null || keystrokes == null || (source is FreeTextKeystroke && string.IsNullOrEmpty(source.Code)))
            {
                return;
            }

            ExpressionInfo expression = _currentExpressionControl != null ? _currentExpressionControl.Expression : null;
            Keystroke added = source.CreateClone(expression);
            int index = _keystrokeList.SelectedIndex >= 0 ? _keystrokeList.SelectedIndex + 1 : keystrokes.Count;
            keystrokes.Insert(index, added);
            _keystrokeList.SelectedIndex = index;
        }

        private void RemoveKeystroke()
        {
            int index = _keystrokeList.SelectedIndex;
            if (index >= 0 && _controller.Keystrokes != null)
            {
                _controller.Keystrokes.RemoveAt(index);
            }
        }

        /// <summary>
        /// Moves the selected profile entry up (-1) or down (+1).
        /// </summary>
        private void MoveKeystroke(int step)
        {
            KeystrokeList keystrokes = _controller.Keystrokes;
            int index = _keystrokeList.SelectedIndex;
            int target = index + step;
            if (keystrokes == null || index < 0 || target < 0 || target >= keystrokes.Count)
            {
                return;
            }
            Keystroke keystroke = keystrokes[index];
            keystrokes.RemoveAt(index);
            keystrokes.Insert(target, keystroke);
            _keystrokeList.SelectedIndex = target;
        }

        /// <summary>
        /// Adds the combination in the key box to the custom hotkeys (kept in the settings), so it
        /// is offered with the special keys.
        /// </summary>
        private void AddCustomKey()
        {
            Hotkey hotkey = _customKeyBox.Hotkey;
            if (hotkey.String == "None")
            {
                return;
            }

            ApplicationSettings settings = ApplicationSettings.Default;
            HotkeyList hotkeys = settings.CustomHotkeys ?? new HotkeyList();
            if (!hotkeys.Any(h => h.KeyCode == hotkey.KeyCode))
            {
                hotkeys.Add(new Hotkey(hotkey.KeyCode, 0));
                settings.CustomHotkeys = hotkeys;
                settings.Save();
            }
            _specialKeyList.DataSource = _controller.SpecialKeystrokes;
            _specialKeyList.SelectedIndex = _specialKeyList.Items.Count - 1;
        }

        private void Save()
        {
            _controller.Save();
            if (!_controller.IsKeystrokesChanged)
            {
                _savedWindowCaption = _controller.WindowCaption;
            }
        }
    }
}
