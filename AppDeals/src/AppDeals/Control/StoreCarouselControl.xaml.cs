/*
 * Carousel tile that shows one app's cover image and opens that app's detail page when its focus
 * button is released. When loaded, it swaps its DataContext for the matching item from the shared
 * app list and sets the button caption, the accessibility name and the image from that item. A
 * mask is shown while the mouse is over the tile or the button has focus, and hidden when the
 * mouse leaves, loses capture, or the button loses focus. On unload it detaches the handlers
 * attached in the constructor and clears content, image and DataContext.
 */
using AppDeals.PageTemplate;
using LorneTor.ZalreRio;
using GiftBox.Common;
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
namespace AppDeals.Control
{
	/// <summary>
	/// Interaction logic for StoreCarouselControl.xaml
	/// </summary>
	public sealed partial class StoreCarouselControl : UserControl, IDisposable
	{
		/// <summary>
		/// Bitmap currently displayed; a new one replaces it on each load.
		/// </summary>
		private BitmapImage imSrc;

        public StoreCarouselControl()
        {
			this.InitializeComponent();
			this.imSrc = new BitmapImage();
			base.Loaded += this.StoreCarouselControlLoaded;
			base.Unloaded += this.StoreCarouselControlUnLoaded;
			base.MouseEnter += this.StoreCarouselPointerEntered;
			base.MouseLeave += this.StoreCarouselPointerExited;
			base.LostMouseCapture += this.StoreCarouselPointerExited;
			this.FocusButton.GotFocus += this.FocusButtonGotFocus;
			this.FocusButton.LostFocus += this.FocusButtonLostFocus;
		}

		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
		}

		private void StoreCarouselControlLoaded(object sender, RoutedEventArgs e)
		{
			bool flag = base.DataContext == null;
			if (!flag)
			{
				// The bound item is replaced by the result of looking it up in the shared app
				// list; if that result is not an AppItem, nothing further is set.
				base.DataContext = LorneTor.ZalreRio.ZalreRioAdapter.Context.StorexAppList.FindAppItemInList(base.DataContext as AppItem);
				AppItem appItem = base.DataContext as AppItem;
				bool flag2 = appItem != null;
				if (flag2)
				{
					this.FocusButton.Content = appItem.DisplayName;
					this.FocusButton.SetValue(AutomationProperties.NameProperty, appItem.CurrentMuiData.narrator);
					// Only the tile whose TabIndex is 1 stays a tab stop, so keyboard tabbing
					// enters the carousel at one tile.
					bool flag3 = base.TabIndex != 1;
					if (flag3)
					{
						this.FocusButton.IsTabStop = false;
					}
					this.imSrc = new BitmapImage();
					// Properties must be set between BeginInit and EndInit to take effect. The
					// tick-count query suffix gives each load a distinct URI, so the cover is
					// fetched again rather than reused.
					this.imSrc.BeginInit();
					this.imSrc.CacheOption = BitmapCacheOption.None;
					this.imSrc.UriSource = new Uri(appItem.CurrentMuiData.CarouselCover + "?" + DateTime.Now.Ticks.ToString());
					this.imSrc.EndInit();
					this.Source = this.imSrc;
				}
			}
		}

		private void StoreCarouselControlUnLoaded(object sender, RoutedEventArgs e)
		{
			// Detaching the Loaded handler here means a later Loaded event on this instance no
			// longer runs the setup above.
			this.Loaded -= this.StoreCarouselControlLoaded;
			this.Unloaded -= this.StoreCarouselControlUnLoaded;
			this.MouseEnter -= this.StoreCarouselPointerEntered;
			this.MouseLeave -= this.StoreCarouselPointerExited;
			this.LostMouseCapture -= this.StoreCarouselPointerExited;
			this.FocusButton.Content = "";
			this.FocusButton.GotFocus -= this.FocusButtonGotFocus;
			this.FocusButton.LostFocus -= this.FocusButtonLostFocus;
			this.Source = null;
			base.DataContext = null;
			Dispose();
		}

		private void StoreCarouselPointerEntered(object sender, MouseEventArgs e)
		{
			this.CarouselMask.Visibility = Visibility.Visible;
		}

		private void StoreCarouselPointerExited(object sender, MouseEventArgs e)
		{
			this.CarouselMask.Visibility = Visibility.Collapsed;
		}

		private void FocusButtonGotFocus(object sender, RoutedEventArgs e)
		{
			this.CarouselMask.Visibility = Visibility.Visible;
		}

		private void FocusButtonLostFocus(object sender, RoutedEventArgs e)
		{
			this.CarouselMask.Visibility = Visibility.Collapsed;
		}

        public ImageSource Source
        {
            get
            {
                return this.CarouselImage.Source;
            }
            set
            {
                this.CarouselImage.Source = value;
            }
        }

        /// <summary>
        /// Only raises the InternalNavigate flag on the shared context.
        /// </summary>
        private void StoreCarouselControlPointerReleased(object sender, MouseEventArgs e)
		{
			LorneTor.ZalreRio.ZalreRioAdapter.Context.InternalNavigate = true;
		}

		/// <summary>
		/// Any exception from SuppressFinalize is swallowed.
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
		/// <summary>
		/// Mouse-button and routed-event overloads both lead to the same navigation.
		/// </summary>
		private void FocusButtonRelease(object sender, MouseButtonEventArgs e)
		{
			this.NavigateToDetail();
		}
		private void FocusButtonRelease(object sender, RoutedEventArgs e)
		{
			this.NavigateToDetail();
		}
		/// <summary>
		/// Mirrors the reload sequence on the cached detail page, passing the tile's app as extra
		/// data. The plugin then gets a back-button tag such as "DetailPage:123" for AppID "123".
		/// </summary>
		private void NavigateToDetail()
		{
			StoreMainPage.Instance._StoreAppDetailPage.UIThemeChangeCallback(StoreMainPage.Instance._Style, StoreMainPage.Instance._Theme);
			StoreMainPage.Instance._StoreAppDetailPage.SetUpNavigationHandler(LorneTor.ZalreRio.ZalreRioAdapter.Context.AppMainFrame.NavigationService);
			LorneTor.ZalreRio.ZalreRioAdapter.Context.AppMainFrame.Navigate(StoreMainPage.Instance._StoreAppDetailPage, this.DataContext);
			AppDealsPlugin.Instance().SendBackwardButton("DetailPage:" + (this.DataContext as AppItem).AppID);
		}
	}
}
