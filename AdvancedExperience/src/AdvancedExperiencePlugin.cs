/*
 * Exports a plugin that the host discovers through MEF. It answers the host's queries for
 * identity, icon and UI, and relays host callbacks to a single AdvancedExperienceMain view that is
 * built lazily. Device mode, theme and language that arrive before the view exists are kept in
 * fields or in Global, then handed to the view's constructor. Once the view exists, each callback
 * is forwarded to it instead. The language, theme and web-API region callbacks each compare the
 * new value with a cached last value and return early on a repeat. A region switch clears the
 * language cache and replays the language callback so that region-dependent text is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows;
using Newtonsoft.Json.Linq;
using VelraLio;
using System.Reflection;

namespace AdvancedExperience
{
    /// <summary>
    /// The MEF export under the plugin interface type lets the host's composition container find
    /// and construct this class without a direct reference.
    /// </summary>
    [Export(typeof(IASUSPlugin))] //EXPORT PLUGIN
    public sealed class AdvancedExperiencePlugin : IASUSPlugin
    {
        #region Statement

        //Name
        private const string PluginName = "Advanced Experience";
        //Plugin ID
        private int PluginID = 0;

        //Plugin Singleton
        private static AdvancedExperiencePlugin _AdvancedExperiencePlugin;

        /// <summary>
        /// Created on the first "GetMainUI" request and reused afterwards. While it is null, the
        /// callbacks only update cached state.
        /// </summary>
        private AdvancedExperienceMain _AdvancedExperienceMain;

        #endregion 

        #region UI事件訂閱
        public event EventHandlerReceivePluginData EventReceivePluginData;      //繼承中介軟體，／將資料呈現到UI
        public event EventHandlerRequestPluginData EventRequestPluginData;      //藉由中介軟體禮聘其他Plugin
        public event EventHandlerReceivePluginUI EventReceivePluginUI;          //將中介軟體資料暫存到UI家族
        public event EventHandlerRequestPluginUI EventRequestPluginUI;          //向UI家族要求UI
        public event EventHandlerLoadingPageShow EventAppLoadingPageShow;       //要求UI家族Mask
        #endregion

        #region Plugin Singleton

        /// <summary>
        /// Lets other code reach the host-created plugin without holding a reference. The result is
        /// null until the constructor has run.
        /// </summary>
        public static AdvancedExperiencePlugin Instance()
        {
            return _AdvancedExperiencePlugin;
        }

        #endregion

        /// <summary>
        /// Stored by SetPluginCOMMPath and not read anywhere else in this class.
        /// </summary>
        private String PluginCOMMPath = "";

        #region CacheTask

        /// <summary>
        /// Holds the raw code from the last language callback, compared before any mapping. Because
        /// it starts as "en-us", a first callback with exactly "en-us" returns early after only
        /// updating Global.language.
        /// </summary>
        private string languageCache = "en-us";
        /// <summary>
        /// Starts at -1 so that the first theme callback, whether 0 or 1, is never mistaken for a
        /// repeat.
        /// </summary>
        private int themeCache = -1;

        #endregion

        /// <summary>
        /// Requires System.Windows.Application.Current to exist. English strings are merged into
        /// the application resources here so that lookups such as the one in GetPluginDisplayName
        /// resolve before any language callback arrives.
        /// </summary>
        public AdvancedExperiencePlugin()
        {
            _AdvancedExperiencePlugin = this;
            var app = System.Windows.Application.Current;
            //set default language dictionary
            LanguageManager.SetLanguageDictionary("en-US", app);
        }

        public void Initial()
        {
            
        }

        public int GetPluginID()
        {
            return PluginID;
        }

        public String GetPluginName()
        {
            return PluginName;
        }

        public String GetPluginDisplayName()
        {
            // FindResource throws if the key is missing from every merged dictionary, so this
            // depends on a language dictionary already being loaded.
            return (String)System.Windows.Application.Current.FindResource("string22-1");
        }

        /// <summary>
        /// Builds a reply of the form {Command:"GetIcon", Version, Parameters:[{...paths}]}. A
        /// paths object is added only when style is 0 and theme is 0 or 1. Any other combination
        /// returns the reply with an empty Parameters array.
        /// </summary>
        public JObject GetPluginIcon(int style, int theme)
        {
            JObject iconReply = new JObject();
            iconReply.Add("Command", "GetIcon");
            iconReply.Add("Version", "1.0.0.0");
            iconReply.Add("Parameters", new JArray());

            // The image folder sits next to the executing assembly's file, so the icons must be
            // deployed beside the plugin DLL.
            string path = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\AdvancedExperienceImage";
            JObject pathList = new JObject();
            if (style == 0)
            {
                //傳送Plugin Icon的Normal, Disable, Press, Select路徑
                if (theme == 0)
                {
                    // Theme 0 uses the "_n" image for the normal, disable, press and hover states,
                    // and the "_s" image only for the selected state.
                    pathList.Add("ImageNormalPath", Path.Combine(path, "briveria_sidemenu_advancexperience_n.png"));
                    pathList.Add("ImageDisablePath", Path.Combine(path, "briveria_sidemenu_advancexperience_n.png"));
                    pathList.Add("ImagePressPath", Path.Combine(path, "briveria_sidemenu_advancexperience_n.png"));
                    pathList.Add("ImageHoverPath", Path.Combine(path, "briveria_sidemenu_advancexperience_n.png"));
                    pathList.Add("ImageSelectPath", Path.Combine(path, "briveria_sidemenu_advancexperience_s.png"));
                    ((JArray)iconReply["Parameters"]).Add(pathList);
                }
                else if (theme == 1)
                {
                    // Theme 1 uses the "_s" image for every state.
                    pathList.Add("ImageNormalPath", Path.Combine(path, "briveria_sidemenu_advancexperience_s.png"));
                    pathList.Add("ImageDisablePath", Path.Combine(path, "briveria_sidemenu_advancexperience_s.png"));
                    pathList.Add("ImagePressPath", Path.Combine(path, "briveria_sidemenu_advancexperience_s.png"));
                    pathList.Add("ImageHoverPath", Path.Combine(path, "briveria_sidemenu_advancexperience_s.png"));
                    pathList.Add("ImageSelectPath", Path.Combine(path, "briveria_sidemenu_advancexperience_s.png"));
                    ((JArray)iconReply["Parameters"]).Add(pathList);
                }

            }

            return iconReply;
        }

        public JObject GetPluginData(int senderID, JObject jsonArg)
        {
            return null;

        }

        public JObject GetChildPluginPath()
        {
            return null;
        }

        /// <summary>
        /// Only the "GetMainUI" command returns a view; every other command gets null.
        /// resultHandler is not used.
        /// </summary>
        public object GetPluginUI(int senderID, JObject jsonRequest, EventHandlerReceivePluginUIResult resultHandler)
        {
            if ((String)jsonRequest["Command"] == "GetMainUI")
            {
                LogManager.Log("ReceiveGetMainUI", LogManager.LogLevel.Critical);
                // The view is built once, so later calls return the same instance that the
                // callbacks forward to.
                if (_AdvancedExperienceMain == null)
                {
                    // deviceMode stays null if no device-status data has arrived yet. themeMode is
                    // 0 until the first theme callback.
                    _AdvancedExperienceMain = new AdvancedExperienceMain(deviceMode, Global.language, themeMode);

                }
                return _AdvancedExperienceMain;
            }
            return null;
        }

        public void SetPluginID(int pluginID)
        {
            PluginID = pluginID;
        }

        public void SetPluginCOMMPath(string pluginCOMMPath)
        {
            PluginCOMMPath = pluginCOMMPath;
        }

        /// <summary>
        /// Last device value from the host's status message. It is kept even when no view exists,
        /// so that a view created later receives it.
        /// </summary>
        private string deviceMode;

        /// <summary>
        /// Handles only the device-status command whose first Parameters entry has a "Device"
        /// value. Other commands or shapes are ignored, and any exception is logged rather than
        /// thrown to the host.
        /// </summary>
        public void SetPluginData(int senderID, JObject jsonRequest, object obj = null)
        {
            LogManager.Log("Receive PluginData", LogManager.LogLevel.Critical);

            try
            {
                JObject jObject = jsonRequest;
                if (jObject["Command"] != null)
                {
                    LogManager.Log("Enter Command", LogManager.LogLevel.Critical);
                    // Only the first element of "Parameters" is inspected. A missing or empty
                    // array yields null and skips the branch below.
                    var parameterList = jObject["Parameters"]?.First;

                    if (jObject["Command"].ToString() == "BriveriaDeviceStatus" && parameterList != null)
                    {
                        LogManager.Log("Enter BriveriaDeviceStatus", LogManager.LogLevel.Critical);
                        if (parameterList["Device"] != null)
                        {
                            LogManager.Log("Enter Device", LogManager.LogLevel.Critical);

                            // Updated before the view check, so the value is remembered whether or
                            // not the view exists.
                            deviceMode = parameterList["Device"].ToString();
                          

                            if (_AdvancedExperienceMain != null)
                            {
                                _AdvancedExperienceMain.ReceiveSetPluginData(deviceMode);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs both the stack trace and the message, then returns normally so the host
                // call does not fail.
                LogManager.Log("[SetPluginData] Func has exception, stacktrace:" + ex.StackTrace + ";Msg:" + ex.Message, LogManager.LogLevel.Exception);

            }
        }

        public void SetPluginUpdateMsg(int msg)
        {

        }

        public void SetChildPlugin(IEnumerable<IASUSPlugin> childPlugins)
        {
        }

        /// <summary>
        /// Last theme accepted by UIThemeChangeCallback. It is passed to the view's constructor
        /// when the view is first created.
        /// </summary>
        private int themeMode;

        /// <summary>
        /// Null at start, so the first region switch always passes the repeat check.
        /// </summary>
        private string webApiRegionCache;

        /// <summary>
        /// Normalises the host's language code and applies it. Without a view it loads the
        /// dictionary directly; with a view it forwards to the view. Exceptions are logged and
        /// swallowed.
        /// </summary>
        public void LanguageChangeCallback(Object sender, string languageCode)
        {
            try
            {
                // Never reassigned, so the view always receives "en-us" as the first argument
                // alongside the mapped code.
                string tmpLanguageCode = "en-us";
                // Set before the repeat check, so Global.language reflects every call, including
                // ones that return early.
                Global.language = languageCode;

                // The cache holds the unmapped code, so "en" and "en-US" count as different values
                // and both proceed.
                if (languageCache == languageCode)
                {
                    LogManager.Log("languageCache = languageCode: " + languageCode, LogManager.LogLevel.Critical);
                    return;
                }
                else
                {
                    LogManager.Log("languageCache not = languageCode: " + languageCode, LogManager.LogLevel.Critical);
                    languageCache = languageCode;

                }

                // Expands bare or script-tagged codes into culture names. For example, "en"
                // becomes "en-US" and "zh-Hant-HK" becomes "zh-TW". Codes not listed, such as
                // "pt-BR", pass through unchanged.
                if (languageCode == "ar") { languageCode = "ar-SA"; }
                else if (languageCode == "en") { languageCode = "en-US"; }
                else if (languageCode == "cs") { languageCode = "cs-CZ"; }
                else if (languageCode == "da") { languageCode = "da-DK"; }
                else if (languageCode == "nl") { languageCode = "nl-NL"; }
                else if (languageCode == "fi") { languageCode = "fi-FI"; }
                else if (languageCode == "fr") { languageCode = "fr-FR"; }
                else if (languageCode == "de") { languageCode = "de-DE"; }
                else if (languageCode == "he") { languageCode = "he-IL"; }
                else if (languageCode == "hu") { languageCode = "hu-HU"; }
                else if (languageCode == "id") { languageCode = "id-ID"; }
                else if (languageCode == "it") { languageCode = "it-IT"; }
                else if (languageCode == "ja") { languageCode = "ja-JP"; }
                else if (languageCode == "ko") { languageCode = "ko-KR"; }
                else if (languageCode == "nb") { languageCode = "nb-NO"; }
                else if (languageCode == "pl") { languageCode = "pl-PL"; }
                else if (languageCode == "ro") { languageCode = "ro-RO"; }
                else if (languageCode == "ru") { languageCode = "ru-RU"; }
                else if (languageCode == "sk") { languageCode = "sk-SK"; }
                else if (languageCode == "es") { languageCode = "es-ES"; }
                else if (languageCode == "sv") { languageCode = "sv-SE"; }
                else if (languageCode == "th") { languageCode = "th-TH"; }
                else if (languageCode == "tr") { languageCode = "tr-TR"; }
                else if (languageCode == "uk") { languageCode = "uk-UA"; }
                else if (languageCode == "vi") { languageCode = "vi-VN"; }
                else if (languageCode == "el") { languageCode = "el-GR"; }
                else if (languageCode == "zh-Hant") { languageCode = "zh-TW"; }
                else if (languageCode == "zh-Hant-HK") { languageCode = "zh-TW"; }
                else if (languageCode == "zh-Hans-CN") { languageCode = "zh-CN"; }

                // Handles comma-joined codes. For example, "xx,fr-FR" contains ",fr-FR" and
                // becomes "fr-FR". A code already mapped above has no comma, so it matches none of
                // these tests.
                if (languageCode.Contains(",ar-SA")) { languageCode = "ar-SA"; }
                else if (languageCode.Contains(",en-US")) { languageCode = "en-US"; }
                else if (languageCode.Contains(",cs-CZ")) { languageCode = "cs-CZ"; }
                else if (languageCode.Contains(",da-DK")) { languageCode = "da-DK"; }
                else if (languageCode.Contains(",nl-NL")) { languageCode = "nl-NL"; }
                else if (languageCode.Contains(",fi-FI")) { languageCode = "fi-FI"; }
                else if (languageCode.Contains(",fr-FR")) { languageCode = "fr-FR"; }
                else if (languageCode.Contains(",de-DE")) { languageCode = "de-DE"; }
                else if (languageCode.Contains(",he-IL")) { languageCode = "he-IL"; }
                else if (languageCode.Contains(",hu-HU")) { languageCode = "hu-HU"; }
                else if (languageCode.Contains(",id-ID")) { languageCode = "id-ID"; }
                else if (languageCode.Contains(",it-IT")) { languageCode = "it-IT"; }
                else if (languageCode.Contains(",ja-JP")) { languageCode = "ja-JP"; }
                else if (languageCode.Contains(",ko-KR")) { languageCode = "ko-KR"; }
                else if (languageCode.Contains(",nb-NO")) { languageCode = "nb-NO"; }
                else if (languageCode.Contains(",pl-PL")) { languageCode = "pl-PL"; }
                else if (languageCode.Contains(",pt-BR")) { languageCode = "pt-BR"; }
                else if (languageCode.Contains(",pt-PT")) { languageCode = "pt-PT"; }
                else if (languageCode.Contains(",ro-RO")) { languageCode = "ro-RO"; }
                else if (languageCode.Contains(",ru-RU")) { languageCode = "ru-RU"; }
                else if (languageCode.Contains(",sk-SK")) { languageCode = "sk-SK"; }
                else if (languageCode.Contains(",es-ES")) { languageCode = "es-ES"; }
                else if (languageCode.Contains(",sv-SE")) { languageCode = "sv-SE"; }
                else if (languageCode.Contains(",th-TH")) { languageCode = "th-TH"; }
                else if (languageCode.Contains(",tr-TR")) { languageCode = "tr-TR"; }
                else if (languageCode.Contains(",uk-UA")) { languageCode = "uk-UA"; }
                else if (languageCode.Contains(",vi-VN")) { languageCode = "vi-VN"; }
                else if (languageCode.Contains(",el-GR")) { languageCode = "el-GR"; }
                else if (languageCode.Contains(",zh-TW")) { languageCode = "zh-TW"; }
                else if (languageCode.Contains(",zh-CN")) { languageCode = "zh-CN"; }


                // Without a view, the application dictionary is swapped here. Unknown codes fall
                // back to English inside LanguageManager.
                if (_AdvancedExperienceMain == null)
                {
                    LanguageManager.SetLanguageDictionary(languageCode, System.Windows.Application.Current);
                }
                else
                {
                    // Once the view exists it receives the mapped code and does the switch itself,
                    // so LanguageManager is not called here.
                    _AdvancedExperienceMain.ReceiveLanguageChangeCallback(tmpLanguageCode, languageCode);
                }
            }
            catch (Exception ex)
            {
                LogManager.Log("LanguageChange has exception:" + ex.Message, LogManager.LogLevel.Exception);
                return;
            }
        }

        /// <summary>
        /// Reacts only to "SwitchWebApiRegion". A null payload or any other command returns without
        /// effect, and exceptions are logged.
        /// </summary>
        public void ReceivePluginDataCallback(int senderID, JObject receiveData)
        {
            try
            {
                if (receiveData == null)
                {
                    return;
                }

                if (receiveData["Command"] != null && (string)receiveData["Command"] == "SwitchWebApiRegion")
                {
                    // Expects Parameters[0].WebApiRegion. A missing Parameters array throws, and
                    // the catch below logs it.
                    var webApiRegion = (string)receiveData["Parameters"][0]["WebApiRegion"];

                    if (webApiRegionCache == webApiRegion)
                    {
                        LogManager.Log("webApiRegionCache= webApiRegion: " + webApiRegion, LogManager.LogLevel.Critical);
                        return;
                    }
                    else
                    {
                        LogManager.Log("webApiRegionCache not= webApiRegion: " + webApiRegion, LogManager.LogLevel.Critical);
                        webApiRegionCache = webApiRegion;
                    }

                    // Only "WW" and "CN" change Global.region. Any other value is still cached and
                    // still triggers the language replay, but leaves the region as it was.
                    if (webApiRegion == "WW") { Global.region = "WW"; }
                    else if (webApiRegion == "CN") { Global.region = "CN"; }

                    LogManager.Log("[ReceivePluginDataCallback] WebApiRegion: " + webApiRegion, LogManager.LogLevel.Critical);

                    // Clearing the cache makes the replayed callback pass its repeat check.
                    // Setting a new dictionary then refreshes the bindings, so placeholder text is
                    // substituted again for the new region.
                    languageCache = null;
                    LanguageChangeCallback(null, Global.language);
                }
            }
            catch (Exception ex)
            {
                LogManager.Log("[ReceivePluginDataCallback] Func has exception, stacktrace:" + ex.StackTrace + ";Msg:" + ex.Message, LogManager.LogLevel.Exception);
                return;
            }
        }

        public void ReceivePluginUICallback(int uiFromID, Object uiObject)
        {
        }

        /// <summary>
        /// style is ignored. A repeated theme value returns early, so the view is only notified on
        /// an actual change.
        /// </summary>
        public void UIThemeChangeCallback(int style, int theme)
        {
            if (themeCache == theme)
            {
                LogManager.Log("themeCache= theme: " + theme, LogManager.LogLevel.Critical);
                return;
            }
            else
            {
                LogManager.Log("themeCache not= theme: " + theme, LogManager.LogLevel.Critical);
                themeCache = theme;
            }

            // The view is notified before themeMode is stored. The stored value matters only for a
            // view created later.
            if (_AdvancedExperienceMain != null)
            {
                _AdvancedExperienceMain.AdvancedExperienceMain_ThemeChange(theme);
            }
            // Kept so that GetPluginUI can build a view in the current theme.
            themeMode = theme;
        }

        /// <summary>
        /// Forwards the mask request to the host's loading-page handler. Nothing happens if no
        /// handler is subscribed.
        /// </summary>
        public void TriggerSetMask(int style, string loadingText)
        {
            if (EventAppLoadingPageShow != null)
                EventAppLoadingPageShow(style, loadingText);
        }

        /// <summary>
        /// Sends the JSON payload to the "MainWindow" target through the host, with
        /// EventReceivePluginData supplied as the reply handler. Nothing happens if the host has
        /// not subscribed.
        /// </summary>
        public void TriigerSendBI(JObject jsonObject)
        {
            if (EventRequestPluginData != null)
                EventRequestPluginData(PluginID, "MainWindow", jsonObject, EventReceivePluginData);
        }
    }
}
