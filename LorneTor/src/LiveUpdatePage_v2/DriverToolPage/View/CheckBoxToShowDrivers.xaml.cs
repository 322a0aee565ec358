/*
 * A check box control whose state is passed to utm.OnlyShowLastDriversCmd as true when checked or
 * false when unchecked. Its handlers are attached in Loaded by removing and then adding them, so
 * repeated loads leave one subscription per event. Enter is made to toggle the box the same way
 * Space does. The check and uncheck handlers return early while utm.controlLoadingHandler is null.
 * Unloaded detaches the control's own Loaded and Unloaded handlers and calls Dispose.
 */
using LorneTor.LiveUpdatePage_v2.DriverToolPage.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LorneTor.LiveUpdatePage_v2.DriverToolPage.View
{
    /// <summary>
    /// CheckBoxToShowDrivers.xaml 的互動邏輯
    /// </summary>
    public sealed partial class CheckBoxToShowDrivers : UserControl, IDisposable
    {
        public CheckBoxToShowDrivers()
        {
            try
            {
                InitializeComponent();
                // These are the only places where Loaded and Unloaded are subscribed, and Unloaded
                // removes both, so a control that is unloaded and then reloaded does not run its
                // Loaded handler again.
                this.Loaded += CheckBoxToShowDrivers_Loaded;
                this.Unloaded += CheckBoxToShowDrivers_Unloaded;
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, "CheckBoxToShowDrivers", ex.Message, "CheckBoxToShowDrivers", ex.StackTrace, 32);
            }
            
        }

        private void CheckBoxToShowDrivers_Unloaded(object sender, RoutedEventArgs e)
        {
            // unregist loaded event handler
            this.Loaded -= CheckBoxToShowDrivers_Loaded;
            this.Unloaded -= CheckBoxToShowDrivers_Unloaded;

            // Dispose only suppresses finalization, so the checkBox handlers attached in Loaded
            // stay attached.
            Dispose();
        }

        public Boolean isChecked()
        {
            return checkBox.IsChecked.Value;
        }

        public void Dispose()
        {
            try
            {
                GC.SuppressFinalize(this);
            }
            catch (Exception)
            {
            }
        }

        private void CheckBoxToShowDrivers_Loaded(object sender, RoutedEventArgs e)
        {
            // allocate the same event handler to prevent appending event handler outside of controller
            checkBox.Checked -= CheckBoxToShowDrivers_Checked;
            // Removing first makes each += idempotent: after two Loaded events there is still one
            // subscription, so the command runs once per toggle.
            checkBox.Checked += CheckBoxToShowDrivers_Checked;

            checkBox.Unchecked -= CheckBoxToShowDrivers_Unchecked;
            checkBox.Unchecked += CheckBoxToShowDrivers_Unchecked;

            checkBox.PreviewKeyUp -= CheckBoxToShowDrivers_PreviewKeyUp;
            // Subscribed as a preview key-up, so the Enter toggle runs before key-up handlers on
            // the check box itself.
            checkBox.PreviewKeyUp += CheckBoxToShowDrivers_PreviewKeyUp;

        }

        private void CheckBoxToShowDrivers_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Setting IsChecked here raises Checked or Unchecked, and those handlers send the new
            // state to the command, the same path a mouse click takes.
            try
            {
                // step1.If Enter key is pressed.
                if (e.Key == Key.Return)
                {
                    // key inversion
                    checkBox.IsChecked = !checkBox.IsChecked;
                    e.Handled = true; // Prevent weird bug for second Enter key is pressed.
                }
            }
            catch (Exception)
            {
            }
        }


        private void CheckBoxToShowDrivers_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                // While controlLoadingHandler is null the box still changes, but the state is not
                // sent, and nothing here sends it again later.
                if (LiveUpdateManager.Instance.utm.controlLoadingHandler == null)
                {
                    return;
                }
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, "CheckBoxToShowDrivers", "CheckBox is unchecked", "CheckBoxToShowDrivers_Unchecked", null, 100);
                // Passes false to OnlyShowLastDriversCmd, the counterpart of the true sent by the
                // Checked handler.
                LiveUpdateManager.Instance.utm.OnlyShowLastDriversCmd.Execute(false);
            }
            catch (Exception)
            {
            }
        }

        private void CheckBoxToShowDrivers_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same guard as in the Unchecked handler.
                if (LiveUpdateManager.Instance.utm.controlLoadingHandler == null)
                {
                    return;
                }
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, "CheckBoxToShowDrivers", "CheckBox is checked", "CheckBoxToShowDrivers_Checked", null, 119);
                LiveUpdateManager.Instance.utm.OnlyShowLastDriversCmd.Execute(true);
            }
            catch (Exception)
            {
            }
        }
    }
}
