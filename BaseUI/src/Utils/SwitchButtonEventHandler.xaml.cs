/*
 * Resource dictionary code-behind for a switch built on CheckBox: Enter flips IsChecked and raises
 * Click, like a mouse toggle. A null state stays null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace BaseUI.Utils
{
    public partial class SwitchButtonEventHandler : ResourceDictionary
    {
        public void Button_EnterKeyDown(object sender, KeyEventArgs e)
        {
            CheckBox bt = sender as CheckBox;
            if (e.Key == Key.Return)
            {
                bt.IsChecked = !bt.IsChecked;
                bt.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
            }
        }

    }
}
