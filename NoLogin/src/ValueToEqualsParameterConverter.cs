using System;
using System.Windows.Data;

namespace NoLogin
{
    public class ValueToEqualsParameterConverter : IValueConverter
    {
        /// <summary>
        /// Both operands are typed as object, so they are compared with object.Equals. Boxed numbers or
        /// separate string instances with equal values count as equal here.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return object.Equals(value, parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
