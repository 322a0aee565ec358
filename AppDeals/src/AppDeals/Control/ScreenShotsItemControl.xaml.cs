/*
 * Shows one screenshot thumbnail from an AppItemMuiDataScreenshot data context, inside a focusable
 * button. Clicking it stores the button on the shared detail page and opens that screenshot by
 * URL. Gaining focus asks the detail page to scroll its screenshot container to the same URL, and
 * unloading clears the image source.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Media;
using GiftBox.Common;
using AppDeals.PageTemplate;

namespace AppDeals.Control
{
    /// <summary>
    /// 應用程式容器
    /// </summary>
    public partial class ScreenShotsItemControl : UserControl
    {
        private VisualStates _visualStates;

        public ScreenShotsItemControl()
        {
            this.InitializeComponent();
            //custom code
            this.Loaded += OnScreenShotsItemControlLoaded;
            this.Unloaded += OnScreenShotsItemControlUnLoaded;
        }

        public void OnScreenShotsItemControlLoaded(object sender, RoutedEventArgs e)
        {
            AppItemMuiDataScreenshot dataItem = this.DataContext as AppItemMuiDataScreenshot;
            // The data context must be an AppItemMuiDataScreenshot with a URL; a null context or
            // URL throws here. Its narrator text becomes the button's accessible name.
            this.ScreenShotImage.ImageSource = AppDeals.PageTemplate.StoreMainPage.Instance.GetBitmapImage(new Uri(dataItem.URL));
            this.FocusBtn.SetValue(AutomationProperties.NameProperty, dataItem.Narrator);
            this.ScreenShotImage.Stretch = Stretch.Fill;
        }

        public void OnScreenShotsItemControlUnLoaded(object sender, RoutedEventArgs e)
        {
            this.ScreenShotImage.ImageSource = null;
            GC.SuppressFinalize(this);
        }

        public void GetFocus()
        {
            this.FocusBtn.Focus();
        }

        private void FocusBtn_Click(object sender, RoutedEventArgs e)
        {
            // Stores the clicked button on the detail page before the screenshot view is opened
            // with the same URL.
            AppDeals.PageTemplate.StoreMainPage.Instance._StoreAppDetailPage.LastFocusBtn = sender as Button;
            AppItemMuiDataScreenshot dataItem = this.DataContext as AppItemMuiDataScreenshot;
            AppDeals.PageTemplate.StoreMainPage.Instance._StoreAppDetailPage.Show(dataItem.URL);
        }

        private void FocusBtn_GotFocus(object sender, RoutedEventArgs e)
        {
            AppItemMuiDataScreenshot dataItem = this.DataContext as AppItemMuiDataScreenshot;
            AppDeals.PageTemplate.StoreMainPage.Instance._StoreAppDetailPage.UpdateScreenShotViewContainerScroll(dataItem.URL);
        }
    }
}
