using System.Threading;

namespace WizzForms.SendKeys.Expressions
{
    /// <summary>
    /// "Time": waits the given milliseconds before the next keystroke (for a program that needs
    /// time after a field or a window change); types nothing.
    /// </summary>
    internal sealed class TimeDelayExpression : Expression
    {
        [ExpressionArgument(0, 500)]
        public int Milliseconds { get; set; }

        public override object Evaluate(object value)
        {
            if (Milliseconds > 0)
            {
                Thread.Sleep(Milliseconds);
            }
            return null;
        }
    }
}
