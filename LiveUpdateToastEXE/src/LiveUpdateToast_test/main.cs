/*
 * Runs as a one-shot command that checks a single command-line switch, optionally reads a postpone
 * delay in minutes, and then records a path, shows a toast, or forwards a request to the update
 * service through ALU_RPCClientRT. Main checks the switch against a fixed whitelist, prunes old
 * logs, and resolves the display language from local settings into LanguageManager's current
 * culture before it dispatches. Switches that reach the service are first gated by
 * checkValidServiceVersion, which compares the reported version against a contract minimum and an
 * excluded range. Local app settings are the only state kept between runs, holding the plugin
 * language and two flags for the post-setup toast. The logging helpers swallow their own failures
 * and Main wraps the whole run in one catch, so errors are logged rather than thrown out of the
 * process.
 */
using System;
using System.Linq;
using FensaBex;
using LiveUpdateToastEXE;
using LiveUpdateToastEXE.BackgroundTask;
using Microsoft.Toolkit.Uwp.Notifications;
using Windows.Data.Xml.Dom;
using Windows.Networking.Connectivity;
using Windows.Storage;
using Windows.UI.Notifications;
using System.Net.NetworkInformation;
using System.IO;
using System.Reflection;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace LiveUpdateToast_test
{
    /// <summary>
    /// Holds only static members; Main is the entry point and every other method is a helper it
    /// calls directly or through checkValidServiceVersion.
    /// </summary>
    public class main
    {
        [STAThread]
        static void Main(string[] args)
        {
            string funcName = "Main";
            try
            {
                writeLog("LiveUpdateToastEXE", "Start LiveUpdateToastEXE: ", funcName);

                // Exactly one switch is required, plus an optional second value; zero or three or
                // more arguments log and exit with no other effect, before any log cleanup.
                if (args.Length < 1 || args.Length > 2)
                {
                    writeLog("LiveUpdateToastEXE", "Wrong args length: " + args.Length, funcName);
                    return;
                }

                string AtrgumentStr = args[0];
                // postponeS stays 0 unless a second argument is given, so a postpone switch passed
                // alone reaches SendComboboxNotification with 0.
                int postponeS = 0;

                // The RPC client is created on every accepted run but is only used in the service
                // branch further down.
                ALU_RPCClientRT myRPC = new ALU_RPCClientRT();
                bool isMatchedArgs = false;
                // Whitelist of accepted switches; the comparison is exact and case-sensitive, so
                // "-Reboot" or "reboot" is rejected here and never reaches the dispatch.
                string[] myArgs = { "-event_finished", "-event_OOBEComplete"
                , "-TaldeNo_Path", "-reboot", "-shutdown", "-auto", "-bios"
                , "-postpone_reboot", "-postpone_shutdown", "-postpone_auto", "-postpone_bios"};

                for (int i = 0; i < myArgs.Length; i++)
                {
                    if (AtrgumentStr == myArgs[i])
                    {
                        writeLog("LiveUpdateToastEXE", "Matched args: " + AtrgumentStr, funcName);
                        isMatchedArgs = true;
                        break;
                    }
                }

                if (!isMatchedArgs)
                {
                    writeLog("LiveUpdateToastEXE", "Wrong args: " + AtrgumentStr, funcName);
                    return;
                }

                // Expired logs are pruned only after the switch is accepted, so rejected runs
                // leave the log folder untouched; any failure inside is swallowed by the wrapper.
                DeleteExpiredLogFiles();


                // The second argument is read as minutes and stored as seconds, so "15" becomes
                // 900. A value that does not parse as an int, such as "abc" or "1.5", falls back
                // to 600 seconds. The value is computed for every switch, but only the postpone
                // branches use it.
                if (args.Length == 2)
                {
                    if (int.TryParse(args[1], out postponeS))
                    {
                        postponeS *= 60;
                    }
                    else
                    {
                        postponeS = 600;
                    }
                }
                // Handled before the language setup because this path shows no UI. Any existing
                // file is deleted first, so the new writer starts from an empty file that ends up
                // holding a single path.
                if (AtrgumentStr == "-TaldeNo_Path")
                {
                    //write TaldeNo path to the specific DataFile (we need this to run TaldeNo from the button in Toast).
                    if(File.Exists(@"C:\ProgramData\BRIVERIA\BRIVERIA System Control Interface\BriveriaSoftwareManager\Path.txt"))
                    {
                        File.Delete(@"C:\ProgramData\BRIVERIA\BRIVERIA System Control Interface\BriveriaSoftwareManager\Path.txt");
                    }

                    StreamWriter pathFileWriter = new StreamWriter(@"C:\ProgramData\BRIVERIA\BRIVERIA System Control Interface\BriveriaSoftwareManager\Path.txt");
                    string assembly_path = System.Reflection.Assembly.GetExecutingAssembly().Location;
                    // The written path is everything before the first "ModuleDll" in the executing
                    // assembly's location, so Root\ModuleDll\app.exe gives Root\ with its trailing
                    // separator. If the location has no "ModuleDll", IndexOf returns -1 and
                    // Substring throws. The outer catch logs it, and the newly created file holds
                    // no path.
                    int moduleDllIndex = assembly_path.IndexOf("ModuleDll");
                    string target_path = assembly_path.Substring(0, moduleDllIndex);

                    pathFileWriter.WriteLine(target_path);
                    pathFileWriter.Close();
                    return;
                }

                //Language part

                string langCode = "en-US";
                // The en-US starting value is overwritten at once: GetDefaultLangCode supplies the
                // stored plugin code or "en-us", and parseLanguageCode normalizes it. The culture
                // must be set before dispatch because every GetStringByCurrentCulture call below
                // reads it. A name CultureInfo rejects throws here and ends the run in the outer
                // catch before any toast or RPC work.
                langCode = parseLanguageCode(GetDefaultLangCode());
                LanguageManager.Instance.currentCulture = new CultureInfo(langCode);
                writeLog("LiveUpdateToastEXE", " langCode: " + langCode, funcName);

                //Do things Part.
                if (AtrgumentStr == "-event_finished")
                {
                    // Schedules the completion toast directly; no service version or network check
                    // is made on this path.
                    sendScheduleToast();
                    writeLog("LiveUpdateToastEXE", "End LiveUpdateToastEXE: ", funcName);
                    return;

                }
                else if (AtrgumentStr == "-event_OOBEComplete")
                {
                    try
                    {
                        // Both flags live in the app's local settings, so they persist across runs
                        // of this process.
                        ApplicationDataContainer settings = Windows.Storage.ApplicationData.Current.LocalSettings;
                        bool isAutoCriticalUpdate = true;
                        //for new key , set its default value to true
                        if (settings.Values.ContainsKey("AutoCriticalUpdate"))
                        {
                            // The stored value is unboxed as bool; a value of any other type
                            // throws into the catch below, which skips the toast.
                            if (!(bool)settings.Values["AutoCriticalUpdate"])
                            {
                                writeLog("LiveUpdateToastEXE", "AutoCriticalUpdate false. Do nothing.", funcName);
                                isAutoCriticalUpdate = false;
                            }
                        }
                        else
                        {
                            settings.Values["AutoCriticalUpdate"] = true;
                            writeLog("LiveUpdateToastEXE", "AutoCriticalUpdate not found, set to true.", funcName);

                        }
                        if (isAutoCriticalUpdate)
                        {
                            // GoToSettingsToast works as a shown-once marker: only the key's
                            // presence is tested, so the false written after sending is never read
                            // as a value. The key is written after SendGoToSettingsToast returns,
                            // and that method catches its own errors, so a toast that failed still
                            // sets the marker and is not retried.
                            if (settings.Values.ContainsKey("GoToSettingsToast"))
                            {
                                writeLog("LiveUpdateToastEXE", "GoToSettingsToast already set. Do nothing.", funcName);
                            }
                            else
                            {
                                SendGoToSettingsToast();
                                settings.Values["GoToSettingsToast"] = false;

                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors from the settings store or the cast are logged here, so the run
                        // still reaches the closing log line.
                        writeExceptionLog("LiveUpdateToastEXE", ex.Message, ex.StackTrace, funcName);
                    }

                    writeLog("LiveUpdateToastEXE", "End LiveUpdateToastEXE: ", funcName);
                    return;
                }
                else
                {
                    // Every remaining switch talks to the service, so the version is fetched first
                    // and read back from m_ServiceVersion. If the check fails, nothing is sent to
                    // the service and no toast is shown.
                    myRPC.GetALUServiceVersion();
                    String version = myRPC.m_ServiceVersion;
                    writeLog("LiveUpdateToastEXE", "ALU: current service version: " + version, funcName);
                    if (!checkValidServiceVersion(version))
                    {
                        writeLog("LiveUpdateToastEXE", "ALU: current service is inValid, exit.", funcName);
                        return;
                    }
                    else
                    {
                        if (AtrgumentStr == "-reboot")
                        {
                            writeLog("LiveUpdateToastEXE", "ALU: RebootSystem", funcName);

                            myRPC.RebootSystem();
                        }
                        else if (AtrgumentStr == "-shutdown")
                        {
                            writeLog("LiveUpdateToastEXE", "ALU: ShutdownSystem", funcName);
                            myRPC.ShutdownSystem();
                        }
                        else if (AtrgumentStr == "-auto")
                        {
                            writeLog("LiveUpdateToastEXE", "ALU: RunUpdateChecker", funcName);
                            // The update check runs only when CheckInternetStatus reports internet
                            // access. Otherwise a localized toast asks the user to connect, with
                            // its text joined from two resource strings separated by a space.
                            if (CheckInternetStatus())
                            {
                                myRPC.RunUpdateChecker();
                            }
                            else
                            {
                                writeLog("LiveUpdateToastEXE", "ALU: RunUpdateChecker no internet", funcName);

                                string pleaseConnectToInternetStr = LanguageManager.Instance.GetStringByCurrentCulture("galtenoPleaseConnectInternetStr") + " " + LanguageManager.Instance.GetStringByCurrentCulture("ReDirectToLiveUpdate");


                                string liveUpdateStr = LanguageManager.Instance.GetStringByCurrentCulture("galtenoUpdateServiceTipStr");
                                ToastMessage.showNoInternetToast("Live Update", pleaseConnectToInternetStr, liveUpdateStr);
                            }
                        }
                        else if (AtrgumentStr == "-bios")
                        {
                            writeLog("LiveUpdateToastEXE", "ALU: UpdateBIOSInUEFI", funcName);

                            // The scheduled toasts are shown before the BIOS update request goes
                            // to the service.
                            ToastMessage.ShowScheduledToasts();

                            myRPC.UpdateBIOSInUEFI();
                        }
                        else if (AtrgumentStr == "-postpone_reboot")
                        {
                            writeLog("LiveUpdateToastEXE", "ALU: postpone = " + postponeS + " seconds", funcName);
                            writeLog("LiveUpdateToastEXE", "ALU: postpone_reboot = " + postponeS + " seconds", funcName);
                            // Each postpone branch builds the same two-button notification. The
                            // left button's parameter carries the immediate action switch, and the
                            // right button's parameter names this same postpone switch, both
                            // prefixed with -LiveUpdate. Only the description and the left-button
                            // text differ between branches.
                            NotificationHelper nh = new NotificationHelper()
                            {
                                Title = "Live Update",
                                Content = LanguageManager.Instance.GetStringByCurrentCulture("RebootDescrip_Toast"),
                                LeftButton = LanguageManager.Instance.GetStringByCurrentCulture("RebootBtnContent_bg"),
                                LeftButtonParam = "-LiveUpdate -reboot",
                                RightButton = LanguageManager.Instance.GetStringByCurrentCulture("PostponeBtnContent_bg"),
                                RightButtonParam = "-LiveUpdate -postpone_reboot"
                            };
                            // postponeS is in seconds, for example 900 for a second argument of
                            // 15, or 0 when no second argument was given.
                            nh.SendComboboxNotification(postponeS);
                        }
                        else if (AtrgumentStr == "-postpone_shutdown")
                        {
                            writeLog("LiveUpdateToastEXE", "ALU: postpone = " + postponeS + " seconds", funcName);
                            writeLog("LiveUpdateToastEXE", "ALU: postpone_shutdown = " + postponeS + " seconds", funcName);
                            NotificationHelper nh = new NotificationHelper()
                            {
                                Title = "Live Update",
                                Content = LanguageManager.Instance.GetStringByCurrentCulture("ShutDownDescrip_Toast"),
                                LeftButton = LanguageManager.Instance.GetStringByCurrentCulture("ShutDownBtnContent_bg"),
                                LeftButtonParam = "-LiveUpdate -shutdown",
                                RightButton = LanguageManager.Instance.GetStringByCurrentCulture("PostponeBtnContent_bg"),
                                RightButtonParam = "-LiveUpdate -postpone_shutdown"
                            };
                            nh.SendComboboxNotification(postponeS);

                        }
                        else if (AtrgumentStr == "-postpone_auto")
                        {
                            writeLog("LiveUpdateToastEXE", "ALU: postpone = " + postponeS + " seconds", funcName);
                            writeLog("LiveUpdateToastEXE", "ALU: postpone_auto = " + postponeS + " seconds", funcName);
                            NotificationHelper nh = new NotificationHelper()
                            {
                                Title = "Live Update",
                                Content = LanguageManager.Instance.GetStringByCurrentCulture("UpdateDescrip_Toast"),
                                LeftButton = LanguageManager.Instance.GetStringByCurrentCulture("UpdateBtnContent_bg"),
                                LeftButtonParam = "-LiveUpdate -auto",
                                RightButton = LanguageManager.Instance.GetStringByCurrentCulture("PostponeBtnContent_bg"),
                                RightButtonParam = "-LiveUpdate -postpone_auto"
                            };
                            nh.SendComboboxNotification(postponeS);

                        }
                        else if (AtrgumentStr == "-postpone_bios")
                        {
                            writeLog("LiveUpdateToastEXE", "ALU: postpone = " + postponeS + " seconds", funcName);
                            writeLog("LiveUpdateToastEXE", "ALU: postpone_bios = " + postponeS + " seconds", funcName);
                            // The BIOS postpone toast reuses the reboot button text for its action
                            // button, while that button's parameter still selects -bios.
                            NotificationHelper nh = new NotificationHelper()
                            {
                                Title = "Live Update",
                                Content = LanguageManager.Instance.GetStringByCurrentCulture("BiosDescrip_Toast"),
                                LeftButton = LanguageManager.Instance.GetStringByCurrentCulture("RebootBtnContent_bg"),
                                LeftButtonParam = "-LiveUpdate -bios",
                                RightButton = LanguageManager.Instance.GetStringByCurrentCulture("PostponeBtnContent_bg"),
                                RightButtonParam = "-LiveUpdate -postpone_bios"
                            };
                            nh.SendComboboxNotification(postponeS);
                        }
                        else
                        {
                            // Logs any switch that passed the whitelist but has no branch here.
                            writeLog("LiveUpdateToastEXE", "ALU: Invalid argument = " + AtrgumentStr, funcName);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Last-resort handler for the whole run: any exception, including ones from RPC
                // calls or culture creation, is logged and the process then exits normally.
                writeExceptionLog("LiveUpdateToastEXE", ex.Message, ex.StackTrace, funcName);
            }
        }

        /// <summary>
        /// Returns the plugin language stored in local settings, or "en-us" when the key is absent.
        /// The value is cast to string, so a stored null passes through as null, while a stored
        /// non-string throws to Main's catch and ends the run.
        /// </summary>
        private static string GetDefaultLangCode()
        {
            ApplicationDataContainer settings = Windows.Storage.ApplicationData.Current.LocalSettings;

            if (settings.Values.ContainsKey("PluginLanguageCode"))
            {
                return (string)settings.Values["PluginLanguageCode"];
            }
            else
            {
                return "en-us";
            }
        }

        /// <summary>
        /// Normalizes a language code in three passes over the same variable. Bare or script-tagged
        /// codes are expanded to one fixed region, a comma-separated list is reduced to a known
        /// code, and Arabic variants are folded into ar-SA. Any code that matches nothing passes
        /// through unchanged, so "pt" stays "pt" and "en-us" stays "en-us". A null input reaches
        /// Contains, throws, and gets "en-us" from the catch.
        /// </summary>
        private static string parseLanguageCode(string languageCode)
        {
            string funcName = "parseLanguageCode";
            string myLangCode = "en-us";
            try
            {
                //change to default language for same area.Ex. ar-AE to ar-SA
                if (languageCode == "ar")
                {
                    // First pass, exact matches only: "ar" becomes ar-SA, but "AR" or "ar-AE" are
                    // not touched here. The three Chinese entries map zh-Hant and zh-Hant-HK to
                    // zh-TW and zh-Hans-CN to zh-CN; plain "zh" or "zh-Hans" get no mapping.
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

                //because language code is too messy, take 'OK'(ex."ar-AE,ar-SA") for example , this can't be languageCode value --> String.Equal(languageCode,"ar-AE")
                if (languageCode.Contains(",ar-SA"))
                {
                    // These Contains checks run in this fixed order and the first hit wins,
                    // whatever the position in the list: "fr-CA,fr-FR,en-US" becomes en-US because
                    // ",en-US" is tested before ",fr-FR". The leading comma means the first entry
                    // of a list is never matched, so "fr-FR,en-GB" is left as it is.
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

                // Folds ar-EG, ar-AE and ar-SA itself into ar-SA; he-IL and every other value are
                // returned as they came out of the passes above.
                switch (languageCode)
                {
                    case "ar-EG":
                    case "ar-AE":
                    case "ar-SA":
                        myLangCode = "ar-SA";
                        break;
                    case "he-IL":
                        myLangCode = "he-IL";
                        break;
                    default:
                        myLangCode = languageCode;
                        break;
                }

                return myLangCode;
            }
            catch (Exception ex)
            {
                writeExceptionLog("LiveUpdpateToastEXE", ex.Message, ex.StackTrace, funcName);
            }
            // Reached only after an exception, and returns the same lowercase fallback that
            // GetDefaultLangCode uses when nothing is stored.
            return "en-us";
        }

        /// <summary>
        /// Appends a timestamped line to the SoftwareUpdate log and blocks until the returned task
        /// completes. Failures are swallowed because there is no other place to report them.
        /// </summary>
        private static void writeLog(string className, string message, string funcName)
        {
            try
            {
                string writeString = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                Utility.fileWrite($"[{writeString}] className={className} | message={message} | funcName={funcName}", "SoftwareUpdate").Wait();
            }
            catch (Exception)
            {
                //if BackGround file write log fail ,other part can't try to write log.
            }
        }

        /// <summary>
        /// Same line format as writeLog with the stack trace added; the trace is inserted as it is,
        /// so one entry can spread over several lines.
        /// </summary>
        private static void writeExceptionLog(string className, string message, string stackTrace, string funcName)
        {
            try
            {
                string writeString = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                Utility.fileWrite($"[{writeString}] className={className} | message={message} | stackTrace={stackTrace} | funcName={funcName}", "SoftwareUpdate").Wait();
            }
            catch (Exception)
            {
                //if BackGround file write log fail ,other part can't try to write log.
            }
        }

        /// <summary>
        /// Writes to a separate SoftwareUpdate_ErrorCode log with dashes in the date and the enum
        /// value formatted as hex padded to the width of its underlying type, so an int-based value
        /// of 26 prints as 0x0000001a. lineNumber is filled in at each call site through
        /// CallerLineNumber, so callers pass only the first four arguments.
        /// </summary>
        private static void WriteErrorCodeLog(TaldeNoErrorCode errorCode, string className, string message, string funcName, [CallerLineNumber] int lineNumber = 0)
        {
            try
            {

                string writeString = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                string errorCodeString = string.Format("0x{0:x}", errorCode); //return hex format
                Utility.fileWrite($"[{writeString}][{errorCodeString}][{className}][{funcName}][{lineNumber.ToString()}] message={message}", "SoftwareUpdate_ErrorCode").Wait();
            }
            catch (Exception)
            {
                //if BackGround file write log fail ,other part can't try to write log.
            }
        }

        /// <summary>
        /// Wraps Utility.DeleteExpiredLogFiles and blocks on it; any failure, including one wrapped
        /// in an AggregateException by Wait, is ignored.
        /// </summary>
        private static void DeleteExpiredLogFiles()
        {
            try
            {
                Utility.DeleteExpiredLogFiles().Wait();
            }
            catch (Exception)
            {
            }
        }

        private static void sendScheduleToast()
        {
            string myFuncName = "sendScheduleToast";
            try
            {
                string updateToastTieleStr = LanguageManager.Instance.GetStringByCurrentCulture("UpdateToastTieleStr");
                string updateToastBtnStr = LanguageManager.Instance.GetStringByCurrentCulture("UpdateToastBtnStr");

                // History is cleared first, so this app's earlier toasts are removed before the
                // completion toast appears.
                ToastNotificationManagerCompat.History.Clear();
                // The button uses protocol activation, so clicking it opens the support protocol
                // link instead of activating this process.
                XmlDocument toastXmlDoc = new ToastContentBuilder()
                    .AddText(updateToastTieleStr)
                    .AddButton(updateToastBtnStr, ToastActivationType.Protocol, "briveria-support://LiveUpdate/UpdatePage")
                    .GetXml();

                // Scheduled one second ahead instead of shown at once, with a fixed tag and an Id
                // drawn from 1000 to 9999, because Next excludes its upper bound.
                DateTimeOffset later = DateTimeOffset.Now.AddSeconds(1);
                ScheduledToastNotification scheduledToast = new ScheduledToastNotification(toastXmlDoc, later);
                scheduledToast.Tag = "ALU_CriticalUpdate_fin";
                string notificationId = new Random().Next(1000, 10000).ToString();
                scheduledToast.Id = notificationId;
                ToastNotificationManagerCompat.CreateToastNotifier().AddToSchedule(scheduledToast);

            }
            catch (Exception ex)
            {
                writeExceptionLog("LiveUpdateToastEXE", ex.Message, ex.StackTrace, myFuncName);
            }
        }

        private static void SendGoToSettingsToast()
        {
            string myFuncName = "SendGoToSettingsToast";
            try
            {
                String messageStr = "Automatic essential update has been enabled! The settings can be managed in the Settings page.";
                string goToSettingsBtnStr = "Go to Settings";
                string iUnderstandBtnStr = "I understand";


                // If any of these lookups throws, the catch logs it and no toast is scheduled.
                messageStr = LanguageManager.Instance.GetStringByCurrentCulture("EnableAutoUpdateStr");
                goToSettingsBtnStr = LanguageManager.Instance.GetStringByCurrentCulture("GoToSettingsBtnStr");
                iUnderstandBtnStr = LanguageManager.Instance.GetStringByCurrentCulture("IunderstandBtnStr");

                XmlDocument toastXmlDoc = new ToastContentBuilder()
                .AddToastActivationInfo("briveria-support://Settings", ToastActivationType.Protocol)
                .AddText(messageStr)
                .AddButton(iUnderstandBtnStr, ToastActivationType.Background, "")
                .AddButton(goToSettingsBtnStr, ToastActivationType.Protocol, "briveria-support://Settings")

                .GetXml();

                DateTimeOffset later = DateTimeOffset.Now.AddSeconds(1);
                ScheduledToastNotification scheduledToast = new ScheduledToastNotification(toastXmlDoc, later);

                ToastNotificationManagerCompat.CreateToastNotifier().AddToSchedule(scheduledToast);

            }
            catch (Exception ex)
            {
                writeExceptionLog("LiveUpdateToastEXE", ex.Message, ex.StackTrace, myFuncName);
            }
        }

        /// <summary>
        /// Reports internet access only when the .NET availability check passes and the current
        /// Windows internet profile reports InternetAccess; a missing profile, LocalAccess or
        /// ConstrainedInternetAccess all count as offline. The result starts as true, so if either
        /// API throws, the method logs and returns true, and -auto then goes ahead with the update
        /// check.
        /// </summary>
        public static bool CheckInternetStatus()
        {
            string myFuncName = "CheckInternetStatus";
            bool isNetworkAvailable = true;
            try
            {
                ConnectionProfile connectionProfile = NetworkInformation.GetInternetConnectionProfile();
                if (!NetworkInterface.GetIsNetworkAvailable())
                {
                    connectionProfile = null;
                }
                isNetworkAvailable = connectionProfile != null && connectionProfile.GetNetworkConnectivityLevel() == NetworkConnectivityLevel.InternetAccess;
            }
            catch (Exception ex)
            {
                writeExceptionLog("LiveUpdateToastEXE", ex.Message, ex.StackTrace, myFuncName);
            }
            return isNetworkAvailable;
        }

        public static bool checkValidServiceVersion(string currentVersion)
        {
            string funcName = "checkValidServiceVersion";
            try
            {
                string[] currentVerArr = currentVersion.Split('.');
                int[] currentVerInt = new int[4];
                int verArrLength = currentVerArr.Length;
                writeLog("LiveUpdateToastEXE", "currentVersion: " + currentVersion + " V3minimumVersion: 3.1.4.0 V1MinimumVersion: 3.1001.4.0 V1InvalidVersion: 3.1000.0.0", funcName);

                for (int i = 0; i < verArrLength; ++i)
                {
                    currentVerInt[i] = Convert.ToInt32(currentVerArr[i]);
                }
                //If version = 0.0.0.0 maybe the cuurrent service is wrong service.
                if (currentVerInt[0] == 0)
                {
                    writeLog("LiveUpdateToastEXE", "currentVersion is wrong version", funcName);
                    WriteErrorCodeLog(TaldeNoErrorCode.liveupdate_service_03, "LiveUpdateToastEXE", "currentVerArr[0] == wrongService", funcName);
                    return false;
                }
                // Major version 1 is refused before the minimum comparison; a major of 2 falls
                // through to the comparison and is refused there because 2 < 3.
                if (currentVerInt[0] == 1)
                {
                    writeLog("LiveUpdateToastEXE", "currentVersion is service ver1, so block it", funcName);
                    WriteErrorCodeLog(TaldeNoErrorCode.liveupdate_service_03, "LiveUpdateToastEXE", "currentVerArr[0] == service_ver1", funcName);
                    return false;
                }
                //compair service version number
                string[] minimumVerArr = "3.1.4.0".Split('.');
                // The contract minimum is parsed the same way as the current version, so the two
                // arrays line up component by component.
                int[] minimumVerInt = new int[4];
                verArrLength = minimumVerArr.Length;
                for (int i = 0; i < verArrLength; ++i)
                {
                    minimumVerInt[i] = Convert.ToInt32(minimumVerArr[i]);
                }
                for (int i = 0; i < 4; ++i)
                {
                    if (currentVerInt[i] < minimumVerInt[i])
                    {
                        writeLog("LiveUpdateToastEXE", "currentVersion is less than cotract version.", funcName);
                        WriteErrorCodeLog(TaldeNoErrorCode.liveupdate_service_03, "LiveUpdateToastEXE", "currentVersion is less than cotract version.", funcName);
                        return false;
                    }
                    //If bigger than minimumcontact version, check minor verison(index 1).ALU 3.1000.0 is not match our require.
                    else if (currentVerInt[i] > minimumVerInt[i])
                    {
                        // A version above the minimum is still rejected inside the excluded range.
                        // 3.1000.2.0 is greater at the second component but lies in the range, so
                        // it returns false. 3.1001.4.0 equals the exclusive upper bound, so it is
                        // out of range and returns true.
                        if (isVersionInRange(currentVersion, "3.1000.0.0", "3.1001.4.0"))
                        {
                            WriteErrorCodeLog(TaldeNoErrorCode.liveupdate_service_03, "LiveUpdateToastEXE", "isVersionInRange true.", funcName);
                            return false;
                        }
                        writeLog("LiveUpdateToastEXE", "currentVersion is bigger than cotract version.", funcName);
                        return true;
                    }
                }
                writeLog("LiveUpdateToastEXE", "currentVersion is equal to cotract version.", funcName);
                return true;
            }
            catch (Exception ex)
            {
                writeExceptionLog("LiveUpdateToastEXE", ex.Message, ex.StackTrace, funcName);
                WriteErrorCodeLog(TaldeNoErrorCode.liveupdate_service_03, "LiveUpdateToastEXE", "Exception: " + ex.Message, funcName);
            }
            return false;
        }

        /// <summary>
        /// Tests rangeFrom &lt;= target &lt; rangeTo using System.Version ordering. Version.Parse
        /// needs two to four numeric parts, so any other input throws and counts as out of range.
        /// The result is logged on every call, whether true or false.
        /// </summary>
        private static bool isVersionInRange(string target, string rangeFrom, string rangeTo)
        {
            string funcName = "isVersionInRange";
            bool ret = true;
            try
            {
                Version targetVerion = Version.Parse(target);
                Version rangeFromVersion = Version.Parse(rangeFrom);
                Version rangeToVersion = Version.Parse(rangeTo);
                if (targetVerion.CompareTo(rangeFromVersion) < 0)
                {
                    ret = false;
                }
                else if (targetVerion.CompareTo(rangeToVersion) >= 0)
                {
                    ret = false;
                }
            }
            catch (Exception e)
            {
                writeExceptionLog("LiveUpdateToastEXE", e.Message, e.StackTrace, funcName);
                ret = false;
            }
            writeLog("LiveUpdateToastEXE", string.Format("target version [{0}] is in range. [{1}]", target, ret), funcName);
            return ret;
        }
    }
}
