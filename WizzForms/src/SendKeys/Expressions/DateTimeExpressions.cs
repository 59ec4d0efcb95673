using System;
using System.Globalization;

namespace WizzForms.SendKeys.Expressions
{
    /// <summary>
    /// The date formats: the value is written with a .NET date format in the invariant culture
    /// (month names in English). A missing date gives ""; a text value is read as a date first and
    /// typed unchanged when it is not one.
    /// </summary>
    internal abstract class DateTimeExpression : Expression
    {
        /// <summary>
        /// The .NET date format.
        /// </summary>
        public abstract string Format { get; set; }

        public sealed override object Evaluate(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            DateTime date;
            if (value is DateTime)
            {
                date = (DateTime)value;
            }
            else
            {
                string text = ValueText.Of(value);
                if (!DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out date))
                {
                    return text;
                }
            }

            if (string.IsNullOrEmpty(Format))
            {
                return ValueText.Of(date);
            }
            // A single letter is a standard format in .NET ("M" is month and day); "%" makes it
            // the custom specifier, so "M" gives the month number alone.
            string format = Format.Length == 1 ? "%" + Format : Format;
            return date.ToString(format, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// "Date&amp;Time Format": one of the common formats (Formats).
    /// </summary>
    internal sealed class DateTimeFormatExpression : DateTimeExpression
    {
        /// <summary>
        /// The formats offered by the editor.
        /// </summary>
        public static readonly string[] Formats =
        {
            "MM/dd/yyyy", "M/d/yyyy", "MM/dd/yy", "dd/MM/yyyy", "dd.MM.yyyy", "yyyy-MM-dd", "MMddyyyy",
            "yyyyMMdd", "MMM dd, yyyy", "MMMM d, yyyy", "MM/dd/yyyy HH:mm:ss", "MM/dd/yyyy hh:mm tt",
            "HH:mm:ss", "HH:mm", "hh:mm tt"
        };

        [ExpressionArgument(0, "MM/dd/yyyy")]
        public override string Format { get; set; }
    }

    /// <summary>
    /// "Custom Date&amp;Time Format": a format the user writes.
    /// </summary>
    internal sealed class CustomDateTimeFormatExpression : DateTimeExpression
    {
        [ExpressionArgument(0, "MM/dd/yyyy")]
        public override string Format { get; set; }
    }

    /// <summary>
    /// "Month": M (1), MM (01), MMM (Jan) or MMMM (January).
    /// </summary>
    internal sealed class MonthExpression : DateTimeExpression
    {
        public static readonly string[] Formats = { "M", "MM", "MMM", "MMMM" };

        [ExpressionArgument(0, "MM")]
        public override string Format { get; set; }
    }

    /// <summary>
    /// "Day": d (1), dd (01), ddd (Mon) or dddd (Monday).
    /// </summary>
    internal sealed class DayExpression : DateTimeExpression
    {
        public static readonly string[] Formats = { "d", "dd", "ddd", "dddd" };

        [ExpressionArgument(0, "dd")]
        public override string Format { get; set; }
    }

    /// <summary>
    /// "Year": yy (99) or yyyy (1999).
    /// </summary>
    internal sealed class YearExpression : DateTimeExpression
    {
        public static readonly string[] Formats = { "yy", "yyyy" };

        [ExpressionArgument(0, "yyyy")]
        public override string Format { get; set; }
    }

    /// <summary>
    /// "Hour": H, HH (0-23), h, hh (1-12).
    /// </summary>
    internal sealed class HourExpression : DateTimeExpression
    {
        public static readonly string[] Formats = { "H", "HH", "h", "hh" };

        [ExpressionArgument(0, "HH")]
        public override string Format { get; set; }
    }

    /// <summary>
    /// "Minute": m or mm.
    /// </summary>
    internal sealed class MinuteExpression : DateTimeExpression
    {
        public static readonly string[] Formats = { "m", "mm" };

        [ExpressionArgument(0, "mm")]
        public override string Format { get; set; }
    }

    /// <summary>
    /// "Second": s or ss.
    /// </summary>
    internal sealed class SecondExpression : DateTimeExpression
    {
        public static readonly string[] Formats = { "s", "ss" };

        [ExpressionArgument(0, "ss")]
        public override string Format { get; set; }
    }
}
