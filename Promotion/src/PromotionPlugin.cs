/*
 * Acts as a parent plugin that the host discovers through the MEF Export attribute and that
 * manages a page of child modules. The host first sends a BriveriaDeviceStatus command through
 * SetPluginData, which selects device-dependent entries from the built-in module table into
 * m_ChildPluginPath. GetChildPluginPath and SetChildPlugin then report and check those child
 * plugins. Requests to the host go out through EventRequestPluginData, usually passing
 * EventReceivePluginData so that replies come back into ReceivePluginDataCallback. UI work is
 * delegated to the single PromotionMainPage instance, created on the WPF dispatcher when it is
 * first needed.
 */
using System;
using System.ComponentModel.Composition;
using System.Reflection;
using VelraLio;
using System.Windows;
using System.Linq;
using Promotion.Resources;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Collections.Generic;

namespace Promotion
{
    [Export(typeof(IASUSPlugin))]
    public class PromotionPlugin : IASUSPlugin
    {
        /// <summary>
        /// Holds the most recently constructed instance; Instance() returns it and yields null
        /// before any construction.
        /// </summary>
        static PromotionPlugin _PromotionPlugin;
        const string PluginName = "Promotion";
        /// <summary>
        /// Assigned by the host through SetPluginID and used as the sender ID on every outgoing
        /// request; it stays 0 until then.
        /// </summary>
        int PluginID;
        /// <summary>
        /// Maps module name to DLL path; null until the first BriveriaDeviceStatus command runs
        /// InitChildPluginPath.
        /// </summary>
        Dictionary<string, string> m_ChildPluginPath;


        public IEnumerable<IASUSPlugin> m_ChildPlugins;

        public event EventHandlerReceivePluginData EventReceivePluginData;
        public event EventHandlerRequestPluginData EventRequestPluginData;
        public event EventHandlerLoadingPageShow EventAppLoadingPageShow;
        public event EventHandlerRequestPluginUI EventRequestPluginUI;
        public event EventHandlerReceivePluginUI EventReceivePluginUI;
        public event EventHandlerUIThemeChange EventPluginUIThemeChange;


        /// <summary>
        /// Last applied style and theme, compared in UIThemeChangeCallback to skip repeated
        /// notifications.
        /// </summary>
        public int _Style = Utils.Define.STYLE_WIN;
        public int _Theme = Utils.Define.THEME_WINDOW.LIGHT;

        ConfigJsonObject configJsonObject;

        public PromotionPlugin()
        {
            _PromotionPlugin = this;

            // Uses the built-in module list; the device type is not known yet, so filtering waits
            // for the BriveriaDeviceStatus command.
            configJsonObject = ConfigManager.ReadConfigJsonFile();

            // Subscribing our own callback means that passing EventReceivePluginData as a result
            // handler routes the host's replies to ReceivePluginDataCallback.
            EventReceivePluginData += new EventHandlerReceivePluginData(ReceivePluginDataCallback);
        }

        public static PromotionPlugin Instance()
        {
            return _PromotionPlugin;
        }

        /// <summary>
        /// Device status used to filter modules; it stays BRIVERIA2018 until a BriveriaDeviceStatus
        /// command sets it.
        /// </summary>
        TaldeNoDeviceStatus configDeviceStatus = TaldeNoDeviceStatus.BRIVERIA2018;
        public void Initial()
        {
        }

        public int GetPluginID()
        {
            return PluginID;
        }

        public string GetPluginName()
        {
            return PluginName;
        }

        public string _LanguageCode = "";

        public object GetPluginUI(int senderID, JObject jsonRequest, EventHandlerReceivePluginUIResult resultHandler)
        {
            // Dispatcher.Invoke runs synchronously on the UI thread, so the page is created there
            // and repeated calls return the same instance.
            PromotionMainPage promotionMainPage = Application.Current.Dispatcher.Invoke(() =>
            {
                if (PromotionMainPage.Instance == null)
                {
                    PromotionMainPage.Instance = new PromotionMainPage();
                }
                return PromotionMainPage.Instance;
            });

            return promotionMainPage;
        }

        public string GetPluginDisplayName()
        {
            return Resource.CyvaNexText;
        }

