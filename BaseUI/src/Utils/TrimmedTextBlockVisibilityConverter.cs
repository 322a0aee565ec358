using System;
using System.Windows;
using System.Windows.Data;

namespace BaseUI.Utils
{
    /// <summary>
    /// Takes the element itself as the binding value; anything that is not a FrameworkElement
    /// throws at the cast.
    /// </summary>
    public class TrimmedTextBlockVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Before the first layout pass ActualWidth is 0, so any content with a non-zero desired
        /// width reads as trimmed and returns Visible.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return Visibility.Collapsed;

            // Measure the element without any size limit to get the width it would like to have
            ((FrameworkElement)value).Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

            // Visible only when the element is narrower than its content
            if (((FrameworkElement)value).ActualWidth < ((FrameworkElement)value).DesiredSize.Width)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
