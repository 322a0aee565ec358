using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Newtonsoft.Json.Linq;
using RalraLor.Common;
using RalraLor.CydaVia;
using RalraLor.Dropbox;
using RalraLor.ZenleRen;
using VelraLio;
using Windows.Storage;

namespace RalraLor
{
    /// <summary>
    /// Plugin entry of the onboarding wizard. The host loads it through MEF; it builds the wizard
    /// (CalveVioPageViewModel and its pages) on GetMainUI, shows it in a promotion window, and is
    /// the one object the pages use to reach the host, the service (LoopbackManager) and AppDeals.
    /// </summary>
    [Export(typeof(IASUSPlugin))]
    public class CalveVioApp : IASUSPlugin
    {
        private const string PluginName = "RalraLor";
        private const string Version = "1.0.0.0";

        public event EventHandlerReceivePluginData EventReceivePluginData;
        public event EventHandlerRequestPluginData EventRequestPluginData;
        public event EventHandlerReceivePluginUI EventReceivePluginUI;
        public event EventHandlerRequestPluginUI EventRequestPluginUI;
        public event EventHandlerLoadingPageShow EventAppLoadingPageShow;

        /// <summary>
        /// The instance MEF created last; the pages reach the plugin through it.
        /// </summary>
        public static CalveVioApp Instance { get; private set; }

        /// <summary>
        /// True once the host has handed over the service's LoopbackManager. Without it the pages
        /// skip every service call and send no usage events.
        /// </summary>
        public static bool LaunchLoopbackmanager { get; private set; }

        /// <summary>
        /// Local settings of the app package; the Dropbox page fills it on first use.
        /// </summary>
        public static ApplicationDataContainer UWPLocalSetting { get; set; }

        /// <summary>
        /// ARM devices have no get/install flow for ZenleRen.
        /// </summary>
        public static bool ArmVersion { get; } = RuntimeInformation.OSArchitecture == Architecture.Arm64;

        public CalveVioPageViewModel MainPageViewModel { get; private set; }

        /// <summary>
        /// The service client (LoopbackLib.LoopbackManager) from the host, called by reflection.
        /// </summary>
        public object LoopbackManagerInstance { get; private set; }

        /// <summary>
        /// The wizard was opened from a quick tip rather than from the main page (usage events
        /// carry the QuickTips or MAIN prefix).
        /// </summary>
        public bool IsQuicktip { get; set; }

        /// <summary>
        /// "WW" or "CN", from the host's SwitchWebApiRegion broadcast.
        /// </summary>
        public string WebApiRegion { get; private set; } = "WW";

        /// <summary>
        /// Set once the promotion window is closed, so pages still awaiting a check leave it alone.
        /// </summary>
        public bool bPromotion_Window_Close = false;

        /// <summary>
        /// Result of the Dropbox availability check (DropboxAPI.CheckAvaliableResult); -1 until
        /// checked. The Dropbox page is added only for Success.
        /// </summary>
        public int _canAddDropbox = (int)DropboxAPI.CheckAvaliableResult.None;

        private int _pluginID = 0;
        private string _pluginCOMMPath = "";
        private Window _promotionWindow;
        private EventHandlerReceivePluginUIResult _uiResultHandler;

        public CalveVioApp()
        {
            Instance = this;
            // Replies to this plugin's own requests come back through this event.
            EventReceivePluginData += ReceivePluginDataCallback;
        }

        public void Initial()
        {
            // Asks the host for the service client; it arrives through SetPluginData("LoopbackManager").
            JObject request = NewCommand("GetMainWindowObject");
            ((JArray)request["Parameters"]).Add(new JObject(new JProperty("ObjectName", "LoopbackManager")));
            SendMainWindowMsg(request);
        }

        public int GetPluginID()
        {
            return _pluginID;
        }

        public void SetPluginID(int pluginID)
        {
            _pluginID = pluginID;
        }

        public void SetPluginCOMMPath(string pluginCOMMPath)
        {
            _pluginCOMMPath = pluginCOMMPath;
        }

        public string GetPluginName()
        {
            return PluginName;
        }

        public string GetPluginDisplayName()
        {
            return PluginName;
        }

        /// <summary>
        /// The wizard has no menu entry, so no icon paths are given.
        /// </summary>
        public JObject GetPluginIcon(int style, int theme)
        {
            JObject reply = new JObject();
            reply.Add("Command", "GetIcon");
            reply.Add("Version", Version);
            reply.Add("Parameters", new JArray());
            return reply;
        }

