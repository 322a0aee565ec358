/*
 * Code-behind for the update-all button control: once loaded, it applies LiveUpdateManager's flow
 * direction and starts watching the button's enabled state. When the button turns disabled, focus
 * is moved to the first item through LiveUpdateUserControl.Instance, and any failure is logged as
 * critical.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using LorneTor.LiveUpdatePage_v2.UpdatePage.LiveUpdateViewModel;

namespace LorneTor.LiveUpdatePage_v2.UpdatePage.View
{
    /// <summary>
    /// Logica di interazione per UpdateAllBtnView.xaml
    /// </summary>
    public partial class UpdateAllBtnView : UserControl, IDisposable
    {
        private string className = "UpdateAllBtnView";
        public UpdateAllBtnView()
        {
            InitializeComponent();
            // Removing the handler before adding it keeps a single Loaded handler attached.
            Loaded -= UpdateAllBtnView_Loaded;
            Loaded += UpdateAllBtnView_Loaded;
        }

        private void UpdateAllBtnView_Loaded(object sender, RoutedEventArgs e)
        {
            FlowDirection = LiveUpdateManager.Instance.currentFlowDirection;//215286 [Secondary UI] Follow right-to-left language display setting of TaldeNo.
            // Loaded may fire more than once, so removing the handler first keeps a single
            // IsEnabledChanged handler and the focus move runs once per change.
            updateAllBtn.IsEnabledChanged -= UpdateAllBtn_IsEnabledChanged;
            updateAllBtn.IsEnabledChanged += UpdateAllBtn_IsEnabledChanged;
        }

        private void UpdateAllBtn_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // A disabled button can't hold keyboard focus, so focus is sent to the first item
                // instead of being dropped. Re-enabling the button does nothing here.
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

        /// <summary>
        /// Only suppresses finalization and releases no handlers.
        /// </summary>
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
