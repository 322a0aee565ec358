/*
 * Serves as the command behind a single item's update button. It is always executable and never
 * raises CanExecuteChanged. Execute logs the click, casts the command parameter to
 * CanUpdateService and hands it to the shared view model's updateSingleServiceBtn_click. A
 * parameter of another type throws on the cast, which is caught and logged as an error.
 */
using LorneTor.LiveUpdatePage_v2.UpdatePage.LiveUpdateViewModel;
using System;
using System.Windows.Input;

namespace LorneTor.LiveUpdatePage_v2.UpdatePage
{
    public class UpdateSingleItemCmd : ICommand
    {

        public event EventHandler CanExecuteChanged;
        private const string className = "UpdateSingleItemCmd";
        public UpdateSingleItemCmd()
        {
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            try
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "[UI][Button] Essential - Update an item.");
                CanUpdateService vm_m = (CanUpdateService)parameter;
                LiveUpdateManager.Instance.uvm.updateSingleServiceBtn_click(vm_m);
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, "Execute", ex.StackTrace);

            }
        }


    }
}
