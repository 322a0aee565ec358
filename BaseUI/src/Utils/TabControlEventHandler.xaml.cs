/*
 * Resource dictionary code-behind that shrinks a tab item's TextBlock header when its text does
 * not fit.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BaseUI.Utils
{
    public partial class TabControlEventHandler : ResourceDictionary
    {
        /// <summary>
        /// Measuring at infinite size with NoWrap gives the single-line text width. If that width
        /// reaches MaxWidth, the font drops from 16 to 14 with wrapping and ellipsis; otherwise it
        /// stays 16 with wrapping. With the default infinite MaxWidth the text never shrinks.
        /// Exceptions, including a failed cast, are ignored.
        /// </summary>
        private void TabItem_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                TextBlock tb = (TextBlock)sender;
                int normalFontSize = 16;
                int smallFontSize = 14;
 
                tb.FontSize = normalFontSize;
                tb.TextTrimming = TextTrimming.None;
                tb.TextWrapping = TextWrapping.NoWrap;
                tb.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                if (tb.MaxWidth <= tb.DesiredSize.Width)
                {
                    tb.FontSize = smallFontSize;
                    tb.TextTrimming = TextTrimming.CharacterEllipsis;
                    tb.TextWrapping = TextWrapping.Wrap;
                }
                else
                {
                    tb.FontSize = normalFontSize;
                    tb.TextTrimming = TextTrimming.None;
                    tb.TextWrapping = TextWrapping.Wrap;
                }

            }
            catch (Exception ex)
            {
            }
        }
    }
}
