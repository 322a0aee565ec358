using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using LorneTor.LiveUpdatePage_v2.DriverToolPage.ViewModel;
using static LorneTor.LiveUpdatePage_v2.DriverToolPage.ViewModel.UpdateDriverToolPageVM;


namespace LorneTor.LiveUpdatePage_v2.DriverToolPage.ViewModel
{
    /// <summary>
    /// Command for the category drop-down; filters all categories to the chosen one and updates the
    /// empty-panel state.
    /// </summary>
    public class CategoryComboBoxCmd : ICommand
    {
        #region Command Class
        private ObservableCollection<DriverCategoryVM> categoryVmList;
        private List<DriverCategoryVM> allCategoryVmList;
        private UpdateDriverToolPageVM utm;

        public event EventHandler CanExecuteChanged;

        private string className = "CategoryComboBoxCmd";

        #endregion Command Class


        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="vmList"></param>
        /// <param name="allDrivers"></param>
        /// <param name="vm"></param>
        public CategoryComboBoxCmd(ObservableCollection<DriverCategoryVM> vmList, List<DriverCategoryVM> allDrivers, UpdateDriverToolPageVM vm)
        {
            categoryVmList = vmList;
            allCategoryVmList = allDrivers;
            utm = vm;
        }
        #endregion Constructor


        #region Methon For ICommand
        public bool CanExecute(object parameter)
        {
            return true;
        }


        /// <summary>
        /// This method will be invoked when user select another item inside the ComboBox.
        /// Very impoartent method to filter driver list when user change option in ComboBox.
        /// </summary>
        /// <param name="parameter">
        /// this variable will store the target category that user wants to show.
        /// </param>
        public void Execute(object parameter)
        {
            try
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "[UI][DropDownMenu][Invoked] Latest - Categroy Changed.");

                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, "Execute");
                // A null parameter is allowed and is treated like the "All" category below.
                var target = (string)parameter;
                // Stored before filtering so the later checks and the search tip use the new
                // category.
                utm.currentSelectedCategory = target;

                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "utm.currentSelectedCategory: " + utm.currentSelectedCategory);

                int collapsedCount = 0; // collapsed count

                // Runs on the calling thread, unlike the check box command, so handlers run
                // synchronously here.
                foreach (DriverCategoryVM allCategory in allCategoryVmList)
                {
                    allCategory.categoryComboxBoxHandler(target);

                    if (allCategory.IsVisibility == Visibility.Collapsed)
                    {
                        collapsedCount++;
                    }
                }

                // Null-checked here, while the check box command calls it without a check.
                utm.modifyCategoryHandler?.Invoke(null, null);

                // If driver total is zero or all driver is collapsed, show "No Driver Item Panel" For "Last Version" page.
                if (string.IsNullOrEmpty(utm.CurrentSearchString))
                {
                    // The empty panel is judged only for "All" or no selection with no search
                    // text; otherwise it keeps its previous state.
                    if (utm.currentSelectedCategory == LiveUpdateManager.Instance.resourceLoader.GetString("DriverCategoryAllStr") || utm.currentSelectedCategory == null)
                    {
                        // Shows the empty panel only when every category is collapsed and at least
                        // one exists.
                        if (collapsedCount == (allCategoryVmList.Count) && allCategoryVmList.Count != 0)
                        {
                            utm.IsShowNoDriverItemPanel = Visibility.Visible;
                        }
                        else
                        {
                            utm.IsShowNoDriverItemPanel = Visibility.Collapsed;
                        }
                    }
                    
                }

                // Control UI For driver search result tip.
                utm.controlSearchResultTip(utm.CurrentSearchString, utm.currentSelectedCategory);
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, LiveUpdateManager.Instance.utm.ToString());
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out,"Execute");
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, "CategoryComboBoxCmd", ex.Message, "Execute", ex.StackTrace);
            }
        }
        #endregion Methon For ICommand
    }
}
