/*
 * A control for one downloaded item. A mouse-up anywhere on it opens Windows Explorer with the
 * item's temp_fullPath, read from a DriverInfoVM DataContext. A wrong DataContext or a failed
 * process start is caught and logged at ERROR level.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LorneTor.LiveUpdatePage_v2.DriverToolPage.ViewModel;
using System.Diagnostics;

namespace LorneTor.LiveUpdatePage_v2.DriverToolPage.View
{
    /// <summary>
    /// DownloadedItemView.xaml 的互動邏輯
    /// </summary>
    public partial class DownloadedItemView : UserControl
    {
        private const string className = "DownloadedItemView";
        public DownloadedItemView()
        {
            InitializeComponent();
            this.MouseUp -= new MouseButtonEventHandler(DownloadedItemView_MouseUp);
            this.MouseUp += new MouseButtonEventHandler(DownloadedItemView_MouseUp);
        }
        private void DownloadedItemView_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A DataContext of another type throws InvalidCastException. A null DataContext
                // passes the cast and fails when the property is read. Both are caught below.
                LorneTor.LiveUpdatePage_v2.DriverToolPage.ViewModel.DriverInfoVM driverInfo = (DriverInfoVM)this.DataContext;
                // The quotes keep a path with spaces as one argument to explorer.exe: C:\My
                // Drivers\a.exe becomes "C:\My Drivers\a.exe".
                string filePath = string.Format("\"{0}\"", driverInfo.temp_fullPath);
                Process.Start("explorer.exe", filePath);
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, "DownloadedItemView_MouseUp", ex.StackTrace, 46);
            }
        }
    }
}
