/*
 * Provides a plugin, exported through MEF, that builds a login and registration page or dialog and
 * trades JSON command objects with the host window and with other plugins. Shared state lives in
 * m_Model: callbacks for language, theme, web API region, device status and OOBE data write into
 * it, and GetPluginUI copies those values into a fresh per-request model when it builds the UI.
 * Incoming commands arrive through GetPluginData, SetPluginData and ReceivePluginDataCallback.
 * Every outgoing request goes through RequestPluginDataInternal, which logs the request and raises
 * EventRequestPluginData. StringGetter separately looks up localized resource strings from a
 * lazily created ResourceManager.
 */
using CydaVia.Utils;
using BI.Event.Defines;
using NoLogin.Dialogs;
using NoLogin.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using Win32Utils;
using static CydaVia.Utils.FileLogger3;
using CydaVia;
using MiscUtils = NoLogin.Utils.MiscUtils;

namespace NoLogin
{
    /// <summary>
    /// Looks up strings by uid in the embedded resource set NoLoginPage.Strings.Strings, using the
    /// current UI culture, through one static ResourceManager shared by all callers.
    /// </summary>
    public class StringGetter
    {
        /// <summary>
        /// Tag passed to every MetroEventSource log call in this class.
        /// </summary>
        private static string className = "URLGetter";


        /// <summary>
        /// Stays null until the first GetString call creates it, and is then reused for every later
        /// lookup.
        /// </summary>
        private static System.Resources.ResourceManager m_ResourceManager = null;
        /// <summary>
        /// ResourceManager.GetString returns null for an unknown key, so callers can receive null
        /// as well as an empty string. Exceptions are logged and yield string.Empty, for example
        /// ArgumentNullException for a null uid or MissingManifestResourceException when the
        /// resource set is absent.
        /// </summary>
        public static string GetString(string uid)
        {
            CydaVia.MetroEventSource.Log.FunctionInAndOut(className, CydaVia.InAndOut.A, "GetString");
            try
            {
                if (m_ResourceManager == null)
                {
                    System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();

                    m_ResourceManager = new System.Resources.ResourceManager("NoLoginPage.Strings.Strings", myAssembly);
                }
                if (m_ResourceManager != null)
                {
                    CydaVia.MetroEventSource.Log.FunctionReturn(className, (int)CydaVia.ReturnValue.A, "GetString");
                    return m_ResourceManager.GetString(uid);
                }
                CydaVia.MetroEventSource.Log.FunctionReturn(className, (int)CydaVia.ReturnValue.B, "GetString");
                return "";
            }
            catch (Exception ex)
            {
                CydaVia.MetroEventSource.Log.FunctionException(className, ex.Message, ex.StackTrace, "GetString");
                CydaVia.MetroEventSource.Log.FunctionReturn(className, (int)CydaVia.ReturnValue.B, "GetString");
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// MEF discovers and creates this class through the parameterless constructor. The instance
    /// keeps m_Model, the shared state, across all UI requests and callbacks.
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(VelraLio.IASUSPlugin))]
    public class NoLoginV3 : VelraLio.IASUSPlugin
    {
        /// <summary>
        /// 我们的插件类名。
        /// </summary>
        private const string ClassName = "NoLogin";

        /// <summary>
        /// 用于按语言存储显示字符串的对象。
        /// </summary>
        public NoLoginModel m_Model;

        /// <summary>
        /// 插件名称。
        /// </summary>
        private string m_PluginName = "NoLogin";

        /// <summary>
        /// Returned by GetPluginDisplayName and never reassigned here, so it always equals the
        /// plugin name.
        /// </summary>
        private string m_DisplayName = "NoLogin";

        /// <summary>
        /// 插件 ID。 它将在 SetPluginID() 函数中初始化。
        /// </summary>
        private int m_PluginId = -1;

        /// <summary>
        /// 插件的 COMM 路径。
        /// </summary>
        private string m_CommPath = string.Empty;

        /// <summary>
        /// 父插件的 COMM 路径。
        /// </summary>
        private string m_ParentCommPath = string.Empty;

        /// <summary>
        /// 父插件本身的名称。
        /// </summary>
        public string m_ParentPluginName = string.Empty;

        /// <summary>
        /// 发生更改时引发的事件。
        /// </summary>
        public event EventHandlerThemeChanged EventThemeChanged;

        /// <summary>
        ///  当另一个插件要求向其发送数据时引发的事件。
        /// </summary>
        public event VelraLio.EventHandlerReceivePluginData EventReceivePluginData;

