/*
 * Toggles whether the driver page shows only the latest drivers, taking the checked state as the
 * command parameter. Execute stores the choice on the page view model and in local app settings,
 * and shows a loading state. It then applies the filter to every category on a worker thread while
 * counting the collapsed ones. Afterwards it refreshes the categories, ends loading, and sets the
 * visibility of the no-driver panel and the one-button download.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using LorneTor.LiveUpdatePage_v2.DriverToolPage.ViewModel;
using Windows.Storage;

namespace LorneTor.LiveUpdatePage_v2.DriverToolPage.ViewModel
{
    public class CheckBoxCmd : ICommand
    {
        private readonly string className = "CheckBoxCmd";

        private ObservableCollection<DriverCategoryVM> _driverCategoryList;
        private List<DriverCategoryVM> _allDrivers;
        private Dispatcher dispatcher;
        private readonly string isShowLatestDriverKey = "IsShowLastestDriver";
        private UpdateDriverToolPageVM utm;

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="drivers"></param>
        /// <param name="allDrivers"></param>
        /// <param name="vm"></param>
        public CheckBoxCmd(ObservableCollection<DriverCategoryVM> drivers, List<DriverCategoryVM> allDrivers, UpdateDriverToolPageVM vm)
        {
            _driverCategoryList = drivers;
            _allDrivers = allDrivers;
            dispatcher = Dispatcher.CurrentDispatcher;
            utm = vm;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public async void Execute(object parameter)
        {
            try
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "[UI][Button] Latest - Show/Hide latest drivers.");
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, "Execute");

                // The parameter must be a boxed bool. Null or any other type throws, and the outer
                // catch logs it.
                bool isChecked = (bool)parameter;
                int collapsedCount = 0;

                utm.IsShowLastestDriver = isChecked;
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "IsShowLastestDriver: " + isChecked);

                // Persists the choice in the app's local settings under the IsShowLastestDriver
                // key, so it outlives the session.
                ApplicationData.Current.LocalSettings.Values[isShowLatestDriverKey] = isChecked;

                utm.controlLoadingHandler(null, true);// Start Loading.

                // New implementation to make it have no corruption on Driver List and Search Layout 
                await Task.Run(() =>
                {
                    try
                    {
                        // This loop runs on a thread pool thread and writes collapsedCount through
                        // the closure. The count is read only after the await completes.
                        foreach (var allCategory in _allDrivers)
                        {
                            allCategory.checkBoxHandler(isChecked);

                            if (allCategory.IsVisibility == Visibility.Collapsed)
                            {
                                collapsedCount++;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // An exception ends the loop early and is only logged, so collapsedCount
                        // covers just the categories handled so far while the rest of Execute
                        // continues.
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, e.Message, "Execute", e.StackTrace);
                    }
                });


                // When Execute is invoked on the UI thread, the code after the await resumes
                // there, so these view-model updates run on that thread.
                utm.modifyCategoryHandler(null, null);
                utm.controlLoadingHandler(null, false); // End Loading.

                // If driver total is zero or all driver is collapsed, show "No Driver Item Panel" For "Last Version" page.
                if (string.IsNullOrEmpty(utm.CurrentSearchString))
                {
                    // The panel is updated only when there is no search text and either the
                    // all-categories entry or no category is selected. Otherwise it keeps its
                    // previous state.
                    if (utm.currentSelectedCategory == LiveUpdateManager.Instance.resourceLoader.GetString("DriverCategoryAllStr") || utm.currentSelectedCategory == null)
                    {
                        // Example: with 3 categories all collapsed, collapsedCount is 3 and the
                        // panel is shown. With an empty list the Count check fails, so the panel
                        // stays collapsed.
                        if (collapsedCount == _allDrivers.Count && _allDrivers.Count != 0)
                        {
                            utm.IsShowNoDriverItemPanel = Visibility.Visible;
                        }
                        else
                        {
                            utm.IsShowNoDriverItemPanel = Visibility.Collapsed;
                        }
                    }
                }

                if (isChecked)
                {
                    utm.IsShowOneBtnDownload = Visibility.Visible;
                }
                else
                {
                    utm.IsShowOneBtnDownload = Visibility.Collapsed;
                }

                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, LiveUpdateManager.Instance.utm.ToString());
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out, "Execute");
            }
            catch (Exception ex)
            {
                // An async void method passes exceptions to no caller, so they are caught and
                // logged here.
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, "Execute", ex.StackTrace);
            }
        }
    };
}
