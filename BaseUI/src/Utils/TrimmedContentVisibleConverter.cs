/*
 * Converter that yields Visible only when a Button's or TextBlock's text is wider than the room it
 * has. The text is measured with the element's own font, flow direction and DPI under the current
 * thread culture, then compared with ActualWidth less horizontal padding. Null and any other type
 * give Collapsed.
 */
namespace BaseUI.Utils
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media;

    public class TrimmedContentVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return Visibility.Collapsed;
            }

            bool trimmed = false;
            // Exact type checks: a subclass of Button or TextBlock is not measured and yields
            // Collapsed.
            if (value.GetType() == typeof(Button))
            {
                var btn = (Button)value;
                trimmed = this.IsTextTrimmed(btn);
            }
            else if (value.GetType() == typeof(TextBlock))
            {
                var txtblk = (TextBlock)value;
                trimmed = this.IsTextTrimmed(txtblk);
            }

            if (trimmed)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        private bool IsTextTrimmed(Button btn)
        {
            var typeface = new Typeface(btn.FontFamily, btn.FontStyle, btn.FontWeight, btn.FontStretch);
            // Only string content is measured; other content is never reported as trimmed.
            var text = btn.Content as string;
            if (text == null)
            {
                return false;
            }

            var formattedText = new FormattedText(text, System.Threading.Thread.CurrentThread.CurrentCulture, btn.FlowDirection, typeface, btn.FontSize, btn.Foreground, VisualTreeHelper.GetDpi(btn).PixelsPerDip);

            // E.g. text 90 wide in a button 100 wide with padding 6 on each side has 88 units of
            // room, so it counts as trimmed.
            return formattedText.Width > (btn.ActualWidth - btn.Padding.Left - btn.Padding.Right);
        }

        private bool IsTextTrimmed(TextBlock txtblk)
        {
            var typeface = new Typeface(txtblk.FontFamily, txtblk.FontStyle, txtblk.FontWeight, txtblk.FontStretch);
            var formattedText = new FormattedText(txtblk.Text, System.Threading.Thread.CurrentThread.CurrentCulture, txtblk.FlowDirection, typeface, txtblk.FontSize, txtblk.Foreground, VisualTreeHelper.GetDpi(txtblk).PixelsPerDip);
            // The extra 1 gives a one-unit tolerance: text 100.5 wide with 100 units of room is
            // not reported as trimmed.
            return (formattedText.Width > (txtblk.ActualWidth - txtblk.Padding.Left - txtblk.Padding.Right + 1));
        }
    }
}
