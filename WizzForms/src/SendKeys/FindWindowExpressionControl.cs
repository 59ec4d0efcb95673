/*
 * Supplies an expression editor with two choices, a top-level window or a child window, each found
 * by caption; the default expression picks the window-name choice.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;

namespace WizzForms.SendKeys
{
    internal class FindWindowExpressionControl : ExpressionControl
    {
        #region Overrides

        protected override bool HaveNoneExpression => false;

        public override ExpressionInfo CreateDefaultExpression()
        {
            // The default ID is the same string as the first key returned by InitializeControls.
            return new ExpressionInfo { ID = "Window name" };
        }

        protected override Dictionary<string, Control> InitializeControls()
        {
            return new Dictionary<string, Control>
            {
                { "Window name", new FindWindowByCaptionControl() },
                { "Child window", new FindChildWindowByCaptionControl() },
            };
        }
        #endregion
    }
}
