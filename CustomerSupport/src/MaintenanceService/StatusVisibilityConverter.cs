/*
 * Multi-binding converter that shows an element only when the first bound value, read as an
 * integer, is strictly greater than the second; for example (3, 2) gives Visible and (2, 2) gives
 * Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CustomerSupport.MaintenanceService
{
    public class StatusVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other number of values, or a null among the two, gives Collapsed.
            if (values.Length == 2 && values[0] != null && values[1] != null)
            {
                int current_status, visible_status;
                try 
                {
                    current_status = int.Parse(values[0].ToString());
                    visible_status = int.Parse(values[1].ToString());
                }
                catch (Exception) 
                {
                    // Any parse failure sets both values to zero, so 0 > 0 is false and the result
                    // is Collapsed.
                    current_status = 0;
                    visible_status = 0;
                }
                if (current_status > visible_status)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
            else
                return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // The binding can only run one way.
            throw new NotSupportedException();
        }
    }
}