        /// <summary>
        /// 在插件想要向另一个插件发送数据时引发的事件。
        /// </summary>
        public event VelraLio.EventHandlerRequestPluginData EventRequestPluginData;

        /// <summary>
        /// 在插件发送页面加载完成消息时发生的事件。
        /// </summary>
        public event VelraLio.EventHandlerLoadingPageShow EventAppLoadingPageShow;

        /// <summary>
        /// 当插件想要从另一个插件获取 UI 时发生的事件。
        /// </summary>
        public event VelraLio.EventHandlerRequestPluginUI EventRequestPluginUI;

        /// <summary>
        /// 在插件想要在转换到另一个页面之前先更改其主题时发生的事件。
        /// </summary>
        public event VelraLio.EventHandlerUIThemeChange EventPluginUIThemeChange;

        /// <summary>
        /// 当另一个插件完成其工作并已将 UI 发送回来时发生的事件。
        /// </summary>
        public event VelraLio.EventHandlerReceivePluginUI EventReceivePluginUI;

        /// <summary>
        ///语言更改事件Language change event
        /// </summary>
        public event EventHandlerLanguageChanged EventLanguageChanged;

        /// <summary>
        /// Target web api region change event
        /// </summary>
        public event EventHandlerWebApiRegionChanged EventWebApiRegionChanged;

        /// <summary>
        /// Model get/set changed event
        /// </summary>
        public event EventHandlerModelDataChanged EventModelDataChanged;

        /// <summary>      
        /// 构造此插件对象。
        ///      
        /// 注意: 插件的构造函数必须无
        /// 参数，否则 MEF 无法创建它。  
        /// </summary>
        public NoLoginV3()
        {
            // The file logger is initialized first, before the model is built and before the first
            // log write below.
            CydaVia.Utils.FileLogger3.Init();
            // GetPluginUI copies the fields of this shared model into each new per-request model
            // at the moment the UI is built.
            m_Model = new NoLoginModel();
            MiscUtils.WriteNoLoginLog("Nologin Plugin constructed", ".ctor");
        }

        #region IASUSPlugin 方法实现

        /// <summary>
        /// 如果此插件本身还拥有子插件，请返回此插件用于其子级的 COMM 路径。
        /// </summary>
        /// <returns></returns>
        public JObject GetChildPluginPath()
        {
            // No child plugins are exposed, so an empty object is returned.
            return new JObject();
        }

        /// <summary>
        /// 响应来自其他 Client App 模块的请求。
        /// </summary>
        /// <param name="senderID">
        /// 发送方 ID。
        /// </param>
        /// <param name="jsonArg">JSON 请求。</param>
        /// <returns>JSON 回复。</returns>
        public JObject GetPluginData(int senderID, JObject jsonArg)
        {
            try
            {

                // jsonArg doubles as the return value, so the request is echoed back unchanged
                // unless a case replaces it.
                JObject receiveData = jsonArg;
                var strCmd = receiveData.Value<string>("Command");
                // Only the first element of Parameters is read. A missing key or an empty array
                // gives a null jsonParameter, and SetOobeData then throws on jsonParameter.Value;
                // the catch logs that, and the method returns jsonArg as it was.
                var jsonParameters = receiveData.ContainsKey("Parameters") ? receiveData.Value<JArray>("Parameters") : null;
                var jsonParameter = (jsonParameters == null) ? null : (jsonParameters.Count > 0) ? (JObject)jsonParameters[0] : null;
                switch (strCmd)
                {
                    case "GetCommPath":
                        // The reply carries the COMM path set by SetPluginCOMMPath, which is empty
                        // until that call.
                        receiveData = MiscUtils.CreateCommandObject("GetCommPath", "1.0.0.0", "CommPath", this.m_CommPath);
                        jsonArg = receiveData;
                        break;
                    case "SetOobeData":
                        // CRM mode is stored on the shared model, so every later GetPluginUI call
                        // copies it into its per-request model.
                        m_Model.m_CrmMode = true;
                        // With Newtonsoft's Value<T>, a missing key reads as false for the bool
                        // values and as null for the strings.
                        m_Model.OobeWin10 = jsonParameter.Value<bool>("Win10");
                        m_Model.OobeEmailAddress = jsonParameter.Value<string>("Email");
                        m_Model.OobePhone = jsonParameter.Value<string>("Phone");
                        if (!String.IsNullOrWhiteSpace(m_Model.OobePhone))
                        {
                            // Spaces are stripped, so "12 34 56" is stored as "123456". Null or
                            // whitespace-only values are left as they are.
                            m_Model.OobePhone = m_Model.OobePhone.Replace(" ", "");
                        }

                        m_Model.OobeRegion = jsonParameter.Value<string>("Region");
                        m_Model.OobeCheckBox1 = jsonParameter.Value<bool>("CheckBox1");
                        // The CRM background task starts only while the local setting reads
                        // "Initial". The setting is moved to "Toasting" right after, so a repeated
                        // SetOobeData skips this block.
                        if ("Initial" == Win32Utils.MiscUtils.GetLocalSettingStringValue("CrmProgramStatus"))
                        {
                            MiscUtils.WriteNoLoginLog("Now to add CRM bg task", nameof(GetPluginData));
                            Win32Utils.MiscUtils.CheckAndStartCrmBackground();
                            Win32Utils.MiscUtils.SetLocalSettingValue("CrmProgramStatus", "Toasting");
                        }
                        // Listeners receive the original request and a false flag; SetPluginData
                        // raises the same event with true.
                        EventModelDataChanged?.Invoke(senderID, jsonArg, null, false);
                        break;
                    default:
                        break;
                }

            }
            catch (Exception er)
            {
                MiscUtils.WriteExceptionLog(er, nameof(GetPluginData), nameof(GetPluginData));
            }
            return jsonArg;
        }

