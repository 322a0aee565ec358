/*
 * Renders one app tile. On load it swaps its data context for the matching AppItem from the shared
 * store list, loads the icon, and shows a status glyph when the app is installed or has an update.
 * Every layout pass subscribes again to the item's status changes, refreshes the glyph and sends
 * at most one view analytics event per control instance. Releasing the mouse on the tile opens the
 * shared detail page, and Unloaded unsubscribes and clears the image and data. Two helpers test
 * whether at least three quarters of an element lies inside a container, horizontally or
 * vertically.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using GiftBox.Common;
using AppDeals.PageTemplate;
using LorneTor.ZalreRio;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using AppDeals.Utils;

namespace AppDeals.Control
{
    /// <summary>
    /// 應用程式容器
    /// </summary>
    public sealed partial class NormalItemControl : Border, IDisposable
    {
        /// <summary>
        /// Set once the view event has been sent, so IsViewed reports each tile at most once.
        /// </summary>
        private bool _hasViewed;
        /// <summary>
        /// Created in the constructor and initialized in the Loaded handler.
        /// </summary>
        private BitmapImage imSrc;
        public NormalItemControl()
        {
            _hasViewed = false;
            imSrc = new BitmapImage();
            this.InitializeComponent();
            this.Loaded += this.OnNormalItemControlLoaded;
            this.Unloaded += OnNormalItemControlUnLoaded;
            this.LayoutUpdated += OnNormalItemControlLayoutUpdated;
        }

        public void OnNormalItemControlLoaded(object sender, RoutedEventArgs e)
        {
            // Replaces the bound item with the instance from the store's app list, so status
            // events come from that shared instance. If the lookup returns null, nothing below
            // runs.
            this.DataContext = ZalreRioAdapter.Context.StorexAppList.FindAppItemInList(this.DataContext as AppItem);
            AppItem appItem = this.DataContext as AppItem;
            if (appItem != null)
            {
                imSrc.BeginInit();
                imSrc.CacheOption = BitmapCacheOption.None;
                // Adding the current ticks as a query string gives every load a distinct URI.
                // Together with CacheOption None, this keeps the image from being reused from an
                // earlier load of the same address.
                imSrc.UriSource = new Uri(appItem.CurrentMuiData.Icon + "?" + DateTime.Now.Ticks.ToString());
                imSrc.EndInit();
                appImage.Source = imSrc;

                // Sets the glyph for the current status before subscribing to later changes.
                UpdateUiByAppStatus(this, appItem.Status);
                appItem.AppStatusChangedEvent += UpdateUiByAppStatus;
                this.SetValue(AutomationProperties.NameProperty, appItem.CurrentMuiData.narrator);
            }
        }

        public void OnNormalItemControlUnLoaded(object sender, RoutedEventArgs e)
        {
            AppItem appItem = this.DataContext as AppItem;
            if (appItem != null)
            {
                appItem.AppStatusChangedEvent -= UpdateUiByAppStatus;
            }

            this.Loaded -= this.OnNormalItemControlLoaded;
            this.Unloaded -= this.OnNormalItemControlUnLoaded;
            this.LayoutUpdated -= this.OnNormalItemControlLayoutUpdated;
  
            appImage.Source = null;
            this.DataContext = null;
            Dispose();
        }

        private void OnNormalItemControlLayoutUpdated(object sender, EventArgs e)
        {
            AppItem appItem = this.DataContext as AppItem;
            try
            {
                if (appItem != null)
                {
                    // Removing the handler before adding it keeps exactly one subscription,
                    // however many layout passes run.
                    appItem.AppStatusChangedEvent-= UpdateUiByAppStatus;
                    appItem.AppStatusChangedEvent += UpdateUiByAppStatus;
                    UpdateUiByAppStatus(sender, appItem.Status);
                    // Runs on every layout pass, but IsViewed sends the event only the first time.
                    IsViewed();
                }
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, string.Empty, "OnNormalItemControlLayoutUpdated");
            }
        }

        private void UpdateUiByAppStatus(object sender, AppStatus status)
        {
            // The glyph shows for the installed and update states and is hidden for every other
            // status.
            if (status == AppStatus.installed || status == AppStatus.update)
            {
                this.AppGlyphStatus.Visibility = Visibility.Visible;
            }
            else
            {
                this.AppGlyphStatus.Visibility = Visibility.Collapsed;
            }
        }

        public void Dispose()
        {
            try
            {
                GC.SuppressFinalize(this);
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, string.Empty, "Dispose");
            }
        }

        /// <summary>
        /// Sends the view event on the first call and returns true on that call and every later
        /// one. It does not check whether the tile is on screen.
        /// </summary>
        private bool IsViewed()
        {
            if (_hasViewed)
            {
                return _hasViewed;
            }
            if (!_hasViewed)
            {
                AppItem item = this.DataContext as AppItem;

                _hasViewed = true;
                AppDealsPlugin.Instance().SendBI(BI.Event.Defines.BI_SUBJECTS.TALDENO_APPSTORE, item.DisplayName, BI.Event.Defines.BI_PAGES.TALDENO_APPSTORE_HOME
                        , BI.Event.Defines.BI_BEHAVIOR.View, item.AppID, string.Empty);
            }
            return _hasViewed;
        }

        /// <summary>
        /// Returns true when the element is visible and at least 75 percent of its width, with its
        /// bounds moved into the container's coordinates, lies inside the container. For example, a
        /// 200-wide tile starting at -40 keeps 160/200 = 0.8 inside and counts, while one starting
        /// at -60 keeps 0.7 and does not.
        /// </summary>
        public bool IsVisibleToUserLeftRight(FrameworkElement element, FrameworkElement container)
        {
            if (element == null || container == null)
                return false;

            if (element.Visibility != Visibility.Visible)
                return false;

            Rect elementArea = element.TransformToVisual(container)
                              .TransformBounds(new Rect(0.0, 0.0, element.ActualWidth, element.ActualHeight));

            Rect intersection = new Rect(0.0, 0.0, container.ActualWidth, container.ActualHeight);

            // Some horizontal overlap is required first. A tile lying fully inside returns true,
            // and one that overhangs both sides is judged by its left edge only.
            if (elementArea.Right > intersection.Left && elementArea.Left < intersection.Right)
            {
                // going outside left
                if (elementArea.Left < intersection.Left)
                {
                    if ((elementArea.Right - intersection.Left) / elementArea.Width < 0.75)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }

                // going outside right
                if (elementArea.Right > intersection.Right)
                {
                    if ((intersection.Right - elementArea.Left) / elementArea.Width < 0.75)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies the same 75 percent test to the top and bottom edges, measured against the
        /// element's height.
        /// </summary>
        public bool IsVisibleToUserTopBottom(FrameworkElement element, FrameworkElement container)
        {
            if (element == null || container == null)
                return false;

            if (element.Visibility != Visibility.Visible)
                return false;

            Rect elementArea = element.TransformToVisual(container)
                              .TransformBounds(new Rect(0.0, 0.0, element.ActualWidth, element.ActualHeight));

            Rect intersection = new Rect(0.0, 0.0, container.ActualWidth, container.ActualHeight);

            if (elementArea.Bottom > intersection.Top && elementArea.Top < intersection.Bottom)
            {
                // going outside top
                if (elementArea.Top < intersection.Top)
                {
                    if ((elementArea.Bottom - intersection.Top) / elementArea.Height < 0.75)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }

                // going outside Bottom
                if (elementArea.Bottom > intersection.Bottom)
                {
                    if ((intersection.Bottom - elementArea.Top) / elementArea.Height < 0.75)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                return true;
            }

            return false;
        }

        private void FocusButtonRelease(object sender, MouseButtonEventArgs e)
        {
            // Follows the same path as Enter in the container: theme the shared detail page, give
            // it the main frame's navigation service, navigate with this tile's AppItem, then send
            // the detail-page key.
            AppDeals.PageTemplate.StoreMainPage.Instance._StoreAppDetailPage.UIThemeChangeCallback(AppDeals.PageTemplate.StoreMainPage.Instance._Style, AppDeals.PageTemplate.StoreMainPage.Instance._Theme);
            AppDeals.PageTemplate.StoreMainPage.Instance._StoreAppDetailPage.SetUpNavigationHandler(ZalreRioAdapter.Context.AppMainFrame.NavigationService);
            ZalreRioAdapter.Context.AppMainFrame.Navigate(AppDeals.PageTemplate.StoreMainPage.Instance._StoreAppDetailPage, this.DataContext);

            AppDealsPlugin.Instance().SendBackwardButton("DetailPage:" + (this.DataContext as AppItem).AppID);
        }
    }
}