        public JObject GetPluginIcon(int style, int theme)
        {
            JObject resultJson = new JObject();
            try
            {
                resultJson.Add("Command", "GetIcon");
                resultJson.Add("Version", "1.0.0.0");

                JArray jarray = new JArray();
                resultJson.Add("Parameters", jarray);

                // Icon files are resolved in an Assets folder next to this plugin's assembly, not
                // next to the host executable.
                string dirPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + "Assets";

                JObject SubJson = new JObject();
                // Only the STYLE_WIN style produces an entry; any other style or theme returns the
                // envelope with an empty Parameters array.
                if (style == Utils.Define.STYLE_WIN)
                {
                    // Light theme uses the _n image for every state except selected, which uses
                    // _s.
                    if (theme == Utils.Define.THEME_WINDOW.LIGHT) //Light Theme
                    {
                        SubJson.Add("ImageNormalPath", dirPath + "\\" + "briveria_ico_promote_n.png");
                        SubJson.Add("ImageDisablePath", dirPath + "\\" + "briveria_ico_promote_n.png");
                        SubJson.Add("ImagePressPath", dirPath + "\\" + "briveria_ico_promote_n.png");
                        SubJson.Add("ImageHoverPath", dirPath + "\\" + "briveria_ico_promote_n.png");
                        SubJson.Add("ImageSelectPath", dirPath + "\\" + "briveria_ico_promote_s.png");
                        jarray.Add(SubJson);
                    }
                    else if (theme == Utils.Define.THEME_WINDOW.BLACK) //Dark Theme
                    {
                        // Dark theme uses the _s image for all five states.
                        SubJson.Add("ImageNormalPath", dirPath + "\\" + "briveria_ico_promote_s.png");
                        SubJson.Add("ImageDisablePath", dirPath + "\\" + "briveria_ico_promote_s.png");
                        SubJson.Add("ImagePressPath", dirPath + "\\" + "briveria_ico_promote_s.png");
                        SubJson.Add("ImageHoverPath", dirPath + "\\" + "briveria_ico_promote_s.png");
                        SubJson.Add("ImageSelectPath", dirPath + "\\" + "briveria_ico_promote_s.png");
                        jarray.Add(SubJson);
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.MiscUtils.WriteExceptionLog(ex, "", "GetPluginIcon");
            }
            return resultJson;
        }

        public JObject GetPluginData(int senderID, JObject jsonArg)
        {
            try
            {
                #region processed By This Plugin
                string cmd = (string)jsonArg["Command"];
                // Navigation and page-related commands are handled by the page, which is created
                // on the UI thread if needed; when the page already exists it is called on the
                // current thread.
                if (cmd == Utils.Define.ParentPluginFunction.ChildPluginRequestFullPage ||
                    cmd == Utils.Define.ParentPluginFunction.ChildPluginRequestHalfPage ||
                    cmd == Utils.Define.ParentPluginFunction.FunctionFail ||
                    cmd == Utils.Define.ParentPluginFunction.SwitchMainUI || 
                    cmd == Utils.Define.ParentPluginFunction.RefreshParentPluginImage
                    )
                {
                    //Receive Child Plugin Request Full Panel
                    if (PromotionMainPage.Instance == null)
                    {
                        return Application.Current.Dispatcher.Invoke(() =>
                        {
                            PromotionMainPage.Instance = new PromotionMainPage();
                            return PromotionMainPage.Instance.GetPluginData(senderID, jsonArg);
                        });
                    }
                    return PromotionMainPage.Instance.GetPluginData(senderID, jsonArg);
                }
                if (cmd == Utils.Define.ParentPluginFunction.IgnoringBackButton)
                {
                    JObject resultJson = new JObject();
                    resultJson.Add("Command", "GetPluginImage");
                    resultJson.Add("Version", "1.0.0.0");
                    JArray resultParameters = new JArray();
                    resultJson.Add("Parameters", resultParameters);
                    // The value is the string "False", not a JSON boolean.
                    resultParameters.Add(new JObject(new JProperty("IsIgnoreBackButton", "False")));
                    return resultJson;
                }
                #endregion

                // Unrecognised commands, and any that throw, are answered by returning the request
                // object unchanged.
                return jsonArg;
            }
            catch (Exception ex)
            {
                Utils.MiscUtils.WriteExceptionLog(ex, "", "GetPluginData");
                return jsonArg;
            }
        }

        /// <summary>
        /// Produces one {PluginPath} entry per selected module, in dictionary order; if
        /// BriveriaDeviceStatus has not arrived yet, m_ChildPluginPath is null, the loop throws,
        /// and null is returned.
        /// </summary>
        public JObject GetChildPluginPath()
        {
            try
            {
                JObject resultJson = new JObject();
                resultJson.Add("Command", "GetChildPluginPath");
                resultJson.Add("Version", "1.0.0.0");
                JArray resultParameters = new JArray();
                resultJson.Add("Parameters", resultParameters);
                foreach (KeyValuePair<string, string> pair in m_ChildPluginPath)
                {
                    resultParameters.Add(new JObject(new JProperty("PluginPath", pair.Value)));
                }

                return resultJson;
            }
            catch (Exception ex)
            {
                Utils.MiscUtils.WriteExceptionLog(ex, "", "GetChildPluginPath");
                return null;
            }
        }

        public void SetPluginID(int pluginID)
        {
            PluginID = pluginID;
        }

        /// <summary>
        /// Expects BriveriaDeviceStatus to have been handled already, because m_ChildPluginPath is
        /// enumerated without a null check and there is no catch here. An error code is logged for
        /// each configured name that no loaded child reports through GetPluginName; loaded children
        /// that are not configured are not reported.
        /// </summary>
        public void SetChildPlugin(IEnumerable<IASUSPlugin> childPlugins)
        {
            m_ChildPlugins = childPlugins;
            foreach (string pluginName in m_ChildPluginPath.Keys)
            {
                bool bLoaded = false;
                for (int i = 0; i < m_ChildPlugins.Count(); i++)
                {
                    if (m_ChildPlugins.ElementAt(i).GetPluginName() == pluginName)
                    {
                        bLoaded = true;
                    }
                }
                if (!bLoaded)
                {
                    Utils.MiscUtils.WriteErrorCode(Utils.ERRORCODE.ErrorCode(Utils.ERRORCODE.MODULE_CODE, Utils.ERRORCODE.FUNC_SUBPLUGINLOAD, Utils.ERRORCODE.FAIL_SUBPLUGINLOAD_ERROR),
                        "A Plugin is not loaded:" + pluginName, "SetChildPlugin");
                }
            }
        }

        public void ReceivePluginUICallback(int uiFromID, object uiObject)
        {
            
        }

        string PluginCOMMPath = "";
        public void SetPluginCOMMPath(string pluginCOMMPath)
        {
            PluginCOMMPath = pluginCOMMPath;
        }

        /// <summary>
        /// Unknown or null device strings fall back to BRIVERIA2018 and are logged.
        /// </summary>
        private TaldeNoDeviceStatus ConvertString2TaldeNoDeviceStatus(string device)
        {
            // Matching is exact and case-sensitive; for example "briveria1000" falls to the
            // default case and yields BRIVERIA2018.
            TaldeNoDeviceStatus status = TaldeNoDeviceStatus.BRIVERIA2018;
            switch (device)
            {
                case "NoService":
                    status = TaldeNoDeviceStatus.NoService;
                    break;
                case "BRIVERIA1000":
                    status = TaldeNoDeviceStatus.BRIVERIA1000;
                    break;
                case "BRIVERIA2018":
                    status = TaldeNoDeviceStatus.BRIVERIA2018;
                    break;
                case "MB":
                    status = TaldeNoDeviceStatus.MB;
                    break;
                case "SMode":
                    status = TaldeNoDeviceStatus.SMode;
                    break;
                case "NonBRIVERIA":
                    status = TaldeNoDeviceStatus.NonBRIVERIA;
                    break;
                default:
                    Utils.MiscUtils.WritePromotionLog("device type is not supported default is used:" + device, "ConvertString2TaldeNoDeviceStatus");
                    break;
            }

            return status;
        }

        /// <summary>
        /// Handles commands pushed in by the host. Any exception, such as a missing Parameters
        /// entry or a null child list, is logged and not rethrown.
        /// </summary>
        public void SetPluginData(int senderID, JObject jsonArg, object obj = null)
        {
            try
            {
                string cmd = (string)jsonArg["Command"];
                if (cmd == "BriveriaDeviceStatus")
                {
                    // An SMode value of 1 takes priority over the Device string. Because the
                    // assignment happens only after reading succeeds, a malformed message leaves
                    // the previous status and path table in place.
                    if ((int)jsonArg["Parameters"][0]["SMode"] == 1)
                    {
                        configDeviceStatus = TaldeNoDeviceStatus.SMode;
                    }
                    else
                    {
                        string device = (string)jsonArg["Parameters"][0]["Device"];
                        configDeviceStatus = ConvertString2TaldeNoDeviceStatus(device);
                    }
                    // The path table is rebuilt for every status message, so a later status
                    // replaces the earlier selection rather than adding to it.
                    InitChildPluginPath();
                }
                else if (cmd == "OnHamburgerButtonClick")
                {
                    PromotionMainPage promotionMainPage = PromotionMainPage.Instance;
                    if (promotionMainPage != null)
                    {
                        // The page is reset before the children are told, with sender ID 0, that
                        // the plugin has been entered.
                        promotionMainPage.ShowTheTabHeader(true);
                        promotionMainPage.ResetPluginMenu();
                    }
                    JObject jsonObject = new JObject();
                    jsonObject.Add("Command", "OnEnterPlugin");
                    jsonObject.Add("Version", "1.0.0.0");
                    foreach (IASUSPlugin plugin in m_ChildPlugins)
                    {
                        plugin.SetPluginData(0, jsonObject);
                    }
                }
                else if (cmd == "OnHamburgerButtonUnClick")
                {
                    JObject jsonObject = new JObject();
                    // The command string is sent exactly as spelled, "OnExistPlugin", to every
                    // child.
                    jsonObject.Add("Command", "OnExistPlugin");
                    jsonObject.Add("Version", "1.0.0.0");
                    foreach (IASUSPlugin plugin in m_ChildPlugins)
                    {
                        plugin.SetPluginData(0, jsonObject);
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.MiscUtils.WriteExceptionLog(ex, "", "SetPluginData");
            }
        }

        public void SetPluginUpdateMsg(int msg)
        {
            
        }

        public void LanguageChangeCallback(object sender, string languageCode)
        {
            try
            {
                // Only an actual change is stored and forwarded; because the field starts empty,
                // the first non-empty language code is always forwarded.
                if (languageCode == _LanguageCode)
                    return;
                _LanguageCode = languageCode;
                PromotionMainPage promotionMainPage = PromotionMainPage.Instance;
                if (promotionMainPage != null)
                    promotionMainPage.LanguageChangeCallback(sender, languageCode);
            }
            catch (Exception ex)
            {
                Utils.MiscUtils.WriteExceptionLog(ex, "", "LanguageChangeCallback");
            }
        }

        /// <summary>
        /// Receives the host's replies to requests that passed EventReceivePluginData, and ignores
        /// any command that is not listed.
        /// </summary>
        public void ReceivePluginDataCallback(int senderID, JObject receiveData)
        {
            try
            {
                string cmd = (string)receiveData["Command"];
                switch (cmd)
                {
                    case Utils.Define.ParentPluginFunction.GetPluginImage:
                        {
                            PromotionMainPage promotionMainPage = PromotionMainPage.Instance;
                            if (promotionMainPage != null)
                                promotionMainPage.ShowSelectedPluginImage(receiveData["Parameters"][0]["ImageNormalPath"].ToString());
                            break;
                        }
                    case "QueryStopPlugin":
                        {
                            JObject jsonObject = new JObject();
                            jsonObject.Add("Command", "QueryStopPlugin");
                            jsonObject.Add("Version", "1.0.0.0");
                            JArray ja = new JArray();
                            jsonObject.Add("Parameters", ja);
                            // Both stop requests are answered immediately with Status OK, so this
                            // plugin never blocks stopping.
                            ja.Add(new JObject(new JProperty("Status", "OK")));
                            if (EventRequestPluginData!=null)
                                EventRequestPluginData(PluginID, "MainWindow", jsonObject, EventReceivePluginData);
                            break;
                        }
                    case "StopPlugin":
                        {
                            JObject jsonObject = new JObject();
                            jsonObject.Add("Command", "StopPlugin");
                            jsonObject.Add("Version", "1.0.0.0");
                            JArray ja = new JArray();
                            jsonObject.Add("Parameters", ja);
                            ja.Add(new JObject(new JProperty("Status", "OK")));
                            if (EventRequestPluginData!=null)
                                EventRequestPluginData(PluginID, "MainWindow", jsonObject, EventReceivePluginData);
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                Utils.MiscUtils.WriteExceptionLog(ex, "", "ReceivePluginDataCallback");
            }
        }

        /// <summary>
        /// Ui Style change callback
        /// </summary>
        /// <param name="style">Style: IsWing:0;IsService:1</param>
        /// <param name="theme">Theme: 0;White 1;Black 2;Color</param>
        public void UIThemeChangeCallback(int style, int theme)
        {
            try
            {
                Console.WriteLine("Style = {0}, theme = {1}", style, theme);
                // Both values must match for the change to be skipped; otherwise the page is
                // updated first and then subscribers are notified.
                if (style == _Style && theme == _Theme) return;//skip theme change
                _Style = style;
                _Theme = theme;

                PromotionMainPage promotionMainPage = PromotionMainPage.Instance;
                if (promotionMainPage != null)
                    promotionMainPage.UIThemeChangeCallback(style, theme);

                if (EventPluginUIThemeChange != null)
                    EventPluginUIThemeChange(style, theme);
            }
            catch (Exception ex)
            {
                Utils.MiscUtils.WriteExceptionLog(ex, "", "UIThemeChangeCallback");
            }
        }

        private void InitChildPluginPath()
        {
            // Worked example from the built-in table: BRIVERIA2018 selects both AppDeals and
            // MessageCenter, SMode or NoService selects only MessageCenter, and MB selects
            // neither. A duplicate moduleName makes Dictionary.Add throw, which ends the rebuild,
            // and the exception is then logged by SetPluginData.
            m_ChildPluginPath = new Dictionary<string, string>();
            // A null HamburgerMenuMainItem array, as returned after a failed file read, makes this
            // loop throw.
            foreach (HamburgerMenuMainItem item in configJsonObject.HamburgerMenuMainItem)
            {
                bool needAdd = false;
                switch (configDeviceStatus)
                {
                    case TaldeNoDeviceStatus.NoService:
                        needAdd = (item.supportNoService == "1");
                        break;
                    case TaldeNoDeviceStatus.BRIVERIA1000:
                        needAdd = (item.supportBRIVERIA1000 == "1");
                        break;
                    case TaldeNoDeviceStatus.BRIVERIA2018:
                        needAdd = (item.supportBRIVERIA2018 == "1");
                        break;
                    case TaldeNoDeviceStatus.MB:
                        needAdd = (item.supportMB == "1");
                        break;
                    case TaldeNoDeviceStatus.SMode:
                        needAdd = (item.supportS == "1");
                        break;
                    case TaldeNoDeviceStatus.NonBRIVERIA:
                        needAdd = (item.supportNonBriveria == "1");
                        break;
                }
                if (needAdd)
                {
                    m_ChildPluginPath.Add(item.moduleName, item.dllPath);
                }
            }
            // An empty selection is only logged; the empty table is kept and later reported as
            // having no child paths.
            if (m_ChildPluginPath.Count() <= 0)
            {
                Utils.MiscUtils.WriteErrorCode(Utils.ERRORCODE.ErrorCode(Utils.ERRORCODE.MODULE_CODE, Utils.ERRORCODE.FUNC_CONFIGUREFILEPARSE, Utils.ERRORCODE.FAIL_READCONFIGEMPTY_ERROR),
                    "no plugin got from the configure file", "InitChildPluginPath");
            }
        }

        public void SetBackButtonVisibility(bool Show)
        {
            JObject jsonObject = new JObject();
            jsonObject.Add("Command", "SetNavigationStatus");
            jsonObject.Add("Version", "1.0.0.0");
            JArray jArrayParameters = new JArray();
            jsonObject.Add("Parameters", jArrayParameters);
            // The message is built on the caller's thread and raised synchronously on the UI
            // thread; the null result handler means no reply is routed back.
            jArrayParameters.Add(new JObject(new JProperty("Status", Show ? "Show" : "Hide")));

            Application.Current.Dispatcher.Invoke(() =>
            {
                try
                {
                    if (EventRequestPluginData != null)
                        EventRequestPluginData(PluginID, "MainWindow", jsonObject, null);
                }
                catch (Exception ex)
                {
                    Utils.MiscUtils.WriteUnhandleExceptionLog(ex, "Dispatcher","SetBackButtonVisibility");
                }
            });
            
        }

        public void SwitchMainUI()
        {
            JObject jsonObject = new JObject();
            jsonObject.Add("Command", "SwitchMainUI");
            jsonObject.Add("Version", "1.0.0.0");

            // As with the other host requests, it waits for the UI thread and logs any exception
            // instead of passing it to the caller.
            Application.Current.Dispatcher.Invoke(() =>
            {
                try
                {
                    if (EventRequestPluginData != null)
                        EventRequestPluginData(PluginID, "MainWindow", jsonObject, EventReceivePluginData);
                }
                catch (Exception ex)
                {
                    Utils.MiscUtils.WriteUnhandleExceptionLog(ex, "Dispatcher", "SwitchMainUI");
                }
            });

        }

        /// <summary>
        /// Reset navigation bar
        /// </summary>
        public void ResetNavgation()
        {
            JObject jsonObject = new JObject();
            jsonObject.Add("Command", "ResetNavgation");
            jsonObject.Add("Version", "1.0.0.0");
            jsonObject.Add("Parameters", new JArray());

            Application.Current.Dispatcher.Invoke(() =>
            {
                try
                {
                    if (EventRequestPluginData != null)
                        EventRequestPluginData(PluginID, "MainWindow", jsonObject, EventReceivePluginData);
                }
                catch (Exception ex)
                {
                    Utils.MiscUtils.WriteUnhandleExceptionLog(ex, "Dispatcher", "ResetNavgation");
                }
            });
        }

        public void SetPluginImage(IASUSPlugin plugin)
        {
            try
            {
                JObject jsonObject = new JObject();
                jsonObject.Add("Command", "GetPluginImage");
                jsonObject.Add("Version", "1.0.0.0");
                JArray jarrayParameters = new JArray();
                jsonObject.Add("Parameters", jarrayParameters);
                if (EventRequestPluginData != null)
                    EventRequestPluginData(PluginID, PluginCOMMPath + ":" + plugin.GetPluginName(), jsonObject, EventReceivePluginData);
            }
            catch (Exception ex)
            {
                Utils.MiscUtils.WriteExceptionLog(ex, "", "SetPluginImage");
            }
        }

        /// <summary>
        /// Sends the command straight to the child with sender ID 0 and no Parameters, bypassing
        /// the host; any exception goes to the caller.
        /// </summary>
        public void SendMenuClickEvent(IASUSPlugin plugin)
        {
            JObject jsonObject = new JObject();
            jsonObject.Add("Command", "OnHamburgerButtonClick");
            jsonObject.Add("Version", "1.0.0.0");
            plugin.SetPluginData(0, jsonObject);
        }

        public void SendMenuUnClickEvent(IASUSPlugin plugin)
        {
            JObject jsonObject = new JObject();
            jsonObject.Add("Command", "OnHamburgerButtonUnClick");
            jsonObject.Add("Version", "1.0.0.0");
            plugin.SetPluginData(0, jsonObject);
        }

        public void SendMenuFocusEvent(IASUSPlugin plugin)
        {
            JObject jsonObject = new JObject();
            jsonObject.Add("Command", "GetFocus");
            jsonObject.Add("Version", "1.0.0.0");
            plugin.SetPluginData(0, jsonObject);
        }
    }
}
