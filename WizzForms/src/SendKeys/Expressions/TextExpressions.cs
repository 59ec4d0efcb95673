using System;
using System.Globalization;

namespace WizzForms.SendKeys.Expressions
{
    /// <summary>
    /// The text functions, named and numbered as in Visual Basic: positions count from 1, and a
    /// position or length outside the text gives what Visual Basic gives (an empty text or the
    /// whole text), never an error. The value is taken as text first (ValueText).
    /// </summary>
    internal abstract class TextExpression : Expression
    {
        public sealed override object Evaluate(object value)
        {
            return Apply(ValueText.Of(value));
        }

        protected abstract object Apply(string text);
    }

    /// <summary>
    /// GetChar: the character at Index ("" when there is none).
    /// </summary>
    internal sealed class GetCharExpression : TextExpression
    {
        [ExpressionArgument(0, 1)]
        public int Index { get; set; }

        protected override object Apply(string text)
        {
            return Index >= 1 && Index <= text.Length ? text.Substring(Index - 1, 1) : string.Empty;
        }
    }

    /// <summary>
    /// InStr: the position of the first Find at or after Start, 0 when it is absent or Start lies
    /// past the end; an empty Find gives Start.
    /// </summary>
    internal sealed class InStrExpression : TextExpression
    {
        [ExpressionArgument(0, 1)]
        public int Start { get; set; }

        [ExpressionArgument(1, "")]
        public string Find { get; set; }

        protected override object Apply(string text)
        {
            int start = Math.Max(Start, 1);
            if (start > text.Length)
            {
                return 0;
            }
            if (string.IsNullOrEmpty(Find))
            {
                return start;
            }
            return text.IndexOf(Find, start - 1, StringComparison.Ordinal) + 1;
        }
    }

    /// <summary>
    /// InStrRev: the position of the last Find that ends at or before Start (-1: the end of the
    /// text), 0 when it is absent; an empty Find gives Start.
    /// </summary>
    internal sealed class InStrRevExpression : TextExpression
    {
        [ExpressionArgument(0, "")]
        public string Find { get; set; }

        [ExpressionArgument(1, -1)]
        public int Start { get; set; }

        protected override object Apply(string text)
        {
            int start = Start == -1 ? text.Length : Start;
            if (start < 1 || start > text.Length)
            {
                return 0;
            }
            if (string.IsNullOrEmpty(Find))
            {
                return start;
            }
            return text.Substring(0, start).LastIndexOf(Find, StringComparison.Ordinal) + 1;
        }
    }

    /// <summary>
    /// LCase: the text in lower case.
    /// </summary>
    internal sealed class LCaseExpression : TextExpression
    {
        protected override object Apply(string text)
        {
            return text.ToLower(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// UCase: the text in upper case.
    /// </summary>
    internal sealed class UCaseExpression : TextExpression
    {
        protected override object Apply(string text)
        {
            return text.ToUpper(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Left: the first Length characters (all of them when the text is shorter).
    /// </summary>
    internal sealed class LeftExpression : TextExpression
    {
        [ExpressionArgument(0, 1)]
        public int Length { get; set; }

        protected override object Apply(string text)
        {
            return text.Substring(0, Math.Min(Math.Max(Length, 0), text.Length));
        }
    }

    /// <summary>
    /// Mid: Length characters from Start; a Length of 0 takes the rest of the text.
    /// </summary>
    internal sealed class MidExpression : TextExpression
    {
        [ExpressionArgument(0, 1)]
        public int Start { get; set; }

        [ExpressionArgument(1, 0)]
        public int Length { get; set; }

        protected override object Apply(string text)
        {
            int start = Math.Max(Start, 1) - 1;
            if (start >= text.Length)
            {
                return string.Empty;
            }
            int rest = text.Length - start;
            return text.Substring(start, Length <= 0 ? rest : Math.Min(Length, rest));
        }
    }

    /// <summary>
    /// Right: the last Length characters (all of them when the text is shorter).
    /// </summary>
    internal sealed class RightExpression : TextExpression
    {
        [ExpressionArgument(0, 1)]
        public int Length { get; set; }

        protected override object Apply(string text)
        {
            int length = Math.Min(Math.Max(Length, 0), text.Length);
            return text.Substring(text.Length - length);
        }
    }

    /// <summary>
    /// LTrim: the text without its leading spaces.
    /// </summary>
    internal sealed class LTrimExpression : TextExpression
    {
        protected override object Apply(string text)
        {
            return text.TrimStart(' ');
        }
    }

    /// <summary>
    /// RTrim: the text without its trailing spaces.
    /// </summary>
    internal sealed class RTrimExpression : TextExpression
    {
        protected override object Apply(string text)
        {
            return text.TrimEnd(' ');
        }
    }

    /// <summary>
    /// Trim: the text without leading and trailing spaces.
    /// </summary>
    internal sealed class TrimExpression : TextExpression
    {
        protected override object Apply(string text)
        {
            return text.Trim(' ');
        }
    }
}
