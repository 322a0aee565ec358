/*
 * Binding converter that shows an element only for a non-empty string: null and "" give Collapsed,
 * and "abc" gives Visible. A non-string value throws on the cast, and ConvertBack throws.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace BaseUI.Utils
{
    public class TextBlockVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return Visibility.Collapsed;

            if (!string.IsNullOrEmpty((string)value))
                return Visibility.Visible;
            else
                return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
