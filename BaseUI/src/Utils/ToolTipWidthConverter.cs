/*
 * Multi-value converter that sizes a tooltip to fit a text block's text: the text is measured with
 * the tooltip's font settings, flow direction, culture and DPI, and the tooltip's horizontal
 * padding plus 32 is added.
 */
namespace BaseUI.Utils
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media;

    public class ToolTipWidthConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value[0] == null || value[1] == null)
            {
                return 0;
            }

            // Exact type checks: subclasses of ToolTip or TextBlock fall through to 0, as do null
            // values.
            if (value[0].GetType() == typeof(ToolTip) &&
                value[1].GetType() == typeof(TextBlock))
            {
                var tooltip = (ToolTip)value[0];
                var txtblk = (TextBlock)value[1];
                return this.CaculateWidth(tooltip, txtblk);
            }

            return 0;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        private double CaculateWidth(ToolTip tooltip, TextBlock txtblk)
        {
            if (txtblk == null)
            {
                return 0;
            }

            var typeface = new Typeface(tooltip.FontFamily, tooltip.FontStyle, tooltip.FontWeight, tooltip.FontStretch);
            var formattedText = new FormattedText(txtblk.Text, System.Threading.Thread.CurrentThread.CurrentCulture, tooltip.FlowDirection, typeface, tooltip.FontSize, tooltip.Foreground, VisualTreeHelper.GetDpi(tooltip).PixelsPerDip);

            // E.g. text 120 wide with padding 8 on each side gives 120 + 8 + 8 + 32 = 168.
            return formattedText.Width + tooltip.Padding.Left + tooltip.Padding.Right + 32;
        }
    }
}
