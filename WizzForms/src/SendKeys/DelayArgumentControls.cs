using System.Reflection;
using System.Windows.Forms;
using CustomHotkeyControl;
using WizzForms.SendKeys.Expressions;

namespace WizzForms.SendKeys
{
    /// <summary>
    /// The argument editor of the "Time" delay: milliseconds.
    /// </summary>
    internal sealed class TimeDelayControl : ExpressionArgumentsControl
    {
        public TimeDelayControl() : base(typeof(TimeDelayExpression))
        {
        }
    }

    /// <summary>
    /// The argument editor of the "Key press" delay: the key combination, pressed in the box; the
    /// argument keeps it as the XML of a Hotkey.
    /// </summary>
    internal sealed class WaitForKeyPressDelayControl : ExpressionArgumentsControl
    {
        public WaitForKeyPressDelayControl() : base(typeof(WaitForKeyPressDelayExpression))
        {
        }

        protected override Control CreateEditor(PropertyInfo property, ExpressionArgumentAttribute argument)
        {
            var editor = new HotkeyControl();
            editor.HotkeyChanged += OnEditorChanged;
            return editor;
        }

        /// <summary>
        /// Always the XML of a hotkey, "None" included: the profile text of the delay reads it.
        /// </summary>
        protected override string ReadEditor(Control editor)
        {
            return WaitForKeyPressDelayExpression.FormatHotkey(((HotkeyControl)editor).Hotkey);
        }

        /// <summary>
        /// An argument that is not a hotkey shows "None".
        /// </summary>
        protected override void WriteEditor(Control editor, string text)
        {
            CustomHotkey.Hotkey hotkey;
            try
            {
                hotkey = WaitForKeyPressDelayExpression.ParseHotkey(text);
            }
            catch (System.InvalidOperationException)
            {
                hotkey = new CustomHotkey.Hotkey();
            }
            ((HotkeyControl)editor).Hotkey = hotkey;
        }
    }
}
