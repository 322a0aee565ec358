/*
 * Implements a host plugin for a software-update page: the host asks it for its UI, name, icon and
 * data, and pushes commands, theme changes and language changes to it. Outgoing requests are JSON
 * objects with Command, Version and usually Parameters, raised through EventRequestPluginData with
 * EventReceivePluginData passed as the reply handler. The constructor subscribes
 * ReceivePluginDataCallback to that event, so replies and pushed commands are dispatched there by
 * Command. Update status comes from ALU_Service and LiveUpdateManager, whose shared singletons
 * hold the region, language, theme, resource loader and no-service flag that several methods read
 * and write. The auto-update toggle is registered with the host by SetAutoUpdateToggle, and its
 * changes come back through GetPluginData, which stores them in app local settings under the same
 * key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows;
using VelraLio;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LorneTor.LiveUpdatePage_v2;
using LorneTor.LiveUpdatePage_v2.Managers;
using BI;
using LiveUpdate.Model;
using LorneTor.Service;
using Newtonsoft.Json.Converters;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Storage;
using System.Windows.Interop;
using BI.Event;
using Windows.System.Profile;

namespace LorneTor
{
    /// <summary>
    /// Exported through MEF under its plugin interface contract, so the host discovers and creates
    /// this class by that type.
    /// </summary>
    [Export(typeof(IASUSPlugin))]
    class LiveUpdatePlugin : IASUSPlugin, IDisposable
    {
        /// <summary>
        /// Passed as the reply handler with each request this class raises through
        /// EventRequestPluginData; the constructor subscribes ReceivePluginDataCallback, so
        /// anything delivered through it ends up in that method.
        /// </summary>
        public event EventHandlerReceivePluginData EventReceivePluginData;
        /// <summary>
        /// Outgoing channel: each call passes this plugin's id, a target path such as "MainWindow"
        /// or "MainWindow:Settings", the command object and the reply handler, and the
        /// null-conditional invocations make a send do nothing when no one is subscribed.
        /// </summary>
        public event EventHandlerRequestPluginData EventRequestPluginData;
        public event EventHandlerLoadingPageShow EventAppLoadingPageShow;
        public event EventHandlerRequestPluginUI EventRequestPluginUI;
        public event EventHandlerReceivePluginUI EventReceivePluginUI;

        /// <summary>
        /// Host-assigned id sent as the sender with every request; it stays 0 until SetPluginID is
        /// called.
        /// </summary>
        private int pluginId;
        /// <summary>
        /// Host path of this plugin, set by SetPluginCOMMPath; removing the ":LiveUpdate" segment
        /// from it gives the parent path used by several requests, and while it is empty the path
        /// filter in ReceivePluginDataCallback accepts every path.
        /// </summary>
        private string pluginCOMMPath = "";

        /// <summary>
        /// Set by every constructor call, so Instance returns the most recently created plugin and
        /// is null until one exists.
        /// </summary>
        private static LiveUpdatePlugin _LiveUpdatePlugin;
        public static LiveUpdatePlugin Instance { get { return _LiveUpdatePlugin; } }

        /// <summary>
        /// Both flags make the first language or theme callback apply unconditionally; after that,
        /// a callback whose value matches the current one returns early.
        /// </summary>
        private bool _LanguageChangeCallbackFirstToggle = true;
        private bool _ThemeChangeCallbackFirstToggle = true;
        private string className = "LiveUpdatePlugin";

        /// <summary>
        /// 0 when GetLiveUpdateInfo found the update service usable, 1 when it reported NotSupport
        /// or SoftwareNotAvailable; the value survives between calls and is copied into the
        /// returned data.
        /// </summary>
        public int FunctionStatue;
        /// <summary>
        /// Written by GetLiveUpdateInfo on its successful path only; see there for how the count
        /// can collapse to 1.
        /// </summary>
        public int liveUpdateCount = 0;
        /// <summary>
        /// Last check day copied from ALU_Service right after GetLastCheckTime runs; written only
        /// when the service is usable.
        /// </summary>
        public string checkDate = "";
        /// <summary>
        /// True selects the update page and false the driver tool page; written only through
        /// setFlagToTabs from the page-switch commands handled in ReceivePluginDataCallback.
        /// </summary>
        public bool isShowDefaultTab = true;

        private const double MinWindowWidth = 640;
        private bool _GetFocused = false;

        /// <summary>
        /// Maps bare or script-tagged language codes to full culture names, for example "en" to
        /// "en-US" and both "zh-Hant" and "zh-Hant-HK" to "zh-TW"; the default string comparer
        /// makes the lookup exact and case-sensitive.
        /// </summary>
        private static readonly Dictionary<string, string> ShortLanguageCodes = new Dictionary<string, string>
        {
            { "ar", "ar-SA" },
            { "en", "en-US" },
            { "cs", "cs-CZ" },
            { "da", "da-DK" },
            { "nl", "nl-NL" },
            { "fi", "fi-FI" },
            { "fr", "fr-FR" },
            { "de", "de-DE" },
            { "he", "he-IL" },
            { "hu", "hu-HU" },
            { "id", "id-ID" },
            { "it", "it-IT" },
            { "ja", "ja-JP" },
            { "ko", "ko-KR" },
            { "nb", "nb-NO" },
            { "pl", "pl-PL" },
            { "ro", "ro-RO" },
            { "ru", "ru-RU" },
            { "sk", "sk-SK" },
            { "es", "es-ES" },
            { "sv", "sv-SE" },
            { "th", "th-TH" },
            { "tr", "tr-TR" },
            { "uk", "uk-UA" },
            { "vi", "vi-VN" },
            { "el", "el-GR" },
            { "zh-Hant", "zh-TW" },
            { "zh-Hant-HK", "zh-TW" },
            { "zh-Hans-CN", "zh-CN" }
        };

        /// <summary>
        /// Full codes searched for as ",code" inside an incoming language string; array order
        /// decides which one wins when several appear, and the two Portuguese codes are reachable
        /// only through this search because the short map has no "pt" key.
        /// </summary>
        private static readonly string[] FullLanguageCodes =
        {
            "ar-SA", "en-US", "cs-CZ", "da-DK", "nl-NL", "fi-FI", "fr-FR", "de-DE", "he-IL", "hu-HU",
            "id-ID", "it-IT", "ja-JP", "ko-KR", "nb-NO", "pl-PL", "pt-BR", "pt-PT", "ro-RO", "ru-RU",
            "sk-SK", "es-ES", "sv-SE", "th-TH", "tr-TR", "uk-UA", "vi-VN", "el-GR", "zh-TW", "zh-CN"
        };


        public LiveUpdatePlugin()
        {
            // Publishes this instance for static access as soon as it is constructed.
            _LiveUpdatePlugin = this;

            // Removing first means the handler ends up attached once; removing a handler that is
            // not attached does nothing.
            this.EventReceivePluginData -= ReceivePluginDataCallback;
            this.EventReceivePluginData += ReceivePluginDataCallback;
        }


        #region Interface

        /// <summary>
        ///  Host端叫用時是先叫用此Function以取得UI物件 !尚未被呼叫過的plugin.GetPluginUI會是null.
        /// </summary>
        /// <returns></returns>
        public object GetPluginUI(int senderID, JObject jsonRequest, EventHandlerReceivePluginUIResult resultHandler )
        {
            try
            {
                // Command is read as a string; a missing Command gives null, matches nothing and
                // falls through to the null return, while a null request throws and is caught
                // below.
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "Recevice command: " + (string)jsonRequest["Command"]);
                if ((string)jsonRequest["Command"] == "GetMainUI")
                {
                    // The control is a shared singleton: the first GetMainUI creates it and later
                    // calls hand back the same object.
                    if (LiveUpdateUserControl.Instance == null)
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Instance null");

                        // WPF controls have to be created on the thread that owns the application
                        // dispatcher, so construction is marshalled there with a synchronous
                        // Invoke and the new control is returned to the calling thread.
                        var ui = System.Windows.Application.Current.Dispatcher.Invoke(() => 
                        {
                            LiveUpdateUserControl.Instance = new LiveUpdateUserControl();
                            return LiveUpdateUserControl.Instance;
                        });
                        return ui;
                    }
                    else
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Instance not null");
                        return LiveUpdateUserControl.Instance;
                    }
                }
            }
            catch (Exception e)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, e.Message, "GetPluginUI", e.StackTrace);
                return null;
            }
            // Any command other than GetMainUI gets null.
            return null;
        }

        /// <summary>
        /// 取得每個plugin指定的自訂的PluginID. !尚未被呼叫過的plugin.GetPluginID是0.
        /// </summary>
        /// <returns></returns>
        public int GetPluginID()
        {
            return pluginId;
        }

        /// <summary>
        /// 取得每個plugin的名稱.
        /// </summary>
        /// <returns></returns>
        public string GetPluginName()
        {
            return "LiveUpdate";
        }

        /// <summary>
        /// 取得Plugin的名稱，供上層介面使用
        /// </summary>
        /// <returns></returns>
        public string GetPluginDisplayName()
        {
            string defaultPluginDisplayName = "Software Update";
            try
            {
                // The resource loader is created on demand, so the display name can be asked for
                // even when no loader exists yet, such as before Initial.
                if (LiveUpdateManager.Instance.resourceLoader == null)
                {
                    LiveUpdateManager.Instance.resourceLoader = new LiveUpdateResourceManager();
                }
                // The localized tab text is returned when present; an empty or missing string, or
                // any exception while loading, falls back to the English default.
                string driverToolTabText = LiveUpdateManager.Instance.resourceLoader.GetString("LiveUpdateTabText");
                if (!string.IsNullOrEmpty(driverToolTabText))
                {
                    return driverToolTabText;
                }
            }
            catch (Exception)
            {
            }
            return defaultPluginDisplayName;
        }

        /// <summary>
        /// 取得Plugin的Icon
        /// (使用者可自行設定圖片路徑或者直接提供圖檔編碼後的字串Base64String)
        /// 建議提供正規化的大小為imageWidth=50, imageHeight=50
        /// </summary>
        /// <returns></returns>
        public JObject GetPluginIcon(int style, int theme)
        {
            // The reply is returned even after an exception, holding whatever had been added
            // before the failure.
            JObject jsonReply = new JObject();
            try
            {
                jsonReply.Add("Command", "GetIcon");
                jsonReply.Add("Version", "1.0.0.0");
                JArray jsonParameters = new JArray();
                jsonReply.Add("Parameters", jsonParameters);

                // Icon files sit in a folder relative to the executing assembly's directory, so
                // they follow the plugin wherever it is deployed.
                string fullPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) +
                                       "\\LiveUpdatePage_v2\\LiveUpdateIcons\\mainPageIcon";

                JObject paramContent = new JObject();

                // Only style 0 with theme 0 or 1 fills Parameters; any other combination returns
                // the reply with an empty Parameters array.
                if (style == 0) // SOC - gen2
                {
                    // The dark theme uses the _n image for normal, disabled and hover and _p for
                    // pressed; the light branch swaps those two, while selected uses _s in both
                    // themes.
                    if (theme == 0) // Dark
                    {
                        paramContent.Add("ImageNormalPath", Path.Combine(fullPath, "briveria_ico_online updates_n.png"));
                        paramContent.Add("ImageDisablePath", Path.Combine(fullPath, "briveria_ico_online updates_n.png"));
                        paramContent.Add("ImagePressPath", Path.Combine(fullPath, "briveria_ico_online updates_p.png"));
                        paramContent.Add("ImageHoverPath", Path.Combine(fullPath, "briveria_ico_online updates_n.png"));
                        paramContent.Add("ImageSelectPath", Path.Combine(fullPath, "briveria_ico_online updates_s.png"));

                        jsonParameters.Add(paramContent); //Default
                    }
                    else if (theme == 1) // Light
                    {
                        paramContent.Add("ImageNormalPath", Path.Combine(fullPath, "briveria_ico_online updates_p.png"));
                        paramContent.Add("ImageDisablePath", Path.Combine(fullPath, "briveria_ico_online updates_p.png"));
                        paramContent.Add("ImagePressPath", Path.Combine(fullPath, "briveria_ico_online updates_n.png"));
                        paramContent.Add("ImageHoverPath", Path.Combine(fullPath, "briveria_ico_online updates_p.png"));
                        paramContent.Add("ImageSelectPath", Path.Combine(fullPath, "briveria_ico_online updates_s.png"));

                        jsonParameters.Add(paramContent); //Default
                    }
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, "GetPluginIcon", ex.StackTrace);
            }
            return jsonReply;
        }

        /// <summary>
        /// 透過GetPluginData和Host交換資訊.
        /// </summary>
        /// <param name="jsonRequest"></param>
        /// <returns></returns>
        public JObject GetPluginData(int senderID, JObject jsonRequest)
        {
            try
            {
                var stopWatch = LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, "GetPluginData");

                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "Recevice command: " + (string)jsonRequest["Command"]);
                // Commands are matched exactly; the image command returns a new object, while the
                // other commands write into jsonRequest and return that same object, so
                // unrecognized commands are echoed back unchanged.
                if ((string)jsonRequest["Command"] == "GetPluginImage")
                {
                    JObject uiCommand = new JObject();

                    uiCommand.Add("Command", "GetPluginImage");
                    uiCommand.Add("Version", "1.0.0.0");
                    JArray jsonParameters = new JArray();
                    uiCommand.Add("Parameters", jsonParameters);

                    string fullPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) +
                                      "\\LiveUpdatePage_v2\\LiveUpdateIcons\\mainPageIcon";

                    JObject paramContent = new JObject();
                    paramContent.Add("ImageNormalPath", Path.Combine(fullPath, "briveria_taldeno_illustrate_cs.png"));
                    jsonParameters.Add(paramContent);

                    return uiCommand;
                }
                else if ((string)jsonRequest["Command"] == "GetLiveUpdateInfo")
                {
                    // Runs the connection check and several blocking service calls on the caller's
                    // thread before the reply is built.
                    SoftwUpdtJsonData liveUpdateInfo = GetLiveUpdateInfo();

                    // Parameters is replaced by a JSON string rather than a nested object, so the
                    // receiver has to parse that string to read the fields.
                    jsonRequest["Parameters"] = JsonConvert.SerializeObject(liveUpdateInfo);
                }
                else if ((string)jsonRequest["Command"] == "GetLatestInfo")
                {
                    LatestJsonData latestInfo = GetLatestInfo();

                    jsonRequest["Parameters"] = JsonConvert.SerializeObject(latestInfo);
                }
                else if((string)jsonRequest["Command"] == "AutoUpdateConfig")
                {
                    ApplicationDataContainer settings = ApplicationData.Current.LocalSettings;

                    // Reads the first parameter's OptionState, which the toggle registered in
                    // SetAutoUpdateToggle sends back; a missing or non-boolean value throws, is
                    // logged, and the method returns null.
                    bool setValue = (bool)jsonRequest["Parameters"][0]["OptionState"];
                    if (setValue)
                    {
                        // Stored under the key SetAutoUpdateToggle reads, so the next registration
                        // shows the value chosen here.
                        settings.Values["AutoCriticalUpdate"] = true;
                    }
                    else
                    {
                        settings.Values["AutoCriticalUpdate"] = false;
                    }
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "Set AutoCriticalUpdate to " + setValue);
                }

                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out, "GetPluginData");
                return jsonRequest;
            }
            catch (Exception e)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, e.Message, "GetPluginData", e.StackTrace);
            }
            // Reached only after an exception, so a null reply means the command failed.
            return null;
        }

        /// <summary>
        /// Builds the item count and status for the host. Without a connection it returns status 0
        /// and count 0 without touching the service; otherwise it asks ALU_Service for availability
        /// and, when usable, refreshes check time, upgradable items and initial lists over RPC
        /// before reading the item list.
        /// </summary>
        SoftwUpdtJsonData GetLiveUpdateInfo()
        {
            SoftwUpdtJsonData dataInfo = new SoftwUpdtJsonData();
            // Starts with today's UTC date; only the full successful check replaces it with the
            // local date, so the early returns and the unusable-service path report UTC.
            dataInfo.LastCheckDate = new CheckDate
            {
                Year = DateTime.UtcNow.Year,
                Month = DateTime.UtcNow.Month,
                Day = DateTime.UtcNow.Day
            };

            bool isInternetConn = LiveUpdateManager.Instance.CheckInternetStatusAsync();
            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "[LiveUpdatePage] isInternetConn: " + isInternetConn.ToString());
            if (!isInternetConn)
            {
                dataInfo.FunctionStatue = 0;
                dataInfo.LiveupdateItemCount = 0;
                return dataInfo;
            }


            // Result blocks the calling thread until the availability check completes; any status
            // other than NotSupport and SoftwareNotAvailable, including SoftwareNeedUpdate, counts
            // as usable here.
            ServiceStatus serviceStatus = ALU_Service.Instance.IsAvailableAsync().Result;
            if (serviceStatus == ServiceStatus.NotSupport || serviceStatus == ServiceStatus.SoftwareNotAvailable)
            {
                #region Send function fail
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, "LiveUpdatePage", "Service rpc failed or needUpdate: " + serviceStatus.ToString() + DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt"));
                FunctionStatue = 1;
                #endregion
            }
            else
            {
                FunctionStatue = 0;
            }
            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "FunctionStatue: " + FunctionStatue.ToString());
            dataInfo.FunctionStatue = FunctionStatue;

            if (FunctionStatue == 0)
            {
                // checkDate is read right after GetLastCheckTime, and m_LUItems is read only after
                // all these refresh calls and GetAluInfoFromRPCClient have run; upgradable items
                // are requested for the client's current running mode.
                ALU_Service.ALU_rpcClient.GetLastCheckTime();
                checkDate = ALU_Service.Instance.g_ALUInfo.m_LstCheckDay;
                ALU_Service.ALU_rpcClient.GetUpgradableItems(ALU_Service.ALU_rpcClient.GetRunningMode());
                ALU_Service.ALU_rpcClient.GetALUInitialLists();
                ALU_Service.Instance.g_ALUInfo.GetAluInfoFromRPCClient();

                // Set when any item's lowercased name contains the matched text or the item is
                // flagged special; the loop does not stop early and the flag only decides the
                // count below.
                bool isOnlySupporterInCount = false;
                for (int i = 0; i < ALU_Service.Instance.g_ALUInfo.m_LUItems.Count; i++)
                {
                    // The cast assumes every entry in m_LUItems is an LUItem_BRIVERIA. Any other
                    // entry throws.
                    LUItem_BRIVERIA luItem = (LUItem_BRIVERIA)ALU_Service.Instance.g_ALUInfo.m_LUItems[i];
                    if (luItem.Name.ToLower().Contains("briveria system control interface") || luItem.IsSpecial)
                    {
                        isOnlySupporterInCount = true;
                    }
                }
                // Worked example: five items with none special give a count of 5, five items with
                // one special give 1, and an empty list gives 0 because the flag stays false.
                if (!isOnlySupporterInCount)
                {
                    liveUpdateCount = ALU_Service.Instance.g_ALUInfo.m_LUItems.Count;
                }
                else
                {
                    liveUpdateCount = 1;
                }
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "liveUpdateCount: " + liveUpdateCount.ToString());
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "checkDate: " + checkDate);

                dataInfo.LiveupdateItemCount = liveUpdateCount;
                dataInfo.LastCheckDate = new CheckDate
                {
                    Year = DateTime.Now.Year,
                    Month = DateTime.Now.Month,
                    Day = DateTime.Now.Day
                };
                return dataInfo;
            }
            else
            {
                // Unusable service: status 1 is returned with a zero count and the UTC date set at
                // the start.
                dataInfo.LiveupdateItemCount = 0;
                return dataInfo;
            }
        }

        /// <summary>
        /// Reports the latest-item count in the same shape as GetLiveUpdateInfo, but status here
        /// follows the count, with -1 as the sentinel for having no usable count.
        /// </summary>
        LatestJsonData GetLatestInfo()
        {
            LatestJsonData latestInfo = new LatestJsonData();

            int latestCount = -1;
            latestInfo.LatestItemCount = 0;
            latestInfo.LastCheckDate = new CheckDate
            {
                Year = DateTime.UtcNow.Year,
                Month = DateTime.UtcNow.Month,
                Day = DateTime.UtcNow.Day
            };
            
            bool isInternetConn = LiveUpdateManager.Instance.CheckInternetStatusAsync();
            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "[LiveUpdatePage] isInternetConn: " + isInternetConn.ToString());
            if (!isInternetConn)
            {
                latestInfo.FunctionStatue = 0;
                latestInfo.LatestItemCount = 0;
                return latestInfo;
            }

            // Only SoftwareNotAvailable returns at once with status 1; NotSupport and any status
            // other than SoftwareNeedUpdate and Available skip the query, leave latestCount at -1,
            // and end with status 1 below.
            ServiceStatus serviceStatus = ALU_Service.Instance.IsAvailableAsync().Result;
            if (serviceStatus == ServiceStatus.SoftwareNotAvailable)
            {
                latestInfo.FunctionStatue = 1;
                latestInfo.LatestItemCount = 0;
                return latestInfo;
            }
            else
            {
                if (serviceStatus == ServiceStatus.SoftwareNeedUpdate || serviceStatus == ServiceStatus.Available)
                {
                    // Blocks the caller until getLatestCount completes; a negative result is
                    // handled exactly like not querying at all.
                    latestCount = LiveUpdateManager.Instance.getLatestCount().Result;
                }
            }
            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "FunctionStatue: " + FunctionStatue.ToString() + " lastest count: " + latestCount.ToString());
            // Example: a returned 0 gives status 0 with count 0, while the untouched -1 gives
            // status 1 with count 0, so only the status separates nothing new from not available.
            if (latestCount >= 0)
            {
                latestInfo.FunctionStatue = 0;
                latestInfo.LatestItemCount = latestCount;
            }
            else
            {
                latestInfo.FunctionStatue = 1;
                latestInfo.LatestItemCount = 0;
            }
            return latestInfo;
        }

        /// <summary>
        /// 接收來自Host的訊息(包含來源ID).
        /// </summary>
        /// <param name="jsonRequest"></param>
        public void SetPluginData(int senderID, JObject jsonRequest, object obj = null)
        {
            try
            {
                // Both commands are checked independently; any other command is only logged.
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "jsonArg: " + jsonRequest.ToString());
                if ((string)jsonRequest["Command"] == "GetFocus")
                {
                    _GetFocused = true;
                }

                if((string)jsonRequest["Command"] == "BriveriaDeviceStatus")
                {
                    // Any Device value other than exactly "NoService", including a missing one,
                    // clears isNoHwId; a set flag makes SetAutoUpdateToggle skip registering the
                    // option.
                    string briveriaDeviceStatus = (string)jsonRequest["Parameters"][0]["Device"];
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "device status: " + briveriaDeviceStatus);
                    if (briveriaDeviceStatus == "NoService")
                    {
                        LiveUpdateManager.Instance.isNoHwId = true;
                    }
                    else
                    {
                        LiveUpdateManager.Instance.isNoHwId = false;
                    }
                }
            }
            catch (Exception e)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, e.Message, "SetPluginData", e.StackTrace);
            }
        }

        public void SetPluginUpdateMsg(int msg)
        {

        }

        /// <summary>
        /// 取得Plugin的Child plugin path，如果Plugin沒有child plugin，則傳null
        /// </summary>
        /// <returns></returns>
        public JObject GetChildPluginPath()
        {
            return null;
        }

        /// <summary>
        /// 設定plugin id.
        /// </summary>
        /// <param name="pluginID"></param>
        public void SetPluginID(int pluginID)
        {
            pluginId = pluginID;
        }

        /// <summary>
        /// 送Plugin獨立的資訊去該Plugin,PluginCOMm可辨識是否為給自己的訊息，且不會back 1 level
        /// </summary>
        /// <param name="pluginCOMMPath"></param>
        public void SetPluginCOMMPath(string pluginCOMMPath)
        {
            // This path filters SwitchUIContentByPath requests, is the base for the parent path,
            // and is handed to the host as the toggle's callback path.
            this.pluginCOMMPath = pluginCOMMPath;
        }

        /// <summary>
        /// 由Host向各Plugin索取子Plugin
        /// </summary>
        /// <param name="childPlugins"></param>
        public void SetChildPlugin(System.Collections.Generic.IEnumerable<IASUSPlugin> childPlugins)
        {

        }

        /// <summary>
        /// Asks this plugin's parent to freeze its hamburger menu; FreezeMenuBtn sends the same
        /// command to MainWindow instead.
        /// </summary>
        public void FreezeCustomerSupport()
        {
            JObject uiCommand = new JObject();
            uiCommand.Add("Command", "SetHamburgerMenuStatus");
            uiCommand.Add("Version", "1.0.0.0");
            JArray jsonParameters = new JArray();
            uiCommand.Add("Parameters", jsonParameters);
            jsonParameters.Add(new JObject(new JProperty("Status", "Freeze")));

            // Example: a path such as "MainWindow:CustomerSupport:LiveUpdate" becomes
            // "MainWindow:CustomerSupport"; Replace removes every occurrence of the segment, and
            // an empty path gives an empty target.
            string parentPath = pluginCOMMPath.Replace(":" + GetPluginName(), "");

            EventRequestPluginData?.Invoke(pluginId, parentPath, uiCommand, EventReceivePluginData);
        }

        public void SendFunctionFail()
        {
            // Reports the failure to the parent path, derived the same way as in
            // FreezeCustomerSupport, between paired In and Out log entries.
            var bi_sw = LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, "SendFunctionFail");

            JObject SendCMD = new JObject();
            SendCMD.Add("Command", "FunctionFail");
            SendCMD.Add("Version", "1.0.0.0");
            //show me the error page please.
            // Request display
            SendCMD.Add("Display", true);

            JArray jsonParameters = new JArray();
            SendCMD.Add("Parameters", jsonParameters);

            string parentPath = pluginCOMMPath.Replace(":" + GetPluginName(), "");
            EventRequestPluginData?.Invoke(pluginId, parentPath, SendCMD, EventReceivePluginData);

            LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out, "SendFunctionFail");
        }

        /// <summary>
        /// Stores the argument in isShowDefaultTab; the parameter defaults to the update page.
        /// </summary>
        private void setFlagToTabs(bool defaultTab = true)
        {
            if (defaultTab)
            {
                isShowDefaultTab = true;
            }
            else
            {
                isShowDefaultTab = false;
            }
        }

        /// <summary>
        /// Called right after setFlagToTabs in ReceivePluginDataCallback, so the tab flag is
        /// already updated when SwitchMainUI reaches the parent.
        /// </summary>
        public void SendCmdToCustomerSupportUI()
        {
            var bi_sw = LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, "SendCmdToCustomerSupportUI");
            JObject uiCommand = new JObject();
            uiCommand.Add("Command", "SwitchMainUI");
            uiCommand.Add("Version", "1.0.0.0");
            JArray jsonParameters = new JArray();
            uiCommand.Add("Parameters", jsonParameters);

            string parentPath = pluginCOMMPath.Replace(":" + GetPluginName(), "");
            EventRequestPluginData?.Invoke(pluginId, parentPath, uiCommand, EventReceivePluginData);

            LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out, "SendCmdToCustomerSupportUI");
        }

        /// <summary>
        /// Registers the essential auto-update toggle with the settings page using localized texts;
        /// LanguageChangeCallback calls it again so the texts follow a new language.
        /// </summary>
        public void SetAutoUpdateToggle()
        {
            string methodName = "SetAutoUpdateToggle";
            try
            {
                var bi_sw = LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, methodName);

                // No registration while the device has reported NoService through SetPluginData.
                if (LiveUpdateManager.Instance.isNoHwId)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "BriveriaDeviceStatus NoService, not to set toggle.");
                    return;
                }

                if (LiveUpdateManager.Instance.resourceLoader == null)
                {
                    LiveUpdateManager.Instance.resourceLoader = new LiveUpdateResourceManager();
                }

                string normalHeaderText = LiveUpdateManager.Instance.resourceLoader.GetString("AutoEssentialUpdateStr");
                string normalTitleText = LiveUpdateManager.Instance.resourceLoader.GetString("AutoEssentialUpdateDescStr");

                JObject uiCommand = new JObject();
                uiCommand.Add("Command", "RegisterOption");
                uiCommand.Add("Version", "1.0.0.0");
                JArray jsonParameters = new JArray();
                uiCommand.Add("Parameters", jsonParameters);
                JObject paramObj = new JObject();
                paramObj.Add("OptionId", "LiveUpdate-Essential-AutoUpdate");
                // The host is told to call back with AutoUpdateConfig on this plugin's path, which
                // GetPluginData handles by storing the new state.
                paramObj.Add("OptionCallbackCommand", "AutoUpdateConfig");
                paramObj.Add("OptionCallbackCommPath", pluginCOMMPath);
                paramObj.Add("OptionType", "Normal");
                paramObj.Add("OptionStateType", "Toggle");
                // Initial value only; it is overwritten below from local settings before the
                // command is sent.
                paramObj.Add("OptionState", false);
                paramObj.Add("OptionEnable", true);
                paramObj.Add("NormalHeaderText", normalHeaderText);
                paramObj.Add("NormalTitleText", normalTitleText);
                ApplicationDataContainer settings = ApplicationData.Current.LocalSettings;
                // With no stored key the toggle defaults to on and that default is written back,
                // so later registrations and AutoUpdateConfig see a stored value; a stored
                // non-boolean value makes the cast throw and the toggle is not sent.
                if (settings.Values.ContainsKey("AutoCriticalUpdate"))
                {
                    bool toggleValue = (bool)settings.Values["AutoCriticalUpdate"];
                    paramObj["OptionState"] = toggleValue;
                } else
                {
                    paramObj["OptionState"] = true;
                    settings.Values["AutoCriticalUpdate"] = true;
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "AutoCriticalUpdate not found, set to true.", methodName);
                }
                jsonParameters.Add(paramObj);

                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "OptionState is set to " + paramObj["OptionState"], methodName);
                // Sent to the settings page path rather than to the parent path.
                EventRequestPluginData?.Invoke(pluginId, "MainWindow:Settings", uiCommand, EventReceivePluginData);
            } catch(Exception e)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, e.Message, "SetAutoUpdateToggle", e.StackTrace);
            }
        }

        /// <summary>
        /// Requests the host object named LoopbackManager from MainWindow; any error while building
        /// or sending is dropped without logging.
        /// </summary>
        public void GetLoopBackManagerObj()
        {
            try
            {
                JObject uiCommand = new JObject();

                uiCommand.Add("Command", "GetMainWindowObject");
                uiCommand.Add("Version", "1.0.0.0");
                JArray jsonParameters = new JArray();
                uiCommand.Add("Parameters", jsonParameters);

                JObject paramContent = new JObject();
                var objName = "LoopbackManager";
                paramContent.Add("ObjectName", objName);
                jsonParameters.Add(paramContent);

                EventRequestPluginData?.Invoke(pluginId, "MainWindow", uiCommand, EventReceivePluginData);
            } catch(Exception e) {
                return;
            }
        }

        /// <summary>
        /// Asks the settings page for the current region; the GetCurrentRegion branch of
        /// ReceivePluginDataCallback reads the matching reply fields into
        /// LiveUpdateManager.currentRegion.
        /// </summary>
        public void GetCurrentRegion()
        {
            JObject uiCommand = new JObject();

            uiCommand.Add("Command", "GetCurrentRegion");
            uiCommand.Add("Version", "1.0.0.0");

            EventRequestPluginData?.Invoke(pluginId, "MainWindow:Settings", uiCommand, EventReceivePluginData);
        }

        /// <summary>
        /// Disabling and hiding differ only in the Status value sent to MainWindow; Initial uses
        /// the disable form when setup fails.
        /// </summary>
        public void disableLiveUpdateHamburgerMenuIcon()
        {
            JObject uiCommand = new JObject();
            uiCommand.Add("Command", "SetPageStatus");
            uiCommand.Add("Version", "1.0.0.0");
            JArray jsonParameters = new JArray();
            uiCommand.Add("Parameters", jsonParameters);
            jsonParameters.Add(new JObject(new JProperty("Status", "Disable")));
            EventRequestPluginData?.Invoke(pluginId, "MainWindow", uiCommand, EventReceivePluginData);
        }

        public void hideLiveUpdateHamburgerMenuIcon()
        {
            JObject uiCommand = new JObject();
            uiCommand.Add("Command", "SetPageStatus");
            uiCommand.Add("Version", "1.0.0.0");
            JArray jsonParameters = new JArray();
            uiCommand.Add("Parameters", jsonParameters);
            jsonParameters.Add(new JObject(new JProperty("Status", "Hide")));
            EventRequestPluginData?.Invoke(pluginId, "MainWindow", uiCommand, EventReceivePluginData);
        }

        public void Initial()
        {
            string methodName = "Initial";
            try
            {
                var bi_sw = LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, methodName);

                // Host requests go out first, then a fresh resource loader replaces any earlier
                // one, so later lookups use the current default language until a language change
                // arrives.
                GetLoopBackManagerObj();
                GetCurrentRegion();

                LiveUpdateManager.Instance.resourceLoader = new LiveUpdateResourceManager();
                // The hash value is discarded; the call only makes ALU_Service's Instance getter
                // run.
                ALU_Service.Instance.GetHashCode();

                // The existing background task registration is removed before the timer-triggered
                // one is added.
                BackgroundTaskManager bkMgr = new BackgroundTaskManager();
                bkMgr.RemoveGenerBackgroundTask();
                bkMgr.AddTimerTriggerBackgroundTask();

                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "LiveUpdate ver: " + typeof(LiveUpdatePlugin).Assembly.GetName().Version?.ToString());
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out, methodName);
            }
            catch (Exception e)
            {
                // Any setup failure is logged as critical and the page's menu entry is disabled.
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, e.Message, methodName, e.StackTrace);
                disableLiveUpdateHamburgerMenuIcon();
            }
        }

        /// <summary>
        /// Forwards an analytics event to MainWindow unless the machine is in retail demo mode or
        /// the category is blank; count defaults to 1 and any exception is dropped silently.
        /// </summary>
        public void SendBI(BI.Event.Defines.BI_SUBJECTS subject, string category, BI.Event.Defines.BI_PAGES page, BI.Event.Defines.BI_BEHAVIOR action, uint count = 1)
        {
            try
            {
                // RetailInfo.IsDemoModeEnabled is the Windows retail demo flag; events are dropped
                // on such machines.
                if (RetailInfo.IsDemoModeEnabled)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Current machine is in rdx mode.");
                    return;
                }
                // A blank category is logged with all the other arguments and the event is not
                // sent.
                if (string.IsNullOrWhiteSpace(category))
                {
                    var conponents = string.Format("subject: {0}, cateogry: {1}, page: {2}, action: {3}, count: {4}", subject, category, page, action, count);
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, conponents);
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, "category is empty!");
                    return;
                }
                // Built through dynamic so Command, Version, Parameters and the event fields are
                // added as JObject properties by name.
                dynamic uiCommand = new JObject();
                uiCommand.Command = "SendBIEvent";
                uiCommand.Version = "1.0.0.0";
                uiCommand.Parameters = new JArray();

                dynamic parM = new JObject();
                parM.Subject = subject;
                parM.Category = category;
                parM.Page = page;
                parM.Action = action;
                parM.Count = count;
                uiCommand.Parameters.Add(parM);

                EventRequestPluginData?.Invoke(pluginId, "MainWindow", uiCommand, EventReceivePluginData);
            }
            catch (Exception e)
            {
                
            }
        }

        public void EventAppLoadingPageShowInvoke(int style, string loadingText)
        {
            // Passes straight through to the host's loading-page event; does nothing without a
            // subscriber.
            EventAppLoadingPageShow?.Invoke(style, loadingText);
        }

        public void FreezeMenuBtn()
        {
            JObject uiCommand = new JObject();
            uiCommand.Add("Command", "SetHamburgerMenuStatus");
            uiCommand.Add("Version", "1.0.0.0");
            JArray jsonParameters = new JArray();
            uiCommand.Add("Parameters", jsonParameters);
            jsonParameters.Add(new JObject(new JProperty("Status", "Freeze")));

            EventRequestPluginData?.Invoke(pluginId, "MainWindow", uiCommand, EventReceivePluginData);
        }

        #endregion

        #region Callback function

        /// <summary>
        /// ReceivePluginDataCallback
        /// </summary>
        /// <param name="jsonReceiveData"></param>
        public void ReceivePluginDataCallback(int senderID, JObject jsonReceiveData)
        {
            // Each branch reads Parameters[0] as needed; a missing field throws and is logged by
            // the catch below, and a null object throws on ToString and is caught the same way.
            try
            {
                if (String.IsNullOrWhiteSpace(jsonReceiveData.ToString()))
                {
                    return;
                }

                string commandValue = (string)jsonReceiveData["Command"];
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "[LiveUpdate][ReceivePluginDataCallback] jsonReceiveData.Command: " + commandValue);
                if (commandValue == "SwitchUIContentByPath")
                {
                    // Only paths containing this plugin's path are handled; while pluginCOMMPath
                    // is still empty every path passes, since any string contains the empty
                    // string.
                    if (!((string)jsonReceiveData["Parameters"][0]["PluginPath"]).Contains(pluginCOMMPath))
                    {
                        return;
                    }

                    // The two page paths select the tab and then ask the parent to show this
                    // plugin; any other accepted path does nothing.
                    if ((string)jsonReceiveData["Parameters"][0]["PluginPath"] == "MainWindow:CustomerSupport:LiveUpdate/UpdatePage")
                    {
                        setFlagToTabs(true);
                        SendCmdToCustomerSupportUI();
                    }
                    if ((string)jsonReceiveData["Parameters"][0]["PluginPath"] == "MainWindow:CustomerSupport:LiveUpdate/DriverToolPage")
                    {
                        setFlagToTabs(false);
                        SendCmdToCustomerSupportUI();
                    }
                    return;
                }
                else if (commandValue == "GetCurrentRegion")
                {
                    // Replaces the previous region object with one filled from the reply's three
                    // fields.
                    LiveUpdateManager.Instance.currentRegion = new CurrentRegion();
                    LiveUpdateManager.Instance.currentRegion.CurrentRegionCode = (string)jsonReceiveData["Parameters"][0]["CurrentRegionCode"];
                    LiveUpdateManager.Instance.currentRegion.CurrentCultureInfoName = (string)jsonReceiveData["Parameters"][0]["CurrentCultureInforName"];
                    LiveUpdateManager.Instance.currentRegion.CurrentLangTwo = (string)jsonReceiveData["Parameters"][0]["CurrentLangTwo"];
                }
                else if (commandValue == "SwitchUIContentByURI")
                {
                    // Same tab switching as the path command, but keyed on the URI and with no
                    // check against pluginCOMMPath.
                    if ((string)jsonReceiveData["Parameters"][0]["URIString"] == "briveria-support://LiveUpdate/DriverToolPage")
                    {
                        setFlagToTabs(false);
                        SendCmdToCustomerSupportUI();
                    }
                    if ((string)jsonReceiveData["Parameters"][0]["URIString"] == "briveria-support://LiveUpdate/UpdatePage")
                    {
                        setFlagToTabs(true);
                        SendCmdToCustomerSupportUI();
                    }
                }
                else if (commandValue == "QueryStopPlugin")
                {
                    // Replies BUSY with a reason while the RPC client reports an update in
                    // progress, otherwise OK.
                    bool updating = false;
                    updating = ALU_Service.ALU_rpcClient.IsUpdating();
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "IsUpdating: " + updating.ToString());


                    var SendCMD = new JObject();
                    SendCMD.Add("Command", "QueryStopPlugin");
                    SendCMD.Add("Version", "1.0.0.0");
                    var jsonParameters = new JArray();
                    SendCMD.Add("Parameters", jsonParameters);
                    if (updating)
                    {
                        jsonParameters.Add(new JObject(new JProperty("Status", "BUSY"),
                                new JProperty("Description", new JArray("BriveriaSoftManager is busy."))));

                    }
                    else
                    {
                        jsonParameters.Add(new JObject(new JProperty("Status", "OK")));
                    }
                    EventRequestPluginData?.Invoke(pluginId, "MainWindow", SendCMD, EventReceivePluginData);
                }
                else if (commandValue == "StopPlugin")
                {
                    // Acknowledges StopPlugin with OK; this method does no cleanup of its own.
                    var SendCMD = new JObject();
                    SendCMD.Add("Command", "StopPlugin");
                    SendCMD.Add("Version", "1.0.0.0");
                    var jsonParameters = new JArray();
                    SendCMD.Add("Parameters", jsonParameters);
                    jsonParameters.Add(new JObject(new JProperty("Status", "OK")));
                    EventRequestPluginData?.Invoke(pluginId, "MainWindow", SendCMD, EventReceivePluginData);
                }

                else if (commandValue == "SwitchWebApiRegion")
                {
                    string webApiRegionValue = (string)jsonReceiveData["Parameters"][0]["WebApiRegion"];
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "webApiRegion: " + webApiRegionValue);
                    // Only exact "WW" or "CN" change currentWebApiRegion; any other value keeps
                    // the previous region.
                    if (webApiRegionValue == "WW")
                    {
                        LiveUpdateManager.Instance.currentWebApiRegion = "WW";
                    }
                    else if (webApiRegionValue == "CN")
                    {
                        LiveUpdateManager.Instance.currentWebApiRegion = "CN";
                    }
                }
            }
            catch (Exception e)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, e.Message, "ReceivePluginDataCallback", e.StackTrace);
            }
        }

        /// <summary>
        /// UIThemeChangeCallback
        /// </summary>
        /// <param name="style"></param>
        /// <param name="theme"></param>
        public void UIThemeChangeCallback(int style, int theme)
        {
            try
            {
                // The first call applies even when theme equals cacheTheme; later calls return
                // early when the theme has not changed.
                if (_ThemeChangeCallbackFirstToggle)
                {
                    _ThemeChangeCallbackFirstToggle = false;
                }
                else if (theme== LiveUpdateManager.Instance.cacheTheme)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, String.Format("({0}) Not changed, return.", theme));
                    return;
                }

                // The theme resource is switched before themeChangedEventHandler is raised with
                // the style and theme.
                LiveUpdateManager.Instance.changeCurrentThemeUri(theme);
                if (LiveUpdateManager.Instance.themeChangedEventHandler != null)
                {
                    LiveUpdateManager.Instance.themeChangedEventHandler(this, new ThemeChangedEventArgs(style, theme));
                }
            }
            catch (Exception e)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, e.Message, "UIThemeChangeCallback", e.StackTrace);
            }
        }

        /// <summary>
        /// LanguageChangeCallback
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="languageCode"></param>
        public void LanguageChangeCallback(object sender, string languageCode)
        {
            try
            {
                // The first call skips both the comparison and ParseLanguageCode, so it reloads
                // unconditionally without touching currentFlowDirection; later calls parse the
                // code, which sets currentFlowDirection even when they return early.
                if (_LanguageChangeCallbackFirstToggle)
                {
                    _LanguageChangeCallbackFirstToggle = false;
                }
                else if (this.ParseLanguageCode(languageCode) == LiveUpdateManager.Instance.currentLang)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, String.Format("({0}) Not changed, return.", languageCode));
                    return;
                }
                // The loader gets the raw languageCode rather than the parsed one, and the toggle
                // is registered again so its texts use the new strings.
                LiveUpdateManager.Instance.resourceLoader = new LiveUpdateResourceManager(languageCode);

                this.SetAutoUpdateToggle();
            }
            catch (Exception e)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, e.Message, "LanguageChangeCallback", e.StackTrace);
                // Fallback on any error: left-to-right layout, the English code and the default
                // loader, then the toggle is registered again.
                if (LiveUpdateUserControl.Instance != null)
                {
                    LiveUpdateUserControl.Instance.FlowDirection = FlowDirection.LeftToRight;
                }
                LiveUpdateManager.Instance.currentLang = "en-us";
                LiveUpdateManager.Instance.resourceLoader = new LiveUpdateResourceManager();
                this.SetAutoUpdateToggle();
            }
        }

        /// <summary>
        /// Normalizes a language string in three steps: exact short-code mapping, a search for any
        /// ",full-code" substring, then the right-to-left switch that also sets
        /// LiveUpdateManager.currentFlowDirection.
        /// </summary>
        private string ParseLanguageCode(string languageCode)
        {
            string newLanguageCode = "en-us";

            string mappedLanguageCode;
            // Example: "ar" becomes "ar-SA" here and is then marked right-to-left, while an
            // unknown code such as "pt" passes through unchanged.
            if (languageCode != null && ShortLanguageCodes.TryGetValue(languageCode, out mappedLanguageCode))
            {
                languageCode = mappedLanguageCode;
            }

            foreach (string fullLanguageCode in FullLanguageCodes)
            {
                // Example: a list such as "xx,de-DE" becomes "de-DE"; the leading comma means a
                // code at the very start of the string is not matched, and a null languageCode
                // throws here.
                if (languageCode.Contains("," + fullLanguageCode))
                {
                    languageCode = fullLanguageCode;
                    break;
                }
            }

            switch (languageCode)
            {
                // All three Arabic variants collapse to ar-SA and switch layout to right-to-left.
                case "ar-EG":
                case "ar-AE":
                case "ar-SA":
                    #region ar-SA
                    newLanguageCode = "ar-SA";
                    LiveUpdateManager.Instance.currentFlowDirection = FlowDirection.RightToLeft;
                    break;
                    #endregion
                case "he-IL":
                    #region he-IL
                    newLanguageCode = "he-IL";
                    LiveUpdateManager.Instance.currentFlowDirection = FlowDirection.RightToLeft;
                    break;
                    #endregion
                // Everything else is returned as left by the first two steps with left-to-right
                // layout, so case is not normalized; for example "fr-FR" stays "fr-FR".
                default:
                    newLanguageCode = languageCode;
                    LiveUpdateManager.Instance.currentFlowDirection = FlowDirection.LeftToRight;
                    break;
            }

            return newLanguageCode;
        }

        /// <summary>
        /// ReceivePluginUICallback
        /// </summary>
        /// <param name="uiFromID"></param>
        /// <param name="uiObject"></param>
        public void ReceivePluginUICallback(int uiFromID, object uiObject)
        {

        }

        #endregion

        #region Diapose

        /// <summary>
        /// Only suppresses finalization; no events are unsubscribed and nothing else is released
        /// here.
        /// </summary>
        public void Dispose()
        {
            try
            {
                GC.SuppressFinalize(this);
            }
            catch (Exception e)
            {
            }
        }

        #endregion

    }

}
