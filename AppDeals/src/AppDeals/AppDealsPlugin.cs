/*
 * Connects the app-store page to a host shell through a plugin contract built on JSON commands.
 * The host calls into the interface methods, mainly GetPluginData, SetPluginData,
 * LanguageChangeCallback and UIThemeChangeCallback. The plugin answers by raising
 * EventRequestPluginData with a JSON object addressed to a path such as "MainWindow", and passes
 * its own EventReceivePluginData so that replies come back to ReceivePluginDataCallback. One
 * instance, reached through Instance(), holds the shared state: the ID and COMM path set by the
 * host, theme, style, language, web API region, device status and the last navigation query.
 * Downloads go through ZalreRioAdapter.Context, whose RpcInstanceObj is stored by SetPluginData
 * and is called by reflection using method names. The store page is a singleton that GetPluginUI
 * creates on the UI thread, and the commands that dereference it depend on that having happened.
 */
using VelraLio;
using LorneTor.ZalreRio;
using LorneTor.ZalreRio.Manager;
using AppDeals.Utility;
using AppDeals.Utils;
using BaseUI;
using Microsoft.Toolkit.Uwp.Notifications;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Collections;
using AppDeals.Resources;
using Promotion;
using System.Windows;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using AppDeals.PageTemplate;
using System.IO.IsolatedStorage;
using System.Security;
using BaseUI.Dialog;
using GiftBox.Common;
using GiftBox.Backend.ProtoBufSerializer;
namespace AppDeals
{
    /// <summary>
    /// 載入-官方帳號所需參數
    /// </summary>
    [Export(typeof(IASUSPlugin))]
    internal class AppDealsPlugin : IASUSPlugin
    {
        #region Variables

        private const string PluginName = "AppDeals";
        /// <summary>
        /// Backing field for Instance(). The constructor overwrites it, so if more than one object
        /// is ever built, the one constructed last is the one every static caller reaches.
        /// </summary>
        private static AppDealsPlugin _AppDealsPlugin;
        /// <summary>
        /// Set by the host through SetPluginID. Every outgoing request passes it as the sender, so
        /// it has to be set before any request goes out.
        /// </summary>
        public int PluginID;
        /// <summary>
        /// Route of this plugin inside the host. ReceivePluginDataCallback strips it plus ":" from
        /// incoming paths. The parent-directed requests remove ":AppDeals" from it to address the
        /// parent.
        /// </summary>
        public string PluginCOMMPath = "";
        /// <summary>
        /// Only read by GetChildPluginPath, which emits one entry per value.
        /// </summary>
        Dictionary<string, string> m_ChildPluginPath = new Dictionary<string, string>();
        /// <summary>
        /// Start at 0 and are only replaced in UIThemeChangeCallback. A first theme call that also
        /// passes 0 and 0 therefore changes nothing.
        /// </summary>
        public int _theme;
        public int _style;
        /// <summary>
        /// Only "WW" or "CN" are ever assigned to this, starting with "CN". It picks the download
        /// region argument and the app-name substitution in ReplaceAppNameByWebAPIRegion.
        /// </summary>
        public string webApiRegion = "CN";
        /// <summary>
        /// Replaced by the BriveriaDeviceStatus command of SetPluginData. It stays at this default
        /// until that command arrives.
        /// </summary>
        public TaldeNoDeviceStatus configDeviceStatus = TaldeNoDeviceStatus.BRIVERIA2018;
        /// <summary>
        /// Last navigation query below PluginCOMMPath, such as "ResultPage:abc". SendBackwardButton
        /// reads it as the backward target before replacing it.
        /// </summary>
        public string SearchTextBuf = "";
        /// <summary>
        /// Created on demand in MainWindow_Closing with a null argument, so the exit dialog has a
        /// theme source. When it is non-null, it also receives language and theme changes.
        /// </summary>
        public ThemeDelegator m_ThemeDelegator = null;
        /// <summary>
        /// Starts empty and only becomes a code after the first effective LanguageChangeCallback.
        /// Until then, SetProductFeed in GetPluginData receives the empty string.
        /// </summary>
        public string language = "";
        /// <summary>
        /// Normalised culture code that LanguageChangeCallback compares against to skip repeated
        /// notifications. It starts as "en-US", so a first "en" or "en-US" call is ignored.
        /// </summary>
        public string _languagecode = "";
        #endregion

        #region Public Instances
        /// <summary>
        /// Gives other classes the single plugin object without needing a reference from the host.
        /// It returns null until the constructor has run.
        /// </summary>
        public static AppDealsPlugin Instance() { return _AppDealsPlugin; }

        public AppDealsPlugin()   //constructor
        {
            // Publishes this object for Instance() before anything else can ask for it.
            _AppDealsPlugin = this;
            // Matches the default of the page, so the first language callback only acts if the
            // language really differs.
            _languagecode = "en-US";
            // Subscribes the plugin's own handlers to its own events. Requests pass
            // EventReceivePluginData as the reply handler, so any reply the host raises through it
            // ends up in ReceivePluginDataCallback.
            EventReceivePluginData += new EventHandlerReceivePluginData(ReceivePluginDataCallback);
            EventReceivePluginUI += new EventHandlerReceivePluginUI(ReceivePluginUICallback);
        }
        #endregion

        #region IasUsplugin 實作
        #region ChildPlugin Path 取得
        /// <summary>
        /// Builds a reply in the common Command, Version and Parameters envelope, with one
        /// {"PluginPath": value} object per dictionary entry, in enumeration order. An empty
        /// dictionary yields an empty Parameters array.
        /// </summary>
        public JObject GetChildPluginPath()
        {
            JObject JsonResult = new JObject();
            JsonResult.Add("Command", "GetChildPluginPath");
            JsonResult.Add("Version", "1.0.0.0");
            JArray jsonParameters = new JArray();
            JsonResult.Add("Parameters", jsonParameters);

            foreach (var child in m_ChildPluginPath)
            {
                jsonParameters.Add(new JObject(new JProperty("PluginPath", child.Value)));
            }

            return JsonResult;
        }
        #endregion

