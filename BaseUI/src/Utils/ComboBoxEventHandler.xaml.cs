/*
 * Resource dictionary code-behind that stops the mouse wheel from changing a closed ComboBox's
 * selection, and opens the drop-down on key-up of Enter or Space. Both handlers leave an open
 * drop-down's default behaviour alone.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BaseUI.Utils
{
    public partial class ComboBoxEventHandler : ResourceDictionary
    {
        public void ComboBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (!cb.IsDropDownOpen)
            {
                e.Handled = true;
            }
        }

        public void ComboBox_EnterKeyUp(object sender, KeyEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (!cb.IsDropDownOpen)
            {
                if (e.Key == Key.Return || e.Key == Key.Space)
                {
                    cb.IsDropDownOpen = true;
                }
            }
        }
    }
}
