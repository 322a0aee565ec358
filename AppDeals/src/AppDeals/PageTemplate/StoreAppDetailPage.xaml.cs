/*
 * Shows one app's details, driven by the navigation that brings the app in. SetUpNavigationHandler
 * must run before navigating here. Its LoadCompleted handler then swaps the navigation's AppItem
 * for the app list's own instance and puts it in DataContext. The Loaded handler checks network
 * and service, logs the visit and fills the page through ShowAppItem. When the page is already
 * loaded, LoadCompleted runs that handler itself. Child controls lay themselves out through the
 * static Instance, Size and LayoutChanged, and call back into the Show overloads, which open an
 * enlarged screenshot that HideZoom or Escape closes.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;

using AppDeals.Control;
using AppDeals.EventLog;
using AppDeals.Resources;
using AppDeals.Utils;
using GiftBox.Common;
using LorneTor.ZalreRio;
using Promotion.Themes;

namespace AppDeals.PageTemplate
{
    /// <summary>
    /// Detail page of one app (the navigation's extra data): deploy button, favourite button,
    /// screenshots with an enlarged view, description, developer and the app's links.
    /// </summary>
    public sealed partial class StoreAppDetailPage : Page
    {
        private const string className = "StoreAppDetailPage";

        /// <summary>
        /// The wininet call reports whether the system sees an internet connection; the flags it
        /// puts in Description are not read here.
        /// </summary>
        [DllImport("wininet.dll")]
        private static extern bool InternetGetConnectedState(out int Description, int ReservedValue);

        /// <summary>
        /// Holds only the newest page, so an older page left in memory is no longer reachable
        /// through Instance.
        /// </summary>
        private static StoreAppDetailPage _instance;
        /// <summary>
        /// Set by SetUpNavigationHandler; both NavigationService_LoadCompleted and
        /// NavigateToAppMainPage unhook from it, so it must be set before either runs.
        /// </summary>
        private NavigationService _ns;
        /// <summary>
        /// Null when the shown app has no screenshots, in which case
        /// UpdateScreenShotViewContainerScroll does nothing.
        /// </summary>
        private ScreenShotViewContainer _screenShotView;

        /// <summary>
        /// Raised on every size change of this page; the deploy button, the screenshot strip and
        /// the enlarged screenshot lay themselves out by it.
        /// </summary>
        public event EventHandler<SizeChangedEventArgs> LayoutChanged;

        /// <summary>
        /// The last created page; set before the XAML is loaded, as child controls read it in
        /// their constructors.
        /// </summary>
        public static StoreAppDetailPage Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Current width (X) and height (Y) of the page.
        /// </summary>
        public Point Size { get; private set; }

        /// <summary>
        /// The screenshot button that opened the enlarged view; it gets the focus back on close.
        /// </summary>
        public Button LastFocusBtn { get; set; }

        public StoreAppDetailPage()
        {
            _instance = this;
            this.InitializeComponent();
            this.Loaded += OnStoreAppDetailPageLoaded;
            // Size and LayoutChanged are kept current from here, so children read the page size
            // without measuring it themselves.
            this.SizeChanged += OnStoreAppDetailPageSizeChanged;
        }

        /// <summary>
        /// An async void handler has no caller that could observe an exception, so every failure is
        /// caught and logged inside it.
        /// </summary>
        private async void OnStoreAppDetailPageLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Without network or service the page shows nothing and the user is sent back to
                // the store's main page.
                if (!await CheckFunctionAvailable())
                {
                    NavigateToAppMainPage();
                    return;
                }
                // DataContext comes from NavigationService_LoadCompleted; it is null when the
                // extra data was not an AppItem or the lookup failed, and then only an error code
                // is written.
                AppItem item = DataContext as AppItem;
                if (item == null)
                {
                    MiscUtils.WriteErrorCode(ERRORCODE.ErrorCode(ERRORCODE.MODULE_CODE, ERRORCODE.FUNC_SOFTWAREINFO, ERRORCODE.FAIL_APPITEM_ERROR), "detail page item error");
                    return;
                }
                // The detail page asks for page mode true; the main page asks for false.
                AppDealsPlugin.Instance().RequsetPageMode(true);
                AppDealsPlugin.Instance().SendBI(BI.Event.Defines.BI_SUBJECTS.TALDENO_APPSTORE, item.DisplayName, BI.Event.Defines.BI_PAGES.TALDENO_APPSTORE_APP_DETAIL, BI.Event.Defines.BI_BEHAVIOR.EnterPage, item.AppID, string.Empty, 1);
                ShowAppItem(item);
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// The deploy button and the screenshot strip are made anew for each app, as both read
        /// their item when loaded.
        /// </summary>
        private void ShowAppItem(AppItem item)
        {
            // Closes an enlarged screenshot left open from the app shown before, as moving between
            // apps keeps the same page.
            HideZoom();
            ScreenshotsTitle.Text = Resource.ScreenshotsText;
            DescriptionTitle.Text = Resource.Description;
            DeveloperTitle.Text = Resource.Developer;
            PrivacyPolicyBtn.Content = Resource.Privacy_policy;
            TermsOfServiceBtn.Content = Resource.Terms_of_service;
            EulaBtn.Content = Resource.User_license_contract;
            ZoomCloseBtn.Content = Resource.CloseText;

            // An app without an icon URL gets no image instead of a failing Uri.
            AppIcon.Source = string.IsNullOrEmpty(item.CurrentMuiData?.Icon) ? null : StoreMainPage.Instance.GetBitmapImage(new Uri(item.CurrentMuiData.Icon));
            AutomationProperties.SetName(AppIcon, item.narrator_name);

            DeployHost.Content = new DeployButtonControl() { DataContext = item };

            // The screenshot strip and its title appear only when the app's data lists at least
            // one screenshot URL.
            bool hasScreenShots = item.CurrentMuiData != null && item.CurrentMuiData.Content.Count > 0;
            _screenShotView = hasScreenShots ? new ScreenShotViewContainer() { DataContext = item } : null;
            ScreenShotHost.Content = _screenShotView;
            ScreenshotsTitle.Visibility = hasScreenShots ? Visibility.Visible : Visibility.Collapsed;

            // Each link button carries its URL in Tag; OnLinkBtnClick reads it back from there.
            PrivacyPolicyBtn.Tag = item.CurrentMuiData?.privacy_policy_url;
            TermsOfServiceBtn.Tag = item.CurrentMuiData?.terms_of_service_url;
            EulaBtn.Tag = item.CurrentMuiData?.EULA_url;
            foreach (Button btn in new Button[] { PrivacyPolicyBtn, TermsOfServiceBtn, EulaBtn })
            {
                // A missing or empty URL hides its button, so a shown link button always has text
                // in Tag.
                btn.Visibility = string.IsNullOrEmpty(btn.Tag as string) ? Visibility.Collapsed : Visibility.Visible;
            }

            // The favourite state comes from the main page's tag list, so it matches the
            // favourites view there.
            CollectBtn.IsChecked = StoreMainPage.Instance.CheckTagApp(item.AppID);
            UpdateCollectBtnText();
        }

        private void OnStoreAppDetailPageSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Size is updated before LayoutChanged is raised, so handlers reading Size see the new
            // dimensions.
            Size = new Point(e.NewSize.Width, e.NewSize.Height);
            LayoutChanged?.Invoke(sender, e);
        }

        public void NavigationService_LoadCompleted(object sender, NavigationEventArgs e)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "NavigationService_LoadCompleted");
            // Unhooked at once, so the handler serves only the navigation it was set up for;
            // SetUpNavigationHandler hooks it again for the next one.
            _ns.LoadCompleted -= NavigationService_LoadCompleted;
            try
            {
                // The list's own instance is shown, so status changes reach this page.
                DataContext = ZalreRioAdapter.Context.StorexAppList.FindAppItemInList(e.ExtraData as AppItem);
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex);
                return;
            }
            // From one app's page to another's the page stays loaded, so no Loaded follows.
            if (IsLoaded)
            {
                // The handler ignores its event arguments, so null is passed.
                OnStoreAppDetailPageLoaded(this, null);
            }
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "NavigationService_LoadCompleted");
        }

        /// <summary>
        /// Must be called before navigating here, so the page receives the app as extra data.
        /// </summary>
        public void SetUpNavigationHandler(NavigationService ns)
        {
            _ns = ns;
            // Removing before adding keeps a repeated call from hooking the handler twice.
            _ns.LoadCompleted -= NavigationService_LoadCompleted;
            _ns.LoadCompleted += NavigationService_LoadCompleted;
        }

        private void OnCollectBtnClick(object sender, RoutedEventArgs e)
        {
            AppItem item = DataContext as AppItem;
            if (item == null)
            {
                return;
            }
            // The click has already toggled IsChecked, so it holds the user's new choice.
            if (CollectBtn.IsChecked == true)
            {
                StoreMainPage.Instance.AddTagApp(item.AppID);
            }
            else
            {
                StoreMainPage.Instance.RemoveTagApp(item.AppID);
            }
            UpdateCollectBtnText();
        }

        private void UpdateCollectBtnText()
        {
            CollectBtn.Content = CollectBtn.IsChecked == true ? Resource.AddToFavorateText : Resource.UnfavoriteText;
        }

        public void CollectBtnFocus()
        {
            CollectBtn.Focus();
        }

        private async void OnLinkBtnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // A button with no URL makes the Uri constructor throw, which is logged below.
                string url = (sender as Button).Tag as string;
                await Windows.System.Launcher.LaunchUriAsync(new Uri(url));
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// Opens the enlarged view on the screenshot at this index of the app's list.
        /// </summary>
        public void Show(int index)
        {
            AppItem item = DataContext as AppItem;
            // An index outside the list, or an app without data, opens nothing.
            if (item?.CurrentMuiData == null || index < 0 || index >= item.CurrentMuiData.Content.Count)
            {
                return;
            }
            Show(item.CurrentMuiData.Content[index]);
        }

        /// <summary>
        /// Opens the enlarged view on the screenshot with this URL.
        /// </summary>
        public void Show(string url)
        {
            // A new zoom item is built for each URL; focus moves to the close button so the
            // keyboard can close the view at once.
            ZoomHost.Content = new ScreenShotZoomItem() { DataContext = url };
            ZoomGrid.Visibility = Visibility.Visible;
            ZoomCloseBtn.Focus();
        }

        public void UpdateScreenShotViewContainerScroll(string url)
        {
            _screenShotView?.UpadteScrollButton(url);
        }

        private void OnZoomCloseBtnClick(object sender, RoutedEventArgs e)
        {
            HideZoom();
            LastFocusBtn?.Focus();
        }

        private void HideZoom()
        {
            ZoomGrid.Visibility = Visibility.Collapsed;
            // Removing the zoom item means the next Show always starts with a fresh one.
            ZoomHost.Content = null;
        }

        private void OnStoreAppDetailPageKeyDown(object sender, KeyEventArgs e)
        {
            // Escape is consumed only while the enlarged view is open; otherwise it travels on.
            if (e.Key == Key.Escape && ZoomGrid.Visibility == Visibility.Visible)
            {
                OnZoomCloseBtnClick(sender, e);
                e.Handled = true;
            }
        }

        private async Task<bool> CheckFunctionAvailable()
        {
            bool netAvailable = false;
            try
            {
                int desc;
                // If the call throws, netAvailable stays false, and the page counts as offline.
                netAvailable = InternetGetConnectedState(out desc, 0);
                if (!netAvailable)
                {
                    MiscUtils.WriteErrorCode(ERRORCODE.ErrorCode(ERRORCODE.MODULE_CODE, ERRORCODE.FUNC_INTERNET, ERRORCODE.FAIL_NOINTERNET_ERROR), "check internet error");
                }
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex);
            }
            // The service is checked even when the network is down, and the page opens only when
            // both checks pass.
            bool rpcConnected = await StoreMainPage.Instance.CheckRPCConnect(className, "CheckFunctionAvailable");
            return netAvailable & rpcConnected;
        }

        private void NavigateToAppMainPage()
        {
            // Unhooked so a pending LoadCompleted does not refill this page after leaving it.
            _ns.LoadCompleted -= NavigationService_LoadCompleted;
            StoreMainPage.Instance.SwitchUItoMainPage();
            AppDealsPlugin.Instance().SendResetBackwardButton();
        }

        /// <summary>
        /// Dispatcher.Invoke runs the switch on the UI thread and blocks the caller until it
        /// finishes; a failure only goes to the log.
        /// </summary>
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
