using System;
using System.Windows.Data;
using CydaVia;

namespace NoLogin
{
    /// <summary>
    /// To convert string to boolean, return true if the input string is empty
    /// </summary>
    public class StringIsEmptyConverter : IValueConverter
    {
        /// <summary>
        /// Null or whitespace-only text gives true. This is the exact opposite of
        /// StringIsNotEmptyConverter, so the two can drive paired visibility.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            MetroEventSource.Log.FunctionInner("StringIsEmptyConverter", "1 : " + (string)value, MetroEventSource.GetCaller());
            return string.IsNullOrWhiteSpace((string)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The conversion runs one way only, and nothing is written back to the source.
            return null;
        }
    }


}
