using System;
using System.Threading;
using WindowFinder;

namespace WizzForms.SendKeys.Expressions
{
    /// <summary>
    /// "Window name": brings the first window whose caption contains Caption to the front, so the
    /// keystrokes after it go there; types nothing. A window that is not found or cannot be
    /// activated stops the typing (InvalidOperationException), rather than typing into another
    /// program. Windows only (WindowFinder).
    /// </summary>
    internal sealed class FindWindowByCaptionExpression : Expression
    {
        /// <summary>
        /// The time a window gets to take the focus after it was activated.
        /// </summary>
        internal const int SettleMilliseconds = 200;

        [ExpressionArgument(0, "")]
        public string Caption { get; set; }

        public override object Evaluate(object value)
        {
            IntPtr window = WindowSearch.FindByCaption(Caption);
            if (window == IntPtr.Zero)
            {
                throw new InvalidOperationException("The window \"" + Caption + "\" was not found.");
            }
            if (!WindowSearch.Activate(window))
            {
                throw new InvalidOperationException("The window \"" + Caption + "\" could not be activated.");
            }
            Thread.Sleep(SettleMilliseconds);
            return null;
        }
    }

    /// <summary>
    /// "Child window": activates the window whose caption contains ParentCaption and gives the
    /// focus to its child window (a field or pane) whose caption contains ChildCaption; types
    /// nothing. Not found stops the typing, as for "Window name".
    /// </summary>
    internal sealed class FindChildWindowByCaptionExpression : Expression
    {
        [ExpressionArgument(0, "")]
        public string ParentCaption { get; set; }

        [ExpressionArgument(1, "")]
        public string ChildCaption { get; set; }

        public override object Evaluate(object value)
        {
            IntPtr parent = WindowSearch.FindByCaption(ParentCaption);
            if (parent == IntPtr.Zero)
            {
                throw new InvalidOperationException("The window \"" + ParentCaption + "\" was not found.");
            }
            IntPtr child = WindowSearch.FindChildByCaption(parent, ChildCaption);
            if (child == IntPtr.Zero)
            {
                throw new InvalidOperationException("The window \"" + ChildCaption + "\" was not found in \"" + ParentCaption + "\".");
            }
            if (!WindowSearch.ActivateChild(parent, child))
            {
                throw new InvalidOperationException("The window \"" + ChildCaption + "\" could not be activated.");
            }
            Thread.Sleep(FindWindowByCaptionExpression.SettleMilliseconds);
            return null;
        }
    }
}
