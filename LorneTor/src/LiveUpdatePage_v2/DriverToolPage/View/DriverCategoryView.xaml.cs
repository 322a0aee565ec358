using LorneTor.LiveUpdatePage_v2.DriverToolPage.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace LorneTor.LiveUpdatePage_v2.DriverToolPage.View
{
    /// <summary>
    /// DriverCategoryView.xaml 的互動邏輯
    /// </summary>
    public sealed partial class DriverCategoryView : UserControl, IDisposable
    {
        private DriverCategoryVM vm;
        readonly String className = "DriverCategoryView";

        public DriverCategoryView()
        {
            InitializeComponent();
            this.Loaded += DriverCategoryView_Loaded;
            this.Unloaded += DriverCategoryView_Unloaded;
        }

        /// <summary>
        /// vm stays null if Loaded failed. Detaching here stops the VM from rebuilding the
        /// list of a control that has left the tree.
        /// </summary>
        private void DriverCategoryView_Unloaded(object sender, RoutedEventArgs e)
        {
            if (vm != null)
            {
                vm.modifyDriversHandler -= modifyDriverList;
            }
        }

        public void Dispose()
        {
            try
            {
                this.Loaded -= DriverCategoryView_Loaded;
                this.Unloaded -= DriverCategoryView_Unloaded;
                GC.SuppressFinalize(this);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Rebuilds the whole list from vm.BriveriaDrivers. Dispatcher.Invoke runs the rebuild on
        /// the UI thread and blocks the raising thread until it finishes.
        /// </summary>
        public void modifyDriverList(object sender, EventArgs args)
        {
            try
            {
                Dispatcher.Invoke(new Action(() => {
                    try
                    {
                        // The list is filled through Items rather than ItemsSource, so changes in
                        // the VM show only after this rebuild.
                        DriverInfoList.Items.Clear();
                        foreach (DriverInfoVM itemSource in vm.BriveriaDrivers)
                        {
                            DriverInfoList.Items.Add(itemSource);
                        }
                    }
                    catch (Exception ex)
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, "modifyCategory", ex.StackTrace, 64);
                    }
                    
                }));
                
            }
            catch(Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, "modifyCategory", ex.StackTrace, 70);
            }

        }

        private void DriverCategoryView_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // DataContext must be a DriverCategoryVM. Any failure here is logged, and the
                // handler is then not registered.
                vm = (DriverCategoryVM)this.DataContext;
                DriverInfoList.Items.Clear();

                foreach (DriverInfoVM itemSource in vm.BriveriaDrivers)
                {
                    DriverInfoList.Items.Add(itemSource);
                }

                // prevent modify handler was registed twice
                vm.modifyDriversHandler -= modifyDriverList;
                // modify handler: it will be registed everytimes when control is recreated
                vm.modifyDriversHandler += modifyDriverList;

            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, "DriverCategoryView_Loaded", ex.StackTrace, 91);
            }
        }
    }
}