        /// <summary>
        /// 返回插件的显示名称。
        /// </summary>
        /// <returns>显示名称字符串。</returns>
        public string GetPluginDisplayName()
        {
            return this.m_DisplayName;
        }

        /// <summary>
        /// 返回描述插件的图标。
        /// </summary>
        /// <param name="style">插件 App 的背景样式。</param>
        /// <param name="theme">插件 App 的主题。</param>
        /// <returns>描述插件的图标。</returns>
        public JObject GetPluginIcon(int style, int theme)
        {
            // No icon is supplied for any style or theme.
            return new JObject();
        }

        /// <summary>
        /// 返回插件 ID。
        /// </summary>
        /// <returns>插件 ID。</returns>
        public int GetPluginID()
        {
            // Returns -1 until SetPluginID runs.
            return this.m_PluginId;
        }

        /// <summary>
        /// 获取插件的名称。
        /// </summary>
        /// <returns>插件的名称。</returns>
        public string GetPluginName()
        {
            return this.m_PluginName;
        }

        /// <summary>
        /// Builds a fresh model from the UI request. The text after the last ':' of Caller_CommPath
        /// picks the mode, so "A:B:Tutorial" gives "Tutorial". A path without ':' makes LastIndexOf
        /// return -1, and the whole path is then compared.
        /// </summary>
        private NoLoginModel ParseGetPluginUIRequest4Model(JObject jsonRequest)
        {
            var model = new NoLoginModel();
            if (jsonRequest.ContainsKey("Caller_CommPath"))
            {
                string callerCommPath = jsonRequest.Value<string>("Caller_CommPath");
                string commLastPath = callerCommPath.Substring(callerCommPath.LastIndexOf(":") + 1);
                if (commLastPath == "Tutorial")
                {
                    model.m_IsTutorial = true;
                }
                else if (commLastPath == "Switch")
                {
                    model.RegisterDeviceEnabled = true;
                    MiscUtils.WriteNoLoginLog(" RegisterDeviceEnabled true for switch", nameof(ParseGetPluginUIRequest4Model));
                }
                model.m_CallerCommPath = callerCommPath;
            }
            if (jsonRequest.ContainsKey("CrmMode"))
            {
                model.m_CrmMode = jsonRequest.Value<bool>("CrmMode");
            }
            return model;
        }

