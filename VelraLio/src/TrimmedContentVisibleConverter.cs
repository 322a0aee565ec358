/*
 * A value converter that returns Visible when a Button's or TextBlock's text is wider than the
 * room the element has, and Collapsed otherwise. It lays the text out with FormattedText using the
 * element's own font, flow direction and DPI, plus the current culture. The measured width is then
 * compared with ActualWidth minus the horizontal padding. Null values, other types, and buttons
 * holding non-string content all yield Collapsed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace VelraLio
{
    public class TrimmedContentVisibleConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return Visibility.Collapsed;
            }

            bool isTrimmed = false;
            // Exact type checks mean a subclass of Button or TextBlock is never measured and stays
            // Collapsed.
            if (value.GetType() == typeof(Button))
            {
                Button btn = (Button)value;
                isTrimmed = IsTextTrimmed(btn);
            }
            else if (value.GetType() == typeof(TextBlock))
            {
                TextBlock txtblk = (TextBlock)value;
                isTrimmed = IsTextTrimmed(txtblk);
            }

            if (isTrimmed)
            {
                return Visibility.Visible;        // content was trimmed
            }
            return Visibility.Collapsed;              // content has full display
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        /// <summary>
        /// Determine button is trimmed or not
        /// </summary>
        private bool IsTextTrimmed(Button btn)
        {
            // Non-string content such as an image or a panel can't be measured as text, so it is
            // treated as fitting. Null content is measured as an empty string, width 0.
            if (btn.Content != null && !(btn.Content is string)) return false;
            Typeface typeface = new Typeface(btn.FontFamily, btn.FontStyle, btn.FontWeight, btn.FontStretch);
            FormattedText formatText =
                new FormattedText(
                    btn.Content == null ? string.Empty : btn.Content as string,
                    System.Threading.Thread.CurrentThread.CurrentCulture,
                    btn.FlowDirection,
                    typeface,
                    btn.FontSize,
                    btn.Foreground,
                    VisualTreeHelper.GetDpi(btn).PixelsPerDip);
            // Example: text 120 wide in a button 110 wide with padding 5 and 5 has 100 of room,
            // and 120 > 100 reports trimmed. Before layout ActualWidth is 0, so any non-empty text
            // counts as trimmed until the button is arranged.
            return (formatText.Width) > (btn.ActualWidth - btn.Padding.Left - btn.Padding.Right);
        }

        /// <summary>
        /// Determine TextBlock is trimmed or not
        /// </summary>
        private bool IsTextTrimmed(TextBlock txtblk)
        {
            Typeface typeface = new Typeface(txtblk.FontFamily, txtblk.FontStyle, txtblk.FontWeight, txtblk.FontStretch);
            FormattedText formatText =
                new FormattedText(
                    txtblk.Text == null ? string.Empty : txtblk.Text,
                    System.Threading.Thread.CurrentThread.CurrentCulture,
                    txtblk.FlowDirection,
                    typeface,
                    txtblk.FontSize,
                    txtblk.Foreground,
                    VisualTreeHelper.GetDpi(txtblk).PixelsPerDip);
            // Unlike the button check, this allows 1 extra unit of room. Example: text 100.5 wide
            // in a 100-wide block with no padding gives 100.5 > 101, which is false, so it is not
            // flagged.
            return formatText.Width > (txtblk.ActualWidth - txtblk.Padding.Left - txtblk.Padding.Right + 1);
        }
    }
}
