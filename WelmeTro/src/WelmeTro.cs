/*
 * Decides the web API region (CN or WW) and the UI language for a plugin loaded by the host, and
 * keeps the two in step. The constructor reads the stored region or derives it from the OS UI
 * culture, resolves a language code through GetNewLangRegionCode and applies it to the shared
 * RegionCode state. Initial then subscribes to region changes and sends SwitchWebApiRegion and
 * SetLanguage commands to MainWindow through EventRequestPluginData. Later SwitchWebApiRegion
 * commands from ReceivePluginDataCallback go to _HandleSwitchWebApiRegion, which persists the
 * region and the last WW language in local settings. Several other interface members only log.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel.Composition;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using VelraLio;

using System.Runtime.InteropServices;

using Win32Utils;

using CydaVia;

using CydaVia.Utils;
using CydaVia.Params.CountryParams;

using WelmeTro.Utils;

namespace WelmeTro
{
    /// <summary>
    /// The Export attribute lets a MEF composition container discover this class as an IASUSPlugin
    /// implementation.
    /// </summary>
    [Export(typeof(IASUSPlugin))]
    public class WelmeTro : IASUSPlugin
    {
        /// <summary>
        /// Returned by both GetPluginDisplayName and GetPluginName, so the menu and the Windows log
        /// show the same text.
        /// </summary>
        private const string PluginName = "BRIVERIA Preload";

        private string CommPath = string.Empty;
        /// <summary>
        /// Stays -1 until the host calls SetPluginID, and is sent as the sender id on every request
        /// raised through EventRequestPluginDataForChild.
        /// </summary>
        private int PluginId = -1;

        // PluginEvent
        public event EventHandlerReceivePluginData EventReceivePluginData;
        public event EventHandlerRequestPluginData EventRequestPluginData;
        public event EventHandlerReceivePluginUI EventReceivePluginUI;
        public event EventHandlerRequestPluginUI EventRequestPluginUI;
        public event EventHandlerLoadingPageShow EventAppLoadingPageShow;

        // OS Cuture map to BRIVERIAGaming plugin language
        // CN or WW
        string WebApiRegion = string.Empty;
        /// <summary>
        /// Language code chosen while the region was WW, mirrored in the LastWWRegion local
        /// setting, so that a switch back from CN can restore it instead of falling back to the OS
        /// language.
        /// </summary>
        string LastWWRegion = string.Empty;
        /// <summary>
        /// Assigned only when no region is stored yet, since it is needed solely to pick the
        /// default region.
        /// </summary>
        CultureInfo OSCultureInfo;

        public WelmeTro()
        {
            // Initial the logger ASAP
            CydaVia.Utils.FileLogger3.Init();

            // The file logger is initialised on the line above, before this first log call, so the
            // constructor's own entries are not lost.
            Logger.WriteLog("In");
            // Both handlers end by calling FileLogger3.Uninit, so buffered log output is closed
            // out on a normal exit as well as on an unhandled exception.
            AppDomain.CurrentDomain.ProcessExit += CurrentDomain_ProcessExit;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            // Force load BriveriaBaseUI.dll to make sure the correct path for unittest case
            Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "BriveriaBaseUI.dll"));

            // Get WebApiRegion from registry
            string tempWebApiRegion = MiscUtils.GetLocalSettingStringValue("WebApiRegion");
            
            // If setting in registry is empty, use os culture info detecgt region to determine WW or CN
            if (string.IsNullOrWhiteSpace(tempWebApiRegion))
            {
                // Set lang code to OS culture info
                OSCultureInfo = System.Globalization.CultureInfo.CurrentUICulture;

                // Check to switch to WebApiRegion 

                if (OSCultureInfo.Name == "zh-CN")
                {
                    // Only an OS UI culture of exactly zh-CN selects CN; any other name, such as
                    // zh-TW or en-US, falls through to WW.
                    tempWebApiRegion = "CN";
                }
                else
                {
                    tempWebApiRegion = "WW";
                }

                // Persisting the derived region means later starts read it back and skip the
                // culture check, even if the OS culture changes.
                MiscUtils.SetLocalSettingValue("WebApiRegion", tempWebApiRegion);

            }

            // LastWWRegion must be loaded before GetNewLangRegionCode runs, because that method
            // reads it both for the ru-UA substitution and as the first choice when
            // RegionCode.Current is already set.
            LastWWRegion = MiscUtils.GetLocalSettingStringValue("LastWWRegion");

            // WebApiRegion is assigned before GetNewLangRegionCode so that method's log line shows
            // matching old and new values.
            WebApiRegion = tempWebApiRegion;

            string newRegionCode = GetNewLangRegionCode(tempWebApiRegion);

            Logger.WriteLog("newRegionCode = " + newRegionCode);

            // The WW language is recorded only while in WW; under CN the result is always
            // zh-Hans-CN, and storing it would overwrite the language to restore later.
            if (WebApiRegion == "WW")
            {
                // Writes the setting only when it is missing or differs. For example, a stored
                // en-US with a resolved ja-JP stores ja-JP, while a stored ja-JP with a resolved
                // ja-JP writes nothing.
                if (String.IsNullOrWhiteSpace(LastWWRegion) ||
                    LastWWRegion != newRegionCode)
                {
                    LastWWRegion = newRegionCode;
                    MiscUtils.SetLocalSettingValue("LastWWRegion", LastWWRegion);
                }
            }

            // CurrentLanguage is set from the resolved region's BCP 47 code before UpdateRegion
            // applies that code, so both describe the same language when the constructor returns.
            RegionCode.CurrentLanguage = RegionCode.GetRegionFromCode(newRegionCode).Bcp47LangCode;
            RegionCode.UpdateRegion(newRegionCode);

            Logger.WriteLog("Out");
        }

        // Kill preload in process exit
        private void CurrentDomain_ProcessExit(object sender, EventArgs e)
        {
            // Any exception is swallowed, so a failure while closing the log cannot disturb
            // process shutdown.
            try
            {
                Logger.WriteLog("In");

                CydaVia.Utils.FileLogger3.Uninit();
            }
            catch (Exception)
            {
                // No action
            }
        }

        /// <summary>
        /// 取得子程式顯示路徑(選單上呈現的順序一致)
        /// </summary>
        /// <returns>JObject({"PluginPath", JObject{"ChildPluginPath", JObject{"sequence", ("PluginName#PluginEventCode1", ...)}})</returns>
        public JObject GetChildPluginPath()
        {
            Logger.WriteLog("NA");
            // An empty object means this plugin adds no child entries to the menu.
            return new JObject();
        }

        /// <summary>
        /// 取得子程式或其他 Plugin 特定資料，只有對方認得傳出去的 Code 才有可能會收到回傳值
        /// </summary>
        /// <param name="jsonRequest">JObject({"Command", CommandName}, {"Version", version}, {"Parameter", ...})</param>
        /// <returns>Response JObject，可以是Parameter有多個元素的 JArray</returns>
        public JObject GetPluginData(int senderID, JObject jsonRequest)
        {
            // Logging is guarded separately, so a failure while formatting the request still leads
            // to the empty reply below.
            try
            {
                Logger.WriteDebugLog(String.Format("Received {0}", jsonRequest));
            }
            catch (Exception ex)
            {
                Logger.WriteExceptionLog(ex);
            }

            Logger.WriteLog("NA, return empty JObject");
            // Return an empty JOBject
            return new JObject();
        }

        /// <summary>
        /// 取得 Plugin 名稱
        /// </summary>
        /// <returns>Plugin 名稱</returns>
        public string GetPluginDisplayName()
        {
            return PluginName;
        }

        /// <summary>
        /// 取得 ICON 資訊
        /// </summary>
        /// <param name="style">1:Normal, 2:Down, 3:Disable</param>
        /// <param name="theme">0:black, 1:white</param>
        /// <returns>JObject({"Style", style}, {"Theme", theme}, {"Size", "width*hight"}, {"Data", base64})</returns>
        public JObject GetPluginIcon(int style, int theme)
        {
            Logger.WriteLog("NA");
            return new JObject();
        }

        /// <summary>
        /// Get the plugin ID pass from main program
        /// </summary>
        /// <returns>plugin id</returns>
        public int GetPluginID()
        {
            // Returns -1 if the host has not yet called SetPluginID.
            return PluginId;
        }

        /// <summary>
        /// Get Plugin Name
        /// Return the name will display on Windows log
        /// </summary>
        /// <returns>Name of the plugin</returns>
        public string GetPluginName()
        {
            return PluginName;
        }

        /// <summary>
        /// 取得 UI 傳遞物件(WPF element)，使用 EventHandler 類型 Callback 來實作
        /// </summary>
        /// <param name="jsonRequest">JObject({"Command", CommandName}, {"Version", version}, {"Parameter", ...})</param>
        /// <param name="resultHandler">EventHandlerReceivePluginUIResult(int fromID, object uiObject)，當 Caller 接收 UI 時，fromID 會直接顯示 PluginID</param>
        public object GetPluginUI(int senderID, JObject jsonRequest, EventHandlerReceivePluginUIResult resultHandler)
        {
            Logger.WriteLog("Preload has no UI");
            // The result handler is never invoked, so callers get no UI through the callback
            // either.
            return null;
        }


        /// <summary>
        /// 初始事項
        /// </summary>
        public void Initial()
        {
            Logger.WriteLog("In");


            // Region changes are handled only from this point on, after the constructor has
            // already applied its own region.
            RegionCode.RegionChangedEvent += RegionCode_RegionChangedEvent;

            // The region is sent before the language, so MainWindow knows whether it is in CN or
            // WW when the SetLanguage command arrives.
            _NotifySetWebApiRegion(WebApiRegion);
            // Uses the plugin language code of the region the constructor applied, not the BCP 47
            // code stored in CurrentLanguage.
            _NotifySetLanguage(RegionCode.CurrentRegion.PluginLanguageCode);

            Logger.WriteLog("Out");
        }

        /// <summary>
        /// Under CN, every region change is pinned back to zh-Hans-CN whatever NewRegion is. Under
        /// WW, the new region's language is adopted and remembered as LastWWRegion.
        /// </summary>
        void RegionCode_RegionChangedEvent(Region OldRegion, Region NewRegion)
        {
            Logger.WriteDebugLog("RegionCode_RegionChangedEvent");
            if (WebApiRegion == "CN")
            {
                // The CN lookup is repeated on the next line to get the plugin language code, so
                // both values come from the same zh-Hans-CN region.
                RegionCode.CurrentLanguage = RegionCode.GetRegionFromCode("zh-Hans-CN").Bcp47LangCode;
                _NotifySetLanguage(RegionCode.GetRegionFromCode("zh-Hans-CN").PluginLanguageCode);            
            }
            else
            {
                RegionCode.CurrentLanguage = NewRegion.Bcp47LangCode;
                
                // Keep the LastWWRegion while change to CN
                LastWWRegion = NewRegion.Bcp47LangCode;
                
                // Persisted immediately, so the WW choice survives a restart or a later detour
                // through CN.
                MiscUtils.SetLocalSettingValue("LastWWRegion", LastWWRegion);

                _NotifySetLanguage(NewRegion.PluginLanguageCode);
            }

            Logger.WriteDebugLog("RegionCode_RegionChangedEvent End");
        }
        /*
         * For Global Unhanled exception
         */
        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is typed as object, so it is cast before being passed to the
            // exception logger.
            Exception ex = (Exception)e.ExceptionObject;
            
            CydaVia.Utils.FileLogger3.WriteExceptionLog(FileLogger3.Module_Preload, ex, "Global Unhanled exception catched");
            // The log is closed straight after writing, because the process may end before
            // ProcessExit gets a chance to run.
            CydaVia.Utils.FileLogger3.Uninit();
        }


        /// <summary>
        /// 應用程式回傳語系設定
        /// </summary>
        /// <param name="sender">IPC 物件</param>
        /// <param name="languageCode">應用程式目前語系</param>
        public void LanguageChangeCallback(object sender, string languageCode)
        {
            Logger.WriteLog("NA");
        }

        /// <summary>
        /// 接收其他 Plugin 送來的 Data
        /// </summary>
        /// <param name="dataFromID">送資料來源之 PluginID</param>
        /// <param name="jsonReceiveData">JObject({"Command", CommandName}, {"Version", version}, {"Parameter", ...})</param>
        public void ReceivePluginDataCallback(int dataFromID, JObject jsonReceiveData)
        {
            try
            {

                // This guarded log call keeps a formatting failure from skipping the command
                // handling below.
                Logger.WriteDebugLog(String.Format("Received {0}", jsonReceiveData));
            }
            catch (Exception exLog)
            {
                Logger.WriteExceptionLog(exLog);
            }

            try
            {
                // A missing Command key gives null, which matches no case below, so the message is
                // ignored.
                string commandName = jsonReceiveData.Value<string>("Command");
                // The key is Parameters, plural; a message without it leaves both jsonParameters
                // and param null.
                JArray jsonParameters = jsonReceiveData.ContainsKey("Parameters") ? jsonReceiveData.Value<JArray>("Parameters") : null;
                // Only the first array element is used, and it must be an object. For example,
                // {"Command":"SwitchWebApiRegion","Parameters":[{"WebApiRegion":"CN"}]} makes
                // param {"WebApiRegion":"CN"}; an empty array makes param null, and a non-object
                // element throws here and is logged by the catch below.
                JObject param = null == jsonParameters ? null : (0 < jsonParameters.Count ? (JObject)jsonParameters[0] : null);

                switch (commandName)
                {
                    case "SwitchWebApiRegion":
                        {
                            // Without a WebApiRegion value the command is dropped. ToRegionCode is
                            // optional and stays an empty string when absent.
                            if (null != param && param.ContainsKey("WebApiRegion"))
                            {

                                string webApiRegion = param.Value<string>("WebApiRegion");

                                string toRegionCode = "";

                                if (param.ContainsKey("ToRegionCode"))
                                {
                                    toRegionCode = param.Value<string>("ToRegionCode");
                                }

                                _HandleSwitchWebApiRegion(webApiRegion, toRegionCode);
                            }
                            break;
                        }
                    // The reply mirrors the command name with Status OK, and
                    // EventReceivePluginData is passed on so any answer from MainWindow reaches
                    // this plugin's subscribers.
                    case "QueryStopPlugin":
                        {
                            // SAC will send this command to query "That if we are sure to turn down this plugin"
                            JObject json = new JObject
                                {
                                    new JProperty("Command", "QueryStopPlugin"),
                                    new JProperty("Version", "1.0.0.0"),
                                };
                            JArray jsParamArray = new JArray();
                            jsParamArray.Add(new JObject(new JProperty("Status", "OK")));
                            json.Add("Parameters", jsParamArray);

                            EventRequestPluginDataForChild("MainWindow", json, EventReceivePluginData);
                            break;
                        }
                    // Sent in the same shape as the QueryStopPlugin reply; no shutdown work is
                    // done here beyond answering.
                    case "StopPlugin":
                        {
                            // Once SAC received the query QueryStopPlugin and received OK response
                            // Then SAC will send this "StopPlugin" command
                            JObject json = new JObject
                                {
                                    new JProperty("Command", "StopPlugin"),
                                    new JProperty("Version", "1.0.0.0"),
                                };
                            JArray jsParamArray = new JArray();
                            jsParamArray.Add(new JObject(new JProperty("Status", "OK")));
                            json.Add("Parameters", jsParamArray);

                            EventRequestPluginDataForChild("MainWindow", json, EventReceivePluginData);
                            break;
                        }
                }

            }
            catch (Exception ex)
            {
                // Commands not listed in the switch fall through silently; only exceptions from
                // parsing or handling are logged here.
                Logger.WriteExceptionLog(ex, "Processing");
            }

        }

        /// <summary>
        /// Changes the region only when it differs from the current one. The path depends on
        /// whether RegionCode.Current is empty: if so, the language comes from the stored
        /// CurrentLangCode or the OS and is applied on a background task; if not, it is chosen and
        /// applied synchronously along with CurrentLanguage.
        /// </summary>
        public void _HandleSwitchWebApiRegion(string webApiRegion, string toRegionCode)
        {

            Logger.WriteDebugLog("_HandleSwitchWebApiRegion Start");
            Logger.WriteLog(WebApiRegion + " => " + webApiRegion);
            Logger.WriteLog("Current = " + RegionCode.Current);
            
            // Comparing against the field prevents re-persisting and re-applying the region when a
            // repeated command arrives.
            if (WebApiRegion == webApiRegion)
            {
                Logger.WriteLog("WebApiRegion not changed, do nothing");
            }
            else
            {
                // The new region is stored before any branch runs, so it persists even if applying
                // the language below fails.
                MiscUtils.SetLocalSettingValue("WebApiRegion", webApiRegion);

                Logger.WriteDebugLog("TEst WW: Got OSlang 1 : " + MiscUtils.GetOSLanguageTag());

               
                // If Preload not ready yet
                if (string.IsNullOrWhiteSpace(RegionCode.Current))
                {
                    
                    // Get Current Lang Code from registry
                    // When install APP, at the some point will install new language
                    // At that time, we might got new language code
                    string newLangCode = MiscUtils.GetLocalSettingStringValue("CurrentLangCode");

                    // This branch applies when there is no stored language code, such as on first
                    // run.
                    if (string.IsNullOrWhiteSpace(newLangCode) == true)
                    {
                        if (webApiRegion == "CN")
                        {
                            WebApiRegion = webApiRegion;

                            // On this path only the region is updated, on a background task;
                            // CurrentLanguage is left as it was.
                            UpdateRegion("zh-Hans-CN");
                        }
                        else // WW
                        {
                            // set default
                            String tempLastLang = "zh-Hant-TW";

                            // If reading the OS tag throws, the zh-Hant-TW default above is kept.
                            try
                            {
                                // Get OS language
                                tempLastLang = MiscUtils.GetOSLanguageTag();
                                Logger.WriteDebugLog("WW: Got OSlang 1 : " + tempLastLang);
                                // WW never uses zh-Hans-CN; an OS tag of zh-Hans-CN becomes
                                // zh-Hant-TW, while en-US passes through unchanged.
                                if (tempLastLang == "zh-Hans-CN")
                                {
                                    tempLastLang = "zh-Hant-TW";
                                }

                                Logger.WriteDebugLog("WW: Got OSlang 2 : " + tempLastLang);
                            }
                            catch (Exception ex)
                            {
                                Logger.WriteExceptionLog(ex, "Get os lang");
                            }

                            WebApiRegion = webApiRegion;
                            LastWWRegion = tempLastLang;


                            // Stored so that a later switch back to WW starts from this language.
                            MiscUtils.SetLocalSettingValue("LastWWRegion", LastWWRegion);

                            UpdateRegion(tempLastLang);
                        }


                    }
                    else {

                        // This branch applies when a language code was stored in CurrentLangCode.
                        if (webApiRegion == "CN")
                        {

                            WebApiRegion = webApiRegion;

                            // Keep LastWWRegion

                            UpdateRegion("zh-Hans-CN");
                        }
                        else
                        {
                            // We are changing from CN to WW
                            // read language from registry
                            if (newLangCode == "zh-Hans-CN")
                            {
                                // A stored zh-Hans-CN is a leftover from CN, so the OS tag is
                                // tried instead. If that is zh-Hans-CN too, the next check turns
                                // it into zh-Hant-TW, so zh-Hans-CN plus OS zh-Hans-CN gives
                                // zh-Hant-TW.
                                newLangCode = MiscUtils.GetOSLanguageTag();
                            }

                            if (newLangCode == "zh-Hans-CN")
                            {
                                newLangCode = "zh-Hant-TW";
                            }

                            WebApiRegion = webApiRegion;

                            // The new language code becomes LastWWRegion and is saved.
                            LastWWRegion = newLangCode;

                            // Stored for the same reason as the first-run branch, so that a later
                            // return to WW restores this language.
                            MiscUtils.SetLocalSettingValue("LastWWRegion", LastWWRegion);

                            UpdateRegion(newLangCode);
                        }
                        
                    }
                    
                }
                else
                {
                    // Changed
                    WebApiRegion = webApiRegion;

                    // From here on RegionCode is already initialised, so the language is applied
                    // synchronously together with CurrentLanguage.
                    if (webApiRegion == "WW")
                    {
                        // while CN, we use "zh-Hans-CN"
                        // For WebApi region change from CN to WW
                        // We need to tell the language user previous select

                        Logger.WriteLog("Will to change to WW: now LastWWRegion is " + LastWWRegion);

                        Region toRegion;

                        // Order of choice: an explicit ToRegionCode from the command, then the
                        // remembered LastWWRegion, then the OS language. For example, an empty
                        // ToRegionCode with LastWWRegion ja-JP selects ja-JP.
                        if(String.IsNullOrWhiteSpace(toRegionCode) == false)
                        {
                            toRegion = RegionCode.GetRegionFromCode(toRegionCode);
                        }
                        else if (String.IsNullOrWhiteSpace(LastWWRegion) == false)
                        {
                            toRegion = RegionCode.GetRegionFromCode(LastWWRegion);
                        }
                        else
                        {
                            
                            Logger.WriteLog("CurrentLangauge is " + RegionCode.CurrentLanguage);

                            string osLang = MiscUtils.GetOSLanguageTag();

                            // As elsewhere, simplified Chinese from the OS is replaced by
                            // zh-Hant-TW for WW.
                            if(osLang == "zh-Hans-CN")
                            {
                                osLang = "zh-Hant-TW";
                            }

                            toRegion = RegionCode.GetRegionFromCode(osLang);
                        }

                        

                        Logger.WriteLog("Language: " + RegionCode.CurrentLanguage + " => " + toRegion.Bcp47LangCode);

                        // CurrentLanguage is updated before UpdateRegion, matching the order the
                        // constructor uses.
                        RegionCode.CurrentLanguage = toRegion.Bcp47LangCode;

                        LastWWRegion = toRegion.Bcp47LangCode;
                        // The chosen WW language is remembered even when it came from ToRegionCode
                        // or the OS.
                        MiscUtils.SetLocalSettingValue("LastWWRegion", LastWWRegion);

                        RegionCode.UpdateRegion(toRegion.Bcp47LangCode);
                    }
                    else
                    {
                        // Switching to CN leaves LastWWRegion untouched, so a later return to WW
                        // restores the user's previous WW language.
                        Region toRegion = RegionCode.GetRegionFromCode("zh-Hans-CN");

                        Logger.WriteLog("Language: " + RegionCode.CurrentLanguage + " => " + toRegion.Bcp47LangCode);

                        RegionCode.CurrentLanguage = toRegion.Bcp47LangCode;

                        RegionCode.UpdateRegion("zh-Hans-CN");
                    }
                }

            }

            Logger.WriteDebugLog("_HandleSwitchWebApiRegion End");

        }

        // Ref Region.cs
        // Must pair with  BriveriaBaseUI\Plugin\RegionCode.cs
        private string GetNewLangRegionCode(string webApiRegion)
        {
            // Follows the same decisions as _HandleSwitchWebApiRegion but only returns the code;
            // it neither persists nor applies anything, and its caller does both. The result stays
            // empty only if every branch below skips its assignment.
            string newRegionCode = "";

            Logger.WriteDebugLog("GetNewLangRegion Start");
            Logger.WriteLog(WebApiRegion + " => " + webApiRegion);
            Logger.WriteLog("RegionCode.Current = " + RegionCode.Current +", LastWWRegion=" + LastWWRegion);
            
            // RegionCode.Current is empty when this runs early, such as from the constructor, so
            // the stored or OS language decides the result.
            if (string.IsNullOrWhiteSpace(RegionCode.Current))
            {

                // Get Current Lang Code from registry
                // When install APP, at the some point will install new language
                // At that time, we might got new language code
                string newLangCode = MiscUtils.GetLocalSettingStringValue("CurrentLangCode");

                // First run: CN gives zh-Hans-CN, and WW gives the OS tag with zh-Hans-CN mapped
                // to zh-Hant-TW.
                if (string.IsNullOrWhiteSpace(newLangCode))
                {
                    if (webApiRegion == "CN")
                    {                    
                        newRegionCode = "zh-Hans-CN";                   
                    }
                    else // WW
                    {
                        // set default
                        string tempLastLang = "zh-Hant-TW";

                        // On an exception the default zh-Hant-TW is returned.
                        try
                        {
                            // Get OS language
                            tempLastLang = MiscUtils.GetOSLanguageTag();
                            Logger.WriteDebugLog("WW: Got OSlang 1 : " + tempLastLang);
                            if (tempLastLang == "zh-Hans-CN")
                            {
                                tempLastLang = "zh-Hant-TW";
                            }

                            Logger.WriteDebugLog("WW: Got OSlang 2 : " + tempLastLang);
                        }
                        catch (Exception ex)
                        {
                            Logger.WriteExceptionLog(ex, "Get os lang");
                        }

                        newRegionCode = tempLastLang;
                    }
                }
                else
                {
                    if (webApiRegion == "CN")
                    {
                        newRegionCode = "zh-Hans-CN";
                    }
                    else
                    {
                        // A stored zh-Hans-CN is replaced by the OS tag, and only if that is also
                        // zh-Hans-CN does the result become zh-Hant-TW.
                        if (newLangCode == "zh-Hans-CN")
                        {
                            newLangCode = MiscUtils.GetOSLanguageTag();
                        }

                        if (newLangCode == "zh-Hans-CN")
                        {
                            newRegionCode = "zh-Hant-TW";
                        }
                        else
                        {
                            // 處理以下情境:
                            // 如果plugin config最新要update的時候, 就會reset language code到OS, 但是會被default切成英文, 因為ui沒有ru-UA, 就會crash.
                            // 解決方式: 記錄之前乎略的lang id, 如果是ru-UA, 就把它改成更接近的lang id, uk.  (前提: LastWWRegion被正確設定成ru-UA)
                            newRegionCode = LastWWRegion == "ru-UA" ? "uk" : newLangCode;
                        }

                        
                    }
                    
                }
            }
            else
            {
                // Once RegionCode is initialised, WW resolves from LastWWRegion when present, and
                // otherwise from the WW region code that RegionCode maps the current language to.
                if (webApiRegion == "WW")
                {
                    // while CN, we use "zh-Hans-CN"
                    // For WebApi region change from CN to WW
                    // We need to tell the language user previous select

                    Logger.WriteLog("Will to change to WW: now LastWWRegion is " + LastWWRegion);

                    Region toRegion;

                    if (String.IsNullOrWhiteSpace(LastWWRegion) == false)
                    {
                        toRegion = RegionCode.GetRegionFromCode(LastWWRegion);
                    }
                    else
                    {
                        Logger.WriteLog("CurrentLangauge is " + RegionCode.CurrentLanguage);
                        toRegion =
                            RegionCode.GetRegionFromCode(RegionCode.GetRegionCodeForWw(RegionCode.CurrentLanguage));
                    }

                    // This branch returns the region's plugin language code, while the CN branch
                    // below returns the BCP 47 code.
                    newRegionCode = toRegion.PluginLanguageCode;
                }
                else
                {
                    Region toRegion = RegionCode.GetRegionFromCode("zh-Hans-CN");

                    newRegionCode = toRegion.Bcp47LangCode;
                }


            }

            return newRegionCode;
        }

        /// <summary>
        /// The update runs as a fire-and-forget task, so callers continue before the region has
        /// changed. Exceptions are logged inside the task because nothing awaits it.
        /// </summary>
        private void UpdateRegion(string langCode)
        {
            // It may stall > 3s, so do it in another task
            Task.Run(() =>
            {
                try
                {
                    RegionCode.UpdateRegion(langCode);
                }
                catch (Exception ex)
                {
                    Logger.WriteExceptionLog(ex, "Update regioin in task");
                }
            });
        }

        private void _NotifySetWebApiRegion(string webApiRegion)
        {
            Logger.WriteDebugLog("_NotifySetWebApiRegion Start");

            JObject json = new JObject
            {
                new JProperty("Command", "SwitchWebApiRegion"),
                new JProperty("Version", "1.0.0.0"),
            };
            JArray jsParamArray = new JArray();
            JObject objParam = new JObject();
            objParam.Add("WebApiRegion", webApiRegion);
            jsParamArray.Add(objParam);

            json.Add("Parameters", jsParamArray);

            // A null handler means no reply is expected for this notification.
            EventRequestPluginDataForChild("MainWindow", json, null);
            Logger.WriteDebugLog("_NotifySetWebApiRegion End");

        }

        private void _NotifySetLanguage(string languageCode)
        {
            Logger.WriteDebugLog("_NotifySetLanguage Start");

            JObject json = new JObject
            {
                new JProperty("Command", "SetLanguage"),
                new JProperty("Version", "1.0.0.0"),
            };
            JArray jsParamArray = new JArray();
            JObject objParam = new JObject();
            // The code sent here is the plugin language code, which can differ from the BCP 47
            // code held in RegionCode.CurrentLanguage.
            objParam.Add("LanguageCode", languageCode);
            jsParamArray.Add(objParam);

            json.Add("Parameters", jsParamArray);

            EventRequestPluginDataForChild("MainWindow", json, null);
            Logger.WriteDebugLog("_NotifySetLanguage End");

        }


        private void EventRequestPluginDataForChild(string receiverPath, JObject jsonRequest, EventHandlerReceivePluginData receiveEvent)
        {
            Logger.WriteDebugLog(String.Format("RequestPluginData to <{0}: {1}", receiverPath, jsonRequest));
            // The null-conditional call drops the request when the host has not subscribed to
            // EventRequestPluginData.
            EventRequestPluginData?.Invoke(PluginId, receiverPath, jsonRequest, receiveEvent);
        }

        /// <summary>
        /// 接收其他 Plugin 送來的 UI
        /// </summary>
        /// <param name="uiFromID">送資料來源之 PluginID</param>
        /// <param name="uiObject">使用者(要求的)介面物件</param>
        public void ReceivePluginUICallback(int uiFromID, object uiObject)
        {
            Logger.WriteLog("NA");
        }

        /// <summary>
        /// 註冊子程式
        /// </summary>
        /// <param name="childPlugins">plugin collection</param>
        public void SetChildPlugin(IEnumerable<IASUSPlugin> childPlugins)
        {
            Logger.WriteLog("NA");
        }

        /// <summary>
        /// Set IPC file path for plugin to new session
        /// </summary>
        /// <param name="pluginCOMMPath">COMMpath in configuration</param>
        public void SetPluginCOMMPath(string pluginCOMMPath)
        {
            // Stored only; nothing else in this class reads it.
            CommPath = pluginCOMMPath;
        }

        /// <summary>
        /// 設定 Plugin 特定資料
        /// </summary>
        /// <param name="senderId">發送資料來源 ID，-1 代表系統</param>
        /// <param name="jsonRequest">JObject({"Command", funCode}, {"Version", version}, {"Parameter", ...})</param>
        public void SetPluginData(int senderID, JObject jsonRequest, object obj = null)
        {
            try
            {
                Logger.WriteDebugLog(String.Format("Received {0}", jsonRequest));
            }
            catch (Exception ex)
            {
                Logger.WriteExceptionLog(ex);
            }

            Logger.WriteLog("NA");
        }


        /// <summary>
        /// Set the pluginId
        /// </summary>
        /// <param name="pluginID">the plugin ID</param>
        public void SetPluginID(int pluginID)
        {
            // Every later request sent through EventRequestPluginDataForChild uses this ID as the
            // sender.
            PluginId = pluginID;
        }

        /// <summary>
        /// 當主程式有新版本時會回傳一個版本值(reserved)
        /// </summary>
        /// <param name="msg">值代表版本，1:有新版本, 2:已有新版本不再顯示, 3:最新版本</param>
        public void SetPluginUpdateMsg(int msg)
        {
            // The update status is only logged; no state changes.
            Logger.WriteLog("NA");
        }

        /// <summary>
        /// UI Theme
        /// </summary>
        /// <param name="style">1:Normal, 2:Down, 3:Disable</param>
        /// <param name="theme">0:black, 1:white</param>
        public void UIThemeChangeCallback(int style, int theme)
        {
            // Theme changes are only logged because the plugin shows no UI.
            Logger.WriteLog("NA");
        }
    }
}