        /// <summary>
        /// 创建在页面堆栈上加载的页面。
        /// </summary>
        /// <param name="senderID">发送方 ID。</param>
        /// <param name="jsonRequest">包含请求数据 (JSON) 的字符串。</param>
        /// <param name="resultHandler">返回请求结果的函数。</param>
        /// <returns>要加载的页面。</returns>
        public object GetPluginUI(int senderID, JObject jsonRequest, VelraLio.EventHandlerReceivePluginUIResult resultHandler)
        {
            //pageMode是true时返回页面,否则返回对话框
            //create a model using a jsonrequest instance
            var model = ParseGetPluginUIRequest4Model(jsonRequest);
            if (model == null)
            {
                return null;
            }
            // When the request omits the keys, these defaults apply: dialog rather than page,
            // manager mode on, region switch shown, serial line hidden.
            bool bPageMode = false;
            bool isManagerMode = true;
            var customTitles = new NoLoginModel.CustomTitles();
            bool showSNCount = false;
            bool showWebApiRegionSwitch = true;
            // Shared language, region, device, OOBE, theme and page-mode values are copied into
            // the per-request model here, at build time.
            model.m_CurlanguageCode = m_Model.m_CurlanguageCode;
            model.WebApiRegion = m_Model.WebApiRegion;
            model.ToggleRegionText = m_Model.ToggleRegionText;
            model.SMode = m_Model.SMode;
            model.DeviceStatus = m_Model.DeviceStatus;
            model.AdobeQualification = m_Model.AdobeQualification;
            model.m_CrmMode = m_Model.m_CrmMode;
            model.OobeWin10 = m_Model.OobeWin10;
            model.OobeEmailAddress = m_Model.OobeEmailAddress;
            model.OobePhone = m_Model.OobePhone;
            model.OobeRegion = m_Model.OobeRegion;
            model.OobeCheckBox1 = m_Model.OobeCheckBox1;
            model.m_style = m_Model.m_style;
            model.m_theme = m_Model.m_theme;
            model.m_pageMode = m_Model.m_pageMode;
            if (jsonRequest == null)
            {
                return null;
            }
            // PageMode also sets manager mode to its opposite and is stored on m_Model. A later
            // request without the key therefore still copies the last page mode into
            // model.m_pageMode, even though bPageMode itself falls back to false.
            if (jsonRequest.ContainsKey("PageMode"))
            {
                bPageMode = jsonRequest.Value<bool>("PageMode");
                isManagerMode = !bPageMode;
                m_Model.m_pageMode = bPageMode;
                model.m_pageMode = m_Model.m_pageMode;
            }
            if (jsonRequest.ContainsKey("ShowWebApiSwitch"))
            {
                showWebApiRegionSwitch = jsonRequest.Value<bool>("ShowWebApiSwitch");
            }
            // Like PageMode, the first-launch flag is kept on m_Model and mirrored into this
            // model.
            if (jsonRequest.ContainsKey("ApFirstLaunch"))
            {
                m_Model.m_RequestOfFirstLaunch = jsonRequest.Value<bool>("ApFirstLaunch");
                model.m_RequestOfFirstLaunch = m_Model.m_RequestOfFirstLaunch;
            }
            // Each title key overrides one entry of CustomTitles; absent keys leave that entry at
            // its default.
            if (jsonRequest.ContainsKey("Title"))
            {
                customTitles.Login = jsonRequest.Value<string>("Title");
            }
            if (jsonRequest.ContainsKey("Title4LoginRegister"))
            {
                customTitles.LoginRegister = jsonRequest.Value<string>("Title4LoginRegister");
            }
            if (jsonRequest.ContainsKey("Title4Register"))
            {
                customTitles.Register = jsonRequest.Value<string>("Title4Register");
            }
            if (jsonRequest.ContainsKey("Title4SSO"))
            {
                customTitles.SSO = jsonRequest.Value<string>("Title4SSO");
            }
            if (jsonRequest.ContainsKey("ShowSn"))
            {
                showSNCount = jsonRequest.Value<bool>("ShowSn");
            }
            if (jsonRequest.ContainsKey("SkipSsoList"))
            {
                model.m_SkipSsoList = jsonRequest.Value<bool>("SkipSsoList");
            }
            // Unless the request asks to skip the SSO list, any list object on the model is
            // cleared, so the UI starts without one.
            if (!model.m_SkipSsoList)
            {
                model.m_SsoListObject = null;
            }
            // ShowSn sets RegisterDeviceEnabled first. When it is true, the background task below
            // can turn it off again once the serial is known.
            model.RegisterDeviceEnabled = showSNCount;
            MiscUtils.WriteNoLoginLog("set RegisterDeviceEnabled:" + (showSNCount ? "true" : "false"), nameof(GetPluginUI));
            if (showSNCount)
            {
                MiscUtils.WriteNoLoginLog("showSn", nameof(GetPluginUI));

                // The serial lookup runs on a thread-pool task that is not awaited. The page or
                // dialog is therefore returned before LocalSn, RegisterLocalSn and
                // RegisterDeviceEnabled are settled, and those values are later written from the
                // worker thread.
                Task.Run(async delegate
                {
                    try
                    {
                        bool isTestDevice = false;
                        // GetLocalSn receives the device status copied from m_Model, which
                        // SetPluginData fills from the BriveriaDeviceStatus command.
                        var localSN = MiscUtils.GetLocalSn(model.DeviceStatus, out isTestDevice);
                        MiscUtils.WriteNoLoginLog("GetLocalSN", nameof(GetPluginUI));
                        if (isTestDevice)
                        {
                            model.LocalSn = string.Empty;

                        }
                        else
                        {
                            model.LocalSn = localSN;
                        }
                        // A machine flagged either way ends with an empty LocalSn, which disables
                        // device registration below.
                        if (MiscUtils.CheckIsTestMachineBy90Code())
                        {
                            model.LocalSn = string.Empty;
                            MiscUtils.WriteNoLoginLog("SN is a test machine", nameof(GetPluginUI));
                        }
                        if (!String.IsNullOrWhiteSpace(model.LocalSn))
                        {
                            // The label is the localized "RegsiterDeviceAlso" text, then " : ",
                            // then the serial. Only when qualification text is present does it add
                            // a newline and the "LoginAdobeRedemption" text.
                            model.RegisterLocalSn = (string)model.GetDynamicMember("RegsiterDeviceAlso") +
                                   " : " + model.LocalSn + (String.IsNullOrWhiteSpace(model.AdobeQualification) ? "" : ("\n" + (string)model.GetDynamicMember("LoginAdobeRedemption")));
                            model.RegisterDeviceEnabled = true;
                        }
                        else
                        {
                            model.RegisterDeviceEnabled = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures are only logged; RegisterDeviceEnabled then keeps the value it
                        // had when the exception was thrown.
                        MiscUtils.WriteUnhandleExceptionLog(ex, nameof(Task), nameof(GetPluginUI));
                    }
                });
            }
            // Page mode returns the page directly, with no owner, reset or height cap.
            if (bPageMode)
            {
                return new NoLogin.Dialogs.SsoLoginPageV3(this, model, customTitles, showSNCount);
            }
            // Manager mode and the region-switch flag are passed only to the dialog, not to the
            // page.
            var dialog = new NoLogin.Dialogs.SsoLoginDialogV3(this, model, customTitles, showSNCount, isManagerMode, showWebApiRegionSwitch);
            dialog.Owner = Application.Current.MainWindow;
            dialog.Reset();
            dialog.MaxHeight = 610;
            // The handler re-applies the same height cap after each size change.
            dialog.SizeChanged += Dialog_SizeChanged;
            return dialog;
        }

