/*
 * Decides whether an element's content is cut off, returning Visible if so and Collapsed
 * otherwise. A plain Button is checked by measuring its text in its own font. Any other element is
 * measured with unlimited space and compared with its rendered width.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace VelraLio.Converters
{
    public class TrimmedContentVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return Visibility.Collapsed;

            bool isTrimmed = false;
            Button btn = null;
            // The type check is exact, so subclasses of Button, such as CSButton, take the
            // FrameworkElement branch instead.
            if (value.GetType() == typeof(Button))
            {
                btn = (Button)value;
                isTrimmed = IsTextTrimmed(btn);
            }
            else
            {
                FrameworkElement element = (FrameworkElement)value;
                // Measuring with infinite space makes DesiredSize the unconstrained width.
                // Rounding both widths to two decimals keeps tiny layout noise from counting as
                // trimming.
                element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                double actualWidth = Math.Round(element.ActualWidth, 2);
                double desiredWidth = Math.Round(element.DesiredSize.Width, 2);
                if (actualWidth < desiredWidth)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }

            if (isTrimmed)
            {
                if (btn != null)
                {
                    // As a side effect, a trimmed button also gets its full content as its
                    // ToolTip.
                    btn.ToolTip = btn.Content?.ToString();
                }
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        private bool IsTextTrimmed(Button btn)
        {
            Typeface typeface = new Typeface(btn.FontFamily, btn.FontStyle, btn.FontWeight, btn.FontStretch);
            FormattedText formattedText = new FormattedText((btn.Content as string) ?? string.Empty, System.Threading.Thread.CurrentThread.CurrentCulture,
                      btn.FlowDirection, typeface, btn.FontSize, btn.Foreground, VisualTreeHelper.GetDpi(btn).PixelsPerDip);
            // Text counts as trimmed when it is wider than the space inside the horizontal
            // padding. Content that is not a string is measured as empty text.
            return formattedText.Width > (btn.ActualWidth - btn.Padding.Left - btn.Padding.Right);
        }
    }
}
