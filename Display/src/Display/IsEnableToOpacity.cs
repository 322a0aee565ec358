/*
 * A WPF value converter that maps a bool to an opacity: true gives 1.0, false gives 0.4, and any
 * non-bool value, null included, gives 0.0. ConvertBack returns true for any input.
 */
using System;
using System.Text;
using System.Windows.Controls;
using System.Windows.Data;

namespace Display
{
    public class IsEnableToOpacity : IValueConverter
    {
        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool)
            {
                if ((bool)value) return 1.0;
                else return 0.4;
            }
            return 0.0;
        }
        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return true;
        }
    }
}