        /// <summary>
        /// Ignores senders that are not the dialog type, through the as-cast. The value must match
        /// the cap set in GetPluginUI.
        /// </summary>
        private void Dialog_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            NoLogin.Dialogs.SsoLoginDialogV3 dialog = sender as NoLogin.Dialogs.SsoLoginDialogV3;
            if (dialog != null)
            {
                dialog.MaxHeight = 610;
            }
        }

        /// <summary>
        /// Notify the plugin with the value set to UI
        /// </summary>
        /// <param name="uiFromID"></param>
        /// <param name="uiObject"></param>
        public void ReceivePluginUICallback(int uiFromID, object uiObject)
        {
        }

        /// <summary>
        /// 请在任何对象构造或调用其他函数之前调用此函数。
        /// </summary>
        public void Initial()
        {
            // Only the shared m_Model is initialized here.
            m_Model.Initial();
        }

        /// <summary>
        /// Returns the text before the first comma, so "zh-CN,en-US" gives "zh-CN". A value without
        /// a comma, and null or whitespace input, are returned unchanged.
        /// </summary>
        public string GetFirstLanguageCode(string langcode)
        {
            if (!String.IsNullOrWhiteSpace(langcode))
            {
                int localIndex = langcode.IndexOf(",");
                if (localIndex == -1)
                {
                    return langcode;
                }
                return langcode.Substring(0, localIndex);
            }
            return langcode;
        }

        /// <summary>
        /// 当语言更改时发生的回调。
        /// </summary>
        /// <param name="sender">发送方。</param>
        /// <param name="languageCode">语言区域设置，通常采用 xx-YY 格式。</param>
        public void LanguageChangeCallback(object sender, string languageCode)
        {
            // An unchanged code is ignored, so listeners are not notified twice. The comparison is
            // ordinal and case-sensitive, so "en-us" after "en-US" counts as a change.
            if (m_Model.m_CurlanguageCode == languageCode)
            {
                return;
            }

            m_Model.m_CurlanguageCode = languageCode;

            // The sender argument is passed as an empty string.
            EventLanguageChanged?.Invoke(string.Empty, languageCode);
        }

