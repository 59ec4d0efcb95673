using System;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace CustomHotkey
{
    /// <summary>
    /// A key combination: one key with Shift, Ctrl and Alt as a WinForms Keys value (the KeyData of
    /// a key press). It is kept as XML (profiles store it in a "Key press" delay argument, the
    /// settings in the custom hotkey list), so only KeyCode is serialised.
    /// </summary>
    [Serializable]
    public class Hotkey
    {
        /// <summary>RegisterHotKey modifier: Alt.</summary>
        public const int MOD_ALT = 0x0001;

        /// <summary>RegisterHotKey modifier: Ctrl.</summary>
        public const int MOD_CONTROL = 0x0002;

        /// <summary>RegisterHotKey modifier: Shift.</summary>
        public const int MOD_SHIFT = 0x0004;

        /// <summary>
        /// Creates an empty hotkey ("None"), as XML deserialisation needs.
        /// </summary>
        public Hotkey()
        {
        }

        /// <summary>
        /// Creates a hotkey from a key and RegisterHotKey modifiers (MOD_ALT, MOD_CONTROL,
        /// MOD_SHIFT), as a WM_HOTKEY message or a wait-for-key request carries them. Modifier flags
        /// already in keyCode are kept, so a KeyData value with modifiers 0 works as well; the
        /// Windows key is not kept, since SendKeys cannot type it.
        /// </summary>
        /// <param name="keyCode">The key, a Keys value, with or without modifier flags.</param>
        /// <param name="modifiers">RegisterHotKey modifier flags.</param>
        public Hotkey(int keyCode, int modifiers)
        {
            Keys keys = (Keys)keyCode;
            if ((modifiers & MOD_ALT) != 0)
            {
                keys |= Keys.Alt;
            }
            if ((modifiers & MOD_CONTROL) != 0)
            {
                keys |= Keys.Control;
            }
            if ((modifiers & MOD_SHIFT) != 0)
            {
                keys |= Keys.Shift;
            }
            KeyCode = (int)keys;
        }

        /// <summary>
        /// The key with its modifier flags, as a Keys value (0 when no key is set).
        /// </summary>
        public int KeyCode { get; set; }

        /// <summary>
        /// The key without modifiers (a virtual-key code).
        /// </summary>
        [XmlIgnore]
        public Keys Key
        {
            get { return (Keys)KeyCode & Keys.KeyCode; }
        }

        /// <summary>
        /// The modifiers as RegisterHotKey takes them (MOD_ALT, MOD_CONTROL, MOD_SHIFT).
        /// </summary>
        [XmlIgnore]
        public int Modifiers
        {
            get
            {
                Keys keys = (Keys)KeyCode;
                int modifiers = 0;
                if ((keys & Keys.Alt) == Keys.Alt)
                {
                    modifiers |= MOD_ALT;
                }
                if ((keys & Keys.Control) == Keys.Control)
                {
                    modifiers |= MOD_CONTROL;
                }
                if ((keys & Keys.Shift) == Keys.Shift)
                {
                    modifiers |= MOD_SHIFT;
                }
                return modifiers;
            }
        }

        /// <summary>
        /// The text shown for the hotkey, e.g. "Ctrl+Shift+F5"; "None" when no key is set (a
        /// modifier key alone counts as no key).
        /// </summary>
        [XmlIgnore]
        public string String
        {
            get
            {
                if (IsModifierOnly(Key))
                {
                    return "None";
                }

                var text = new StringBuilder();
                Keys keys = (Keys)KeyCode;
                if ((keys & Keys.Control) == Keys.Control)
                {
                    text.Append("Ctrl+");
                }
                if ((keys & Keys.Alt) == Keys.Alt)
                {
                    text.Append("Alt+");
                }
                if ((keys & Keys.Shift) == Keys.Shift)
                {
                    text.Append("Shift+");
                }
                text.Append(KeyName(Key));
                return text.ToString();
            }
        }

        /// <summary>
        /// True for combinations that Windows keeps for itself and never reports to a program
        /// through RegisterHotKey: F12 alone (kept for the debugger), Ctrl+Alt+Delete, Alt+Tab,
        /// Alt+Esc, Ctrl+Esc and the Windows keys.
        /// </summary>
        public bool IsReserved()
        {
            Keys keys = (Keys)KeyCode;
            Keys key = Key;
            Keys modifiers = keys & Keys.Modifiers;
            return (key == Keys.F12 && modifiers == Keys.None)
                || (key == Keys.Delete && modifiers == (Keys.Control | Keys.Alt))
                || (key == Keys.Tab && modifiers == Keys.Alt)
                || (key == Keys.Escape && (modifiers == Keys.Alt || modifiers == Keys.Control))
                || key == Keys.LWin || key == Keys.RWin;
        }

        public override string ToString()
        {
            return String;
        }

        /// <summary>
        /// Digits are shown as digits ("D1" is "1"); every other key by its Keys name.
        /// </summary>
        private static string KeyName(Keys key)
        {
            if (key >= Keys.D0 && key <= Keys.D9)
            {
                return ((char)('0' + (key - Keys.D0))).ToString();
            }
            return key.ToString();
        }

        private static bool IsModifierOnly(Keys key)
        {
            return key == Keys.None || key == Keys.ShiftKey || key == Keys.ControlKey || key == Keys.Menu
                || key == Keys.LShiftKey || key == Keys.RShiftKey || key == Keys.LControlKey
                || key == Keys.RControlKey || key == Keys.LMenu || key == Keys.RMenu;
        }
    }
}
