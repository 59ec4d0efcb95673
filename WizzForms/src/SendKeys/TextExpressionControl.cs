/*
 * Supplies ExpressionControl with its text-function editors, pairing each function name with a new
 * instance of the control that edits it.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace WizzForms.SendKeys
{
    class TextExpressionControl : ExpressionControl
    {
        protected override Dictionary<string, Control> InitializeControls()
        {
            // Each call creates new control instances, so callers never share the same control
            // objects.
            return new Dictionary<string, Control>
            {
                {"GetChar", new GetCharControl()},
                {"InStr", new InStrControl()},
                {"InStrRev", new InStrRevControl()},
                {"LCase", new LCaseControl()},
                {"UCase", new UCaseControl()},
                {"Left", new LeftControl()},
                {"Mid", new MidControl()},
                {"Right", new RightControl()},
                {"LTrim", new LTrimControl()},
                {"RTrim", new RTrimControl()},
                {"Trim", new TrimControl()}
            };
        }   
    }
}
