/*
 * Shows one screenshot, given as a URL string data context, scaled uniformly in a panel 216 pixels
 * narrower and shorter than the detail page. It follows the page size through the detail page's
 * LayoutChanged event from construction until Unloaded removes the subscription.
 */
using AppDeals.PageTemplate;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AppDeals.Control
{
    /// <summary>
    /// 應用程式容器
    /// </summary>
    public partial class ScreenShotZoomItem : UserControl
    {
        public ScreenShotZoomItem()
        {
            this.InitializeComponent();
            this.Loaded += this.ScreenShotZoomItem_Loaded;
            this.Unloaded += ScreenShotZoomItem_Unloaded;

            // Sized from the detail page at construction, so the first layout is right before any
            // LayoutChanged arrives. For example, a 1280x800 page gives a 1064x584 image area.
            this.SetSize(StoreAppDetailPage.Instance.Size.X, StoreAppDetailPage.Instance.Size.Y);
            StoreAppDetailPage.Instance.LayoutChanged += ScreenShotZoomItem_SizeChanged;
        }

        private void ScreenShotZoomItem_Loaded(object sender, RoutedEventArgs e)
        {
            string item = this.DataContext as string;
            this.ZoomImage.Source = AppDeals.PageTemplate.StoreMainPage.Instance.GetBitmapImage(new Uri(item));
            this.ZoomImage.Stretch = Stretch.Uniform;
        }

        private void ScreenShotZoomItem_Unloaded(object sender, RoutedEventArgs e)
        {
            StoreAppDetailPage.Instance.LayoutChanged -= ScreenShotZoomItem_SizeChanged;
            this.ZoomImage.Source = null;
            GC.SuppressFinalize(this);
        }

        private void ScreenShotZoomItem_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.SetSize(e.NewSize.Width, e.NewSize.Height);
        }

        private void SetSize(double w, double h)
        {
            this.stackPanel.Width = w - 216;
            this.stackPanel.Height = h - 216;
            this.ZoomImage.Width = w - 216;
            this.ZoomImage.Height = h - 216;
        }
    }
}
