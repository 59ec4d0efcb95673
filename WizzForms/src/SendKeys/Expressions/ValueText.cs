using System;
using System.Globalization;

namespace WizzForms.SendKeys.Expressions
{
    /// <summary>
    /// How a keystroke's value is written as text when no expression formats it.
    /// </summary>
    internal static class ValueText
    {
        /// <summary>
        /// The default date format, and the one with the time of day.
        /// </summary>
        public const string DateFormat = "MM/dd/yyyy";
        public const string DateTimeFormat = "MM/dd/yyyy HH:mm:ss";

        /// <summary>
        /// Null is empty; a date is MM/dd/yyyy, with HH:mm:ss when it has a time of day; numbers
        /// and other formattable values are written in the invariant culture.
        /// </summary>
        public static string Of(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            if (value is string)
            {
                return (string)value;
            }
            if (value is DateTime)
            {
                var date = (DateTime)value;
                return date.ToString(date.TimeOfDay == TimeSpan.Zero ? DateFormat : DateTimeFormat, CultureInfo.InvariantCulture);
            }
            var formattable = value as IFormattable;
            if (formattable != null)
            {
                return formattable.ToString(null, CultureInfo.InvariantCulture);
            }
            return value.ToString();
        }
    }
}
