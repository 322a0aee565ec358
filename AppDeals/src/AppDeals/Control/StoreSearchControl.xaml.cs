/*
 * Shows one app as a search-result card and keeps it in sync with the store's shared app list. On
 * load it swaps its DataContext for the matching item from that list, hides itself if there is
 * none, and then paints the background, icon and accessible name. The background comes from the
 * item's e_bg URL, or, when that is empty, from one of eight packaged card images picked by the
 * numeric app id. LayoutUpdated re-applies the background, keeps a single status subscription and
 * sends a one-time view BI event once the card lies fully inside its window. Clicks open the
 * shared detail page or add and remove the tag, and Dispose detaches the handlers and clears
 * images and DataContext.
 */
using System;
using System.Linq;
using BI.Event.Defines;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

using AppDeals.Resources;

using GiftBox.Common;

using LorneTor;
using System.Windows.Automation.Peers;
using LorneTor.ZalreRio;
using System.Windows.Media.Animation;
using AppDeals.PageTemplate;

namespace AppDeals.Control
{
    /// <summary>
    /// StoreSearchControl.xaml 的互動邏輯
    /// </summary>
    public sealed partial class StoreSearchControl : System.Windows.Controls.UserControl, IDisposable
    {
        /// <summary>
        /// Set once the view BI event has been sent, so that event goes out at most once per
        /// control instance.
        /// </summary>
        bool _hasViewed;
        /// <summary>
        /// Once true, SelectTempCardPlan returns at once, so the fallback image is built at most
        /// once; LayoutUpdated also sets it when the item has its own e_bg background.
        /// </summary>
        bool _setCardPlan;
        /// <summary>
        /// Last status the install glyph was updated for; starting at Invalid means the first call
        /// with any other status sets the glyph.
        /// </summary>
        AppStatus _appStatus;
        /// <summary>
        /// Brush for the e_bg background only; the fallback path builds its own local brush
        /// instead.
        /// </summary>
        private ImageBrush imageBrush;

        public delegate bool ViewItemHandle();

        public StoreSearchControl()
        {
            InitializeComponent();
            _hasViewed = false;
            _setCardPlan = false;
            _appStatus = AppStatus.Invalid;
            imageBrush = new ImageBrush();

            // LayoutUpdated fires on every layout pass, so its handler has to be repeatable
            // without side effects piling up.
            Loaded += OnStoreSearchControlLoaded;
            LayoutUpdated += UserControl_LayoutUpdated;
            LostMouseCapture += StoreSearchControlPointerExited;
        }      

        public void OnStoreSearchControlLoaded(object sender, RoutedEventArgs e)
        {
            // Replaces whatever was bound with the list's own instance, so status events and tag
            // checks act on the same object the rest of the store uses; a missing item or a
            // non-AppItem context gives null here.
            this.DataContext = ZalreRioAdapter.Context.StorexAppList.FindAppItemInList(DataContext as AppItem);

            var appItem = this.DataContext as AppItem;

            //the item is not available for search item!
            if(appItem == null)
            {
                // Hidden rather than Collapsed, so the card keeps its slot in the result layout.
                Visibility = Visibility.Hidden;
                return;
            }

            // A null or empty e_bg falls back to a packaged card image chosen from the app id.
            if (string.IsNullOrEmpty(appItem.CurrentMuiData.e_bg))
            {
                SelectTempCardPlan(appItem.AppID);
            }
            else
            {                
                imageBrush.ImageSource = StoreMainPage.Instance.GetBitmapImage(new Uri(appItem.CurrentMuiData.e_bg), 0, 0);
                mainGrid.Background = imageBrush;
            }
            
            ExclusiveTextBlock.Visibility = Visibility.Collapsed;

            appImage.Source = StoreMainPage.Instance.GetBitmapImage(new Uri(appItem.CurrentMuiData.Icon), 0, 0);

            FocusBtn.SetValue(AutomationProperties.NameProperty, appItem.CurrentMuiData.narrator);

            UpdateUiByAppStatus(this, appItem.Status);
            // From here on UpdateUiByAppStatus runs on every status change; LayoutUpdated's
            // remove-then-add keeps this to one subscription.
            appItem.AppStatusChangedEvent += UpdateUiByAppStatus;                 
        }

