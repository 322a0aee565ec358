/*
 * Resource dictionary code-behind with two handlers. Enter on a RadioButton toggles IsChecked and
 * raises Click, and a TextBlock's size change re-fits its text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace BaseUI.Utils
{
    public partial class RadioButtonEventHandler : ResourceDictionary
    {
        public void Button_EnterKeyDown(object sender, KeyEventArgs e)
        {
            RadioButton bt = sender as RadioButton;
            if (e.Key == Key.Return)
            {
                bt.IsChecked = !bt.IsChecked;
                bt.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
            }
        }

        /// <summary>
        /// Resets the text to size 16 with no wrapping, then measures its natural single-line
        /// width. If that width reaches MaxWidth, it switches to size 14 with wrapping and
        /// ellipsis; for example, MaxWidth 100 and text 120 wide gives size 14. Text that fits gets
        /// size 16 with wrapping. With an infinite MaxWidth the text never shrinks. Any failure,
        /// such as a sender that is not a TextBlock, is swallowed.
        /// </summary>
        private void TabButton_SizeChanged(object sender, SizeChangedEventArgs e)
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
