using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace WizzForms.SendKeys
{
    /// <summary>
    /// A key that is pressed rather than typed as text (Enter, Tab, the arrows, F1 to F12), a
    /// user's custom hotkey, or a modifier (SHIFT+, ALT+, CTRL+) that holds for the next keystroke.
    /// Every public static field is a keystroke: the catalogue reads them by reflection.
    /// </summary>
    public sealed class SpecialKeystroke : Keystroke
    {
        public static readonly SpecialKeystroke ENTER = new SpecialKeystroke((int)Keys.Enter, "ENTER");
        public static readonly SpecialKeystroke TAB = new SpecialKeystroke((int)Keys.Tab, "TAB");
        public static readonly SpecialKeystroke ESC = new SpecialKeystroke((int)Keys.Escape, "ESC");
        public static readonly SpecialKeystroke SPACE = new SpecialKeystroke((int)Keys.Space, "SPACE");
        public static readonly SpecialKeystroke BACKSPACE = new SpecialKeystroke((int)Keys.Back, "BACKSPACE");
        public static readonly SpecialKeystroke DELETE = new SpecialKeystroke((int)Keys.Delete, "DELETE");
        public static readonly SpecialKeystroke INSERT = new SpecialKeystroke((int)Keys.Insert, "INSERT");
        public static readonly SpecialKeystroke HOME = new SpecialKeystroke((int)Keys.Home, "HOME");
        public static readonly SpecialKeystroke END = new SpecialKeystroke((int)Keys.End, "END");
        public static readonly SpecialKeystroke PGUP = new SpecialKeystroke((int)Keys.PageUp, "PAGE UP");
        public static readonly SpecialKeystroke PGDN = new SpecialKeystroke((int)Keys.PageDown, "PAGE DOWN");
        public static readonly SpecialKeystroke UP = new SpecialKeystroke((int)Keys.Up, "UP");
        public static readonly SpecialKeystroke DOWN = new SpecialKeystroke((int)Keys.Down, "DOWN");
        public static readonly SpecialKeystroke LEFT = new SpecialKeystroke((int)Keys.Left, "LEFT");
        public static readonly SpecialKeystroke RIGHT = new SpecialKeystroke((int)Keys.Right, "RIGHT");
        public static readonly SpecialKeystroke F1 = new SpecialKeystroke((int)Keys.F1, "F1");
        public static readonly SpecialKeystroke F2 = new SpecialKeystroke((int)Keys.F2, "F2");
        public static readonly SpecialKeystroke F3 = new SpecialKeystroke((int)Keys.F3, "F3");
        public static readonly SpecialKeystroke F4 = new SpecialKeystroke((int)Keys.F4, "F4");
        public static readonly SpecialKeystroke F5 = new SpecialKeystroke((int)Keys.F5, "F5");
        public static readonly SpecialKeystroke F6 = new SpecialKeystroke((int)Keys.F6, "F6");
        public static readonly SpecialKeystroke F7 = new SpecialKeystroke((int)Keys.F7, "F7");
        public static readonly SpecialKeystroke F8 = new SpecialKeystroke((int)Keys.F8, "F8");
        public static readonly SpecialKeystroke F9 = new SpecialKeystroke((int)Keys.F9, "F9");
        public static readonly SpecialKeystroke F10 = new SpecialKeystroke((int)Keys.F10, "F10");
        public static readonly SpecialKeystroke F11 = new SpecialKeystroke((int)Keys.F11, "F11");
        public static readonly SpecialKeystroke F12 = new SpecialKeystroke((int)Keys.F12, "F12");

        /// <summary>
        /// Holds Shift for the next keystroke (SHIFT+ then TAB presses Shift+Tab).
        /// </summary>
        public static readonly SpecialKeystroke SHIFT = new SpecialKeystroke((int)Keys.Shift, "SHIFT+");

        /// <summary>
        /// Holds Alt for the next keystroke.
        /// </summary>
        public static readonly SpecialKeystroke ALT = new SpecialKeystroke((int)Keys.Alt, "ALT+");

        /// <summary>
        /// Holds Ctrl for the next keystroke.
        /// </summary>
        public static readonly SpecialKeystroke CTRL = new SpecialKeystroke((int)Keys.Control, "CTRL+");

        /// <summary>
        /// The SendKeys names of the keys that have one; letters, digits and the punctuation keys
        /// are typed as their character.
        /// </summary>
        private static readonly Dictionary<Keys, string> KeyTokens = new Dictionary<Keys, string>
        {
            { Keys.Enter, "{ENTER}" }, { Keys.Tab, "{TAB}" }, { Keys.Escape, "{ESC}" }, { Keys.Space, " " },
            { Keys.Back, "{BACKSPACE}" }, { Keys.Delete, "{DELETE}" }, { Keys.Insert, "{INSERT}" },
            { Keys.Home, "{HOME}" }, { Keys.End, "{END}" }, { Keys.PageUp, "{PGUP}" }, { Keys.PageDown, "{PGDN}" },
            { Keys.Up, "{UP}" }, { Keys.Down, "{DOWN}" }, { Keys.Left, "{LEFT}" }, { Keys.Right, "{RIGHT}" },
            { Keys.CapsLock, "{CAPSLOCK}" }, { Keys.NumLock, "{NUMLOCK}" }, { Keys.Scroll, "{SCROLLLOCK}" },
            { Keys.PrintScreen, "{PRTSC}" }, { Keys.Pause, "{BREAK}" }, { Keys.Help, "{HELP}" },
            { Keys.Add, "{ADD}" }, { Keys.Subtract, "{SUBTRACT}" }, { Keys.Multiply, "{MULTIPLY}" },
            { Keys.Divide, "{DIVIDE}" }, { Keys.Decimal, "." }, { Keys.OemMinus, "-" }, { Keys.Oemplus, "=" },
            { Keys.Oemcomma, "," }, { Keys.OemPeriod, "." }, { Keys.OemQuestion, "/" }, { Keys.Oemtilde, "`" },
            { Keys.OemSemicolon, ";" }, { Keys.OemOpenBrackets, "{[}" }, { Keys.OemCloseBrackets, "{]}" },
            { Keys.OemPipe, "\\" }, { Keys.OemQuotes, "'" }
        };

        private readonly int _keyCode;
        private readonly string _text;

        /// <summary>
        /// An empty keystroke, through which the list of all special keys is reached
        /// (ConsoleSpecialKeyLIST).
        /// </summary>
        public SpecialKeystroke()
            : this(0, string.Empty)
        {
        }

        /// <summary>
        /// A key to press.
        /// </summary>
        /// <param name="keyCode">The key with its modifiers, a WinForms Keys value (a custom
        /// hotkey's KeyCode).</param>
        /// <param name="text">The name shown and kept in profiles, e.g. "ENTER" or
        /// "Ctrl+Shift+F5".</param>
        public SpecialKeystroke(int keyCode, string text)
        {
            _keyCode = keyCode;
            _text = text;
        }

        /// <summary>
        /// The key with its modifiers, a WinForms Keys value.
        /// </summary>
        public int KeyCode
        {
            get { return _keyCode; }
        }

        /// <summary>
        /// The name of the key.
        /// </summary>
        public string DisplayText
        {
            get { return _text; }
        }

        /// <summary>
        /// The name is the code, so a custom hotkey is found again by its text.
        /// </summary>
        public override string Code
        {
            get { return _text; }
        }

        public override KeyStrokeType Type
        {
            get { return KeyStrokeType.SpecialKey; }
        }

        /// <summary>
        /// True for SHIFT+, ALT+ and CTRL+: a modifier with no key, which applies to the next
        /// keystroke.
        /// </summary>
        public bool IsModifier
        {
            get { return ((Keys)_keyCode & Keys.KeyCode) == Keys.None && ((Keys)_keyCode & Keys.Modifiers) != Keys.None; }
        }

        /// <summary>
        /// The key in WinForms SendKeys notation: "+", "^" and "%" for Shift, Ctrl and Alt, then the
        /// key ("{ENTER}", "a"); only the prefix for a modifier; null for a key SendKeys cannot
        /// press.
        /// </summary>
        public string SendKeysText
        {
            get
            {
                Keys keys = (Keys)_keyCode;
                string prefix = string.Empty;
                if ((keys & Keys.Shift) == Keys.Shift)
                {
                    prefix += "+";
                }
                if ((keys & Keys.Control) == Keys.Control)
                {
                    prefix += "^";
                }
                if ((keys & Keys.Alt) == Keys.Alt)
                {
                    prefix += "%";
                }

                Keys key = keys & Keys.KeyCode;
                if (key == Keys.None)
                {
                    return prefix.Length > 0 ? prefix : null;
                }

                string token;
                if (KeyTokens.TryGetValue(key, out token))
                {
                    return prefix + token;
                }
                if (key >= Keys.A && key <= Keys.Z)
                {
                    return prefix + char.ToLowerInvariant((char)key);
                }
                if (key >= Keys.D0 && key <= Keys.D9)
                {
                    return prefix + (char)('0' + (key - Keys.D0));
                }
                if (key >= Keys.NumPad0 && key <= Keys.NumPad9)
                {
                    return prefix + (char)('0' + (key - Keys.NumPad0));
                }
                if (key >= Keys.F1 && key <= Keys.F16)
                {
                    return prefix + "{F" + (key - Keys.F1 + 1) + "}";
                }
                return null;
            }
        }

        /// <summary>
        /// Every special key of this class, the modifiers included; profiles are read back
        /// against this list, so that keys the editor no longer offers still load.
        /// </summary>
        public IEnumerable<Keystroke> ConsoleSpecialKeyLIST()
        {
            return typeof(SpecialKeystroke).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Select(f => (Keystroke)f.GetValue(null))
                .ToList();
        }

        public override Keystroke CreateClone(ExpressionInfo ExpressionInfo)
        {
            return new SpecialKeystroke(_keyCode, _text) { ExpressionInfo = ExpressionInfo };
        }

        /// <summary>
        /// The key in SendKeys notation.
        /// </summary>
        protected override object GetValue(KeystrokeArgs args)
        {
            return SendKeysText;
        }

        /// <summary>
        /// For example PRESS "ENTER".
        /// </summary>
        public override string ToString()
        {
            return "PRESS \"" + _text + "\"";
        }
    }
}