        /// <summary>
        /// UpdateAppItemStatus: AppDeals' answer to a download request. FALSE means it could not
        /// start the download, which the ZenleRen pages show as a failed install.
        /// </summary>
        public JObject GetPluginData(int senderID, JObject jsonRequest)
        {
            try
            {
                if ((string)jsonRequest?["Command"] == "UpdateAppItemStatus" && (string)jsonRequest["Status"] == "FALSE")
                {
                    Logger.WriteLog("AppDeals could not start the ZenleRen download");
                    JObject failed = new JObject(new JProperty("Status", (int)GiftBox.Common.AppStatus.DownloadFailed));
                    ZenleRenAPI.SetAppItemStatus(Encoding.UTF8.GetBytes(failed.ToString()));
                }
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog("GetPluginData exception", ex.Message);
            }
            return null;
        }

        public JObject GetChildPluginPath()
        {
            return null;
        }

        public void SetChildPlugin(IEnumerable<IASUSPlugin> childPlugins)
        {
        }

        /// <summary>
        /// GetMainUI builds a new wizard and returns its promotion window, or null once the wizard
        /// is not to be offered again (isHello 2). Optional Parameters[0]: IsQuicktip (bool).
        /// When the window closes, resultHandler gets
        /// {Command:"ClosePromotionWindow", Parameters:[{IsUserInteracted}]}.
        /// </summary>
        public object GetPluginUI(int senderID, JObject jsonRequest, EventHandlerReceivePluginUIResult resultHandler)
        {
            try
            {
                if ((string)jsonRequest?["Command"] != "GetMainUI")
                {
                    return null;
                }

                if (Task.Run(() => Common.LoopbackManager.LoopbackManager.GetIsHelloAsync()).GetAwaiter().GetResult() == 2u)
                {
                    Logger.WriteLog("isHello is 2, the wizard is not offered");
                    return null;
                }

                JToken parameters = (jsonRequest["Parameters"] as JArray)?.FirstOrDefault();
                IsQuicktip = (bool?)parameters?["IsQuicktip"] ?? false;
                _uiResultHandler = resultHandler;

                if (_canAddDropbox == (int)DropboxAPI.CheckAvaliableResult.None)
                {
                    _canAddDropbox = (int)Task.Run(() => DropboxAPI.CheckAvailableAsync()).GetAwaiter().GetResult();
                }

                return ShowWizard();
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog("GetPluginUI exception", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// LoopbackManager: the service client (obj). StatusEventUpdate: an app status report
        /// from the service (obj = UTF-8 JSON of an AppItem); only the ZenleRen download's reach the wizard.
        /// </summary>
        public void SetPluginData(int senderID, JObject jsonRequest, object obj = null)
        {
            try
            {
                string command = (string)jsonRequest?["Command"];
                if (command == "LoopbackManager")
                {
                    if (obj == null)
                    {
                        Logger.WriteLog("LoopbackManager is null");
                        return;
                    }
                    LoopbackManagerInstance = obj;
                    LaunchLoopbackmanager = true;
                }
                else if (command == "StatusEventUpdate" && obj is byte[] report
                    && GiftBox.Common.JsonSerializer.DeserializeJSon<GiftBox.Common.AppItem>(Encoding.UTF8.GetString(report))?.AppID == ZenleRenAPI.ZENLEREN_ID)
                {
                    ZenleRenAPI.SetAppItemStatus(obj);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog("SetPluginData exception", ex.Message);
            }
        }

        public void SetPluginUpdateMsg(int msg)
        {
        }

        /// <summary>
        /// The UI takes the second code of an "A,B" pair.
        /// </summary>
        public void LanguageChangeCallback(object sender, string languageCode)
        {
            try
            {
                if (string.IsNullOrEmpty(languageCode))
                {
                    return;
                }
                string code = languageCode.Contains(",") ? languageCode.Substring(languageCode.LastIndexOf(',') + 1) : languageCode;
                CultureResources.ChangeCulture(new CultureInfo(code));

                if (MainPageViewModel != null)
                {
                    ApplyRightToLeft();
                    MainPageViewModel.LocalizedStrings.OnResourceNameChanged(this, null);
                    foreach (var navigatable in MainPageViewModel.Navigatables)
                    {
                        navigatable.ChangeCulture(CultureResources.CurrentCulture);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog("LanguageChangeCallback exception", ex.Message);
            }
        }

        public void ReceivePluginDataCallback(int dataFromID, JObject jsonReceiveData)
        {
            try
            {
                string command = (string)jsonReceiveData?["Command"];
                if (command == "SwitchWebApiRegion")
                {
                    string region = (string)jsonReceiveData["Parameters"][0]["WebApiRegion"];
                    if (region == "WW" || region == "CN")
                    {
                        WebApiRegion = region;
                    }
                }
                else if (command == "QueryStopPlugin" || command == "StopPlugin")
                {
                    JObject reply = NewCommand(command);
                    ((JArray)reply["Parameters"]).Add(new JObject(new JProperty("Status", "OK")));
                    SendMainWindowMsg(reply);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog("ReceivePluginDataCallback exception", ex.Message);
            }
        }

        public void ReceivePluginUICallback(int uiFromID, object uiObject)
        {
        }

        public void UIThemeChangeCallback(int style, int theme)
        {
        }

        /// <summary>
        /// Sends a command to the host ("MainWindow").
        /// </summary>
        public void SendMainWindowMsg(JObject msg)
        {
            EventRequestPluginData?.Invoke(_pluginID, "MainWindow", msg, EventReceivePluginData);
        }

        /// <summary>
        /// Asks AppDeals (the sibling plugin "...:AppDeals") to act on one app of the feed:
        /// status "Download" (productFeed = the feed JSON) or "Cancel".
        /// </summary>
        public void SendAppDealsItemStatusById(string appId, string status, string productFeed)
        {
            JObject msg = new JObject();
            msg.Add("Command", "UpdateAppItemStatus");
            msg.Add("Version", Version);
            msg.Add("AppItem", appId);
            msg.Add("Status", status);
            msg.Add("ProductFeed", productFeed);
            string appDealsPath = _pluginCOMMPath.Substring(0, _pluginCOMMPath.LastIndexOf(':') + 1) + "AppDeals";
            EventRequestPluginData?.Invoke(_pluginID, appDealsPath, msg, EventReceivePluginData);
        }

        /// <summary>
        /// Closes the promotion window (from the wizard's close button or a page's BackHome).
        /// </summary>
        public void ClosePromotionWindow()
        {
            bPromotion_Window_Close = true;
            Application.Current?.Dispatcher.BeginInvoke(new Action(() => _promotionWindow?.Close()));
        }

        private object ShowWizard()
        {
            // The window is built on the UI thread.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                return Application.Current.Dispatcher.Invoke(() => ShowWizard());
            }
            if (_promotionWindow != null)
            {
                _promotionWindow.Activate();
                return _promotionWindow;
            }

            bPromotion_Window_Close = false;
            Logger.CleanupLogFiles();
            // Install/uninstall events of the registry watcher let the pages see Dropbox or ZenleRen arrive.
            Common.LoopbackManager.LoopbackManager.RegisterAppInstallEvent();
            // The pages bind to MainPageViewModel while they are built, so it comes first.
            MainPageViewModel = new CalveVioPageViewModel();
            ApplyRightToLeft();
            if (_canAddDropbox == (int)DropboxAPI.CheckAvaliableResult.Success)
            {
                MainPageViewModel.Navigatables.Add(new DropboxPageViewModel());
            }
            // The single ZenleRen page is the one the wizard's own code names (CloseWindowCommand,
            // the page's size handler). No line chooses the three-step pages
            // (ZenleRenDescriptionPage, ZenleRenPage), so they are not offered.
            MainPageViewModel.Navigatables.Add(new ZenleRenTotalPageViewModel());
            MainPageViewModel.NavigateFirst();

            _promotionWindow = new Window
            {
                Title = GetPluginDisplayName(),
                Content = MainPageViewModel.Page,
                Width = 1000,
                Height = 640,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            if (Application.Current.MainWindow != null && Application.Current.MainWindow.IsLoaded)
            {
                _promotionWindow.Owner = Application.Current.MainWindow;
            }
            _promotionWindow.Closed += PromotionWindow_Closed;
            return _promotionWindow;
        }

        private async void PromotionWindow_Closed(object sender, EventArgs e)
        {
            bPromotion_Window_Close = true;
            _promotionWindow = null;
            ZenleRenAPI.CancelGetInstallZenleRenApp();
            Common.LoopbackManager.LoopbackManager.UnRegisterAppInstallEvent();
            bool interacted = MainPageViewModel.IsUserInteracted;

            JObject result = NewCommand("ClosePromotionWindow");
            ((JArray)result["Parameters"]).Add(new JObject(new JProperty("IsUserInteracted", interacted)));
            _uiResultHandler?.Invoke(_pluginID, result);

            // isHello 2: GetPluginUI offers the wizard no more. The tab strip writes it as soon as
            // it selects a page; a wizard the user has worked writes it here as well.
            if (interacted)
            {
                await Common.LoopbackManager.LoopbackManager.SetIsHelloAsync(2u);
            }
        }

        /// <summary>
        /// Mirrors the page backgrounds (RightToLeftScale -1) for right-to-left languages.
        /// </summary>
        private void ApplyRightToLeft()
        {
            string culture = CultureResources.CurrentCulture;
            bool rightToLeft = culture == "ar-SA" || culture == "he-IL" || culture == "ar-EG" || culture == "ar-AE";
            MainPageViewModel.RightToLeftScale = rightToLeft ? -1 : 1;
        }

        private static JObject NewCommand(string command)
        {
            JObject msg = new JObject();
            msg.Add("Command", command);
            msg.Add("Version", Version);
            msg.Add("Parameters", new JArray());
            return msg;
        }
    }
}
