/*
 * Resource dictionary code-behind: Enter on a CheckBox flips IsChecked and raises Click. A null
 * (indeterminate) state stays null, because !null is null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace BaseUI.Utils
{
    public partial class CheckBoxEventHandler : ResourceDictionary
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
