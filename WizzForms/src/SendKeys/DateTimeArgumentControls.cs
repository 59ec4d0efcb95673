/*
 * Argument editors for the date expressions, each bound to one expression type through the base
 * constructor, which builds its boxes from that type's arguments. Editors deriving from
 * DateFormatArgumentsControl turn the expression's static Formats into a drop-down list that still
 * accepts typed text, while the custom format editor gets a plain text box.
 */
using System;
using System.Reflection;
using WizzForms.SendKeys.Expressions;

namespace WizzForms.SendKeys
{
    /// <summary>
    /// The argument editor of a date format: the format, chosen from the formats of the
    /// expression (its static Formats) or typed.
    /// </summary>
    internal abstract class DateFormatArgumentsControl : ExpressionArgumentsControl
    {
        protected DateFormatArgumentsControl(Type expressionType)
            : base(expressionType)
        {
        }

        /// <summary>
        /// Runs inside the base constructor, through CreateEditor, before any derived constructor
        /// body, so it reads no instance state.
        /// </summary>
        protected override string[] GetChoices(PropertyInfo property)
        {
            // Each sealed expression overrides Format, so DeclaringType is that class; for
            // MonthExpression this finds M, MM, MMM and MMMM.
            FieldInfo formats = property.DeclaringType.GetField("Formats", BindingFlags.Public | BindingFlags.Static);
            // A type without a Formats field gives null, and the base then builds a text box.
            return formats == null ? null : (string[])formats.GetValue(null);
        }
    }

    internal sealed class DateTimeFormatControl : DateFormatArgumentsControl
    {
        public DateTimeFormatControl() : base(typeof(DateTimeFormatExpression))
        {
        }
    }

    /// <summary>
    /// A format the user writes, in .NET notation (e.g. yyyy-MM-dd).
    /// </summary>
    internal sealed class CustomDateTimeFormatControl : ExpressionArgumentsControl
    {
        /// <summary>
        /// Not a DateFormatArgumentsControl, so it offers no choices and the format is typed into a
        /// text box.
        /// </summary>
        public CustomDateTimeFormatControl() : base(typeof(CustomDateTimeFormatExpression))
        {
        }
    }

    internal sealed class MonthControl : DateFormatArgumentsControl
    {
        public MonthControl() : base(typeof(MonthExpression))
        {
        }
    }

    internal sealed class DayControl : DateFormatArgumentsControl
    {
        public DayControl() : base(typeof(DayExpression))
        {
        }
    }

    internal sealed class YearControl : DateFormatArgumentsControl
    {
        public YearControl() : base(typeof(YearExpression))
        {
        }
    }

    internal sealed class HourControl : DateFormatArgumentsControl
    {
        public HourControl() : base(typeof(HourExpression))
        {
        }
    }

    internal sealed class MinuteControl : DateFormatArgumentsControl
    {
        public MinuteControl() : base(typeof(MinuteExpression))
        {
        }
    }

    internal sealed class SecondControl : DateFormatArgumentsControl
    {
        public SecondControl() : base(typeof(SecondExpression))
        {
        }
    }
}
