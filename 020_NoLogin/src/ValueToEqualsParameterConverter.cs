using System;
using System.Windows.Data;

namespace NoLogin
{
    public class ValueToEqualsParameterConverter : IValueConverter
    {
        /// <summary>
        /// Both operands are typed as object, so this == compares references. Boxed numbers or
        /// separate string instances do not count as equal here.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value == parameter;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
