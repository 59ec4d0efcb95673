/*
 * Declares one sealed argument editor per text function, each a thin subclass of
 * ExpressionArgumentsControl whose only member is a parameterless constructor passing the Type of
 * its matching expression class to the base constructor. None adds fields, handlers or tooltips,
 * unlike the window editors, so whatever an editor shows and does comes from the base class
 * working from that type.
 */
using WizzForms.SendKeys.Expressions;

namespace WizzForms.SendKeys
{
    /// <summary>
    /// The argument editors of the text functions (TextExpressionControl).
    /// </summary>
    internal sealed class GetCharControl : ExpressionArgumentsControl
    {
        /// <summary>
        /// The typeof argument is the only link between an editor and its function, and the
        /// compiler does not check that it matches the class name, so copying or renaming a control
        /// means changing this argument too.
        /// </summary>
        public GetCharControl() : base(typeof(GetCharExpression))
        {
        }
    }

    internal sealed class InStrControl : ExpressionArgumentsControl
    {
        public InStrControl() : base(typeof(InStrExpression))
        {
        }
    }

    internal sealed class InStrRevControl : ExpressionArgumentsControl
    {
        public InStrRevControl() : base(typeof(InStrRevExpression))
        {
        }
    }

    internal sealed class LCaseControl : ExpressionArgumentsControl
    {
        public LCaseControl() : base(typeof(LCaseExpression))
        {
        }
    }

    internal sealed class UCaseControl : ExpressionArgumentsControl
    {
        public UCaseControl() : base(typeof(UCaseExpression))
        {
        }
    }

    internal sealed class LeftControl : ExpressionArgumentsControl
    {
        public LeftControl() : base(typeof(LeftExpression))
        {
        }
    }

    internal sealed class MidControl : ExpressionArgumentsControl
    {
        public MidControl() : base(typeof(MidExpression))
        {
        }
    }

    internal sealed class RightControl : ExpressionArgumentsControl
    {
        public RightControl() : base(typeof(RightExpression))
        {
        }
    }

    internal sealed class LTrimControl : ExpressionArgumentsControl
    {
        public LTrimControl() : base(typeof(LTrimExpression))
        {
        }
    }

    internal sealed class RTrimControl : ExpressionArgumentsControl
    {
        public RTrimControl() : base(typeof(RTrimExpression))
        {
        }
    }

    internal sealed class TrimControl : ExpressionArgumentsControl
    {
        public TrimControl() : base(typeof(TrimExpression))
        {
        }
    }
}
