using System;
using System.Windows.Data;
using CydaVia;

namespace NoLogin
{
    /// <summary>
    /// To convert string to boolean, return false if the input string is empty
    /// </summary>
    public class StringIsNotEmptyConverter : IValueConverter
    {
        /// <summary>
        /// Null gives false, and so does text made only of spaces. A value that is not a string
        /// throws an invalid cast before anything is logged.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            MetroEventSource.Log.FunctionInner("StringIsNotEmptyConverter", "1 : " + (string)value, MetroEventSource.GetCaller());
            return !string.IsNullOrWhiteSpace((string)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Binding back is not supported. Returning null leaves the source to whatever WPF does
            // with a null result.
            return null;
        }
    }


}