        #region GetPluginData : 提供參數取得給母系統認識
        //這邊是提供參數給主程式認識
        //通知或者其他相關設定，都由這邊提供
        public JObject GetPluginData(Int32 senderID, JObject jsonArg)
        {
            // Dispatches on the "Command" string. Only GetPluginImage and
            // GetStoreRecommendedApp4EShop return a new object. UpdateAppItemStatus, unknown
            // commands and any exception all return the incoming jsonArg unchanged. A missing
            // "Command" casts to null and matches nothing.
            try
            {      
                if ((string)jsonArg["Command"] == "GetPluginImage")
                {
                    JObject JsonResult = new JObject();
                    JsonResult.Add("Command", "GetPluginImage");
                    JsonResult.Add("Version", "1.0.0.0");
                    JArray jsonParameters = new JArray();
                    JsonResult.Add("Parameters", jsonParameters);
                    // Images are looked up in an Assets folder next to the plugin assembly, not
                    // the host executable.
                    string AssetsPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Assets";
                    JObject jsonParam = new JObject();
                    // If the theme is neither light nor dark, the parameter object is still added
                    // but holds no ImageNormalPath.
                    if (this._theme == (int)UI_THEME.LIGHT)
                    {
                        jsonParam.Add("ImageNormalPath", Path.Combine(AssetsPath, "briveria_img_appdeals_lt.png"));
                    }
                    else if (this._theme == (int)UI_THEME.DARK)
                    {
                        jsonParam.Add("ImageNormalPath", Path.Combine(AssetsPath, "briveria_img_appdeals_dk.png"));
                    }
                    jsonParameters.Add(jsonParam);

                    return JsonResult;
                }
                if ((string)jsonArg["Command"] == "UpdateAppItemStatus")
                {
                    MiscUtils.WriteAppDealsLog("--Hello-- UpdateAppItemStatus", "GetPluginData", 121);
                    // Both values are read before any check. A missing AppItem gives null, which
                    // skips the whole branch, and the caller still gets jsonArg back.
                    string appItemID = (string)jsonArg["AppItem"];
                    string status = (string)jsonArg["Status"];
                    AppItem appItem = null;
                    if (appItemID != null)
                    {
                        MiscUtils.WriteAppDealsLog("--Hello-- UpdateAppItemStatus -- appItemID!=null", "GetPluginData", 128);
                        // Seeds the shared product feed from the request only when none is loaded
                        // yet, using the language last stored by LanguageChangeCallback. An
                        // existing feed is never replaced here.
                        if (ZalreRioAdapter.Context.StorexAppList.ProductFeed == null && jsonArg["ProductFeed"] != null)
                        {
                            ZalreRioAdapter.Context.StorexAppList.SetProductFeed(jsonArg["ProductFeed"].ToString(), language);
                            MiscUtils.WriteAppDealsLog("--Hello-- UpdateAppItemStatus -- SetProductFeed--SUCCESS", "GetPluginData", 133);

                        }

                        if (ZalreRioAdapter.Context.StorexAppList.ProductFeed != null)
                        {
                            // Linear scan over the whole feed, comparing AppID by ordinal string
                            // equality. If several items share the ID, the last match is the one
                            // left in appItem for the download call below.
                            foreach (AppItem item in ZalreRioAdapter.Context.StorexAppList.ProductFeed.AppItemList.Values)
                            {
                                if (item.AppID == appItemID)
                                {
                                    appItem = item;
                                    MiscUtils.WriteAppDealsLog("--Hello-- UpdateAppItemStatus -- find the appitem", "GetPluginData", 144);
                                    if (status == "Download")
                                    {
                                        try
                                        {
                                            // Bundles and DLC keep their current status. Every
                                            // other type is marked as downloading right away, so
                                            // the UI can reflect it before the download starts.
                                            if (appItem.AppType != Application_Type.BUNDLE && appItem.AppType != Application_Type.DLC)
                                            {
                                                appItem.Status = GiftBox.Common.AppStatus.DOWNLOADING;
                                            }
                                        }
                                        catch (Exception){
                                            MiscUtils.WriteAppDealsLog("--Hello-- UpdateAppItemStatus -- change item status exception", "GetPluginData", 159);
                                        }
                                        
                                        // Queued for every matching item on "Download", whatever
                                        // its type. The returned task is not awaited, so this
                                        // method continues without waiting for the queue update.
                                        DownloadQueueManager.Context.UpdateDownloadQueueManagerAsync(item);
                                        MiscUtils.WriteAppDealsLog("--Hello-- UpdateAppItemStatus -- add to the download queue", "GetPluginData", 163);
                                    }
                                }
                            }
                        }

                        //add for check this windows is closed or not
                        if (status == "Download")
                        {
                            // Handler changes on a WPF window must run on its dispatcher thread.
                            // Removing the handler before adding it keeps exactly one subscription
                            // however many downloads are requested.
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                            {
                                Application.Current.MainWindow.Closing -= MainWindow_Closing;
                                Application.Current.MainWindow.Closing += MainWindow_Closing;
                            }));

                            if (appItem != null)
                            {
                                MiscUtils.WriteAppDealsLog("--Hello-- UpdateAppItemStatus --call download", "GetPluginData", 182);
                                AppItemForBI appItemForBI = new AppItemForBI();
                                appItemForBI.installAppItem = appItem;
                                // The RPC object's type is not known here, so the method is found
                                // by name and invoked with the region, the item wrapped in
                                // AppItemForBI and serialised to JSON, and two nulls. The returned
                                // task is not awaited. A null RpcInstanceObj throws and lands in
                                // the outer catch, and then no OK or FALSE reply is sent.
                                Task ta = (Task)ZalreRioAdapter.Context.RpcInstanceObj.GetType().GetMethod("DownloadAppV2Async_Json").Invoke(ZalreRioAdapter.Context.RpcInstanceObj, new object[] { webApiRegion, GiftBox.Common.JsonSerializer.ToJSON(appItemForBI), null, null });
                                MiscUtils.WriteAppDealsLog("--Hello-- UpdateAppItemStatus --call download suc", "GetPluginData", 193);
                                
                                JObject JsonRes = new JObject();
                                JsonRes.Add("Command", "UpdateAppItemStatus");
                                JsonRes.Add("Version", "1.0.0.0");
                                JsonRes.Add("Status", "OK");
                                // Reports the outcome to a fixed path and not to senderID. The
                                // Status value is "OK" here and "FALSE" in the branch below.
                                EventRequestPluginData?.Invoke(this.PluginID, "MainWindow:Home:RalraLor", JsonRes, EventReceivePluginData);
                                MiscUtils.WriteAppDealsLog("--Hello-- UpdateAppItemStatus --call download reply suc", "GetPluginData", 201);
                            }
                            else
                            {
                                JObject JsonRes = new JObject();
                                JsonRes.Add("Command", "UpdateAppItemStatus");
                                JsonRes.Add("Version", "1.0.0.0");
                                JsonRes.Add("Status", "FALSE");
                                EventRequestPluginData?.Invoke(this.PluginID, "MainWindow:Home:RalraLor", JsonRes, EventReceivePluginData);
                                MiscUtils.WriteAppDealsLog("--Hello-- UpdateAppItemStatus --call download reply failed", "GetPluginData", 212);
                            }
                        }
                        else if (status == "Cancel")
                        {
                            MiscUtils.WriteAppDealsLog("--Hello-- UpdateAppItemStatus --call Cancel", "GetPluginData", 218);
                            // Cancel is forwarded with the raw ID even if no feed item matched it.
                            // No reply is sent for cancellations.
                            Task ta = (Task)ZalreRioAdapter.Context.RpcInstanceObj.GetType().GetMethod("DownloadAppCancelAsync").Invoke(ZalreRioAdapter.Context.RpcInstanceObj, new object[] { appItemID });
                        }
                    }
                }
                else if ((string)jsonArg["Command"] == "GetStoreRecommendedApp4EShop")
                {
                    string reg = (string)jsonArg["Region"];
                    MiscUtils.WriteAppDealsLog("--HOME-- GetStoreRecommendedApp4EShop", "GetPluginData", 232);
                    // Asks the RPC object for recommendations in the given region. The result type
                    // is only known at runtime, so the returned object is treated as a plain Task.
                    Task adsListTask = (Task)ZalreRioAdapter.Context.RpcInstanceObj.GetType().GetMethod("GetStoreRecommendApps4EShopAsync_Json").Invoke(ZalreRioAdapter.Context.RpcInstanceObj, new object[] { reg });
                    string result = null;
                    // Blocks the calling thread for up to 5000 ms. If the RPC task has not
                    // finished by then, result stays null and the reply is "FAIL". The task itself
                    // is neither cancelled nor observed afterwards.
                    if (Task.WhenAny(adsListTask, Task.Delay(TimeSpan.FromMilliseconds(5000))).Result == adsListTask)
                    {
                        // Reads Result by reflection because the task's generic type is not known
                        // here. The value is cast to string, so any other result type throws into
                        // the outer catch.
                        result = (string)adsListTask.GetType().GetProperty("Result").GetValue(adsListTask);
                        MiscUtils.WriteAppDealsLog("--HOME-- GetStoreRecommendedApp4EShop --Get ESHOP", "GetPluginData", 241);
                    }
                    else
                    {
                        MiscUtils.WriteAppDealsLog("--HOME-- GetStoreRecommendedApp4EShop --TimeOut", "GetPluginData", 245);
                    }

                    JObject JsonResult = new JObject();
                    JsonResult.Add("Command", "GetStoreRecommendedApp4EShop");
                    JsonResult.Add("Version", "1.0.0.0");
                    // A finished task that returned an empty string also counts as failure. For
                    // example, "" and a timeout both give "FAIL".
                    if (!String.IsNullOrEmpty(result))
                    {
                        JsonResult.Add("Status", "OK");
                        MiscUtils.WriteAppDealsLog("--HOME-- GetStoreRecommendedApp4EShop --OK", "GetPluginData", 255);
                    }
                    else
                    {
                        JsonResult.Add("Status", "FAIL");
                        MiscUtils.WriteAppDealsLog("--HOME-- GetStoreRecommendedApp4EShop --FAIL", "GetPluginData", 260);
                    }

                    // "Result" is added in both cases, so on failure it holds a null JSON value
                    // and not a missing key.
                    JsonResult.Add("Result", result);
                    return JsonResult;
                }
                return jsonArg;
            }
            catch (Exception ex)
            {
                // On any exception the caller still gets its own request object back, the same as
                // for an unrecognised command.
                MiscUtils.WriteExceptionLog(ex, "", "GetPluginData", 281);
                return jsonArg;
            }
        }
        #endregion


        #region GetPluginDisplayName : 提供Plugin的顯示名稱給主程式認識
        public String GetPluginDisplayName()
        {
            // The name comes from localised resources, so it follows the resource culture in use
            // and not _languagecode.
            return Resource.GiftBoxAppName;
        }
        #endregion

        #region GetPluginIcon : 提供Plugin Icon 給主程式認識, 回傳JSON Object, 包含style 跟 theme的Icon(以img path提供)
        /// <summary>
        /// Only style 0 produces icon paths, and only for the light or dark theme. Any other
        /// combination returns the envelope with an empty Parameters array. The dark set swaps the
        /// normal and pressed images of the light set, while the selected image is shared.
        /// </summary>
        public JObject GetPluginIcon(Int32 style, Int32 theme)
        {
            JObject JsonRet = new JObject();
            try
            {
                JsonRet.Add("Command", "GetIcon");
                JsonRet.Add("Version", "1.0.0.0");
                JArray jsonParameters = new JArray();
                JsonRet.Add("Parameters", jsonParameters);

                string AssetsPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Assets";
                JObject jsonParam = new JObject();
                if (style == 0)
                {
                    // Icon
                    if (theme == (int)UI_THEME.LIGHT)
                    {
                        jsonParam.Add("ImageNormalPath", Path.Combine(AssetsPath, "briveria_ico_store_n.png"));
                        jsonParam.Add("ImageDisablePath", Path.Combine(AssetsPath, "briveria_ico_store_n.png"));
                        jsonParam.Add("ImagePressPath", Path.Combine(AssetsPath, "briveria_ico_store_p.png"));
                        jsonParam.Add("ImageHoverPath", Path.Combine(AssetsPath, "briveria_ico_store_n.png"));
                        jsonParam.Add("ImageSelectPath", Path.Combine(AssetsPath, "briveria_ico_store_s.png"));
                        jsonParameters.Add(jsonParam);
                    }
                    else if (theme == (int)UI_THEME.DARK)
                    {
                        jsonParam.Add("ImageNormalPath", Path.Combine(AssetsPath, "briveria_ico_store_p.png"));
                        jsonParam.Add("ImageDisablePath", Path.Combine(AssetsPath, "briveria_ico_store_p.png"));
                        jsonParam.Add("ImagePressPath", Path.Combine(AssetsPath, "briveria_ico_store_n.png"));
                        jsonParam.Add("ImageHoverPath", Path.Combine(AssetsPath, "briveria_ico_store_p.png"));
                        jsonParam.Add("ImageSelectPath", Path.Combine(AssetsPath, "briveria_ico_store_s.png"));
                        jsonParameters.Add(jsonParam);
                    }
                }
                
            }
            catch (Exception ex)
            {                
                MiscUtils.WriteExceptionLog(ex, "", "GetPluginIcon", 328);
            }
            return JsonRet;
        }
        #endregion

        #region GetPluginID : 提供Plugin ID 給主程式認識， ID即為 Form 的Handle
        public Int32 GetPluginID()
        {
            return this.PluginID;
        }
        #endregion

        #region GetPluginName : 提供plugin的名稱給主程式認識
        public String GetPluginName()
        {
            return PluginName;
        }
        #endregion

        #region GetPluginUI  : 初始結構 Plugin要顯示的table 必須通過前面六個提到的函式提供, 主要會請求WebUI時調用
        /// <summary>
        /// Creates the page lazily and keeps it as a static singleton. Later calls return the same
        /// page. The request and result handler do not affect which page is returned.
        /// </summary>
        public object GetPluginUI(Int32 senderID, JObject jsonRequest, EventHandlerReceivePluginUIResult resultHandler)
        {
            if (AppDeals.PageTemplate.StoreMainPage.Instance == null)
            {
                // WPF elements must be created on the dispatcher thread. Invoke runs the lambda
                // there synchronously and returns the new page to whichever thread called this
                // method.
                return Application.Current.Dispatcher.Invoke((Func<PageTemplate.StoreMainPage>)(() =>
                {
                    AppDeals.PageTemplate.StoreMainPage.Instance = new AppDeals.PageTemplate.StoreMainPage();
                    // Pushes the current style, theme and language into the new page, because it
                    // missed any earlier callbacks.
                    AppDeals.PageTemplate.StoreMainPage.Instance.UIThemeChangeCallback(_style, _theme);
                    AppDeals.PageTemplate.StoreMainPage.Instance.LanguageChangeCallback(null, _languagecode);
                    return PageTemplate.StoreMainPage.Instance;

                }));
            }
            else
            {
                return AppDeals.PageTemplate.StoreMainPage.Instance;
            }
        }

        #endregion

        #region Initial() : 載入plugin initial, 存取存設定參數
        public void Initial()
        {
            try
            {
                // Sends the GetMainWindowObject request for "RpcInstance". Download and
                // recommendation calls in this class can only work once SetPluginData has stored
                // that object.
                GetRpcInstance();
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "", "Initial", 371);
            }
        }
        #endregion

        #region LanguageChangeCallback 更換語言時會通知的callback ， Plugin主要有實作此函示
        /// <summary>
        /// First normalises the code, then acts only if it differs from _languagecode. Exact short
        /// codes such as "fr" become "fr-FR". Failing that, a list containing ",de-DE" becomes
        /// "de-DE". Exact matches are checked before the Contains tests, and the first Contains
        /// match wins. Codes matching nothing, such as "pt-BR" on its own, pass through unchanged.
        /// </summary>
        public void LanguageChangeCallback(object sender, string languageCode)
        {
            try
            {
                if (languageCode == "ar")
                {
                    languageCode = "ar-SA";
                }
                else if (languageCode == "en")
                {
                    languageCode = "en-US";
                }
                else if (languageCode == "cs")
                {
                    languageCode = "cs-CZ";
                }
                else if (languageCode == "da")
                {
                    languageCode = "da-DK";
                }
                else if (languageCode == "nl")
                {
                    languageCode = "nl-NL";
                }
                else if (languageCode == "fi")
                {
                    languageCode = "fi-FI";
                }
                else if (languageCode == "fr")
                {
                    languageCode = "fr-FR";
                }
                else if (languageCode == "de")
                {
                    languageCode = "de-DE";
                }
                else if (languageCode == "he")
                {
                    languageCode = "he-IL";
                }
                else if (languageCode == "hu")
                {
                    languageCode = "hu-HU";
                }
                else if (languageCode == "id")
                {
                    languageCode = "id-ID";
                }
                else if (languageCode == "it")
                {
                    languageCode = "it-IT";
                }
                else if (languageCode == "ja")
                {
                    languageCode = "ja-JP";
                }
                else if (languageCode == "ko")
                {
                    languageCode = "ko-KR";
                }
                else if (languageCode == "nb")
                {
                    languageCode = "nb-NO";
                }
                else if (languageCode == "pl")
                {
                    languageCode = "pl-PL";
                }
                else if (languageCode == "ro")
                {
                    languageCode = "ro-RO";
                }
                else if (languageCode == "ru")
                {
                    languageCode = "ru-RU";
                }
                else if (languageCode == "sk")
                {
                    languageCode = "sk-SK";
                }
                else if (languageCode == "es")
                {
                    languageCode = "es-ES";
                }
                else if (languageCode == "sv")
                {
                    languageCode = "sv-SE";
                }
                else if (languageCode == "th")
                {
                    languageCode = "th-TH";
                }
                else if (languageCode == "tr")
                {
                    languageCode = "tr-TR";
                }
                else if (languageCode == "uk")
                {
                    languageCode = "uk-UA";
                }
                else if (languageCode == "vi")
                {
                    languageCode = "vi-VN";
                }
                else if (languageCode == "el")
                {
                    languageCode = "el-GR";
                }
                else if (languageCode == "zh-Hant")
                {
                    languageCode = "zh-TW";
                }
                else if (languageCode == "zh-Hant-HK")
                {
                    languageCode = "zh-TW";
                }
                else if (languageCode == "zh-Hans-CN")
                {
                    languageCode = "zh-CN";
                }
                else if (languageCode.Contains(",ar-SA"))
                {
                    languageCode = "ar-SA";
                }
                else if (languageCode.Contains(",en-US"))
                {
                    languageCode = "en-US";
                }
                else if (languageCode.Contains(",cs-CZ"))
                {
                    languageCode = "cs-CZ";
                }
                else if (languageCode.Contains(",da-DK"))
                {
                    languageCode = "da-DK";
                }
                else if (languageCode.Contains(",nl-NL"))
                {
                    languageCode = "nl-NL";
                }
                else if (languageCode.Contains(",fi-FI"))
                {
                    languageCode = "fi-FI";
                }
                else if (languageCode.Contains(",fr-FR"))
                {
                    languageCode = "fr-FR";
                }
                else if (languageCode.Contains(",de-DE"))
                {
                    languageCode = "de-DE";
                }
                else if (languageCode.Contains(",he-IL"))
                {
                    languageCode = "he-IL";
                }
                else if (languageCode.Contains(",hu-HU"))
                {
                    languageCode = "hu-HU";
                }
                else if (languageCode.Contains(",id-ID"))
                {
                    languageCode = "id-ID";
                }
                else if (languageCode.Contains(",it-IT"))
                {
                    languageCode = "it-IT";
                }
                else if (languageCode.Contains(",ja-JP"))
                {
                    languageCode = "ja-JP";
                }
                else if (languageCode.Contains(",ko-KR"))
                {
                    languageCode = "ko-KR";
                }
                else if (languageCode.Contains(",nb-NO"))
                {
                    languageCode = "nb-NO";
                }
                else if (languageCode.Contains(",pl-PL"))
                {
                    languageCode = "pl-PL";
                }
                else if (languageCode.Contains(",pt-BR"))
                {
                    languageCode = "pt-BR";
                }
                else if (languageCode.Contains(",pt-PT"))
                {
                    languageCode = "pt-PT";
                }
                else if (languageCode.Contains(",ro-RO"))
                {
                    languageCode = "ro-RO";
                }
                else if (languageCode.Contains(",ru-RU"))
                {
                    languageCode = "ru-RU";
                }
                else if (languageCode.Contains(",sk-SK"))
                {
                    languageCode = "sk-SK";
                }
                else if (languageCode.Contains(",es-ES"))
                {
                    languageCode = "es-ES";
                }
                else if (languageCode.Contains(",sv-SE"))
                {
                    languageCode = "sv-SE";
                }
                else if (languageCode.Contains(",th-TH"))
                {
                    languageCode = "th-TH";
                }
                else if (languageCode.Contains(",tr-TR"))
                {
                    languageCode = "tr-TR";
                }
                else if (languageCode.Contains(",uk-UA"))
                {
                    languageCode = "uk-UA";
                }
                else if (languageCode.Contains(",vi-VN"))
                {
                    languageCode = "vi-VN";
                }
                else if (languageCode.Contains(",el-GR"))
                {
                    languageCode = "el-GR";
                }
                else if (languageCode.Contains(",zh-TW"))
                {
                    languageCode = "zh-TW";
                }
                else if (languageCode.Contains(",zh-CN"))
                {
                    languageCode = "zh-CN";
                }

                // Repeated notifications for the same effective language stop here, so the page
                // and delegator are not refreshed again.
                if (_languagecode == languageCode)
                {
                    return;
                }
                // Both language fields are updated before the listeners are told. The page and
                // delegator therefore see the same code this object now reports.
                _languagecode = languageCode;
                SetLanguageCodeForGiftBox(languageCode);

                // The page may not exist yet, and GetPluginUI applies _languagecode when it
                // creates it, so skipping it here loses nothing.
                if (AppDeals.PageTemplate.StoreMainPage.Instance != null)
                    AppDeals.PageTemplate.StoreMainPage.Instance.LanguageChangeCallback(sender, languageCode);

                if (m_ThemeDelegator != null)
                    m_ThemeDelegator.LanguageChangeCallback(languageCode);
                
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "", "LanguageChangeCallback", 523);
            }
        }
        #endregion

        public void ReceivePluginDataCallback(Int32 senderID, JObject receiveData)
        {
            try
            {
                // Handles navigation paths of the form PluginCOMMPath + ":" + query. For example,
                // ":ResultPage:abc" opens results for "abc", an empty query returns to the main
                // page, and "DetailPage:id" or any other text opens a detail page.
                if ((string)receiveData["Command"] == "SwitchUIContentByPath")
                {
                    // Contains, not a prefix test, so a path holding this plugin's COMM path
                    // anywhere is accepted. The first parameter must exist, or indexing throws
                    // into the catch.
                    if (receiveData["Parameters"][0]["PluginPath"].ToString().Contains(PluginCOMMPath))
                    {
                        string Query = receiveData["Parameters"][0]["PluginPath"].ToString().Replace(PluginCOMMPath + ":", "");
                        // "Empty" is the forward target that SendBackwardButton registers.
                        // Ignoring it lets that navigation entry do nothing and keeps
                        // SearchTextBuf intact.
                        if (Query == "Empty")
                            return;
                        // Remembered before the page switch, so SendBackwardButton can later offer
                        // this query as the backward target.
                        SearchTextBuf = Query;
                        if ( Query == "")
                            AppDeals.PageTemplate.StoreMainPage.Instance.SwitchUItoMainPage();
                        else if (Query.Contains("ResultPage:"))
                        {
                            SearchTextBuf = Query;
                            Query = Query.Replace("ResultPage:", "");
                            AppDeals.PageTemplate.StoreMainPage.Instance.SwitchUItoResultPage(Query);
                        }
                        else
                        {
                            // Every remaining query counts as a detail request. Without the
                            // "DetailPage:" prefix, the whole query is passed on as the detail
                            // key.
                            Query = Query.Replace("DetailPage:", "");
                            AppDeals.PageTemplate.StoreMainPage.Instance.SwitchUItoDetailPage(Query);
                        }
                    }
                }else if ((string)receiveData["Command"] == "SwitchUIContentByURI")
                {
                    // Only the exact URI, with or without a trailing slash, switches the main UI.
                    // Any other URI is ignored silently.
                    if ((string)receiveData["Parameters"][0]["URIString"] == "briveria-support://AppDeals" || (string)receiveData["Parameters"][0]["URIString"] == "briveria-support://AppDeals/")
                    {
                        SendSwitchMainUIToParent();
                        MiscUtils.WriteAppDealsLog("SwitchUIContentByURI to AppDeals", "ReceivePluginDataCallback", 573);
                    }
                }
                else if ((string)receiveData["Command"] == "QueryStopPlugin")
                {
                    // Always agrees to stop and replies OK to "MainWindow" without any cleanup.
                    // StopPlugin below does the same.
                    JObject JsonRet = new JObject();
                    JsonRet.Add("Command", "QueryStopPlugin");
                    JsonRet.Add("Version", "1.0.0.0");
                    JArray jsonParameters = new JArray();
                    JsonRet.Add("Parameters", jsonParameters);
                    jsonParameters.Add(new JObject(new JProperty("Status", "OK")));
                    EventRequestPluginData?.Invoke(PluginID, "MainWindow", JsonRet, EventReceivePluginData);
                }
                else if ((string)receiveData["Command"] == "StopPlugin")
                {
                    JObject JsonRet = new JObject();
                    JsonRet.Add("Command", "StopPlugin");
                    JsonRet.Add("Version", "1.0.0.0");
                    JArray jsonParameters = new JArray();
                    JsonRet.Add("Parameters", jsonParameters);
                    jsonParameters.Add(new JObject(new JProperty("Status", "OK")));
                    EventRequestPluginData?.Invoke(PluginID, "MainWindow", JsonRet, EventReceivePluginData);
                }
                else if ((string)receiveData["Command"] == "SwitchWebApiRegion")
                {
                    // Only "WW" and "CN" replace the region. Any other value keeps the previous
                    // region, but the log line is still written with the region now in effect.
                    string newWebAPIRegion = (string)receiveData["Parameters"][0]["WebApiRegion"];
                    if (newWebAPIRegion == "WW")
                    {
                        webApiRegion = newWebAPIRegion;
                    }
                    else if(newWebAPIRegion == "CN")
                    {
                        webApiRegion = newWebAPIRegion;
                    }
                    MiscUtils.WriteAppDealsLog("SwitchWebApiRegion to" + webApiRegion, "ReceivePluginDataCallback", 615); 
                }
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "", "ReceivePluginDataCallback", 643);
            } 
        }

        public void ReceivePluginUICallback(Int32 uiFromID, object uiObject)
        {

        }

        #region SetChildPlugin :提供子plugin
        public void SetChildPlugin(IEnumerable<IASUSPlugin> childPlugins)
        {

        }
        #endregion

        #region SetPluginCOMMPath
        public void SetPluginCOMMPath(string pluginCOMMPath)
        {
            this.PluginCOMMPath = pluginCOMMPath;
        }
        #endregion
        #region SetPluginData : 讓主程式可以設定Plugin的相對參數
        /// <summary>
        /// Host-to-plugin commands, some carrying an object in obj. Commands that touch
        /// StoreMainPage.Instance assume GetPluginUI has already created it. If it has not, the
        /// NullReferenceException is caught and logged, and nothing changes.
        /// </summary>
        public void SetPluginData(Int32 senderID, JObject jsonArg, object obj = null)
        {
            try
            {
                if ((String)jsonArg["Command"] == "LoopbackManager")
                {//LoopbackManager
                    // The three object-carrying commands reject null obj with an error code and
                    // return, so no null ever replaces a stored object.
                    if (obj == null)
                    {
                        MiscUtils.WriteErrorCode(ERRORCODE.ErrorCode(ERRORCODE.MODULE_CODE, ERRORCODE.FUNC_RPCSERVICE, ERRORCODE.FAIL_LOOPBACKOBJ_ERROR), "LoopbackManager is null", "SetPluginData", 671);
                        return;
                    }
                    AppDeals.PageTemplate.StoreMainPage.Instance.loopbackManager = obj;
                }
                else if ((String)jsonArg["Command"] == "RpcInstance")
                {
                    if (obj == null)
                    {
                        MiscUtils.WriteErrorCode(ERRORCODE.ErrorCode(ERRORCODE.MODULE_CODE, ERRORCODE.FUNC_RPCSERVICE, ERRORCODE.FAIL_RPCINSTANCE_ERROR), "RpcInstance is null", "SetPluginData", 681);
                        return;
                    }
                    // Every reflection call in this class goes through this object. A later
                    // RpcInstance command replaces it.
                    ZalreRioAdapter.Context.RpcInstanceObj = obj;
                }
                else if ((String)jsonArg["Command"] == "StatusEventUpdate")
                {
                    if (obj == null)
                    {
                        MiscUtils.WriteErrorCode(ERRORCODE.ErrorCode(ERRORCODE.MODULE_CODE, ERRORCODE.FUNC_RPCSERVICE, ERRORCODE.FAIL_STATUSUPDATEEVENT_ERROR), "StatusEventUpdate is null", "SetPluginData", 691);
                        return;
                    }
                    // The payload must be a byte array. Any other type makes the cast throw into
                    // the catch, and the statuses are then left untouched.
                    ZalreRioAdapter.Context.StorexAppList.SetAppItemStatus((byte[])obj);
                }
                else if ((String)jsonArg["Command"] == "OnHamburgerButtonClick")
                {
                    // The hamburger open and close commands reuse the page's load and unload
                    // handlers with null arguments, so the page reacts as if it were shown or
                    // hidden.
                    AppDeals.PageTemplate.StoreMainPage.Instance.OnStoreMainPageLoaded(null, null);
                }
                else if ((String)jsonArg["Command"] == "OnHamburgerButtonUnClick")
                {
                    AppDeals.PageTemplate.StoreMainPage.Instance.OnStoreMainPageUnloaded(null, null);
                }
                else if ((String)jsonArg["Command"] == "OnEnterPlugin")
                {
                    AppDeals.PageTemplate.StoreMainPage.Instance.IsPluginShowing = true;
                }
                else if ((String)jsonArg["Command"] == "OnExistPlugin")
                {
                    AppDeals.PageTemplate.StoreMainPage.Instance.IsPluginShowing = false;
                }
                else if ((String)jsonArg["Command"] == "GetFocus")
                {
                    AppDeals.PageTemplate.StoreMainPage.Instance._GetFocused = true;
                }
                else if ((string)jsonArg["Command"] == "BriveriaDeviceStatus")
                {
                    // SMode equal to 1 takes priority over the Device string. A missing SMode
                    // makes the int conversion throw, and configDeviceStatus keeps its previous
                    // value.
                    if ((int)jsonArg["Parameters"][0]["SMode"] == 1)
                    {
                        this.configDeviceStatus = TaldeNoDeviceStatus.SMode;
                        MiscUtils.WriteAppDealsLog("In SMode", "SetPluginData", 722);
                    }
                    else
                    {
                        string device = (string)jsonArg["Parameters"][0]["Device"];
                        // For example, "MB" maps to MB, and an unrecognised "XYZ" maps to
                        // BRIVERIA2018 with a log entry.
                        this.configDeviceStatus = ConvertString2TaldeNoDeviceStatus(device);
                        MiscUtils.WriteAppDealsLog("BRIVERIA Device Status:" + device, "SetPluginData", 729);
                    }
                        
                }
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "", "SetPluginData", 736);
            }

         }
        #endregion

        #region SetPluginID : 提供plugin ID (form handle)給plugin認識
        /// <summary>
        /// The host gives this ID, and every later request is sent under it.
        /// </summary>
        public void SetPluginID(Int32 pluginID)
        {
            this.PluginID = pluginID;
        }
        #endregion

        #region SetPluginUpdateMsg 提供plugin信息有更新
        public void SetPluginUpdateMsg(Int32 msg)
        {
        }

        void UpdateLanguage()
        {

        }
        #endregion


        #region UIThemeChangeCallback : 和 Language 相似
        /// <summary>
        /// Ignores calls that change neither value. When something changes, it stores the new pair
        /// first, so that GetPluginData and GetPluginUI use it. It then updates the page, asks the
        /// parent to refresh the plugin image and informs the delegator.
        /// </summary>
        public void UIThemeChangeCallback(int style, Int32 theme)
        {
            if (this._theme == theme && this._style == style)
            {
                return;
            }
            this._theme = theme;
            this._style = style;

            // Runs outside the try, so an exception from the page propagates to the host and the
            // image refresh is skipped. The stored theme and style have already been updated by
            // then.
            if (AppDeals.PageTemplate.StoreMainPage.Instance != null)
                AppDeals.PageTemplate.StoreMainPage.Instance.UIThemeChangeCallback(style, theme);

            try
            {
                // The image GetPluginData reports depends on _theme, so the parent is asked to
                // refresh it after each effective change.
                RefreshParentPluginImage();
                if (this.m_ThemeDelegator != null)
                    this.m_ThemeDelegator.UIThemeChangeCallback(style, theme);

            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "", "UIThemeChangeCallback", 774);
            }
        }

        void UpdateTheme()
        {
        }
        #endregion
        #endregion

        #region IASUSPlugin:Event
        #region EventReceivePluginData : Request Data Event
        /// <summary>
        /// Incoming replies. The constructor hooks it to ReceivePluginDataCallback, and requests
        /// pass it as the reply handler.
        /// </summary>
        public event EventHandlerReceivePluginData EventReceivePluginData;
        /// <summary>
        /// Outgoing channel to the host. Every sender uses ?.Invoke, so requests are dropped
        /// silently while the host has no subscriber.
        /// </summary>
        public event EventHandlerRequestPluginData EventRequestPluginData;
        #endregion

        #region EventLoadingPageShow
        /// <summary>
        /// Raised through EventAppLoadingPageShowForChild to show or hide the host's loading
        /// overlay.
        /// </summary>
        public event EventHandlerLoadingPageShow EventAppLoadingPageShow;
        #endregion

        #region EventHandlerRequestPluginUI
        public event EventHandlerRequestPluginUI EventRequestPluginUI;
        #endregion

        #region EventPluginUIThemeChange
        public event EventHandlerUIThemeChange EventPluginUIThemeChange;
        #endregion
        #region ReceivePluginUICallback
        public event EventHandlerReceivePluginUI EventReceivePluginUI;
        #endregion

        #endregion evemt
        #region Func used in this plugin
        /// <summary>
        /// The reply is addressed to this plugin's receive event. It must run after SetPluginID, or
        /// the request carries ID 0.
        /// </summary>
        void GetRpcInstance()
        {
            try
            {
                JObject JsonResult = new JObject();
                JsonResult.Add("Command", "GetMainWindowObject");
                JsonResult.Add("Version", "1.0.0.0");
                JArray jsonParameters = new JArray();
                JsonResult.Add("Parameters", jsonParameters);
                jsonParameters.Add(new JObject(new JProperty("ObjectName", "RpcInstance")));

                EventRequestPluginData?.Invoke(this.PluginID, "MainWindow", JsonResult, EventReceivePluginData);
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "", "GetRpcInstance", 806);
            }

        }

        /// <summary>
        /// Keeps the language used for product feed parsing in step with _languagecode.
        /// </summary>
        private void SetLanguageCodeForGiftBox(string code)
        {
            language = code;
        }

        /// <summary>
        /// Sent to the parent route rather than "MainWindow". For example, a COMM path
        /// "Root:AppDeals" gives "Root".
        /// </summary>
        public void SendSwitchMainUIToParent()
        {
            JObject JsonResult = new JObject();
            JsonResult.Add("Command", "SwitchMainUI");
            JsonResult.Add("Version", "1.0.0.0");
            JArray jsonParameters = new JArray();
            JsonResult.Add("Parameters", jsonParameters);
            string plugincomm = PluginCOMMPath.Replace(":AppDeals", "");
            EventRequestPluginData?.Invoke(this.PluginID, plugincomm, JsonResult, EventReceivePluginData);
        }

        /// <summary>
        /// The "SMode" name is reachable here too, so a device string can select SMode even when
        /// the SMode flag is not 1.
        /// </summary>
        private TaldeNoDeviceStatus ConvertString2TaldeNoDeviceStatus(string device)
        {
            // Unknown or null device names fall back to BRIVERIA2018 and are logged.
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
                    MiscUtils.WriteAppDealsLog("device type is not supported default is used:" + device, "ConvertString2TaldeNoDeviceStatus", 872); 
                    break;
            }

            return status;
        }

        /// <summary>
        /// The backward path is built from the stored query before SearchText replaces it. For
        /// example, with SearchTextBuf "ResultPage:x" and no argument, it sends backward
        /// P:ResultPage:x and forward P:Empty, then clears the buffer. The forward "Empty" path is
        /// the one ReceivePluginDataCallback ignores.
        /// </summary>
        public void SendBackwardButton(string SearchText="")
        {
            try
            {
                string plugincomm = PluginCOMMPath + ":Empty";
                string plugincommBackward = PluginCOMMPath + ":" + SearchTextBuf;
                SearchTextBuf = SearchText;
                JObject JsonResult = new JObject();
                JsonResult.Add("Command", "NavigationByPath");
                JsonResult.Add("Version", "1.0.0.0");
                JArray jsonParameters = new JArray();
                JsonResult.Add("Parameters", jsonParameters);
                jsonParameters.Add(new JObject(
                    new JProperty("BackwardCOMMPath", plugincommBackward), new JProperty("ForwardCOMMPath", plugincomm)
                ));
                EventRequestPluginData?.Invoke(this.PluginID, "MainWindow", JsonResult, EventReceivePluginData);
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "", "SendBackwardButton", 899);
            }
        }

        /// <summary>
        /// Sends only Command and Version, with no Parameters array, to clear the navigation
        /// history that SendBackwardButton builds up.
        /// </summary>
        public void SendResetBackwardButton()
        {
            JObject JsonResult = new JObject();
            JsonResult.Add("Command", "ResetNavgation");
            JsonResult.Add("Version", "1.0.0.0");
            EventRequestPluginData?.Invoke(this.PluginID, "MainWindow", JsonResult, EventReceivePluginData);
        }

        /// <summary>
        /// true requests a full page and false a half page, both addressed to the parent route.
        /// </summary>
        public void RequsetPageMode(bool bFull)
        {
            JObject JsonResult = new JObject();
            JsonResult.Add("Command", bFull ? "ChildPluginRequestFullPage" : "ChildPluginRequestHalfPage");
            JsonResult.Add("Version", "1.0.0.0");
            JArray jsonParameters = new JArray();
            JsonResult.Add("Parameters", jsonParameters);
            string plugincomm = PluginCOMMPath.Replace(":AppDeals", "");
            EventRequestPluginData?.Invoke(this.PluginID, plugincomm, JsonResult, EventReceivePluginData);
        }

        /// <summary>
        /// The Display flag sits at the top level of the envelope, next to Command, and not inside
        /// Parameters.
        /// </summary>
        public void SendFunctionFail(bool bShowFail)
        {
            JObject JsonResult = new JObject();
            JsonResult.Add("Command", "FunctionFail");
            JsonResult.Add("Display", bShowFail);
            JsonResult.Add("Version", "1.0.0.0");
            JArray jsonParameters = new JArray();
            JsonResult.Add("Parameters", jsonParameters);
            string plugincomm = PluginCOMMPath.Replace(":AppDeals", "");
            EventRequestPluginData?.Invoke(this.PluginID, plugincomm, JsonResult, EventReceivePluginData);
        }
        /// <summary>
        /// Only subject, category, page, action and count go into the event. The enum values are
        /// sent as their integer values.
        /// </summary>
        public void SendBI(BI.Event.Defines.BI_SUBJECTS subject, string category, BI.Event.Defines.BI_PAGES page, BI.Event.Defines.BI_BEHAVIOR action, string appid, String label = "", UInt32 count = 1)
        {
            try
            {
                JObject JsonResult = new JObject();
                JsonResult.Add("Command", "SendBIEvent");
                JsonResult.Add("Version", "1.0.0.0");
                JArray jsonParameters = new JArray();
                JsonResult.Add("Parameters", jsonParameters);
                JObject jsonParam = new JObject();
                jsonParam.Add("Subject", (int)subject);
                jsonParam.Add("Category", category);
                jsonParam.Add("Page", (int)page);
                jsonParam.Add("Action", (int)action);
                // The UInt32 count is cast to int. Under the default unchecked context, values
                // above int.MaxValue come out negative.
                jsonParam.Add("Count", (int)count);
                jsonParameters.Add(jsonParam);

                // Passes no reply handler, because BI events expect no answer.
                EventRequestPluginData?.Invoke(this.PluginID, "MainWindow", JsonResult, null);
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "", "SendBI", 958);
            }
        }

        /// <summary>
        /// Fills the "&lt;%TaldeNo%&gt;" placeholder. For the CN region it uses the localised
        /// resource name, otherwise a fixed literal. Every occurrence is replaced.
        /// </summary>
        public string ReplaceAppNameByWebAPIRegion(string strwithappname)
        {
            if (webApiRegion == "CN")
            {
                // For Arabic or Hebrew UI, the name is enclosed in a left-to-right mark and a
                // right-to-left mark, so a Latin name keeps its order inside right-to-left text.
                if (_languagecode.StartsWith("ar")|| _languagecode.StartsWith("he"))
                {
                    return strwithappname.Replace("<%TaldeNo%>", "\u200E" + Resource.TaldeNoStr+ "\u200F");
                }
                return strwithappname.Replace("<%TaldeNo%>", Resource.TaldeNoStr);
            }
            else
            {
                return strwithappname.Replace("<%TaldeNo%>", "TaldeNo");
            }
        }

        /// <summary>
        /// Forwards to the host's loading-page event, and only if someone is subscribed.
        /// </summary>
        public void EventAppLoadingPageShowForChild(int style, string loadingText)
        {
            if (EventAppLoadingPageShow != null)
            {
                EventAppLoadingPageShow(style, loadingText);
            }
        }

        /// <summary>
        /// Hooked by GetPluginData when a download starts. It only acts while the store page has
        /// not been created. With queued downloads, it asks the user whether to exit. OK lets the
        /// window close and cancels each queued download, anything else cancels the close. An empty
        /// queue leaves e.Cancel as the host set it.
        /// </summary>
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (AppDeals.PageTemplate.StoreMainPage.Instance == null)
                {
                    var queue = DownloadQueueManager.Context.GetQueue();
                    // The dialog needs a theme source, so a delegator is created once and kept. It
                    // then also receives later language and theme callbacks.
                    if (this.m_ThemeDelegator == null)
                        this.m_ThemeDelegator = new ThemeDelegator(null);

                    if (queue.Count > 0)
                    {
                        // The message names only the first queued item, in the queue's enumeration
                        // order, even if more are queued.
                        string strmsg = Resource.ExitWhenWorkingNoticeStr.Replace("<%app name%>", queue.First().Value.GetItemDisplayName());
                        string SentenceWithAppName = ReplaceAppNameByWebAPIRegion(strmsg);
                        CustomizedAlertDialog400 dialog = AppDeals.Utility.MessageDialogCreator.Create2BtnDialog(this.m_ThemeDelegator, SentenceWithAppName, Resource.YesText, Resource.CancelText, Resource.DialogNarratorStr);
                        try
                        {
                            // The loading overlay is shown while the modal dialog is open. The
                            // finally block removes it even if ShowDialog throws.
                            EventAppLoadingPageShowForChild((int)LOADINGTYPE.PASSWIINDOW_LOADING, String.Empty);
                            dialog.ShowDialog();
                        }
                        catch (Exception ex)
                        {
                            MiscUtils.WriteExceptionLog(ex, "", "MainWindow_Closing", 1020);
                        }
                        finally
                        {
                            EventAppLoadingPageShowForChild((int)LOADINGTYPE.CANCEL_LOADING, String.Empty);
                        }
                        // The result is read after the dialog closes. If ShowDialog threw, the
                        // result is whatever the dialog holds by default, and unless that equals
                        // OK the close is cancelled.
                        if (dialog.Result == MessageBoxResult.OK)
                        {
                            e.Cancel = false;

                            foreach (var pair in queue)
                            {
                                // Each cancel is started by reflection using the queue key and is
                                // not awaited, so the window can close before the cancellations
                                // finish.
                                Task ta = (Task)ZalreRioAdapter.Context.RpcInstanceObj.GetType().GetMethod("DownloadAppCancelAsync").Invoke(ZalreRioAdapter.Context.RpcInstanceObj, new object[] { pair.Key });
                            }
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "2", "MainWindow_Closing", 1051);
            }
        }
        /// <summary>
        /// Addressed to the "MainWindow:Promotion" route rather than the parent path, and carries
        /// no Parameters.
        /// </summary>
        private void RefreshParentPluginImage()
        {
            JObject JsonResult = new JObject();
            JsonResult.Add("Command", "RefreshParentPluginImage");
            JsonResult.Add("Version", "1.0.0.0");
            EventRequestPluginData?.Invoke(this.PluginID, "MainWindow:Promotion", JsonResult, EventReceivePluginData);
        }
        #endregion

    }

}