        public void OnStoreSearchControlUnLoaded(object sender, RoutedEventArgs e)
        {
            // Looks the item up again so the handler is removed from the same list instance it was
            // added to.
            var appItem = ZalreRioAdapter.Context.StorexAppList.FindAppItemInList(DataContext as AppItem);
            if (appItem != null)
            {
                appItem.AppStatusChangedEvent -= UpdateUiByAppStatus;
            }
            
            Dispose();
        }

        private void FocusBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            if (SummaryGrid.Visibility == Visibility.Collapsed)
            {
                SummaryGrid.Visibility = Visibility.Visible;
            }
        }

        private void FocusBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            if (SummaryGrid.Visibility == Visibility.Visible)
            {
                SummaryGrid.Visibility = Visibility.Collapsed;
            }
        }

        private void StoreSearchControlPointerEntered(object sender, MouseEventArgs e)
        {   
            if(SummaryGrid.Visibility == Visibility.Collapsed)
            {
                SummaryGrid.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Also wired to LostMouseCapture, so the summary panel closes when capture is lost as well
        /// as on pointer exit.
        /// </summary>
        private void StoreSearchControlPointerExited(object sender, MouseEventArgs e)
        {
            if (SummaryGrid.Visibility == Visibility.Visible)
            {
                SummaryGrid.Visibility = Visibility.Collapsed;
            }
        }

        private void UserControl_LayoutUpdated(object sender, object e)
        {            
            // Any exception, such as a missing CurrentMuiData, is swallowed so a layout pass never
            // throws out of this handler.
            try
            {
                var appItem = DataContext as AppItem;
                if (appItem != null)
                {                    
                    if (string.IsNullOrEmpty(appItem.CurrentMuiData.e_bg))
                    {
                        SelectTempCardPlan(appItem.AppID);
                    }
                    else
                    {
                        // Marks the card plan as settled, so a later fallback never overwrites the
                        // e_bg background set on load.
                        _setCardPlan = true;
                    }
                    IsViewed();
                    // Removing a handler that is not attached does nothing, so this pair leaves
                    // exactly one subscription however often layout runs.
                    appItem.AppStatusChangedEvent -= UpdateUiByAppStatus;
                    appItem.AppStatusChangedEvent += UpdateUiByAppStatus;
                    UpdateUiByAppStatus(sender, appItem.Status);
                }
            }
            catch (Exception)
            {
            }
        }

        private void UpdateUiByAppStatus(object sender, AppStatus status)
        {
            if (DataContext == null)
            {
                return;
            }
            // Tag state and its narrator name are refreshed before the status check below, so they
            // update even when the status itself is unchanged.
            TagButton.IsChecked = StoreMainPage.Instance.CheckTagApp((DataContext as AppItem).AppID);

            if (TagButton.IsChecked ?? false)
            {
                TagButton.SetValue(AutomationProperties.NameProperty, AppDeals.Resources.Resource.UnfavoriteText);
            }
            else
            {
                TagButton.SetValue(AutomationProperties.NameProperty, AppDeals.Resources.Resource.AddToFavorateText);
            }

            // The glyph is only touched when the status differs from the last one handled.
            if (_appStatus == status)
            {
                return;
            }

            // Only Downloaded and Installed show the glyph; every other status hides it while
            // keeping its space.
            switch (status)
            {
                case AppStatus.Downloaded:
                case AppStatus.Installed:
                    AppGlyphStatus.Visibility = Visibility.Visible;
                    break;

                default:
                    AppGlyphStatus.Visibility = Visibility.Hidden;
                    break;
            }

            _appStatus = status;
        }

        private void SelectTempCardPlan(string id)
        {
            if (_setCardPlan)
                return;

            int index = 0;
            try
            {
                // A non-numeric or null id throws and is mapped to index 0, which selects card
                // colour 1.
                index = int.Parse(id);
            }
            catch(Exception)
            {
                index = 0;
            }
            finally
            {
                // The finally block runs on both paths, so the flag is set and a background is
                // applied whether or not parsing worked.
                _setCardPlan = true;
                // For non-negative ids the suffix is 1 to 8, e.g. id "13" gives 13 % 8 = 5, so
                // "color6".
                string file = $"briveria_taldeno_cards_color{(index % 8) + 1}.png";
                ImageBrush imageBrush = new ImageBrush();
                imageBrush.ImageSource = StoreMainPage.Instance.GetBitmapImage(new Uri($"pack://application:,,,/BriveriaAPPDeals;component/Assets/HDCardPlan/{file}", UriKind.Absolute), 0, 0);
                mainGrid.Background = imageBrush;
            }
        }        

        public void Dispose()
        {
            try
            {
                // After this the control no longer reacts to load, layout or capture events.
                Loaded -= OnStoreSearchControlLoaded;
                Unloaded -= OnStoreSearchControlUnLoaded;
                LayoutUpdated -= UserControl_LayoutUpdated;
                LostMouseCapture -= StoreSearchControlPointerExited;

                imageBrush.ImageSource = null;
                appImage.Source = null;
                // With DataContext cleared, UpdateUiByAppStatus returns at once and the layout
                // handler finds no item.
                DataContext = null;

                GC.SuppressFinalize(this);
            }
            catch (Exception e)
            {
            }
        }

        private bool IsViewed()
        {
            if (_hasViewed)
            {
                return _hasViewed;
            }
            else if (IsUserVisible(this, Window.GetWindow(this)) && !_hasViewed)
            {
                var appItem = DataContext as AppItem;

                AppDealsPlugin.Instance().SendBI(BI_SUBJECTS.TALDENO_APPSTORE, appItem.DisplayName, BI_PAGES.TALDENO_APPSTORE_SEARCH, BI_BEHAVIOR.View, appItem.AppID);

                _hasViewed = true;
            }
            
            return _hasViewed;
        }

        static bool IsUserVisible(FrameworkElement element, FrameworkElement container)
        {
            if (!element.IsVisible)
                return false;

            // Maps the card's own rectangle into window coordinates; both corners must fall
            // inside, so a window 800 wide and a card spanning x 700 to 900 gives false.
            Rect bounds = element.TransformToAncestor(container).TransformBounds(new Rect(0.0, 0.0, element.ActualWidth, element.ActualHeight));
            Rect rect = new Rect(0.0, 0.0, container.ActualWidth, container.ActualHeight);
            return rect.Contains(bounds.TopLeft) && rect.Contains(bounds.BottomRight);
        }

        /// <summary>
        /// Counts the element as seen when it overlaps the container horizontally and at least 75%
        /// of its width is inside, e.g. width 200 with left at -40 leaves 160/200 = 0.8, true,
        /// while left at -60 leaves 0.7, false.
        /// </summary>
        private bool IsVisibleToUserLeftRight(FrameworkElement element, FrameworkElement container)
        {
            if (element == null || container == null)
            {
                return false;
            }

            if (element.Visibility != Visibility.Visible)
            {
                return false;
            }

            Rect elementBounds = element.TransformToVisual(container).TransformBounds(new Rect(0.0, 0.0, element.ActualWidth, element.ActualHeight));
            Rect containerBounds = new Rect(0.0, 0.0, container.ActualWidth, container.ActualHeight);

            if (elementBounds.Right > containerBounds.Left && elementBounds.Left < containerBounds.Right)
            {
                if (elementBounds.Left < containerBounds.Left)
                {
                    return (((elementBounds.Right - containerBounds.Left) / elementBounds.Width) < 0.75) ? false : true;
                }
                else if (elementBounds.Right > containerBounds.Right)
                {
                    return (((containerBounds.Right - elementBounds.Left) / elementBounds.Width) < 0.75) ? false : true;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same 75% rule as the horizontal check, applied to height against the container's top and
        /// bottom.
        /// </summary>
        private bool IsVisibleToUserTopBottom(FrameworkElement element, FrameworkElement container)
        {
            if (element == null || container == null)
            {
                return false;
            }

            if (element.Visibility != Visibility.Visible)
            {
                return false;
            }

            Rect elementBounds = element.TransformToVisual(container).TransformBounds(new Rect(0.0, 0.0, element.ActualWidth, element.ActualHeight));
            Rect containerBounds = new Rect(0.0, 0.0, container.ActualWidth, container.ActualHeight);

            if (elementBounds.Bottom > containerBounds.Top && elementBounds.Top < containerBounds.Bottom)
            {
                if (elementBounds.Top < containerBounds.Top)
                {
                    return (((elementBounds.Bottom - containerBounds.Top) / elementBounds.Height) < 0.75) ? false : true;
                }
                else if (elementBounds.Bottom > containerBounds.Bottom)
                {
                    return (((containerBounds.Bottom - elementBounds.Top) / elementBounds.Height) < 0.75) ? false : true;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Applies the current style and theme to the shared detail page, hooks it to the main
        /// frame's navigation, navigates there with this app item as extra data, then registers a
        /// backward-button key "DetailPage:" plus the app id.
        /// </summary>
        void FocusButtonRelease(object sender, MouseButtonEventArgs e)
        {
            StoreMainPage.Instance._StoreAppDetailPage.UIThemeChangeCallback(StoreMainPage.Instance._Style, StoreMainPage.Instance._Theme);
            StoreMainPage.Instance._StoreAppDetailPage.SetUpNavigationHandler(ZalreRioAdapter.Context.AppMainFrame.NavigationService);
            ZalreRioAdapter.Context.AppMainFrame.Navigate(StoreMainPage.Instance._StoreAppDetailPage, DataContext);

            AppDealsPlugin.Instance().SendBackwardButton("DetailPage:" + (DataContext as AppItem).AppID);
        }

        private void TagButton_Click(object sender, RoutedEventArgs e)
        {
            // The toggle has already flipped when Click runs, so checked means the app was just
            // added; the BI subject gets an ADDLIKE_ or CANCELLIKE_ prefix to match.
            if (TagButton.IsChecked ?? false)
            {
                StoreMainPage.Instance.AddTagApp((DataContext as AppItem).AppID);
                AppDealsPlugin.Instance().SendBI(BI_SUBJECTS.TALDENO_APPSTORE, "ADDLIKE_" + (DataContext as AppItem).DisplayName, BI_PAGES.TALDENO_APPSTORE_SEARCH, BI_BEHAVIOR.Click, (DataContext as AppItem).AppID);
            }
            else
            {
                StoreMainPage.Instance.RemoveTagApp((DataContext as AppItem).AppID);
                AppDealsPlugin.Instance().SendBI(BI_SUBJECTS.TALDENO_APPSTORE, "CANCELLIKE_" + (DataContext as AppItem).DisplayName, BI_PAGES.TALDENO_APPSTORE_SEARCH, BI_BEHAVIOR.Click, (DataContext as AppItem).AppID);
            }
        }

        private void FocusBtn_Click(object sender, RoutedEventArgs e)
        {
            // Same navigation steps as FocusButtonRelease, triggered by the button's Click instead
            // of a mouse release.
            StoreMainPage.Instance._StoreAppDetailPage.UIThemeChangeCallback(StoreMainPage.Instance._Style, StoreMainPage.Instance._Theme);
            StoreMainPage.Instance._StoreAppDetailPage.SetUpNavigationHandler(ZalreRioAdapter.Context.AppMainFrame.NavigationService);
            ZalreRioAdapter.Context.AppMainFrame.Navigate(StoreMainPage.Instance._StoreAppDetailPage, DataContext);

            AppDealsPlugin.Instance().SendBackwardButton("DetailPage:" + (DataContext as AppItem).AppID);
        }
    }
}
