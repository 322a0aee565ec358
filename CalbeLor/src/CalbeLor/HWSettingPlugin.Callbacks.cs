/*
 * Handles the callbacks the host makes into this plugin: JSON commands, language changes, theme
 * changes and shutdown queries. Incoming values are stored in fields on this class and copied onto
 * CalbeLorPage.Instance when the page exists. Those page writes run through
 * Application.Current.Dispatcher.Invoke, which blocks the caller until the UI thread has run them.
 * Replies and analytics events go back to the host through EventRequestPluginData, addressed to
 * "MainWindow", with EventReceivePluginData as the callback. Repeated language, theme and region
 * values are dropped by comparing them with g_strLastLang, g_nLastTheme and g_strLastRegion.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Newtonsoft.Json.Linq;
using VelraLio;
using LorneTor.Service;
using System.Threading;
using System.Runtime.InteropServices;
using System.Globalization;
using BusinessIntelligence.Collection;

using WpfApp1.CydaVia;
using WpfApp1;
using WpfApp1.Log;
using System.IO;

namespace CalbeLor
{
    internal partial class HWSettingPlugin : IASUSPlugin, IDisposable
    {
        /// <summary>
        /// Fills a PowerState through GetSystemPowerStatusFunc and logs the AC line status, battery
        /// flag and charge percent. func is only a caller tag that prefixes the file log line. On
        /// failure it logs the failure and nothing else. It is static and returns nothing, so it
        /// can run on a bare thread, as SetPluginData does.
        /// </summary>
        public static void GetBatteryStatus(string func)
        {
            PowerState PS = new PowerState();

            if (GetSystemPowerStatusFunc(PS))
            {
                MetroEventSource.Log.FunctionInner(ClassName, "GetSystemPowerStatusFunc succeed.", "GetBatteryStatus");
                MetroEventSource.Log.FunctionInner(ClassName, string.Format("Status: [{0}][{1}], Level: [{2}]", PS.ACLineStatus.ToString(), PS.BatteryFlag.ToString()
                    , PS.BatteryLifePercent.ToString()), "GetBatteryStatus");

                // The file write is started but not awaited, so this method returns before the
                // line is written, and an exception inside the task is not seen here.
                Task.Run(async () =>
                {
                    await UWPLog.WriteLogAsync(LogClassName, func + "[GetBatteryStatus] " + string.Format("Status: [{0}][{1}], Level: [{2}]", PS.ACLineStatus.ToString(), PS.BatteryFlag.ToString()
                    , PS.BatteryLifePercent.ToString()));
                });

                
            }
            else
                MetroEventSource.Log.FunctionInner(ClassName, "GetSystemPowerStatusFunc failed!", "GetBatteryStatus");

        }

        /// <summary>
        /// Host entry point for pushed data. Only the "OnHamburgerButtonClick" and
        /// "BriveriaDeviceStatus" commands do anything. senderID and obj are only logged. Every
        /// exception thrown while reading the JSON is caught below, and the exit is logged either
        /// way.
        /// </summary>
        public void SetPluginData(int senderID, JObject jsonRequest, object obj = null)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "SetPluginData");

            // Uses ?. because jsonRequest may still be null here; the null check comes just after.
            MetroEventSource.Log.FunctionInner(ClassName, string.Format("senderID[{0}], jsonArg[{1}]", senderID, jsonRequest?.ToString()), "SetPluginData");


            if (jsonRequest == null)
            {
                MetroEventSource.Log.FunctionInner(ClassName, "null object.", "SetPluginData");
                MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "SetPluginData");
                return;
            }
            try
            {
                // A missing "Command" key casts to null, so the message matches neither branch and
                // only the entry and exit are logged.
                string szCommand = (string)jsonRequest["Command"];

                if(szCommand == "OnHamburgerButtonClick")
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "OnHamburgerButtonClick flag set.", "SetPluginData");
                    // Sets the plugin's flag, sends a click analytics event, and then mirrors the
                    // flag into CalbeLorPage's static field on the UI thread.
                    g_bHamburgerClick = true;
                    sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_TAB_GENERAL_HAMBURGER", BI_BEHAVIOR.Click, BI_PAGES.TALDENO_HARDWARE_MAIN);

                    if (CalbeLorPage.Instance != null)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            CalbeLorPage.g_bHamburgerClick = true;
                        });
                    }
                    
                }
                else if (szCommand == "BriveriaDeviceStatus")
                {
                    // Expects Parameters to be an array whose first item holds the fields. If
                    // Parameters is missing, the indexing throws and the catch below logs it, so
                    // the flags set later in this branch keep their old values. Any SMode value
                    // other than "1", including a missing one, clears g_bSMode.
                    string strSMode = (string)jsonRequest["Parameters"][0]["SMode"];
                    if(strSMode == "1")
                        g_bSMode = true;
                    else
                        g_bSMode = false;

                    string hwid = (string)jsonRequest["Parameters"][0]["Device"];
                    // g_bHWID2018 is only ever set to true in this method. A later message with
                    // another Device value does not clear it.
                    if (hwid == "BRIVERIA2018")
                    {
                        g_bHWID2018 = true;

                        // Polls the RPC flag up to 20 times with 50 ms sleeps, about one second at
                        // most, and leaves early once it is connected. This blocks the calling
                        // thread. The code continues after the loop whether or not the connection
                        // came up.
                        if(!OptimizationManager.isRpcConnectOk && OptimizationManager.g_bInstanceRun)
                        {
                            MetroEventSource.Log.FunctionInner(ClassName, "!isRpcConnectOk && g_bInstanceRun !!!", "SetPluginData");
                            for (int i=0; i < 20; i++)
                            {
                                if (!OptimizationManager.isRpcConnectOk)
                                    Thread.Sleep(50);
                                else
                                    break;
                            }
                            MetroEventSource.Log.FunctionInner(ClassName, "!isRpcConnectOk && g_bInstanceRun !!!  leave loop", "SetPluginData");
                        }
                        // Any nExclusiveAPanel above -1, for example 0, turns exclusive support
                        // on. A value of -1 or below leaves g_bExclusiveSupport as it was, because
                        // nothing here sets it to false first.
                        OptimizationManager.Instance.GetExclusiveAPanelResult();
                        MetroEventSource.Log.FunctionInner(ClassName, "nExclusiveAPanel is " + OptimizationManager.nExclusiveAPanel.ToString(), "SetPluginData");
                        if (OptimizationManager.nExclusiveAPanel > -1)
                        {
                            g_bExclusiveSupport = true;
                        }
                        // The debug switches force support on whatever the panel result was.
                        if (Debugger.IsDebug || g_bDebugExclusive)
                        {
                            MetroEventSource.Log.FunctionInner(ClassName, "IsDebug, g_bExclusiveSupport true.", "SetPluginData");
                            g_bExclusiveSupport = true;
                        }

                        MetroEventSource.Log.FunctionInner(ClassName, "g_bExclusiveSupport is " + g_bExclusiveSupport.ToString(), "SetPluginData");
                        if (g_bExclusiveSupport)
                        {
                            Task.Run(async () =>
                            {
                                await UWPLog.WriteLogAsync(LogClassName, "[DeviceStatus] Exclusive: " + OptimizationManager.nExclusiveAPanel.ToString());
                            });


                            // This check runs after the debug override, so a true result hides the
                            // exclusive feature even when debug mode forced it on.
                            if (CheckIfHideExclusive())
                            {
                                MetroEventSource.Log.FunctionInner(ClassName, "CheckIfHideExclusive retun true!", "SetPluginData");
                                g_bExclusiveSupport = false;
                                Task.Run(async () =>
                                {
                                    await UWPLog.WriteLogAsync(LogClassName, "[DeviceStatus] Exclusive hide");
                                });
                            }

                        }
                    }

                    // "Device" is read a second time. "MB" and "BRIVERIA2018" cannot both match
                    // one message, so "MB" takes this path only. "MB" also sets the 2018 flag, but
                    // it skips the exclusive-panel probing above.
                    string strDevice = (string)jsonRequest["Parameters"][0]["Device"];
                    if (strDevice == "MB")
                    {
                        g_bBriveriaDeviceStatusMB = true;
                        g_bHWID2018 = true;
                        MetroEventSource.Log.FunctionInner(ClassName, "MB Be4 thread", "SetPluginData");

                        // The battery query runs on a background thread so SetPluginData returns
                        // without waiting for it. IsBackground means the thread does not keep the
                        // process alive. The two "MB" log lines bracket only the thread start, not
                        // its work.
                        new Thread(new ThreadStart(() =>
                        {
                            GetBatteryStatus("SetPluginData");
                        })) { IsBackground = true }.Start();

                        MetroEventSource.Log.FunctionInner(ClassName, "MB Afer thread", "SetPluginData");
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches parse and lookup failures from every branch. The Out log below still
                // runs afterwards.
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "SetPlugInData");
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "SetPluginData");
        }
        public async void sendBIEvent(BI_SUBJECTS subject,
            string category,
            BI_BEHAVIOR action,
            BI_PAGES page)
        {
            try
            {
                JObject jsonMessage = new JObject();
                jsonMessage.Add("Command", "SendBIEvent");
                jsonMessage.Add("Version", "1.0.0.0");
                jsonMessage.Add("Parameters", new JArray());
                JObject Item = new JObject();
                Item.Add("Subject", (int)subject);
                Item.Add("Category", category);
                Item.Add("Page", (int)page);
                Item.Add("Action", (int)action);
                Item.Add("Count", 1);
                ((JArray)jsonMessage["Parameters"]).Add(Item);
                // With no subscriber to the request event, the message is built and then dropped.
                if (EventRequestPluginData == null)
                    return;
                EventRequestPluginData(PluginID, "MainWindow", jsonMessage, EventReceivePluginData);
            }
            catch(Exception ex)
            {
                await UWPLog.WriteLogAsync(LogClassName, "sendBIEvent exception:" + ex.Message);
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "sendBIEvent");
            }
        }
        /// <summary>
        /// Only logs entry; msg is not used.
        /// </summary>
        public void SetPluginUpdateMsg(int msg)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "SetPluginUpdateMsg");
        }

        /// <summary>
        /// Turns the incoming code into a specific culture name in stages, checks that CultureInfo
        /// accepts it, and then applies it. It sets the resource class culture, the calling
        /// thread's UI culture and the shared CultureResources, re-reads the cached toast and
        /// toggle strings, and finally forwards the code to the page.
        /// </summary>
        public void LanguageChangeCallback(object sender, string languageCode)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "LanguageChangeCallback");
            MetroEventSource.Log.FunctionInner(ClassName, "lang code (set) is " + languageCode, "LanguageChangeCallback");

            if (languageCode == null)
            {
                MetroEventSource.Log.FunctionInner(ClassName, "languageCode is null!!! return !!!", "LanguageChangeCallback");
                return;
            }
            // Null and empty codes return before g_strLastLang is touched, so they do not affect
            // later duplicate checks.
            if (languageCode == "")
            {
                MetroEventSource.Log.FunctionInner(ClassName, "language code empty!!! return !!!", "LanguageChangeCallback");
                return;
            }

            // Dedupe compares the raw incoming code, before any remapping. So "ar-EG" followed by
            // "ar-SA" still re-applies the same culture. The last value is cleared again if the
            // culture constructor below throws.
            if (g_strLastLang == languageCode)
            {
                MetroEventSource.Log.FunctionInner(ClassName, "g_strLastLang == languageCode !!!", "LanguageChangeCallback");
                return;
            }
            else
                g_strLastLang = languageCode;

            // Both Arabic regional variants are folded into "ar-SA" before the neutral-code table
            // below.
            if (languageCode == "ar-EG" || languageCode == "ar-AE")
            {
                languageCode = "ar-SA";
                MetroEventSource.Log.FunctionInner(ClassName, "change code to ar-SA...", "LanguageChangeCallback");
            }
            
            // First mapping: neutral two-letter codes and three Chinese script tags become one
            // specific culture each, for example "de" becomes "de-DE" and "zh-Hant-HK" becomes
            // "zh-TW". Any code not listed passes through unchanged, for example "fr-CA".
            if (languageCode == "ar")
                languageCode = "ar-SA";
            else if (languageCode == "en")
                languageCode = "en-US";
            else if (languageCode == "cs")
                languageCode = "cs-CZ";
            else if (languageCode == "da")
                languageCode = "da-DK";
            else if (languageCode == "nl")
                languageCode = "nl-NL";
            else if (languageCode == "fi")
                languageCode = "fi-FI";
            else if (languageCode == "fr")
                languageCode = "fr-FR";
            else if (languageCode == "de")
                languageCode = "de-DE";
            else if (languageCode == "he")
                languageCode = "he-IL";
            else if (languageCode == "hu")
                languageCode = "hu-HU";
            else if (languageCode == "id")
                languageCode = "id-ID";
            else if (languageCode == "it")
                languageCode = "it-IT";
            else if (languageCode == "ja")
                languageCode = "ja-JP";
            else if (languageCode == "ko")
                languageCode = "ko-KR";
            else if (languageCode == "nb")
                languageCode = "nb-NO";
            else if (languageCode == "pl")
                languageCode = "pl-PL";
            else if (languageCode == "ro")
                languageCode = "ro-RO";
            else if (languageCode == "ru")
                languageCode = "ru-RU";
            else if (languageCode == "sk")
                languageCode = "sk-SK";
            else if (languageCode == "es")
                languageCode = "es-ES";
            else if (languageCode == "sv")
                languageCode = "sv-SE";
            else if (languageCode == "th")
                languageCode = "th-TH";
            else if (languageCode == "tr")
                languageCode = "tr-TR";
            else if (languageCode == "uk")
                languageCode = "uk-UA";
            else if (languageCode == "vi")
                languageCode = "vi-VN";
            else if (languageCode == "el")
                languageCode = "el-GR";
            else if (languageCode == "zh-Hant")
                languageCode = "zh-TW";
            else if (languageCode == "zh-Hant-HK")
                languageCode = "zh-TW";
            else if (languageCode == "zh-Hans-CN")
                languageCode = "zh-CN";

            MetroEventSource.Log.FunctionInner(ClassName, "lang code (set) (after re-mapping 1) is " + languageCode, "LanguageChangeCallback");

            // Second mapping, for comma-separated strings: the first entry in this order that
            // appears as "," plus a culture name wins. For example "x,de-DE,en-US" gives "en-US",
            // because en-US is tested before de-DE. The match is case-sensitive, and a code with
            // no comma is left alone.
            if (languageCode.Contains(",ar-SA"))
                languageCode = "ar-SA";
            else if (languageCode.Contains(",en-US"))
                languageCode = "en-US";
            else if (languageCode.Contains(",cs-CZ"))
                languageCode = "cs-CZ";
            else if (languageCode.Contains(",da-DK"))
                languageCode = "da-DK";
            else if (languageCode.Contains(",nl-NL"))
                languageCode = "nl-NL";
            else if (languageCode.Contains(",fi-FI"))
                languageCode = "fi-FI";
            else if (languageCode.Contains(",fr-FR"))
                languageCode = "fr-FR";
            else if (languageCode.Contains(",de-DE"))
                languageCode = "de-DE";
            else if (languageCode.Contains(",he-IL"))
                languageCode = "he-IL";
            else if (languageCode.Contains(",hu-HU"))
                languageCode = "hu-HU";
            else if (languageCode.Contains(",id-ID"))
                languageCode = "id-ID";
            else if (languageCode.Contains(",it-IT"))
                languageCode = "it-IT";
            else if (languageCode.Contains(",ja-JP"))
                languageCode = "ja-JP";
            else if (languageCode.Contains(",ko-KR"))
                languageCode = "ko-KR";
            else if (languageCode.Contains(",nb-NO"))
                languageCode = "nb-NO";
            else if (languageCode.Contains(",pl-PL"))
                languageCode = "pl-PL";
            else if (languageCode.Contains(",pt-BR"))
                languageCode = "pt-BR";
            else if (languageCode.Contains(",pt-PT"))
                languageCode = "pt-PT";
            else if (languageCode.Contains(",ro-RO"))
                languageCode = "ro-RO";
            else if (languageCode.Contains(",ru-RU"))
                languageCode = "ru-RU";
            else if (languageCode.Contains(",sk-SK"))
                languageCode = "sk-SK";
            else if (languageCode.Contains(",es-ES"))
                languageCode = "es-ES";
            else if (languageCode.Contains(",sv-SE"))
                languageCode = "sv-SE";
            else if (languageCode.Contains(",th-TH"))
                languageCode = "th-TH";
            else if (languageCode.Contains(",tr-TR"))
                languageCode = "tr-TR";
            else if (languageCode.Contains(",uk-UA"))
                languageCode = "uk-UA";
            else if (languageCode.Contains(",vi-VN"))
                languageCode = "vi-VN";
            else if (languageCode.Contains(",el-GR"))
                languageCode = "el-GR";
            else if (languageCode.Contains(",zh-TW"))
                languageCode = "zh-TW";
            else if (languageCode.Contains(",zh-CN"))
                languageCode = "zh-CN";

            MetroEventSource.Log.FunctionInner(ClassName, "lang code (set) (after re-mapping 2) is " + languageCode, "LanguageChangeCallback");
            try
            {
                // The object is built only to test the name. If it throws
                // CultureNotFoundException, the dedupe value is cleared so a repeat of the same
                // code is retried, and nothing else changes. Other exception types are not caught
                // here.
                new CultureInfo(languageCode);
            }
            catch (CultureNotFoundException ex)
            {
                g_strLastLang = null;
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "LanguageChangeCallback");
                return;
            }
            // Stored only after the name has passed the check above.
            g_langCode = languageCode;

            Resources._convert.Culture = new CultureInfo(languageCode);

            // Affects only the thread that called this callback, not the UI thread or other
            // threads.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(languageCode);

            MetroEventSource.Log.FunctionInner(ClassName, "lang code (old) is " + Common.CultureResources.CurrentCulture, "LanguageChangeCallback");
            Common.CultureResources.ChangeCulture(new CultureInfo(languageCode));

            MetroEventSource.Log.FunctionInner(ClassName, "lang code (new) is " + Common.CultureResources.CurrentCulture, "LanguageChangeCallback");

            // These reads must follow ChangeCulture; otherwise the cached strings would keep the
            // previous language's text.
            strToggleOn = Common.CultureResources.GetString("_convert", "SwitchOn");
            strToggleOff = Common.CultureResources.GetString("_convert", "SwitchOff");
            strToastSetTo = Common.CultureResources.GetString("_convert", "toast_GeneralMsg");
            strBATBL = Common.CultureResources.GetString("_convert", "toast_BatteryBLMode");

            PluginTitle = Common.CultureResources.GetString("_convert", "uid_HwAdjustPageTitle");

            // The page receives the final mapped code, for example "ar-SA" for an incoming
            // "ar-EG".
            if (CalbeLorPage.Instance != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CalbeLorPage.Instance.LanguageChangeCallback(sender, languageCode);
                });
            }
        }

        /// <summary>
        /// Dispatches on "Command": URI and path navigation, stop queries, region switching and
        /// background setup. jsonReceiveData is read before the try block, so a null argument is
        /// not handled by the catch below.
        /// </summary>
        public void ReceivePluginDataCallback(int senderID, JObject jsonReceiveData)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "ReceivePluginDataCallback");

            MetroEventSource.Log.FunctionInner(ClassName, ((object)jsonReceiveData).ToString(), "ReceivePluginDataCallback");

            string szCommand = (string)jsonReceiveData["Command"];
            try
            {
                if (szCommand == "SwitchUIContentByURI")
                {
                    // Lowercasing makes every keyword test below case-insensitive.
                    string strPath = (string)jsonReceiveData["Parameters"][0]["URIString"];

                    strPath = strPath.ToLower();

                    // Reset before parsing, so a URI with no known keyword leaves the plugin's
                    // target empty and auto-enable off.
                    g_strHomeHWAdjustPressed = "";
                    g_bOLEDAutoEnable = false;

                    // Only URIs containing this prefix go further. Any other URI changes nothing
                    // except the reset above and sends no reply.
                    if (strPath.Contains("briveria-support://hwadjustpage"))
                    {
                        // These are substring tests, so the order matters. "dtfan" is tested
                        // before "fan", so "...hwadjustpage?dtfan" gives "DTFan" rather than
                        // "Fan". "rtkmic" and "rtkspk" come before the short "fn" and "scr" tests.
                        // Only the first match in the chain is used.
                        if (strPath.Contains("rtkmic"))
                        {
                            g_strHomeHWAdjustPressed = "RTKMIC";
                        }
                        else if (strPath.Contains("rtkspk"))
                        {
                            g_strHomeHWAdjustPressed = "RTKSPK";
                        }
                        else if (strPath.Contains("dtfan"))
                        {
                            g_strHomeHWAdjustPressed = "DTFan";
                        }
                        else if (strPath.Contains("fan"))
                        {
                            g_strHomeHWAdjustPressed = "Fan";
                        }
                        else if (strPath.Contains("battery"))
                        {
                            g_strHomeHWAdjustPressed = "Battery";
                        }
                        else if (strPath.Contains("fn"))
                        {
                            g_strHomeHWAdjustPressed = "ATK";
                        }
                        else if (strPath.Contains("igomic"))
                        {
                            g_strHomeHWAdjustPressed = "IGOMIC";
                        }
                        else if (strPath.Contains("igospk"))
                        {
                            g_strHomeHWAdjustPressed = "IGOSPK";
                        }
                        else if (strPath.Contains("scr"))
                        {
                            g_strHomeHWAdjustPressed = "OLED";
                        }
                        else if (strPath.Contains("camext"))
                        {
                            g_strHomeHWAdjustPressed = "CAMEXT";
                        }
                        else if (strPath.Contains("hibernate"))
                        {
                            g_strHomeHWAdjustPressed = "Hibernate";
                        }
                        // This test sits outside the else-if chain, so "oledautoenable" overrides
                        // any earlier match and also turns on auto-enable.
                        if (strPath.Contains("oledautoenable"))
                        {
                            g_strHomeHWAdjustPressed = "OLED";
                            g_bOLEDAutoEnable = true;
                        }


                        // Repeats the same mapping into the page's own fields on the UI thread.
                        // Unlike the plugin fields, the page fields are not reset first. A URI
                        // with no keyword leaves the page's previous target in place, and the
                        // page's auto-enable flag is only ever set to true here.
                        if (CalbeLorPage.Instance != null)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                if (strPath.Contains("rtkmic"))
                                {
                                    CalbeLorPage.Instance.g_strHomeHWAdjustPressed  = "RTKMIC";
                                }
                                else if (strPath.Contains("rtkspk"))
                                {
                                    CalbeLorPage.Instance.g_strHomeHWAdjustPressed = "RTKSPK";
                                }
                                else if (strPath.Contains("dtfan"))
                                {
                                    CalbeLorPage.Instance.g_strHomeHWAdjustPressed = "DTFan";
                                }
                                else if (strPath.Contains("fan"))
                                {
                                    CalbeLorPage.Instance.g_strHomeHWAdjustPressed = "Fan";
                                }
                                else if (strPath.Contains("battery"))
                                {
                                    CalbeLorPage.Instance.g_strHomeHWAdjustPressed = "Battery";
                                }
                                else if (strPath.Contains("fn"))
                                {
                                    CalbeLorPage.Instance.g_strHomeHWAdjustPressed = "ATK";
                                }
                                else if (strPath.Contains("igomic"))
                                {
                                    CalbeLorPage.Instance.g_strHomeHWAdjustPressed = "IGOMIC";
                                }
                                else if (strPath.Contains("igospk"))
                                {
                                    CalbeLorPage.Instance.g_strHomeHWAdjustPressed = "IGOSPK";
                                }
                                else if (strPath.Contains("scr"))
                                {
                                    CalbeLorPage.Instance.g_strHomeHWAdjustPressed = "OLED";
                                }
                                else if (strPath.Contains("camext"))
                                {
                                    CalbeLorPage.Instance.g_strHomeHWAdjustPressed = "CAMEXT";
                                }
                                else if (strPath.Contains("hibernate"))
                                {
                                    CalbeLorPage.Instance.g_strHomeHWAdjustPressed = "Hibernate";
                                }
                                if (strPath.Contains("oledautoenable"))
                                {
                                    CalbeLorPage.Instance.g_strHomeHWAdjustPressed = "OLED";
                                    CalbeLorPage.Instance.g_bOLEDAutoEnable = true;
                                }

                                // If the page is loaded and has a target, it scrolls there now.
                                // When auto-enable was requested, the OLED protection UI is
                                // refreshed first. The test reads the plugin's g_bOLEDAutoEnable,
                                // which was set above.
                                if (CalbeLorPage.Instance.g_strHomeHWAdjustPressed != "" && CalbeLorPage.Instance.bPageLoaded)
                                {
                                    MetroEventSource.Log.FunctionInner(ClassName, "g_strHomeHWAdjustPressed not empty && bUILoaded", "ReceivePluginDataCallback");
                                    if (g_bOLEDAutoEnable)
                                    {
                                        MetroEventSource.Log.FunctionInner(ClassName, "g_bOLEDAutoEnable -> call update oled ui", "ReceivePluginDataCallback");
                                        CalbeLorPage.Instance.updateOLEDProtectUI();
                                    }
                                    CalbeLorPage.Instance.UpdateScrollViewerPosition();
                                }
                            });


                        }

                        // Runs after the synchronous Invoke, so it sees the page values just
                        // written. If there is no page, no target or the page is not loaded, it
                        // asks the host to switch to this plugin's main UI instead of scrolling.
                        if (CalbeLorPage.Instance == null || CalbeLorPage.Instance.g_strHomeHWAdjustPressed == "" || !CalbeLorPage.Instance.bPageLoaded)
                        {
                            JObject sendJsonObj = new JObject();
                            sendJsonObj.Add("Command", "SwitchMainUI");
                            sendJsonObj.Add("Version", "1.0.0.0");
                            EventRequestPluginData?.Invoke(PluginID, "MainWindow", sendJsonObj, EventReceivePluginData);
                        }
                    }


                }
                else if (szCommand == "SwitchUIContentByPath")
                {
                    // The plugin path is lowercased, so "MainWindow:HWSetting?Fan" leaves the
                    // target "fan", in lower case. The URI branch would instead store the mapped
                    // name "Fan".
                    string strPath = (string)jsonReceiveData["Parameters"][0]["PluginPath"];

                    strPath = strPath.ToLower();

                    if (strPath.Contains("mainwindow:hwsetting"))
                    {
                        // Without the "?" part the stored targets are left unchanged, but the
                        // SwitchMainUI request below is still sent.
                        if (strPath.Contains("mainwindow:hwsetting?"))
                        {
                            g_strHomeHWAdjustPressed = strPath.Replace("mainwindow:hwsetting?", "");

                            if (CalbeLorPage.Instance != null)
                            {
                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    CalbeLorPage.Instance.g_strHomeHWAdjustPressed = strPath.Replace("mainwindow:hwsetting?", "");
                                });
                            }
                        }

                        JObject sendJsonObj = new JObject();
                        sendJsonObj.Add("Command", "SwitchMainUI");
                        sendJsonObj.Add("Version", "1.0.0.0");
                        EventRequestPluginData?.Invoke(PluginID, "MainWindow", sendJsonObj, EventReceivePluginData);
                    }
                }
                else if (szCommand == "QueryStopPlugin")
                {
                    // Answers the stop query with "ok" at once, with no checks.
                    JObject sendJsonObj = new JObject();
                    sendJsonObj.Add("Command", "QueryStopPlugin");
                    sendJsonObj.Add("Version", "1.0.0.0");
                    JArray Parameters = new JArray();
                    sendJsonObj["Parameters"] = Parameters;
                    JObject JResult = new JObject();
                    JResult.Add("Status", "ok");
                    Parameters.Add(JResult);

                    EventRequestPluginData?.Invoke(PluginID, "MainWindow", sendJsonObj, EventReceivePluginData);
                }
                else if (szCommand == "StopPlugin")
                {
                    // Acknowledges the stop with the same "ok" reply and releases nothing here.
                    JObject sendJsonObj = new JObject();
                    sendJsonObj.Add("Command", "StopPlugin");
                    sendJsonObj.Add("Version", "1.0.0.0");
                    JArray Parameters = new JArray();
                    sendJsonObj["Parameters"] = Parameters;
                    JObject JResult = new JObject();
                    JResult.Add("Status", "ok");
                    Parameters.Add(JResult);

                    EventRequestPluginData?.Invoke(PluginID, "MainWindow", sendJsonObj, EventReceivePluginData);
                }
                else if (szCommand == "SwitchWebApiRegion")
                {
                    // A repeated region returns early, before any page update.
                    string strWebApiRegion = (string)jsonReceiveData["Parameters"][0]["WebApiRegion"];
                    if(g_strLastRegion == strWebApiRegion)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "g_strLastRegion == webApiRegion", "ReceivePluginDataCallback");
                        return;
                    }
                    else
                        g_strLastRegion = strWebApiRegion;

                    // Only "WW" and "CN" are stored. Any other value is still recorded in
                    // g_strLastRegion but leaves g_strWebApiRegion unchanged, and the page's
                    // UpdateRegionString below still runs.
                    if (strWebApiRegion == "WW")
                    {
                        g_strWebApiRegion = strWebApiRegion;
                    }
                    else if (strWebApiRegion == "CN")
                    {
                        g_strWebApiRegion = strWebApiRegion;
                    }

                    if (CalbeLorPage.Instance != null)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            if (strWebApiRegion == "WW")
                            {
                                CalbeLorPage.g_strWebApiRegion = strWebApiRegion;
                            }
                            else if (strWebApiRegion == "CN")
                            {
                                CalbeLorPage.g_strWebApiRegion = strWebApiRegion;
                            }

                            // The link text is only set once the page reports bUILoaded.
                            // UpdateRegionString is called either way.
                            if (CalbeLorPage.Instance.bUILoaded)
                            {
                                CalbeLorPage.Instance.TB_Focus_Link.Text = Resources._convert.uid_FocusLink_Desc;
                            }

                            CalbeLorPage.Instance.UpdateRegionString();
                        });
                    }
                }else if(szCommand == "BackgroundInitial")
                {
                    // Runs log cleanup and a one-time file copy on a background thread, so the
                    // callback returns at once. The outer catch does not cover this thread, so it
                    // has its own.
                    new Thread(new ThreadStart(() =>
                    {
                        try
                        {
                            RunDeleteLog();
                            string strLogExists = g_strCommonAppPath + "\\BRIVERIA\\BRIVERIA System Control Interface\\log\\HardwareSettings_Splendid_C";
                            string strSplendidExists = g_strCommonAppPath + "\\BRIVERIA\\BRIVERIA System Control Interface\\BriveriaOptimization\\Splendid\\" + System.Environment.UserName + "_my_sp_data.sys";
                            string strLogDes = g_strCommonAppPath + "\\BRIVERIA\\BRIVERIA System Control Interface\\log\\HardwareSettings_Splendid_U";
                            // Copies the per-user data file to the "_U" log path only when neither
                            // the "_C" nor the "_U" file exists and the source does. After the
                            // first copy the "_U" file exists, so later runs skip it, and
                            // File.Copy never meets an existing destination here.
                            if (!File.Exists(strLogExists) && !File.Exists(strLogDes))
                            {
                                if (File.Exists(strSplendidExists))
                                {
                                    MetroEventSource.Log.FunctionInner(ClassName, "Copy " + strSplendidExists, "ReceivePluginDataCallback");
                                    File.Copy(strSplendidExists, strLogDes);
                                }
                            }                                
                        }
                        catch(Exception ex)
                        {
                            MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "BackgroundInitial");
                            Task.Run(async () =>
                            {
                                await UWPLog.WriteLogAsync(LogClassName, "BackgroundInitial exception:" + ex.Message);
                            });
                        }
                    })) { IsBackground = true }.Start();
                    
                }
            }
            catch (Exception ex)
            {
                // Catches failures in every branch, for example a missing "Parameters" array or a
                // null URIString before ToLower.
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "ReceivePluginDataCallback");
                Task.Run(async () =>
                {
                    await UWPLog.WriteLogAsync(LogClassName, "ReceivePluginDataCallback exception:" + ex.Message);
                });
            }
            return;
        }

        /// <summary>
        /// Ignores a repeated theme value. Theme 0 sets the light flag and any other value clears
        /// it. style is only logged and forwarded to the page.
        /// </summary>
        public void UIThemeChangeCallback(int style, int theme)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "UIThemeChangeCallback");

            MetroEventSource.Log.FunctionInner(ClassName, $"Style = {style}, theme = {theme}", "UIThemeChangeCallback");
            if (g_nLastTheme == theme)
            {
                MetroEventSource.Log.FunctionInner(ClassName, "g_nLastTheme == theme", "UIThemeChangeCallback");
                return;
            }
            else
                g_nLastTheme = theme;

            g_bLightTheme = theme == 0;

            MetroEventSource.Log.FunctionInner(ClassName, $"bLoading = {bLoading}, bUILoaded = {bUILoaded}", "UIThemeChangeCallback");

            if (CalbeLorPage.Instance != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CalbeLorPage.Instance.UIThemeChangeCallback(style, theme);
                });
            }

        }

        
        /// <summary>
        /// Only suppresses finalization; this method releases no resources.
        /// </summary>
        public void Dispose()
        {
            try
            {
                GC.SuppressFinalize(this);
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Accepts UI objects from the host and does nothing with them.
        /// </summary>
        public void ReceivePluginUICallback(int uiFromID, object uiObject)
        {

        }
    }
}
