/*
 * Code-behind for a resource dictionary: pressing Enter on a ButtonBase raises its Click event, so
 * the keyboard acts like a mouse click.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace BaseUI.Utils
{
    public partial class ButtonEventHandler : ResourceDictionary
    {
        public void Button_EnterKeyDown(object sender, KeyEventArgs e)
        {
            ButtonBase bt = sender as ButtonBase;
            if(e.Key == Key.Return)
            {
                bt.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
            }
        }
    }
}
