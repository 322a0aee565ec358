/*
 * A combo box that opens its drop-down on Return or Space and swallows mouse-wheel input while
 * closed, so rolling the wheel over it does not step through the items. The key and wheel handlers
 * are attached on Loaded and detached on Unloaded. PopupHeight is a dependency property that
 * defaults to NaN.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VelraLio.CustomControls.DropDownMenu
{
    public class DropDownMenu : ComboBox
    {
        #region===dependencyProperty===
        /// <summary>
        /// NaN is the default, the same value WPF uses for a size that has not been set explicitly.
        /// </summary>
        public static readonly DependencyProperty PopupHeightProperty = DependencyProperty.Register("PopupHeight" ,typeof(System.Double), typeof(DropDownMenu), new System.Windows.PropertyMetadata(double.NaN));
        #endregion
        #region===CLR Properties Wrappers===
        public Double PopupHeight
        {
            get { return (Double)GetValue(PopupHeightProperty); }
            set { SetValue(PopupHeightProperty, value); }
        }
        #endregion
        #region===擴充方法===
        public DropDownMenu()
            : base()
        {
            this.DefaultStyleKey = typeof(DropDownMenu);
            this.Loaded += DropDownMenu_Loaded;
            this.Unloaded += DropDownMenu_Unloaded;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
        private void DropDownMenu_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing each handler before adding it keeps exactly one subscription even if Loaded
            // fires more than once, as it can when the control re-enters the visual tree.
            this.KeyDown -= new System.Windows.Input.KeyEventHandler(this.DropDownMenu_KeyDown);
            this.KeyDown += new System.Windows.Input.KeyEventHandler(this.DropDownMenu_KeyDown);
            this.PreviewMouseWheel -= new System.Windows.Input.MouseWheelEventHandler(this.DropDownMenu_PreviewMouseWheel);
            this.PreviewMouseWheel += new System.Windows.Input.MouseWheelEventHandler(this.DropDownMenu_PreviewMouseWheel);
        }

        private void DropDownMenu_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaching here pairs with the Loaded handler, which attaches the handlers again if
            // the control comes back.
            this.KeyDown -= new System.Windows.Input.KeyEventHandler(this.DropDownMenu_KeyDown);
            this.PreviewMouseWheel -= new System.Windows.Input.MouseWheelEventHandler(this.DropDownMenu_PreviewMouseWheel);
        }
        private void DropDownMenu_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // sender is this control, because the handler is attached only to itself. Only a
            // closed drop-down reacts here: Return or Space opens it, and every other key is
            // ignored by this handler.
            var comboBox = sender as ComboBox;
            if (!comboBox.IsDropDownOpen)
            {
                if (e.Key == System.Windows.Input.Key.Return || e.Key == System.Windows.Input.Key.Space)
                {
                    comboBox.IsDropDownOpen = true;
                }
            }
        }
        private void DropDownMenu_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // When the drop-down is open the wheel event is left unhandled, so the open list can
            // scroll normally.
            var comboBox = sender as ComboBox;
            if (!comboBox.IsDropDownOpen)
            {
                // 當滑鼠滾輪觸發，且DropDownOpen為false時，將Handled為true，來阻止滾輪往下事件上傳。
                e.Handled = true;
            }
        }
        #endregion
    }
}