        /// <summary>
        /// 当另一个插件要求向其发送数据时发生的回调。
        /// </summary>
        /// <param name="senderID">发送方 ID。</param>
        /// <param name="receiveData">收到的数据。</param>
        public void ReceivePluginDataCallback(int senderID, JObject receiveData)
        {
            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, CydaVia.InAndOut.A, "ReceivePluginDataCallback");
            try
            {
                // Parses the command the same way as GetPluginData, reading only the first
                // parameter object.
                var strCmd = receiveData.Value<string>("Command");
                var jsonParameters = receiveData.ContainsKey("Parameters") ? receiveData.Value<JArray>("Parameters") : null;
                var jsonParameter = (jsonParameters == null) ? null : (jsonParameters.Count > 0) ? (JObject)jsonParameters[0] : null;

                switch (strCmd)
                {
                    // Both stop commands are answered by sending an OK command to MainWindow
                    // through the request event, not through a return value.
                    case "QueryStopPlugin":
                        var responseJsonObjectQuery = MiscUtils.CreateCommandObject("QueryStopPlugin", "1.0.0.0",
                           "Status", "OK");

                        RequestPluginDataInternal(this.m_PluginId, "MainWindow", responseJsonObjectQuery, this.EventReceivePluginData);
                        break;
                    case "StopPlugin":
                        var responseJsonObjectStop = MiscUtils.CreateCommandObject("StopPlugin", "1.0.0.0",
                           "Status", "OK");

                        RequestPluginDataInternal(this.m_PluginId, "MainWindow", responseJsonObjectStop, this.EventReceivePluginData);
                        break;
                    // A region equal to the current one, or one other than "WW" or "CN", changes
                    // nothing and raises no event, but the log line below still runs.
                    case "SwitchWebApiRegion":
                        var region = jsonParameter.Value<string>("WebApiRegion");
                        if (m_Model.WebApiRegion != region)
                        {
                            if (region == ("WW"))
                            {
                                m_Model.WebApiRegion = region;
                                m_Model.ToggleRegionText = m_Model.GetDynamicOpsiteString("ToggleRegionToWwTitle");
                                // Event arguments are (old, new). The old region is given as the
                                // other of the two fixed values, not read from m_Model.
                                EventWebApiRegionChanged?.Invoke("CN", "WW");
                            }
                            else if (region == "CN")
                            {
                                m_Model.WebApiRegion = region;
                                m_Model.ToggleRegionText = m_Model.GetDynamicOpsiteString("ToggleRegionToWwTitle");
                                EventWebApiRegionChanged?.Invoke("WW", "CN");
                            }
                        }
                        MiscUtils.WriteNoLoginLog("SwitchWebApiRegion to:" + region, nameof(ReceivePluginDataCallback));
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "NOLOGIN ReceivePluginDataCallback: " + ex.Message, "ReceivePluginDataCallback");
            }
        }

        /// <summary>
        /// 提供适当的子插件。
        /// </summary>
        /// <param name="childPlugins">当前子插件。</param>
        public void SetChildPlugin(System.Collections.Generic.IEnumerable<VelraLio.IASUSPlugin> childPlugins)
        {
        }

        /// <summary>
        /// 设置插件的 COMM 路径。
        /// </summary>
        /// <param name="pluginCOMMPath">插件的 COMM 路径。</param>
        public void SetPluginCOMMPath(string pluginCOMMPath)
        {
            // GetPluginData answers GetCommPath with this value.
            this.m_CommPath = pluginCOMMPath;
        }

        private bool _IsCN()
        {
            return Win32Utils.MiscUtils.IsCN();
        }

