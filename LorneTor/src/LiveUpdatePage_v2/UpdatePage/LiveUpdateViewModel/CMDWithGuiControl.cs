/*
 * Turns three user actions into calls on the shared LiveUpdateManager singleton: a category
 * change, a refresh, and an update-all. Each command writes a log entry before it forwards the
 * action. FlowControlResetEvent wraps an AutoResetEvent so that a calling thread blocks only while
 * the manager's currentState is one of three update-page states. Every class here reads its state
 * from LiveUpdateManager.Instance and keeps none of its own, apart from the event handle.
 */
using System;
using System.Threading;
using System.Windows.Input;
using LorneTor.Service;

namespace LorneTor.LiveUpdatePage_v2.UpdatePage.LiveUpdateViewModel
{
    /// <summary>
    /// CanExecute always returns true and CanExecuteChanged is never raised, so a bound control
    /// stays enabled.
    /// </summary>
    public class DriverCategoryComboBoxCmd : ICommand
    {
        const string className = "DriverCategoryComboBoxCmd";
        public event EventHandler CanExecuteChanged;

        public DriverCategoryComboBoxCmd()
        {
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // The parameter must be a string or null, because any other type makes this cast throw
            // InvalidCastException.
            string str = (string)parameter;

            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "[UI][DropDownMenu] Latest - Categroy Changed.");
            // When utm is null the null-conditional skips the forward, but the log line above has
            // already been written.
            LiveUpdateManager.Instance.utm?.CategroyChangedCmd.Execute(str);
        }
    }

    public class CheckLiveUpdateItemCmd : ICommand
    {
        public event EventHandler CanExecuteChanged;
        string className = "CheckLiveUpdateItemCmd";

        public CheckLiveUpdateItemCmd()
        {
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public async void Execute(object parameter)
        {
            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "[UI][Button] Essential - Banner - Refresh available update.");
            LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In);
            // The service status is checked before any refresh is tried.
            ServiceStatus status = await ALU_Service.Instance.IsAvailableAsync();
            if (status == ServiceStatus.NotSupport || status == ServiceStatus.SoftwareNotAvailable)
            {
                // NotSupport or SoftwareNotAvailable sends the app to the RPC-failed page and
                // returns early, so only the In log entry is written for that call.
                LiveUpdateLogPrinter.Instance.functionInner("UpdatePage", "Service rpc failed: " + status.ToString() + DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt"), "ckUpdateBtn_Click");
                LiveUpdateManager.Instance.directToNextState(DIALGENUM.DLG_RPC_FAILED_PAGE);
                return;
            }
            // Any other status reaches the refresh, and awaiting it means the Out entry is logged
            // after the refresh completes.
            await LiveUpdateManager.Instance.uvm.ckUpdateBtn_Click();
            LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out);
        }
    }

    public class UpdateAllLiveUpdateItemCmd : ICommand
    {
        string className = "UpdateAllLiveUpdateItemCmd";
        public UpdateAllLiveUpdateItemCmd()
        {
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public async void Execute(object parameter)
        {
            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "[UI][Button] Essential - Banner - Update all.");
            LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In);
            // The Out entry is logged as soon as updateAllBtn_Click returns to this method.
            LiveUpdateManager.Instance.uvm.updateAllBtn_Click();
            LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out);
        }
    }


    /// <summary>
    /// Gates a thread on UI state: WaitOne blocks only on the update pages, and Set releases the
    /// thread.
    /// </summary>
    public class FlowControlResetEvent
    {
        const string className = "FlowControlResetEvent";
        AutoResetEvent autoResetEvent;
        public FlowControlResetEvent()
        {
            // The event starts non-signalled, so the first WaitOne blocks until Set is called.
            autoResetEvent = new AutoResetEvent(false);
        }

        public void Reset()
        {
            autoResetEvent.Reset();
        }

        public void WaitOne()
        {
            if (CheckIsInUpdatePage())
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Start waitone");
                // This wait has no timeout, and the state is checked only on entry, so the thread
                // stays blocked until Set even if the page changes meanwhile.
                autoResetEvent.WaitOne();
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "After waitone");
                return;
            }
            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Not in updatePage, do not wait");
        }

        public void Set()
        {
            // An AutoResetEvent releases one waiter and then resets itself, and with no waiter it
            // stays signalled for the next WaitOne.
            autoResetEvent.Set();
            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "After set");
        }

        /// <summary>
        /// Returns true only for DLG_UPDATEDETAILS, DLG_NODOWNLOADEDAPPS or DLG_DRIVERUPDATE.
        /// </summary>
        private bool CheckIsInUpdatePage()
        {
            if (LiveUpdateManager.Instance.currentState == DIALGENUM.DLG_UPDATEDETAILS
                || LiveUpdateManager.Instance.currentState == DIALGENUM.DLG_NODOWNLOADEDAPPS
                || LiveUpdateManager.Instance.currentState == DIALGENUM.DLG_DRIVERUPDATE
                )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs the same state test as WaitOne and logs the result, so a caller can stop instead of
        /// waiting.
        /// </summary>
        public bool CheckCanContinue()
        {
            if (CheckIsInUpdatePage())
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Can continue");
                return true;
            }
            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Do not continue");
            return false;
        }
    }
}
