/*
 * A multi-value converter that sizes a tooltip to fit its text. It takes the ToolTip and a
 * TextBlock, measures the TextBlock's text using the tooltip's font, then adds the horizontal
 * padding and a fixed extra width. Null inputs, or inputs of any other type, yield 0. Converting
 * back returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Media;

namespace VelraLio
{
    /// <summary>
    /// Get the width of TextBlock in ToolTip,
    /// then give the ToolTip a width base on the length of TextBlock content.
    /// </summary>
    public class ToolTipWidthConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value[0] == null || value[1] == null)
            {
                return 0;
            }
            else if (value[0].GetType() == typeof(ToolTip) && value[1].GetType() == typeof(TextBlock))
            {
                ToolTip tooltip = (ToolTip)value[0];
                TextBlock textblock = (TextBlock)value[1];
                return CaculateWidth(tooltip, textblock);
            }
            else
            {
                return 0;
            }
        }
        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        private double CaculateWidth(ToolTip tooltip, TextBlock txtblk)
        {
            if (txtblk == null)
            {
                return 0;
            }
            // The text is measured with the tooltip's font, not the TextBlock's. It uses the
            // current thread culture and the tooltip's own DPI scale.
            Typeface typeface = new Typeface(tooltip.FontFamily, tooltip.FontStyle, tooltip.FontWeight, tooltip.FontStretch);
            FormattedText formatText =
                new FormattedText(
                    txtblk.Text == null ? string.Empty : txtblk.Text,
                    System.Threading.Thread.CurrentThread.CurrentCulture,
                    tooltip.FlowDirection,
                    typeface,
                    tooltip.FontSize,
                    tooltip.Foreground,
                    VisualTreeHelper.GetDpi(tooltip).PixelsPerDip);
            // Example: text measuring 100 wide with padding 8 on each side gives 100 + 8 + 8 + 32
            // = 148.
            return formatText.Width + tooltip.Padding.Left + tooltip.Padding.Right + 32;
        }
    }
}
