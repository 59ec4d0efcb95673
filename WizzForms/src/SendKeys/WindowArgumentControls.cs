using System.Windows.Forms;
using WizzForms.SendKeys.Expressions;

namespace WizzForms.SendKeys
{
    /// <summary>
    /// The argument editor of "Window name": a part of the caption of the window to activate.
    /// </summary>
    internal sealed class FindWindowByCaptionControl : ExpressionArgumentsControl
    {
        private readonly ToolTip _toolTip = new ToolTip();

        public FindWindowByCaptionControl() : base(typeof(FindWindowByCaptionExpression))
        {
            _toolTip.SetToolTip(EditorOf("Caption"), Properties.Resources.ChildWindowNameTooltip);
        }
    }

    /// <summary>
    /// The argument editor of "Child window": a part of the caption of the window, and of the
    /// child window in it that gets the focus.
    /// </summary>
    internal sealed class FindChildWindowByCaptionControl : ExpressionArgumentsControl
    {
        private readonly ToolTip _toolTip = new ToolTip();

        public FindChildWindowByCaptionControl() : base(typeof(FindChildWindowByCaptionExpression))
        {
            _toolTip.SetToolTip(EditorOf("ParentCaption"), Properties.Resources.ParentWindowNameTooltip);
            _toolTip.SetToolTip(EditorOf("ChildCaption"), Properties.Resources.ChildWindowNameTooltip);
        }
    }
}
