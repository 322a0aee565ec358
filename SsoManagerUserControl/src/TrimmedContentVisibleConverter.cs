/*
 * Converts a TextBlock, passed as the value itself, into Visible when its text is wider than the
 * available width and Collapsed otherwise. It measures the text as one unwrapped line with the
 * block's font and DPI. ConvertBack throws, so bindings must be one-way.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using System.Threading;

namespace SsoManagerUserControl
{
    public class TrimmedContentVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return Visibility.Collapsed;
            // The cast throws if the bound value is anything other than a TextBlock.
            TextBlock control = (TextBlock)value;
            if (IsTextTrimmed(control))
                return Visibility.Visible;
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private bool IsTextTrimmed(TextBlock tb)
        {
            var typeface = new Typeface(tb.FontFamily, tb.FontStyle, tb.FontWeight, tb.FontStretch);
            var formatText = new FormattedText(tb.Text, Thread.CurrentThread.CurrentCulture, tb.FlowDirection, typeface, tb.FontSize, tb.Foreground, VisualTreeHelper.GetDpi(tb).PixelsPerDip);
            // For example, text 120.5 wide in a block 130 wide with 5 of padding on each side
            // leaves 120 available; 0.5 exceeds 0.01, so the result is Visible.
            return formatText.Width - (tb.ActualWidth - tb.Padding.Left - tb.Padding.Right) > 0.01;
        }
    }
}
