using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace WizzForms.SendKeys.Expressions
{
    /// <summary>
    /// An expression applied to a keystroke's value: a text function, a date format, or an action
    /// (a delay, a window to activate) that gives nothing to type. Each expression has the ID that
    /// its editor offers and that profiles keep; its arguments are the properties marked with
    /// ExpressionArgument, filled from ExpressionInfo.Arguments by index.
    /// </summary>
    internal abstract class Expression
    {
        /// <summary>
        /// The expressions by ID, the keys of the expression editors (TextExpressionControl,
        /// DateTimeExpressionControl, DelayExpressionControl, FindWindowExpressionControl).
        /// </summary>
        private static readonly Dictionary<string, Func<Expression>> Factories = new Dictionary<string, Func<Expression>>
        {
            { "GetChar", () => new GetCharExpression() },
            { "InStr", () => new InStrExpression() },
            { "InStrRev", () => new InStrRevExpression() },
            { "LCase", () => new LCaseExpression() },
            { "UCase", () => new UCaseExpression() },
            { "Left", () => new LeftExpression() },
            { "Mid", () => new MidExpression() },
            { "Right", () => new RightExpression() },
            { "LTrim", () => new LTrimExpression() },
            { "RTrim", () => new RTrimExpression() },
            { "Trim", () => new TrimExpression() },
            { "Date&Time Format", () => new DateTimeFormatExpression() },
            { "Custom Date&Time Format", () => new CustomDateTimeFormatExpression() },
            { "Month", () => new MonthExpression() },
            { "Day", () => new DayExpression() },
            { "Year", () => new YearExpression() },
            { "Hour", () => new HourExpression() },
            { "Minute", () => new MinuteExpression() },
            { "Second", () => new SecondExpression() },
            { "Time", () => new TimeDelayExpression() },
            { "Key press", () => new WaitForKeyPressDelayExpression() },
            { "Window name", () => new FindWindowByCaptionExpression() },
            { "Child window", () => new FindChildWindowByCaptionExpression() }
        };

        /// <summary>
        /// The expression described by the info with its arguments set; null for no expression
        /// (null or "None"). An unknown ID throws NotSupportedException, a number argument that is
        /// not a number FormatException; a missing or empty argument takes its default.
        /// </summary>
        public static Expression Create(ExpressionInfo info)
        {
            if (!info.IsNotNullOrEmpty())
            {
                return null;
            }

            Func<Expression> factory;
            if (info.ID == null || !Factories.TryGetValue(info.ID, out factory))
            {
                throw new NotSupportedException("Unknown expression \"" + info.ID + "\".");
            }

            Expression expression = factory();
            expression.SetArguments(info.ID, info.Arguments);
            return expression;
        }

        /// <summary>
        /// The argument properties of an expression type, by index.
        /// </summary>
        public static IList<KeyValuePair<PropertyInfo, ExpressionArgumentAttribute>> ArgumentsOf(Type expressionType)
        {
            return expressionType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Select(p => new KeyValuePair<PropertyInfo, ExpressionArgumentAttribute>(p, p.GetCustomAttribute<ExpressionArgumentAttribute>()))
                .Where(p => p.Value != null)
                .OrderBy(p => p.Value.Index)
                .ToList();
        }

        /// <summary>
        /// The value with the expression applied; null when the expression acts and types
        /// nothing.
        /// </summary>
        public abstract object Evaluate(object value);

        private void SetArguments(string id, string[] arguments)
        {
            foreach (var argument in ArgumentsOf(GetType()))
            {
                PropertyInfo property = argument.Key;
                int index = argument.Value.Index;
                string text = arguments != null && index < arguments.Length ? arguments[index] : null;

                object value;
                if (property.PropertyType == typeof(string))
                {
                    value = text ?? argument.Value.DefaultValue;
                }
                else if (string.IsNullOrEmpty(text))
                {
                    value = argument.Value.DefaultValue;
                }
                else
                {
                    int number;
                    if (!int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                    {
                        throw new FormatException("The argument " + (index + 1) + " of the expression \"" + id
                            + "\" is not a number: \"" + text + "\".");
                    }
                    value = number;
                }
                property.SetValue(this, value, null);
            }
        }
    }
}