        /// <summary>
        /// Get a customized data from others
        /// Cross data notification.
        /// </summary>
        /// <param name="senderID">发送方 ID。</param>
        /// <param name="jsonArg">包含请求数据的 JSON 字符串。</param>
        public void SetPluginData(int senderID, JObject jsonArg, object obj = null)
        {
            try
            {
                JObject receiveData = jsonArg;
                var strCmd = receiveData.Value<string>("Command");
                var jsonParameters = receiveData.ContainsKey("Parameters") ? receiveData.Value<JArray>("Parameters") : null;
                var jsonParameter = (jsonParameters == null) ? null : (jsonParameters.Count > 0) ? (JObject)jsonParameters[0] : null;
                switch (strCmd)
                {

                    // Errors from missing or malformed parameters are caught here, so this command
                    // ends quietly without reaching the outer catch.
                    case "BriveriaDeviceStatus":
                        try
                        {
                            m_Model.SMode = jsonParameter.Value<string>("SMode");
                            m_Model.DeviceStatus = jsonParameter.Value<string>("Device");
                        }
                        catch (Exception ex)
                        {
                            MiscUtils.WriteExceptionLog(ex, "", nameof(SetPluginData));
                        }
                        break;
                    case "BriveriaAdobeStatus":
                        // "status":"", "NotInit": -2, "Activated": -1,  "NextAvailable": 0,  "NotOfferd": 1, 17 and 39
                        var status = jsonParameter.Value<int>("status");
                        var message = jsonParameter.Value<string>("data");
                        // Only the next-available status stores the message. Not-offered and the
                        // codes 17 and 39 clear it, and any other status keeps the previous text.
                        // An empty value makes the serial label in GetPluginUI omit its second
                        // line.
                        switch (status)
                        {
                            case (int)Briveria_Adobe_Status.NextAvailable:
                                m_Model.AdobeQualification = message;
                                break;
                            case (int)Briveria_Adobe_Status.NotOfferd:
                            case 17:
                            case 39:
                                m_Model.AdobeQualification = string.Empty;
                                break;

                            default:
                                break;
                        }
                        // Raised for every status value, including ones that changed nothing, with
                        // the flag set to true.
                        EventModelDataChanged?.Invoke(senderID, jsonArg, null, true);
                        break;
                    default:
                        break;
                }

            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "", nameof(SetPluginData));
            }
        }

        /// <summary>
        /// 设置插件 ID。 在其他函数之前调用此函数。
        /// </summary>
        /// <param name="pluginID">要设置的插件 ID。</param>
        public void SetPluginID(int pluginID)
        {
            this.m_PluginId = pluginID;
        }

        /// <summary>
        /// 收集与插件相关的 windows 更新结果。
        /// </summary>
        /// <param name="msg">
        /// 变量 msg 的值为：    
        /// 2：一切正常
        /// 1：警告：可以使用此插件，但尝试更新时出现一些小问题
        /// 0：错误：全部丢失或已损坏。 程序将无法使用
        /// </param>
        public void SetPluginUpdateMsg(int msg)
        {
        }

        /// <summary>
        /// 通知插件主题已更改。
        /// </summary>
        /// <param name="style">插件 App 的背景样式。</param>
        /// <param name="theme">插件 App 的主题。</param>
        public void UIThemeChangeCallback(int style, int theme)
        {
            // The call is skipped only when both style and theme are unchanged. A change in either
            // updates m_Model and raises EventThemeChanged with (style, theme).
            if (theme == m_Model.m_theme && style == m_Model.m_style)
            {
                return;
            }
            m_Model.m_theme = theme;
            m_Model.m_style = style;

            EventThemeChanged?.Invoke(style, theme);
        }
        /// <summary>
        /// 触发事件以确认页面已加载完成
        /// </summary>
        public void EventAppLoadingPageShowForChild(int style, string loadingText, bool pageMode, bool bforce = false)
        {
            // Both branches test the same condition, so the event fires exactly when pageMode or
            // bforce is true, whatever the style.
            if (style == (int)UI_STYLE.UI_STYLE_DARK)
            {
                if (pageMode || bforce)
                {
                    EventAppLoadingPageShow?.Invoke(style, loadingText);
                }
            }
            else
            {
                if (pageMode)
                {
                    EventAppLoadingPageShow?.Invoke(style, loadingText);
                }
                else if (bforce)
                {
                    EventAppLoadingPageShow?.Invoke(style, loadingText);
                }
            }
        }

        /// <summary>
        /// Builds a SwitchWebApiRegion command with one parameter object; ToRegionCode is added
        /// only when a code is given. The command is sent to MainWindow without a reply handler.
        /// </summary>
        public void NotifySettingWebApiRegionForChild(string newRegion, string newRegionCode = "")
        {
            //send notification to others with plugin interface
            var jsonRegionObject = MiscUtils.CreateCommandObject(
         "SwitchWebApiRegion",
         "1.0.0.0");
            if (String.IsNullOrEmpty(newRegionCode))
            {
                ((JArray)jsonRegionObject["Parameters"]).Add(new JObject(new JProperty("WebApiRegion", newRegion)));
            }
            else
            {
                ((JArray)jsonRegionObject["Parameters"]).Add(new JObject(new JProperty("WebApiRegion", newRegion), new JProperty("ToRegionCode", newRegionCode)));
            }
            RequestPluginDataInternal(this.m_PluginId, "MainWindow", jsonRegionObject, null);
        }

