using System;
using System.Windows.Forms;
using CustomHotkey;

namespace CustomHotkeyControl
{
    /// <summary>
    /// A text box that shows a hotkey and takes the next key combination pressed in it instead of
    /// text. Backspace or Delete without modifiers clears it to "None"; a modifier pressed alone
    /// leaves it unchanged.
    /// </summary>
    public class HotkeyControl : TextBox
    {
        private Hotkey _hotkey = new Hotkey();

        public HotkeyControl()
        {
            ShortcutsEnabled = false;
            Text = _hotkey.String;
        }

        /// <summary>
        /// Raised when the user pressed a new combination or cleared it.
        /// </summary>
        public event EventHandler HotkeyChanged;

        /// <summary>
        /// The combination shown; never null (an empty hotkey is "None").
        /// </summary>
        public Hotkey Hotkey
        {
            get { return _hotkey; }
            set
            {
                _hotkey = value ?? new Hotkey();
                Text = _hotkey.String;
            }
        }

        /// <summary>
        /// Takes Tab, Enter and the arrow keys as well, so that they can be chosen.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            return true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            e.SuppressKeyPress = true;
            e.Handled = true;

            if ((e.KeyCode == Keys.Back || e.KeyCode == Keys.Delete) && e.Modifiers == Keys.None)
            {
                SetHotkey(new Hotkey());
                return;
            }

            var pressed = new Hotkey((int)e.KeyData, 0);
            if (pressed.String != "None")
            {
                SetHotkey(pressed);
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            e.Handled = true;
        }

        private void SetHotkey(Hotkey hotkey)
        {
            Hotkey = hotkey;
            HotkeyChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
