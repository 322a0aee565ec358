/*
 * Turns a bound string into true when it is null, empty or only whitespace, and into false
 * otherwise. Converting back is not supported.
 */
using System;
using System.Windows.Data;

namespace VelraLio.Converters
{
    public class IsStringEmptyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return string.IsNullOrWhiteSpace((string)value);
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
