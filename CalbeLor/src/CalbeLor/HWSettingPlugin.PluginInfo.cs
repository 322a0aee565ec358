/*
 * Implements the plugin-host contract for a hardware settings page, and probes the system at
 * startup to set the shared g_ flags. GetPluginUI hands back a singleton CalbeLorPage for the home
 * and main-UI commands, creating it on the WPF dispatcher the first time. On later calls it pushes
 * any plugin flag that is newer than the page's into the existing page. The identity and icon
 * methods answer host queries; GetPluginIcon also records the theme in g_bLightTheme.
 * GetServicePath, LogOtherServiceStatus and GetModelName read service and BIOS registry keys to
 * log state and set flags. RefreshFeaturesViaGetOptions queries a backend client for lock and wake
 * options and sets g_bIntelSupport from the result.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel.Composition;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Reflection;
using VelraLio;
using Newtonsoft.Json.Linq;
using WpfApp1.Log;
using WpfApp1.CydaVia;

using Windows.Devices.Midi;
using Windows.Devices.Enumeration;
using Windows.Media.Audio;
using Windows.Media.MediaProperties;
using Windows.Media.Render;
using System.IO.MemoryMappedFiles;
using Microsoft.Win32;
using System.Threading;
using System.Diagnostics;
using Windows.System.Power;
using Windows.UI.Popups;
using ContextSensingClient;
using System.Diagnostics.Eventing.Reader;

namespace CalbeLor
{
    partial class HWSettingPlugin : IASUSPlugin, IDisposable
    {
        /// <summary>
        /// Returns the page for "GetHomePage" or "GetMainUI" and null for any other command. Any
        /// exception is logged and also gives null, including a null jsonRequest. resultHandler is
        /// not used here; the page is returned synchronously. A missing "Command" token casts to a
        /// null string, matches neither command, and so also returns null.
        /// </summary>
        public object GetPluginUI(int senderID, JObject jsonRequest, EventHandlerReceivePluginUIResult resultHandler)
        {            
            try
            {
                MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "GetPluginUI");
                MetroEventSource.Log.FunctionInner(ClassName, string.Format("[GetPluginUI]senderID = {0}, command = {1}", senderID, (string)jsonRequest["Command"]), "GetPluginUI");

                // The command is read again here, after the log line above; the value of this read
                // is the one that decides the branch.
                string strCommand = (string)jsonRequest["Command"];
                if (strCommand == "GetHomePage" || strCommand == "GetMainUI")
                {
                    // This block only runs on the g_bHWID2018 path, and it runs before the page is
                    // checked or created. The flags it waits for are therefore settled by the time
                    // they are copied into an existing page.
                    if (g_bHWID2018)
                    {
                        // Blocks until the check named here finishes, so g_bIntelSupport and
                        // g_bIntelCVFSupport below hold their final values rather than startup
                        // defaults.
                        CheckAndWaitIntelDone();
                        MetroEventSource.Log.FunctionInner(ClassName, "CheckAndWaitIntelDone done", "GetPluginUI");
                        HandleRTKPROGRPCCHECK();
                        MetroEventSource.Log.FunctionInner(ClassName, "HandleRTKPROGRPCCHECK done", "GetPluginUI");

                        // Flags are only reconciled on an existing page; a page created further
                        // down in this call starts from its own constructor state instead.
                        if (CalbeLorPage.Instance != null)
                        {
                            // Calls UpdateGlobalVariables(1) only when the page has
                            // g_bRunRTKProgram set but the plugin's copy is false. Both true, both
                            // false, or page false and plugin true leave the page unchanged.
                            if (CalbeLorPage.Instance.g_bRunRTKProgram)
                            {
                                if (g_bRunRTKProgram == false)
                                {
                                    CalbeLorPage.Instance.UpdateGlobalVariables(1);                                
                                }
                            }

                            // Support flags are one-way upgrades: code 2 is sent only when the
                            // page lacks the support this plugin has since detected. A page that
                            // already reports support is never downgraded here.
                            if (!CalbeLorPage.Instance.g_bIntelSupport)
                            {
                                if (g_bIntelSupport)
                                {
                                    CalbeLorPage.Instance.UpdateGlobalVariables(2);
                                }
                            }

                            // Same one-way rule as above for the CVF flag, signalled to the page
                            // as code 3.
                            if (!CalbeLorPage.Instance.g_bIntelCVFSupport)
                            {
                                if (g_bIntelCVFSupport)
                                {
                                    CalbeLorPage.Instance.UpdateGlobalVariables(3);
                                }
                            }
                        }
                        MetroEventSource.Log.FunctionInner(ClassName, "g_bHWID2018 all done", "GetPluginUI");
                    }

                    // First request: the page does not exist yet, so it must be built. Later
                    // requests take the else branch and get the same instance back.
                    if (CalbeLorPage.Instance ==  null)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "[GetPluginUI] Instance null", "GetPluginUI");
                        // WPF elements must be created on the dispatcher thread, and the host may
                        // call from another thread. Dispatcher.Invoke runs the lambda
                        // synchronously there, and its return value becomes this method's result.
                        return Application.Current.Dispatcher.Invoke(new Func<CalbeLorPage>(() =>
                        {
                            JObject jsonResponse2 = new JObject();
                            jsonResponse2.Add("Command", "GetHomePage");
                            jsonResponse2.Add("Version", "1.0.0.0");
                            jsonResponse2.Add("Parameters", new JArray());

                            // The exclusive plugin's UI is fetched before the page constructor
                            // runs, and stored in ExclusivePluginUI. A null plugin is only logged.
                            if (ExclusivePlugin != null)
                            {
                                try
                                {                                    
                                    MetroEventSource.Log.FunctionInner(ClassName, "!!! [GetPluginUI] be4 get ExclusivePluginUI", "GetPluginUI");
                                    // Forwards the caller's request unchanged with a null result
                                    // handler. The cast means any non-UIElement result throws into
                                    // the catch below.
                                    ExclusivePluginUI = (UIElement)ExclusivePlugin.GetPluginUI(Instance.PluginID, jsonRequest, null);
                                    MetroEventSource.Log.FunctionInner(ClassName, "!!! [GetPluginUI] after get ExclusivePluginUI", "GetPluginUI");
                                }
                                catch (Exception exc)
                                {                                    
                                    // A failure here is logged and swallowed, so the main page is
                                    // still created even without the exclusive UI.
                                    MetroEventSource.Log.FunctionException(ClassName, exc.Message, "[GetPluginUI] ExclusivePlugin.GetPluginUI" + exc.StackTrace, "GetPluginUI");
                                }
                            }
                            else
                            {
                                MetroEventSource.Log.FunctionInner(ClassName, "[GetPluginUI] ExclusivePlugin null", "GetPluginUI");
                            }
                            
                            // Assigning the static Instance here is what makes every later call
                            // take the "not null" branch and reuse this page.
                            CalbeLorPage.Instance = new CalbeLorPage();

                            // HomeCard HWAdjust
                            if (CalbeLorPage.Instance != null)
                            {
                                // Carries over which home-card adjustment was pressed before the
                                // page existed. An empty string means none and copies nothing.
                                if (g_strHomeHWAdjustPressed != "")
                                {
                                    CalbeLorPage.Instance.g_strHomeHWAdjustPressed = g_strHomeHWAdjustPressed;

                                    // Only the "OLED" card also needs its auto-enable state; for
                                    // any other card value only the name is copied.
                                    if (g_strHomeHWAdjustPressed == "OLED")
                                    {
                                        CalbeLorPage.Instance.g_bOLEDAutoEnable = g_bOLEDAutoEnable;
                                    }
                                }
                            }

                            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "GetPluginUI");
                            return CalbeLorPage.Instance;
                        }));
                    }
                    else
                    {
                        // Reuse path: returns the singleton as is; the flags were already
                        // reconciled in the g_bHWID2018 block above.
                        MetroEventSource.Log.FunctionInner(ClassName, "[GetPluginUI] Instance not null", "GetPluginUI");
                        MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "GetPluginUI");
                        return CalbeLorPage.Instance;
                    }
                    
                }

            }
            catch (Exception e)
            {
                // All failures end here and fall through to the common exit log and a null return.
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "GetPluginUI");
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "GetPluginUI");
            return null;
        }

        /// <summary>
        /// Logs only the entry, then returns the stored PluginID value.
        /// </summary>
        public Int32 GetPluginID()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "GetPluginID");
            return PluginID;
        }

        /// <summary>
        /// Like GetPluginID, logs entry only and returns the stored name.
        /// </summary>
        public string GetPluginName()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "GetPluginName");
            return PluginName;
        }

        /// <summary>
        /// Returns PluginTitle directly without logging.
        /// </summary>
        public string GetPluginDisplayName()
        {
            return PluginTitle;
        }

        /// <summary>
        /// Returns a JSON object whose "Parameters" array holds one image-path set. It holds one
        /// only for style 0 with theme 0 or 1; any other style or theme gives the same envelope
        /// with an empty array.
        /// </summary>
        public JObject GetPluginIcon(int style, int theme)
        {   
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "GetPluginIcon");
            MetroEventSource.Log.FunctionInner(ClassName, string.Format("Style = {0}, theme = {1}", style, theme), "GetPluginIcon");

            JObject jsonResponse = new JObject();
            jsonResponse.Add("Command", "GetIcon");
            jsonResponse.Add("Version", "1.0.0.0");
            jsonResponse.Add("Parameters", new JArray());

            // Images are looked up in an "OptimizeImages" folder next to the running assembly. For
            // example, an assembly in C:\P gives C:\P\OptimizeImages\briveria_ico_optimize_n.png.
            string strBriveriaOptimizationPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\OptimizeImages";

            // Only style 0 is handled; the theme choice below also records g_bLightTheme as a side
            // effect, so this call is where the plugin learns the host theme.
            if (style == 0)
            {
                // Theme 0 sets g_bLightTheme to true and uses the "_n" image for the normal,
                // disable, press and hover states, and "_s" only for selected.
                if (theme == 0)
                {
                    g_bLightTheme = true;
                    JObject j = new JObject();
                    j.Add("ImageNormalPath", Path.Combine(strBriveriaOptimizationPath, "briveria_ico_optimize_n.png"));
                    j.Add("ImageDisablePath", Path.Combine(strBriveriaOptimizationPath, "briveria_ico_optimize_n.png"));
                    j.Add("ImagePressPath", Path.Combine(strBriveriaOptimizationPath, "briveria_ico_optimize_n.png"));
                    j.Add("ImageHoverPath", Path.Combine(strBriveriaOptimizationPath, "briveria_ico_optimize_n.png"));
                    j.Add("ImageSelectPath", Path.Combine(strBriveriaOptimizationPath, "briveria_ico_optimize_s.png"));
                    (jsonResponse["Parameters"] as JArray).Add(j);
                }
                else if (theme == 1)
                {
                    // Theme 1 sets g_bLightTheme to false and uses "_p" for the normal and disable
                    // states and "_s" for press, hover and select.
                    g_bLightTheme = false;
                    JObject j = new JObject();
                    j.Add("ImageNormalPath", Path.Combine(strBriveriaOptimizationPath, "briveria_ico_optimize_p.png"));
                    j.Add("ImageDisablePath", Path.Combine(strBriveriaOptimizationPath, "briveria_ico_optimize_p.png"));
                    j.Add("ImagePressPath", Path.Combine(strBriveriaOptimizationPath, "briveria_ico_optimize_s.png"));
                    j.Add("ImageHoverPath", Path.Combine(strBriveriaOptimizationPath, "briveria_ico_optimize_s.png"));
                    j.Add("ImageSelectPath", Path.Combine(strBriveriaOptimizationPath, "briveria_ico_optimize_s.png"));
                    (jsonResponse["Parameters"] as JArray).Add(j);
                }
            }

            return jsonResponse;
        }

        /// <summary>
        /// Reads the service registry key's ImagePath and Start values, purely for logging; no
        /// field is changed. A missing key is logged as absent instead.
        /// </summary>
        private void GetServicePath()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "GetServicePath");
            try
            {
                //BRIVERIAOptimization
                RegistryKey regService = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\BRIVERIAOptimization");
                // OpenSubKey returns null when the key does not exist, which selects the "not
                // exist" log branch below.
                if (regService != null)
                {
                    string strPath = "";
                    int nStart = 0;
                    var objectValue = regService.GetValue("ImagePath");
                    if (objectValue != null)
                    {
                        strPath = (string)objectValue;
                        MetroEventSource.Log.FunctionInner(ClassName, "Get ImagePath: " + strPath, "GetServicePath");
                    }

                    objectValue = regService.GetValue("Start");
                    if (objectValue != null)
                    {
                        nStart = (int)objectValue;
                        MetroEventSource.Log.FunctionInner(ClassName, "Get Start: " + nStart, "GetServicePath");
                    }

                    // The log write is fire-and-forget, so this method does not wait on it. The
                    // lambda captures strPath and nStart after their final assignment, so it logs
                    // these values.
                    Task.Run(async () =>
                    {
                        await UWPLog.WriteLogAsync(LogClassName, "[GetServicePath] " + string.Format("Path[{0}], Start[{1}]", strPath, nStart));
                    });

                    // Closing the key is fine while the log task may still be pending, because the
                    // task only uses the local copies, not the key.
                    regService.Close();
                }
                else
                {
                    Task.Run(async () =>
                    {
                        await UWPLog.WriteLogAsync(LogClassName, "[GetServicePath] Optimizaiton service not exist.");
                    });
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "GetServicePath");
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "GetServicePath");
        }

        /// <summary>
        /// Checks the five services in the array and logs one summary line for them. It returns
        /// true only when every counted service is set to manual or disabled start (3 or 4) and its
        /// trimmed ImagePath names an existing file.
        /// </summary>
        private bool LogOtherServiceStatus()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "LogOtherServiceStatus");
            // The second entry depends on g_bHWID2018, so the list always has five names but
            // differs by platform.
            string[] strOtherService = { "BriveriaAppService", (g_bHWID2018)? "BRIVERIASoftwareManager": "BRIVERIALiveUpdateAgent", "BRIVERIASystemDiagnosis", "BRIVERIAOptimization", "ATKWMIACPIIO" };
            // nNotAuto counts qualifying services and feeds the return value; nErr counts services
            // whose key is missing, but only that count is kept.
            int nErr = 0, nStart = 0, nNotAuto = 0;
            string strLog = "";
            string strPath = "";
            try
            {
                for (int i = 0; i < strOtherService.Length; i++)
                {
                    // A key opened here is closed at the end of its own iteration; a missing key
                    // is recorded as "!E" and never adds to nNotAuto.
                    RegistryKey regService = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + strOtherService[i]);
                    if (regService != null)
                    {
                        strPath = "";
                        nStart = 0;

                        var objectValue = regService.GetValue("ImagePath");
                        if (objectValue != null)
                        {
                            strPath = (string)objectValue;
                            MetroEventSource.Log.FunctionInner(ClassName, "Get ImagePath: " + strPath, "LogOtherServiceStatus");
                            // Trim('"') strips only leading and trailing quote characters. For
                            // example, "\"C:\\x\\svc.exe\"" becomes C:\x\svc.exe, which
                            // File.Exists below can test.
                            strPath = strPath.Trim('"');
                            MetroEventSource.Log.FunctionInner(ClassName, "Get ImagePath(Trim): " + strPath, "LogOtherServiceStatus");
                            MetroEventSource.Log.FunctionInner(ClassName, "Exist: " + (File.Exists(strPath) ? "Y" : "N"), "LogOtherServiceStatus");
                        }

                        objectValue = regService.GetValue("Start");
                        if (objectValue != null)
                        {
                            nStart = (int)objectValue;
                            MetroEventSource.Log.FunctionInner(ClassName, "Get Start: " + nStart, "LogOtherServiceStatus");
                        }

                        // "ATKWMIACPIIO" is logged but never counted, which is why the final check
                        // compares with Length - 1 and not Length.
                        if (strOtherService[i] != "ATKWMIACPIIO")
                        {
                            // Start 3 and 4 qualify; 2 or any other value does not. A service with
                            // a qualifying Start but no file on disk does not count either.
                            if (nStart == 3 || nStart == 4)
                            {
                                if (File.Exists(strPath))
                                    nNotAuto++;
                            }
                        }

                        // Only these two services also log their full path; the rest log name,
                        // Start and file existence only.
                        if (strOtherService[i] == "BRIVERIAOptimization" || strOtherService[i] == "ATKWMIACPIIO")
                        {
                            strLog += "[" + strOtherService[i] + "," + nStart + "," + strPath + "," + (File.Exists(strPath) ? "Y" : "N") + "]";
                        }
                        else
                        {
                            strLog += "[" + strOtherService[i] + "," + nStart + "," + (File.Exists(strPath) ? "Y" : "N") + "]";
                        }
                            
                        regService.Close();
                    }
                    else
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, strOtherService[i] + " not exist.", "LogOtherServiceStatus");
                        // An absent service adds a "!E" marker to the summary. Because it is not
                        // counted in nNotAuto, any missing counted service makes the method return
                        // false.
                        strLog += "[" + strOtherService[i] + ", !E]";
                        nErr++;
                    }
                }

                // The loop has finished, so the captured summary and count are final. Both log
                // sinks are written from inside the background task.
                Task.Run(async () =>
                {
                    await UWPLog.WriteLogAsync(LogClassName, "[LogOtherServiceStatus] " + string.Format("<{0}>, <{1}>", strLog, nNotAuto));
                    MetroEventSource.Log.FunctionInner(ClassName, "[LogOtherServiceStatus] " + string.Format("<{0}>, <{1}>", strLog, nNotAuto), "LogOtherServiceStatus");
                });
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "LogOtherServiceStatus");
                // On an exception the summary so far and the path and Start of the service being
                // read at that moment are logged. The method still returns, usually false, since
                // nNotAuto is then incomplete.
                Task.Run(async () =>
                {
                    await UWPLog.WriteLogAsync(LogClassName, "[LogOtherServiceStatus_E] " + string.Format("<{0}>, <{1}>, <{2}>, <{3}>", strLog, strPath, nStart, e.Message + e.StackTrace));
                });
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "LogOtherServiceStatus");

            // Worked example: four counted services all at Start 3 with existing files gives
            // nNotAuto = 4 = 5 - 1, so true. If one is at Start 2, nNotAuto = 3, so false.
            if (nNotAuto != strOtherService.Length - 1)
                return false;
            return true;            
        }

        /// <summary>
        /// Sets the platform role, then classifies the machine from the board name in the BIOS
        /// registry key. After that it applies registry debug overrides. Flags here are only ever
        /// set to true; none is reset to false.
        /// </summary>
        private void GetModelName()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "GetModelName");
            try
            {
                MetroEventSource.Log.FunctionInner(ClassName, "Be4 POWER_PLATFORM_ROLE", "GetModelName");
                // A failure to get the role is logged and skipped, so ComputerRole keeps its
                // previous value and classification still runs.
                ComputerRole = PowerDeterminePlatformRoleFunc();
                MetroEventSource.Log.FunctionInner(ClassName, "POWER_PLATFORM_ROLE: " + ComputerRole, "GetModelName");
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace + "POWER_PLATFORM_ROLE", "GetModelName");
            }

            try
            {
                // The BIOS key and the debug key share one try block. An exception while reading
                // BIOS values, such as a value of a non-string type, skips the debug overrides
                // entirely.
                RegistryKey regBIOS = Registry.LocalMachine.OpenSubKey(@"HARDWARE\DESCRIPTION\System\BIOS");
                if (regBIOS != null)
                {
                    string strModel = "";
                    string strBIOS = "";
                    string strDate = "";
                    var objectValue = regBIOS.GetValue("BaseBoardProduct");
                    if (objectValue != null)
                    {
                        string strBoard = (string)objectValue;
                        strModel = strBoard;
                        g_strModel = strBoard;
                        MetroEventSource.Log.FunctionInner(ClassName, "GetModelName : " + strBoard, "GetModelName");

                        // The two-character prefix checks below need at least two characters; a
                        // one-character board name skips all classification.
                        if (strBoard != "" && strBoard.Length >= 2)
                        {
                            // Prefix checks ignore case. For example, "gx650" starts with "g" and
                            // "FA506" starts with "FA", so both set g_bGaming.
                            if (string.Compare(strBoard.Substring(0, 1), "G", true) == 0 ||
                                string.Compare(strBoard.Substring(0, 2), "FX", true) == 0 ||
                                string.Compare(strBoard.Substring(0, 2), "FA", true) == 0 ||
                                string.Compare(strBoard.Substring(0, 2), "NR", true) == 0 ||
                                string.Compare(strBoard.Substring(0, 2), "NV", true) == 0 ||
                                string.Compare(strBoard.Substring(0, 2), "RC", true) == 0)
                            {
                                MetroEventSource.Log.FunctionInner(ClassName, "Gaming model", "GetModelName");
                                g_bGaming = true;
                            }

                            // Commercial and CCBU-notebook detection depends on the role, so it is
                            // skipped when the role is unspecified.
                            if (ComputerRole != POWER_PLATFORM_ROLE.PlatformRoleUnspecified)
                            {
                                bool bDesktop = ComputerRole == POWER_PLATFORM_ROLE.PlatformRoleDesktop;
                                // B or P boards count as commercial only when the role is not
                                // desktop; E5 or A5 boards count only on desktop. For example,
                                // "B1400" on a mobile role sets g_bCommercial, and on a desktop it
                                // does not.
                                if ((string.Compare(strBoard.Substring(0, 1), "B", true) == 0 && !bDesktop) ||
                                    (string.Compare(strBoard.Substring(0, 1), "P", true) == 0 && !bDesktop) ||
                                    ((string.Compare(strBoard.Substring(0, 2), "E5", true) == 0 || string.Compare(strBoard.Substring(0, 2), "A5", true) == 0) && bDesktop))
                                {
                                    MetroEventSource.Log.FunctionInner(ClassName, "Commercial model for PSensor", "GetModelName");
                                    g_bCommercial = true;
                                }

                                // On a non-desktop role, B, P, L or Y prefixes set g_bCCBUNB; a B
                                // or P board therefore gets both flags.
                                if (!bDesktop)
                                {
                                    if (string.Compare(strBoard.Substring(0, 1), "B", true) == 0 ||
                                        string.Compare(strBoard.Substring(0, 1), "P", true) == 0 ||
                                        string.Compare(strBoard.Substring(0, 1), "L", true) == 0 ||
                                        string.Compare(strBoard.Substring(0, 1), "Y", true) == 0)
                                    {
                                        MetroEventSource.Log.FunctionInner(ClassName, "CCBU NB", "GetModelName");
                                        g_bCCBUNB = true;
                                    }
                                }
                            }

                            // Unlike the prefix checks, this match is a case-sensitive substring
                            // match anywhere in the board name.
                            if (strBoard.Contains("UX9702"))
                            {
                                MetroEventSource.Log.FunctionInner(ClassName, "CVF model", "GetModelName");
                                g_bCVFModel = true;
                            }
                        }
                    }

                    objectValue = regBIOS.GetValue("BIOSVersion");
                    if (objectValue != null)
                    {
                        strBIOS = (string)objectValue;
                        MetroEventSource.Log.FunctionInner(ClassName, "GetBIOSVersion : " + strBIOS, "GetModelName");
                    }

                    objectValue = regBIOS.GetValue("BIOSReleaseDate");
                    if (objectValue != null)
                    {
                        strDate = (string)objectValue;
                        MetroEventSource.Log.FunctionInner(ClassName, "GetBIOSDate : " + strDate, "GetModelName");
                    }

                    objectValue = regBIOS.GetValue("SystemProductName");
                    if (objectValue != null)
                    {
                        string strProduct = (string)objectValue;
                        MetroEventSource.Log.FunctionInner(ClassName, "GetSystemProduct : " + strProduct, "GetModelName");
                        // Case-sensitive substring match on the product name; only "MINIPC" in
                        // upper case sets g_bMiniPC.
                        if (strProduct.Contains("MINIPC"))
                        {
                            MetroEventSource.Log.FunctionInner(ClassName, "MINIPC !", "GetModelName");
                            g_bMiniPC = true;
                        }
                    }

                    // The BIOS summary log also includes the user's domain and account name. It
                    // runs in the background with values already read.
                    Task.Run(async () =>
                    {
                        await UWPLog.WriteLogAsync(LogClassName, "[GetModelAndBIOSInfo] " + string.Format("[{0}][{1}][{2}], [{3}][{4}]", strModel, strBIOS, strDate, Environment.UserDomainName, Environment.UserName));
                    });

                    regBIOS.Close();
                }

                // Debug overrides are read after the BIOS classification, so they add to or force
                // flags derived above. Each one applies only when the DWORD is exactly 1 (or
                // non-zero for the two value entries).
                RegistryKey regDebug = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\BRIVERIA\BRIVERIA System Control Interface\BriveriaOptimization");
                if (regDebug != null)
                {
                    var debugValue = regDebug.GetValue("DebugIntelCVF");
                    // DebugIntelCVF forces g_bCVFModel and g_bCommercial on regardless of the
                    // board name.
                    if (debugValue != null && (int)debugValue == 1)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "DebugIntelCVF 1", "GetModelName");
                        g_bDebugIntelCVF = true;
                        g_bCVFModel = true;
                        g_bCommercial = true;
                    }

                    debugValue = regDebug.GetValue("DebugIGOMIC3MIC");
                    if (debugValue != null && (int)debugValue == 1)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "DebugIGOMIC3MIC 1", "GetModelName");
                        g_bDebugIGOMIC3MIC = true;
                    }

                    debugValue = regDebug.GetValue("DebugToast");
                    if (debugValue != null && (int)debugValue == 1)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "DebugToast 1", "GetModelName");
                        g_bDebugToast = true;
                    }

                    debugValue = regDebug.GetValue("ForceSMode");
                    if (debugValue != null && (int)debugValue == 1)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "ForceSMode 1", "GetModelName");
                        g_bRegSMode = true;
                    }

                    // The role overrides change ComputerRole only after classification has run, so
                    // in this call they do not affect the commercial or CCBU decisions above.
                    debugValue = regDebug.GetValue("DebugRoleMobile");
                    if (debugValue != null && (int)debugValue == 1)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "DebugRoleMobile 1", "GetModelName");
                        ComputerRole = POWER_PLATFORM_ROLE.PlatformRoleMobile;
                    }

                    // Read after DebugRoleMobile, so if both are 1 the desktop role wins.
                    debugValue = regDebug.GetValue("DebugRoleDesktop");
                    if (debugValue != null && (int)debugValue == 1)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "DebugRoleDesktop 1", "GetModelName");
                        ComputerRole = POWER_PLATFORM_ROLE.PlatformRoleDesktop;
                    }

                    debugValue = regDebug.GetValue("DebugRTKMICGEN5");
                    if (debugValue != null && (int)debugValue == 1)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "DebugRTKMICGEN5 1", "GetModelName");
                        g_bDebugRTKMICGEN5 = true;
                    }

                    debugValue = regDebug.GetValue("DebugBatV3");
                    if (debugValue != null && (int)debugValue == 1)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "DebugBatV3 1", "GetModelName");
                        g_bDebugBatV3 = true;
                    }

                    debugValue = regDebug.GetValue("DebugAIPT");
                    if (debugValue != null && (int)debugValue == 1)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "DebugAIPT 1", "GetModelName");
                        g_bDebugAIPT = true;
                    }

                    debugValue = regDebug.GetValue("DebugAIPTDisable");
                    if (debugValue != null && (int)debugValue == 1)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "DebugAIPTDisable 1", "GetModelName");
                        g_bDebugAIPTDisable = true;
                    }

                    debugValue = regDebug.GetValue("DebugFanAC50");
                    if (debugValue != null && (int)debugValue == 1)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "DebugFanAC50 1", "GetModelName");
                        g_bDebugFanAC50 = true;
                    }

                    debugValue = regDebug.GetValue("DebugFanFnF");
                    if (debugValue != null && (int)debugValue == 1)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "DebugFanFnF 1", "GetModelName");
                        g_bDebugFanFnF = true;
                    }

                    debugValue = regDebug.GetValue("DebugFanAC50Disable");
                    if (debugValue != null && (int)debugValue == 1)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "DebugFanAC50Disable 1", "GetModelName");
                        g_bDebugFanAC50Disable = true;
                    }

                    debugValue = regDebug.GetValue("DebugMorpho");
                    if (debugValue != null && (int)debugValue == 1)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "DebugMorpho 1", "GetModelName");
                        g_bDebugMorpho = true;
                    }

                    // Any non-zero value is taken as is and logged in decimal and hex; 0 leaves
                    // g_nDebugMorpho unchanged, the same as for the Dolby value below.
                    debugValue = regDebug.GetValue("DebugMorphoValue");
                    if (debugValue != null && (int)debugValue != 0)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "DebugMorphoValue [" + debugValue + "][" + ((int)debugValue).ToString("X") + "]", "GetModelName");
                        g_nDebugMorpho = (int)debugValue;
                    }

                    debugValue = regDebug.GetValue("DebugDolby");
                    if (debugValue != null && (int)debugValue == 1)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "DebugDolby 1", "GetModelName");
                        g_bDebugDolby = true;
                    }

                    debugValue = regDebug.GetValue("DebugDolbyValue");
                    if (debugValue != null && (int)debugValue != 0)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "DebugDolbyValue [" + debugValue + "][" + ((int)debugValue).ToString("X") + "]", "GetModelName");
                        g_nDebugDolby = (int)debugValue;
                    }

                    debugValue = regDebug.GetValue("DebugEnableMorphoDim");
                    if (debugValue != null && (int)debugValue == 1)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "DebugEnableMorphoDim 1", "GetModelName");
                        g_bDebugEnableMorphoDim = true;
                    }

                    debugValue = regDebug.GetValue("DebugEnableDolby3DAudio");
                    if (debugValue != null && (int)debugValue == 1)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "DebugEnableDolby3DAudio 1", "GetModelName");
                        g_bDebugEnableDolby3DAudio = true;
                    }

                    debugValue = regDebug.GetValue("DebugExclusive");
                    if (debugValue != null && (int)debugValue == 1)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "DebugExclusive 1", "GetModelName");
                        g_bDebugExclusive = true;
                    }

                    // The close is reached only when every cast above succeeded; an exception
                    // jumps to the catch first.
                    regDebug.Close();
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "GetModelName");
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "GetModelName");
        }

        /// <summary>
        /// Returns true at once on the g_bIntelPSensorByProg path. Otherwise it returns true only
        /// if both the Lock and Wake queries succeed, and g_bIntelSupport ends false after any
        /// failed query.
        /// </summary>
        internal async Task<bool> RefreshFeaturesViaGetOptions()
        {
            MetroEventSource.Log.FunctionInner(ClassName, "In", "RefreshFeaturesViaGetOptions");
            // The by-program path bypasses the backend client completely, and always reports
            // success.
            if (g_bIntelPSensorByProg)
            {
                GetIntelPSensorStatusByProg();
                return true;
            }

            // The client is created once and reused by later calls; featureCallback is passed to
            // its constructor.
            if (_commClient == null)
            {
                MetroEventSource.Log.FunctionInner(ClassName, "RefreshFeaturesViaGetOptions - WCF client is null.", "RefreshFeaturesViaGetOptions");
                _commClient = new ClientBackendLink(featureCallback);
                if (_commClient == null)
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "RefreshFeaturesViaGetOptions - WCF client still null.", "RefreshFeaturesViaGetOptions");
                    g_bIntelSupport = false;
                    return true;
                }
            }

            bool success = false;
            try
            {
                // Lock is queried first; Wake is only queried when Lock succeeded.
                success = await UpdateControlsViaGetOptions(FeatureType.Lock);
                if (success)
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "Get Lock Succeed.", "RefreshFeaturesViaGetOptions");
                    g_bIntelSupport = true;
                    // Trace: Lock succeeds, so g_bIntelSupport = true. If Wake then fails,
                    // UpdateControlsViaGetOptions sets g_bIntelSupport back to false and success
                    // to false, so the method returns false.
                    success = await UpdateControlsViaGetOptions(FeatureType.Wake);
                    if (success)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "Get WAKE Succeed.", "RefreshFeaturesViaGetOptions");
                    }
                }
                else
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "Get Lock failed.", "RefreshFeaturesViaGetOptions");
                    g_bIntelSupport = false;
                }
            }
            catch (ErrorException exc)
            {
                MetroEventSource.Log.FunctionInner(ClassName, "RefreshFeaturesViaGetOptions Error [" + exc.errorObject.Description + "]", "RefreshFeaturesViaGetOptions");
                g_bIntelSupport = false;
            }

            // Only ErrorException is handled in this method; other exception types propagate to
            // the awaiting caller.
            return success;
        }

        /// <summary>
        /// Needs _commClient set, which RefreshFeaturesViaGetOptions guarantees before calling.
        /// Fetches the global setting for one feature and applies it to the controls.
        /// </summary>
        private async Task<bool> UpdateControlsViaGetOptions(FeatureType featureType)
        {
            MetroEventSource.Log.FunctionInner(ClassName, "In", "UpdateControlsViaGetOptions");
            bool getOptionsSucceeded = true;
            try 
            {
                MetroEventSource.Log.FunctionInner(ClassName, "Be4", "UpdateControlsViaGetOptions");
                // An ErrorException from this fetch or from applying the result lands in the same
                // catch and marks the feature path unsupported.
                FeatureSetting GetFea = await _commClient.GetOptions(featureType, SettingsAccessType.Global);
                MetroEventSource.Log.FunctionInner(ClassName, "After", "UpdateControlsViaGetOptions");
                UpdateControlSettings(GetFea);
                MetroEventSource.Log.FunctionInner(ClassName, "Exit", "UpdateControlsViaGetOptions");
            }
            catch (ErrorException exc)
            {
                MetroEventSource.Log.FunctionInner(ClassName, "GetOptions Error [" + exc.errorObject.Description + "]", "UpdateControlsViaGetOptions");
                g_bIntelSupport = false;
                getOptionsSucceeded = false;
            }

            // true unless an ErrorException was caught; any other exception type escapes to the
            // caller instead of returning false.
            return getOptionsSucceeded;
        }
    }
}