        /// <summary>
        /// 用于插件的子插件向另一个插件请求数据的函数。
        /// </summary>
        /// <param name="receiverPath">
        /// 另一个插件的 COMM 路径。
        /// </param>
        /// <param name="jsonArg">包含请求数据的 JSON 字符串。</param>
        /// <param name="receiveEvent">在对插件应答时引发的事件。</param>
        public void EventRequestPluginDataForChild(string receiverPath, JObject jsonArg, VelraLio.EventHandlerReceivePluginData receiveEvent)
        {
            // Forwards unchanged, with this plugin's ID as the sender.
            RequestPluginDataInternal(this.m_PluginId, receiverPath, jsonArg, receiveEvent);
        }

        public void EventRequestParentPluginDataForChild(string parentCommPath, JObject jsonArg, VelraLio.EventHandlerReceivePluginData receiveEvent = null)
        {
            // Same as the method above, except that the reply handler may be omitted.
            RequestPluginDataInternal(this.m_PluginId, parentCommPath, jsonArg, receiveEvent);
        }

        /// <summary>
        /// Wraps the event in a SendBIEvent command to MainWindow, with the enums sent as ints.
        /// Failures while building or sending are logged, and the exit log call after the try still
        /// runs.
        /// </summary>
        public void BISendEvent(BI_SUBJECTS subject, string category, BI_BEHAVIOR action, BI_PAGES page, string appid, string label, uint count)
        {
            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, CydaVia.InAndOut.A, "BISendEvent");
            try
            {
                var responseJsonObject = MiscUtils.CreateCommandObject("SendBIEvent", "1.0.0.0",
                    new Newtonsoft.Json.Linq.JObject
                    {
                        { "Subject", (int)subject },
                        { "Category", category },
                        { "Page", (int)page },
                        { "Action", (int)action },
                        { "Count",count},

                    }
                );

                RequestPluginDataInternal(this.m_PluginId, "MainWindow", responseJsonObject, this.EventReceivePluginData);
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "Send BI", nameof(BISendEvent));
            }
            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, CydaVia.InAndOut.B, "BISendEvent");
        }
        /// <summary>
        /// This wrapper and the three below differ only in their subject and page constants. Each
        /// passes an empty app id and label and defaults count to 1.
        /// </summary>
        public void BISendProductEvent(string category, BI_BEHAVIOR action, uint count = 1)
        {
            BISendEvent(BI_SUBJECTS.TALDENO_ACCOUNT_CENTER, category, action, BI_PAGES.TALDENO_MEMBER_CENTER_PRODUCT, "", "", count);
        }

        public void BISendCrmToastEvent(string category, BI_BEHAVIOR action, uint count = 1)
        {
            BISendEvent(BI_SUBJECTS.TALDENO_ACCOUNT_CENTER, category, action, BI_PAGES.TALDENO_MEMBER_CENTER_TOAST, "", "", count);
        }

        public void BISendCrmOobeEvent(string category, BI_BEHAVIOR action, uint count = 1)
        {
            BISendEvent(BI_SUBJECTS.TALDENO_TOTURIAL, category, action, BI_PAGES.TALDENO_TOTURIAL_MAIN, "", "", count);
        }

        public void BISendSSOEvent(string category, BI_BEHAVIOR action, uint count = 1)
        {
            BISendEvent(BI_SUBJECTS.TALDENO_ACCOUNT_CENTER, category, action, BI_PAGES.TALDENO_MEMBER_CENTER_SSO, "", "", count);
        }



        /// <summary>
        /// All outgoing requests pass through here. It logs the receiver and the JSON under the
        /// caller's member name, which CallerMemberName fills in, then raises
        /// EventRequestPluginData. With no subscriber, nothing is sent and no error is raised.
        /// </summary>
        private void RequestPluginDataInternal(int senderID, string receiverPath, JObject jsonArg, VelraLio.EventHandlerReceivePluginData receiveEvent, [CallerMemberName]string callerName = "")
        {
            MiscUtils.WriteNoLoginDebugLog("RequestPluginData to <" + receiverPath + ">: " + jsonArg?.ToString(), callerName);
            EventRequestPluginData?.Invoke(senderID, receiverPath, jsonArg, receiveEvent);
        }

        #endregion IASUSPlugin 方法实现
    }
}
