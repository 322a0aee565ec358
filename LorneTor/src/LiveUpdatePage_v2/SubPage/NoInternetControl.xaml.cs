/*
 * Shows the no-internet page. On load it applies the flow direction, fills localized texts and
 * automation names, wires the Try again handler and rebuilds TabList with a single tab. Try again
 * checks connectivity first, then asks the service for its version status. If the version matches,
 * every view model is reinitialized and this control hides itself. A mismatch sends the user to
 * the invalid-service-version state, and no connection is only logged.
 */
using System;
using System.Text;
using System.Collections.ObjectModel;

using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using LorneTor.LiveUpdatePage_v2.UpdatePage;
using LorneTor.LiveUpdatePage_v2.UpdatePage.LiveUpdateViewModel;
using LiveUpdateViewModel = LorneTor.LiveUpdatePage_v2.UpdatePage.LiveUpdateViewModel;
using LiveUpdate.LiveUpdatePage_v2.Managers;
using static LorneTor.LiveUpdatePage_v2.LiveUpdateUserControl;

namespace LorneTor.LiveUpdatePage_v2.SubPage
{
    public partial class NoInternetControl : UserControl, IDisposable
    {
        private const string className = "NoInternetControl";
        /// <summary>
        /// Backing storage for TabList, which replaces it with a new one-entry collection on each
        /// load.
        /// </summary>
        private ObservableCollection<NavigateTab> tabList { get; set; }
        public ObservableCollection<NavigateTab> TabList
        {
            get { return tabList; }
            set { tabList = value; }
        }

        public NoInternetControl()
        {
            InitializeComponent();
            this.Loaded += NoInternetControl_Loaded;
            this.Unloaded += NoInternetControl_Unloaded;
        }
        private void NoInternetControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void NoInternetControl_Loaded(object sender, RoutedEventArgs e)
        {
            const string funcName = "NoInternetControl_Loaded";
            try
            {
                this.FlowDirection = LiveUpdateManager.Instance.currentFlowDirection;

                // The handler is removed before it is added, so loading the control more than once
                // leaves one subscription. Otherwise a single click would run the retry several
                // times.
                this.TryAgainBtn.Click -= this.OnTryAgainBtnClick;
                this.TryAgainBtn.Click += this.OnTryAgainBtnClick;
                titleText.Text = LiveUpdateManager.Instance.resourceLoader.GetString("LiveUpdateNoInternetStr");
                TryAgainBtn.Content = LiveUpdateManager.Instance.resourceLoader.GetString("LiveUpdateTryAgainBtnStr");
                MessageText.Text = LiveUpdateManager.Instance.resourceLoader.GetString("uid_Wifi_online.Text");
                TryAgainBtn.SetValue(AutomationProperties.NameProperty, LiveUpdateManager.Instance.resourceLoader.GetString("LiveUpdateTryAgainBtnStr"));
                var tabText = LiveUpdateManager.Instance.resourceLoader.GetString("LiveUpdateTabText");
                // The single tab points at DLG_UPDATEDETAILS and uses the essentials icon.
                this.TabList = new ObservableCollection<LiveUpdateViewModel.NavigateTab>
                {
                   new LiveUpdateViewModel.NavigateTab(tabText,DIALGENUM.DLG_UPDATEDETAILS,"empty",ResourceFileManager.UriStringEssentialsIconLightNormal),
                };
                // The image takes its accessible name from titleText, so it must be set after the
                // title text above.
                appImage.SetValue(AutomationProperties.NameProperty, titleText.Text);

            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, funcName, ex.StackTrace);
            }
        }

        private async void OnTryAgainBtnClick(object sender, RoutedEventArgs e)
        {
            var funcName = "OnTryAgainBtnClick";
            try
            {
                // Used as a plain bool; the call is not awaited.
                var isInternetConnected = LiveUpdateManager.Instance.CheckInternetStatusAsync();
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "isNetworkConnected: " + isInternetConnected, funcName);

                if (isInternetConnected)
                {
                    // The service version is queried only when a connection exists.
                    var isVersionConsist = await Service.ALU_Service.Instance.GetVersionStatusAsync();

                    if (isVersionConsist == Service.VersionStatus.Consistency)
                    {
                        // Awaited before hiding, so this page stays visible until every view model
                        // has been rebuilt.
                        await LiveUpdateManager.Instance.reinitAllViewModel();
                        this.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        LiveUpdateManager.Instance.directToNextState(DIALGENUM.DLG_INVALID_SERVICE_VERSION_PAGE);
                        return;
                    }
                }
                else
                {
                    // The page stays as it is, so the user can press Try again again.
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "No internet", funcName);
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, funcName, ex.StackTrace);
            }
        }

        public void Dispose()
        {
            // Releases nothing; it only suppresses finalization.
            try { GC.SuppressFinalize(this); } catch (Exception) { }
        }
    }
}
