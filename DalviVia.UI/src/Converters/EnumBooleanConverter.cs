/*
 * Returns true when a bound enum value equals the member named by the converter parameter.
 * ConvertBack returns that named member. With no string parameter, or a value that is not a
 * defined member, it returns DependencyProperty.UnsetValue, so the binding supplies no value.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DalviVia.UI.Converters
{
    public class EnumBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string parameterString = parameter as string;
            if (parameterString == null)
                return DependencyProperty.UnsetValue;

            if (Enum.IsDefined(value.GetType(), value) == false)
                return DependencyProperty.UnsetValue;

            // The parameter is parsed against the value's own enum type, so it must name a member
            // of that type; for example, value Mode.B with parameter "B" gives true.
            object parameterValue = Enum.Parse(value.GetType(), parameterString);

            return parameterValue.Equals(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string parameterString = parameter as string;
            if (parameterString == null)
                return DependencyProperty.UnsetValue;

            // The incoming bool is not read; the parameter string alone picks the member, parsed
            // against the binding's target type.
            return Enum.Parse(targetType, parameterString);
        }
    }
}
