/*
 * Command that starts downloading all latest drivers through the page view model, with entry and
 * exit logged around that call.
 */
using System;
using System.Windows.Input;
using LorneTor.LiveUpdatePage_v2.DriverToolPage.ViewModel;

namespace LorneTor.LiveUpdatePage_v2.DriverToolPage.ViewModel
{
    public class OneBtnDownloadCmd : ICommand
    {
        #region Command Class
        private UpdateDriverToolPageVM utm;

        public event EventHandler CanExecuteChanged;

        private string className = "OneBtnDownloadCmd";

        #endregion Command Class

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="vm"></param>
        public OneBtnDownloadCmd(UpdateDriverToolPageVM vm)
        {
            // Keeps the page view model whose downloadAllLatestDrivers method Execute calls.
            utm = vm;
        }
        #endregion Constructor


        #region Methon For ICommand
        public bool CanExecute(object parameter)
        {
            // Always true, and this class never raises CanExecuteChanged, so a bound control stays
            // enabled.
            return true;
        }

        public void Execute(object parameter)
        {
            try
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "[UI][Button] Latest - Download all latest drivers.");

                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, "Execute");
                utm.downloadAllLatestDrivers();
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out, "Execute");
            }
            catch (Exception ex)
            {
                // Failures are logged with their message and stack trace and are not rethrown; in
                // that case the exit log line is skipped.
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, "OneBtnDownloadCmd", ex.Message, "Execute", ex.StackTrace);
            }
        }
        #endregion Methon For ICommand
    }
}
