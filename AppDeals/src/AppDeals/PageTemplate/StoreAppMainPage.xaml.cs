using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

using AppDeals.Control;
using AppDeals.EventLog;
using AppDeals.Resources;
using AppDeals.Utility;
using AppDeals.Utils;
using GiftBox.Common;
using LorneTor.ZalreRio;
using LorneTor.ZalreRio.Manager;
using Promotion.Themes;

namespace AppDeals.PageTemplate
{
    /// <summary>
    /// Home page of the store: app bar with search, carousel, the exclusive row and one row per
    /// category of the product feed, or only the favourite apps when that box is checked.
    /// </summary>
    public sealed partial class StoreAppMainPage : Page
    {
        private const string className = "StoreAppMainPage";

        [DllImport("wininet.dll")]
        private static extern bool InternetGetConnectedState(out int Description, int ReservedValue);

        private NavigationService _ns;
        private bool _isLoading;

        public StoreAppMainPage()
        {
            this.InitializeComponent();
            this.Loaded += OnStoreAppMainPageLoaded;
        }

        private async void OnStoreAppMainPageLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded fires on every navigation back here; one load runs at a time.
            if (_isLoading)
            {
                return;
            }
            _isLoading = true;
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "OnStoreAppMainPageLoaded");
            try
            {
                AccessibilityGroup.ClearGroups();
                ShowFavoriteCheckBox.Content = Resource.ShowFavoriteCheckBoxText;
                StoreAppBar.LanguageChangeCallback();
                AppDealsPlugin.Instance().RequsetPageMode(false);
                AppDealsPlugin.Instance().SendBI(BI.Event.Defines.BI_SUBJECTS.TALDENO_APPSTORE, "APPSTORE_HOME", BI.Event.Defines.BI_PAGES.TALDENO_APPSTORE_HOME, BI.Event.Defines.BI_BEHAVIOR.EnterPage, "1", string.Empty, 1);

                NoInternetView.Visibility = Visibility.Collapsed;
                NoRpcView.Hide();
                LoadingView.Begin();

                // Without network the retry view is shown; without the service the reboot mask.
                if (!CheckInternetStatus())
                {
                    MiscUtils.WriteErrorCode(ERRORCODE.ErrorCode(ERRORCODE.MODULE_CODE, ERRORCODE.FUNC_INTERNET, ERRORCODE.FAIL_NOINTERNET_ERROR), "check internet error");
                    SetStoreFeatures(false);
                    NoInternetView.Visibility = Visibility.Visible;
                    return;
                }
                if (!await StoreMainPage.Instance.CheckRPCConnect(className, "OnStoreAppMainPageLoaded"))
                {
                    SetStoreFeatures(false);
                    NoRpcView.Show();
                    return;
                }

                // The feed is replaced only while nothing downloads: queued downloads hold the
                // items of the current feed.
                if (ZalreRioAdapter.Context.StorexAppList.ProductFeed == null || DownloadQueueManager.Context.GetQueueCount() == 0)
                {
                    await LoadProductFeed();
                }
                SetStoreFeatures(ZalreRioAdapter.Context.StorexAppList.ProductFeed != null);
                ShowCatalog();
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex);
            }
            finally
            {
                LoadingView.Stop();
                _isLoading = false;
                MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "OnStoreAppMainPageLoaded");
            }
        }

        /// <summary>
        /// Asks the service for the recommended apps of the current region and keeps them in the
        /// adapter's list, with the category names of the feed for search.
        /// </summary>
        private async Task LoadProductFeed()
        {
            string region = StoreMainPage.Instance.webApiRegion;
            string language = StoreMainPage.Instance.language;
            await Task.Run(() =>
            {
                try
                {
                    var fetchTask = ZalreRioAdapter.Context.RpcInstanceObj.GetType().GetMethod("GetStoreRecommendAppsV2Async_Json").
                                        Invoke(ZalreRioAdapter.Context.RpcInstanceObj, new object[] { region });
                    string responseJson = (string)fetchTask.GetType().GetProperty("Result").GetValue(fetchTask);
                    if (string.IsNullOrEmpty(responseJson))
                    {
                        MiscUtils.WriteErrorCode(ERRORCODE.ErrorCode(ERRORCODE.MODULE_CODE, ERRORCODE.FUNC_SOFTWAREINFO, ERRORCODE.FAIL_GETRECOMMENDAPPS_ERROR), "GetStoreRecommendAppsV2Async_Json return nothing");
                        return;
                    }
                    ZalreRioAdapter.Context.StorexAppList.SetProductFeed(responseJson, language);
                    ZalreRioAdapter.Context.StorexAppList.ClearCategoryNameMapping();
                    foreach (AppFeedItem feed in ZalreRioAdapter.Context.StorexAppList.ProductFeed.AppFeeds)
                    {
                        ZalreRioAdapter.Context.StorexAppList.SetCategoryNameMapping(feed.Name);
                    }
                }
                catch (Exception ex)
                {
                    MiscUtils.WriteExceptionLog(ex, "", "LoadProductFeed");
                }
            });
        }

        /// <summary>
        /// Fills the carousel and the rows from the feed. New containers are made each time, as
        /// the row controls detach themselves when unloaded.
        /// </summary>
        private void ShowCatalog()
        {
            ProductFeedItem feed = ZalreRioAdapter.Context.StorexAppList.ProductFeed;
            CarouselHost.Content = null;
            ExclusiveFeedList.ItemsSource = null;
            NormalFeedList.ItemsSource = null;
            if (feed == null)
            {
                return;
            }
            feed.UpdateShowItem();
            // The rows take their titles in the store's language here, whichever path loaded the feed.
            foreach (AppFeedItem row in feed.AppFeeds)
            {
                row.SetLanguage(StoreMainPage.Instance.language);
            }

            if (ShowFavoriteCheckBox.IsChecked == true)
            {
                AppFeedItem favorites = new AppFeedItem();
                favorites.Name = "Favorite";
                favorites.CurrentAppFeedMetadata = new AppFeedMetadata() { Title = Resource.ShowFavoriteCheckBoxText };
                favorites.AppList = feed.AppItemList.Values.Where(item => StoreMainPage.Instance.CheckTagApp(item.AppID)).ToList();
                NormalFeedList.ItemsSource = new List<AppFeedItem>() { favorites };
                return;
            }

            List<AppItem> carouselApps = feed.AppItemList.Values.Where(item => item.IsCarousel).ToList();
            if (carouselApps.Count > 0)
            {
                AppFeedItem carousel = new AppFeedItem();
                carousel.Name = "Carousel";
                carousel.AppList = carouselApps;
                CarouselHost.Content = new CarouselContainer() { DataContext = carousel };
            }
            // The feed named "Exclusive" (ExclusiveCategoryText) gets the exclusive row; every
            // other non-empty feed is a category row.
            ExclusiveFeedList.ItemsSource = feed.AppFeeds.Where(item => item.AppList.Count > 0 && IsExclusiveFeed(item)).ToList();
            NormalFeedList.ItemsSource = feed.AppFeeds.Where(item => item.AppList.Count > 0 && !IsExclusiveFeed(item)).ToList();
        }

        private static bool IsExclusiveFeed(AppFeedItem feed)
        {
            return string.Equals(feed.Name, "Exclusive", StringComparison.OrdinalIgnoreCase);
        }

        private void SetStoreFeatures(bool enable)
        {
            StoreAppBar.SetReloadFeature(true);
            StoreAppBar.SetSearchFeature(enable);
        }

        private void OnShowFavoriteChanged(object sender, RoutedEventArgs e)
        {
            ShowCatalog();
        }

        /// <summary>
        /// Called when a favourite is added or removed; only the favourites view lists by tag.
        /// </summary>
        public void UpdateTagAppUI()
        {
            if (ShowFavoriteCheckBox.IsChecked == true)
            {
                ShowCatalog();
            }
        }

        public bool AddToAccessibilityGroup(string key, UIElement rootElement, UIElement element, bool bOnlyConfineArrowKey = false)
        {
            return AccessibilityGroup.AddToAccessibilityGroup(key, rootElement, element, bOnlyConfineArrowKey);
        }

        /// <summary>
        /// Called before each navigation here. A navigation to this page while it is already
        /// shown (the reload button) raises no Loaded, so the catalogue is reloaded from
        /// LoadCompleted then.
        /// </summary>
        public void SetUpNavigationHandler(NavigationService ns)
        {
            _ns = ns;
            _ns.LoadCompleted -= NavigationService_LoadCompleted;
            _ns.LoadCompleted += NavigationService_LoadCompleted;
        }

        private void NavigationService_LoadCompleted(object sender, NavigationEventArgs e)
        {
            _ns.LoadCompleted -= NavigationService_LoadCompleted;
            if (e.Content == this && IsLoaded)
            {
                OnStoreAppMainPageLoaded(this, null);
            }
        }

        private bool CheckInternetStatus()
        {
            try
            {
                int description;
                return InternetGetConnectedState(out description, 0);
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex);
            }
            return false;
        }

        public void UIThemeChangeCallback(int style, int theme)
        {
            // Theme 0 selects the light dictionary and any other value the dark one.
            this.Dispatcher.Invoke(() =>
            {
                try
                {
                    MkThemeSelector.SetCurrentThemeDictionary(MainGrid, new Uri(theme == (int)UI_THEME.LIGHT
                        ? "pack://application:,,,/BriveriaAPPDeals;component/Styles/ZalreRioLightStyle.xaml"
                        : "pack://application:,,,/BriveriaAPPDeals;component/Styles/ZalreRioDarkStyle.xaml"));
                }
                catch (Exception ex)
                {
                    MiscUtils.WriteUnhandleExceptionLog(ex, "Dispatcher");
                }
            });
        }
    }
}
