/*
 * Code-behind for the check-for-updates button control: once loaded, it takes its flow direction
 * from LiveUpdateManager and starts watching the button's enabled state. When the button becomes
 * disabled, it asks LiveUpdateUserControl.Instance to move focus to its first item and logs any
 * failure as critical.
 */
using LorneTor.LiveUpdatePage_v2.UpdatePage.LiveUpdateViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace LorneTor.LiveUpdatePage_v2.UpdatePage.View
{
    /// <summary>
    /// Logica di interazione per CheckLiveUpdateBtnView.xaml
    /// </summary>
    public partial class CheckLiveUpdateBtnView : UserControl, IDisposable
    {
        private string className = "CheckLiveUpdateBtnView";
        public CheckLiveUpdateBtnView()
        {
            InitializeComponent();
            // Removing the handler before adding it keeps a single Loaded handler attached.
            Loaded -= CheckLiveUpdateBtnView_Loaded;
            Loaded += CheckLiveUpdateBtnView_Loaded;
        }

        private void CheckLiveUpdateBtnView_Loaded(object sender, RoutedEventArgs e)
        {
            // This is set on each Loaded, so the control follows the manager's current
            // right-to-left or left-to-right setting.
            FlowDirection = LiveUpdateManager.Instance.currentFlowDirection;//215286 [Secondary UI] Follow right-to-left language display setting of TaldeNo.
            ckUpdateBtn.IsEnabledChanged += CkUpdateBtn_IsEnabledChanged;
        }

        private void CkUpdateBtn_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Only the switch to disabled matters: a disabled button can't keep keyboard
                // focus, so focus is handed to the first item instead of being lost. Re-enabling
                // the button does nothing here.
                if ((bool)e.NewValue == false)
                {
                    LiveUpdateUserControl.Instance.setFocusToFirstItem();
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, "CkUpdateBtn_IsEnabledChanged", ex.StackTrace);
            }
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
    }
}
