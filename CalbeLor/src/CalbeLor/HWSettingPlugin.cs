/*
 * A plugin part exported through MEF to a host that exchanges JSON commands with it via delegate
 * events, each with a "Command", "Version" and "Parameters" array. Outgoing requests are stamped
 * with the PluginID the host assigns and are addressed to "MainWindow". GetChildPluginPath and
 * SetChildPlugin share the g_bExclusiveSupport flag, so the first decides whether the second
 * adopts a child plugin. On window close, and again in the finalizer, g_bProcExit is raised and
 * the named wait handles are signalled. Each signal is wrapped in its own try block, so one
 * failure does not stop the rest.
 */
using VelraLio;
using BusinessIntelligence.Collection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Windows.ApplicationModel.Core;
using System.Reflection;
using Newtonsoft.Json.Linq;
using System.ComponentModel.Composition;
using System.ComponentModel;
using WpfApp1.CydaVia;
using System.IO;
using System.Text;
using ContextSensingClient;
using LorneTor;
using Windows.Storage;

namespace CalbeLor
{
    // The part logs through its own event source (WpfApp1.CydaVia), as every other piece of it does.
    using CydaVia = WpfApp1.CydaVia;

    [Export(typeof(IASUSPlugin))]
    partial class HWSettingPlugin : IASUSPlugin, IDisposable
    {
        /// <summary>
        /// Stays 0 until SetPluginID runs; ShowHideIcon and SetLanguage pass it as the first
        /// argument of every request they raise.
        /// </summary>
        Int32 PluginID;
        static public HWSettingPlugin Instance { set; get; }

        /// <summary>
        /// In ShowHideIcon and SetLanguage this delegate is passed as the fourth argument of
        /// EventRequestPluginData, so replies to those requests reach whoever subscribed to it.
        /// </summary>
        public event EventHandlerReceivePluginData EventReceivePluginData;
        public event EventHandlerRequestPluginData EventRequestPluginData;
        public event EventHandlerLoadingPageShow EventAppLoadingPageShow;
        public event EventHandlerRequestPluginUI EventRequestPluginUI;
        public event EventHandlerReceivePluginUI EventReceivePluginUI;

        private IFeatureCallback featureCallback;

        /// <summary>
        /// ClassName tags the event-source trace calls, while LogClassName and LogErrorName select
        /// the file logs written through UWPLog.
        /// </summary>
        private const string ClassName = "HwAdjustPage_Plugin";
        private const string LogClassName = "HardwareSettings";
        private const string LogErrorName = "HardwareSettings_ErrorCode";

        //RTK
        private bool bUILoaded = false;
        private bool g_bSliderPressed = false;
        private bool g_bShowCPanel = false;
        private bool g_bSplendidUpdating = false;
        public bool g_bSupportCPanel = false;
        private bool g_bRPCDisconnectDisabled = false;
        public bool g_bIGOUpdating = false;
        public bool g_bRTKUpdating = false;
        public bool g_bRTKMICInternalSupportSingle = false;
        bool g_bGetIntelDone = false;
        bool g_bGetDeviceDone = false;
        int g_nRTKMICMode = -1;
        int g_nRTKSPKMode = -1;
        bool g_bRTKMICSINGLESupport = false;
        Thread RTKListenThread;
        /// <summary>
        /// Names of system-wide named events must match exactly, character for character, in every
        /// process that opens the same event.
        /// </summary>
        const string ewhName = "BRIVERIA Audio Host ClearVoice Change Event";
        /// <summary>
        /// Signalled in OnWindowCloseRequest and the finalizer when g_bRunRTKProgram is set, after
        /// g_bProcExit has already been raised.
        /// </summary>
        EventWaitHandle ewh;
        /// <summary>
        /// Set to true by both OnWindowCloseRequest and the finalizer before any wait handle is
        /// signalled.
        /// </summary>
        bool g_bProcExit = false;
        bool g_bRTKProgramRun = false;
        bool g_bRpcConnectOk = false;
        bool g_bExTabSelected = false;
        private bool g_bChkSupportBI = false;
        private bool g_bGroupClick = false;
        private bool g_bGroupBtnPreview = false;
        bool g_bIntelPSensorInitCall = false;
        bool g_bIntelPSensorInitCallDone = false;
        bool g_bAIPT = false;
        public static ApplicationDataContainer UWPLocalSetting;
        // Set by the start-up task when the process has package identity (null otherwise).
        public static StorageFolder UWPLocalFolder;
        bool g_bOLEDAutoEnable = false;

        //Intel CVF
        bool g_bIntelCVFInitCall = false;
        bool g_bIntelCVFInitCallDone = false;
        /// <summary>
        /// Event names shared with other processes; changing any of these strings breaks the
        /// pairing with whoever opens the same name.
        /// </summary>
        private const string hSyncEventName = "BRIVERIA AsMonStartupTask PSensor Synchronize Event";
        private const string hModeEventName = "BRIVERIA AsMonStartupTask PSensor Mode Event";
        private const string hUWPEventName = "BRIVERIA TaldeNo CVF PSensor Mode Event";
        Thread CVFListenThread;

        //Intel Dolby
        private const string hDolbyModeEventName = "BRIVERIA TaldeNo Dolby Mode Change Event";
        Thread DolbyListenThread;

        //OLED G-sensor call
        int g_nOLEDDimSendBI = -1;

        public static UIElement ExclusivePluginUI;
        /// <summary>
        /// Guards RunDeleteLog so the log clean-up runs at most once per instance.
        /// </summary>
        bool g_bRunDeleteLog = false;

        //MPRPHO
        private const string hMorphoPrivacyEventName = "BRIVERIA TaldeNo Morpho Camera Privacy Event";
        Thread MorphoListenThread;

        bool g_bBriveriaDeviceStatusMB = false;

        /// <summary>
        /// Win32 call returning the machine's power platform role as a POWER_PLATFORM_ROLE value.
        /// </summary>
        [DllImport("PowrProf", EntryPoint = "PowerDeterminePlatformRole")]
        internal static extern POWER_PLATFORM_ROLE PowerDeterminePlatformRoleFunc();

        /// <summary>
        /// Win32 call that fills the passed status with AC-line and battery information and returns
        /// false when it fails.
        /// </summary>
        [DllImport("Kernel32", EntryPoint = "GetSystemPowerStatus")]
        internal static extern Boolean GetSystemPowerStatusFunc(PowerState sps);

        /// <summary>
        /// Only the first call does any work; later calls log and return at the guard.
        /// </summary>
        void RunDeleteLog()
        {
            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, System.Reflection.MethodBase.GetCurrentMethod().Name);

            if (g_bRunDeleteLog)
            {
                CydaVia.MetroEventSource.Log.FunctionInner(ClassName, "g_bRunDeleteLog", System.Reflection.MethodBase.GetCurrentMethod().Name);
                return;
            }

            // The flag is raised before the delete, so even if DeleteTimeoutLogFile throws, later
            // calls still return early.
            g_bRunDeleteLog = true;
            CydaVia.MetroEventSource.Log.FunctionInner(ClassName, "Call delete", System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Removes files of the HardwareSettings log, passing 7 as the second argument to
            // DeleteTimeoutLogFile.
            WpfApp1.Log.UWPLog.DeleteTimeoutLogFile(LogClassName, 7);
            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Raises the loading-page event with code 2 to show and 0 to hide, always with an empty
        /// text; nothing happens when no handler is attached.
        /// </summary>
        public void ShowHideLoading(bool bShow)
        {
            if (bShow)
            {
                if (EventAppLoadingPageShow != null)
                {
                    EventAppLoadingPageShow(2, "");
                }
            }
            else
            {
                if (EventAppLoadingPageShow != null)
                {
                    EventAppLoadingPageShow(0, "");
                }
            }
        }
        public void ShowHideIcon(bool bHide)
        {
            JObject jsonReturnObj = new JObject
            {
                { "Command", "SetPageStatus" },
                { "Version", "1.0.0.0" },
                { "Parameters", new JArray() {
                        new JObject()
                        {
                            {"Status", bHide ? "Hide" : "Show"}

                        }
                    }
                }
            };

            if (EventRequestPluginData != null)
            {
                EventRequestPluginData(PluginID, "MainWindow", jsonReturnObj, EventReceivePluginData);
            }
        }
        /// <summary>
        /// Same envelope as ShowHideIcon with the command SetLanguage; the language code goes into
        /// LanguageCode unchecked.
        /// </summary>
        public void SetLanguage(string lang)
        {
            JObject jsonReturnObj = new JObject
            {
                { "Command", "SetLanguage" },
                { "Version", "1.0.0.0" },
                { "Parameters", new JArray() {
                        new JObject()
                        {
                            {"LanguageCode", lang}

                        }
                    }
                }
            };

            if (EventRequestPluginData != null)
            {
                EventRequestPluginData(PluginID, "MainWindow", jsonReturnObj, EventReceivePluginData);
            }
        }
        /// <summary>
        /// Only traces entry and exit; no set-up happens here.
        /// </summary>
        public void Initial()
        {
            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, System.Reflection.MethodBase.GetCurrentMethod().Name);
            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        //Intel Exclusive PlugIn
        bool CheckIfHideExclusive()
        {
            // Reads the UIHidden key of the [PluginSetting] section in Settings\PluginMode.ini and
            // returns true only when the value is exactly "true". A missing file, an empty value
            // or any exception yields false.
            bool bRealHide = false;
            string ConfigINIPath = "";
            try
            {
                if (g_bRunInUWP)
                {
                    // When UWPLocalFolder is null, this throws; the catch below then logs it and
                    // the method returns false.
                    ConfigINIPath = UWPLocalFolder.Path + "\\Settings\\PluginMode.ini";
                }
                else
                {
                    // Outside the package the ini is looked up next to this assembly.
                    ConfigINIPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Settings\\PluginMode.ini";
                }

                if (!File.Exists(ConfigINIPath))
                {
                    CydaVia.MetroEventSource.Log.FunctionInner(ClassName, "file not exist." + ConfigINIPath, "CheckIfHideExclusive");
                    return bRealHide;
                }

                // Fixed 255-character buffer for the ini value; an empty result, whatever its
                // cause, counts as not hidden.
                int ReturnLength = 255;
                StringBuilder gRetVal = new StringBuilder(255);
                CalbeLorPage.GetPrivateProfileString("PluginSetting", "UIHidden", "", gRetVal, ReturnLength, ConfigINIPath);

                if (gRetVal.ToString() != "")
                {
                    CydaVia.MetroEventSource.Log.FunctionInner(ClassName, "value get is [" + gRetVal.ToString() + "]", "CheckIfHideExclusive");
                    // Ordinal, case-sensitive compare, so "True" or "TRUE" leave the UI shown.
                    if (gRetVal.ToString() == "true")
                    {
                        bRealHide = true;
                    }
                }
            }
            catch (Exception e)
            {
                CydaVia.MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "CheckIfHideExclusive");
            }

            return bRealHide;
        }
        /// <summary>
        /// Returns null when the child plugin is not supported or is hidden by the ini; otherwise
        /// returns a GetChildPluginPath command naming BriveriaExclusive.dll in a sibling folder of
        /// this assembly's directory.
        /// </summary>
        public JObject GetChildPluginPath()
        {
            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, System.Reflection.MethodBase.GetCurrentMethod().Name);
            // This flag gates both this method and SetChildPlugin.
            if (g_bExclusiveSupport)
            {
                CydaVia.MetroEventSource.Log.FunctionInner(ClassName, "g_bExclusiveSupport", System.Reflection.MethodBase.GetCurrentMethod().Name);
                // Fire-and-forget file log; the task is not awaited, so the method returns without
                // waiting for the write.
                _ = Task.Run(async () =>
                {
                    await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, "[GetChildPluginPath] Support");
                });
                if (CheckIfHideExclusive())
                {
                    CydaVia.MetroEventSource.Log.FunctionInner(ClassName, "CheckIfHideExclusive retun true!", System.Reflection.MethodBase.GetCurrentMethod().Name);
                    // Clearing the flag makes later GetChildPluginPath calls return null without
                    // rereading the ini, and makes SetChildPlugin ignore any child it receives.
                    g_bExclusiveSupport = false;
                    _ = Task.Run(async () =>
                    {
                        await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, "[GetChildPluginPath] Hide");
                    });
                    CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, MethodBase.GetCurrentMethod().Name);
                    return null;
                }
                JObject jsonObj = new JObject();
                JArray arrayParameters = new JArray();
                jsonObj.Add("Command", "GetChildPluginPath");
                jsonObj.Add("Version", "1.0.0.0");
                jsonObj["Parameters"] = arrayParameters;

                // Example: for an assembly in D:\App\CalbeLor the result is
                // D:\App\CalbeLor\..\BriveriaExclusive\BriveriaExclusive.dll; Path.Combine keeps
                // the ".." segment unresolved.
                string executingPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                arrayParameters.Add(new JObject()
                {
                    { "PluginPath", Path.Combine(executingPath, "..\\BriveriaExclusive\\BriveriaExclusive.dll") }
                });
                CydaVia.MetroEventSource.Log.FunctionInner(ClassName, jsonObj.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, System.Reflection.MethodBase.GetCurrentMethod().Name);

                return jsonObj;
            }
            else
            {
                CydaVia.MetroEventSource.Log.FunctionInner(ClassName, "!g_bExclusiveSupport", System.Reflection.MethodBase.GetCurrentMethod().Name);
                CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }

        /// <summary>
        /// Stores the id that ShowHideIcon and SetLanguage put on their outgoing requests.
        /// </summary>
        public void SetPluginID(Int32 pluginID)
        {
            CydaVia.MetroEventSource.Log.FunctionInner(ClassName, "called, set to " + pluginID, System.Reflection.MethodBase.GetCurrentMethod().Name);
            PluginID = pluginID;
        }

        /// <summary>
        /// Logs the value and stores it in PluginCOMMPath.
        /// </summary>
        public void SetPluginCOMMPath(string pluginCOMMPath)
        {
            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, System.Reflection.MethodBase.GetCurrentMethod().Name);
            CydaVia.MetroEventSource.Log.FunctionInner(ClassName, "called, set to " + pluginCOMMPath, System.Reflection.MethodBase.GetCurrentMethod().Name);
            PluginCOMMPath = pluginCOMMPath;
        }

        /// <summary>
        /// Adopts only the first element of childPlugins, and only while g_bExclusiveSupport is
        /// still set. An empty sequence makes First() throw InvalidOperationException, and a null
        /// sequence throws ArgumentNullException; both are caught and logged. A null first element
        /// gets an error-coded file log entry instead.
        /// </summary>
        public void SetChildPlugin(IEnumerable<IASUSPlugin> childPlugins)
        {
            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                if (g_bExclusiveSupport)
                {
                    if (childPlugins.First() != null)
                    {
                        ExclusivePlugin = childPlugins.First();
                    }
                    else
                    {
                        CydaVia.MetroEventSource.Log.FunctionInner(ClassName, "g_bExclusiveSupport but first null", System.Reflection.MethodBase.GetCurrentMethod().Name);
                        _ = Task.Run(async () =>
                        {
                            await WpfApp1.Log.UWPLog.WriteLogAsync(LogErrorName, "[0x01100100]" + "g_bExclusiveSupport but first null");
                        });
                    }
                }
            }
            catch (Exception e)
            {
                CydaVia.MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Does not touch e.Cancel, so the close proceeds. g_bProcExit is raised first, then each
        /// active listener's wait handle is set.
        /// </summary>
        void OnWindowCloseRequest(Object sender, CancelEventArgs e)
        {
            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, System.Reflection.MethodBase.GetCurrentMethod().Name);
            CydaVia.MetroEventSource.Log.FunctionInner(ClassName, "OnWindowCloseRequest called.", MethodBase.GetCurrentMethod().Name);
            g_bProcExit = true;

            // CloseHandle with ListenProc
            if (g_bRunRTKProgram)
            {
                CydaVia.MetroEventSource.Log.FunctionInner(ClassName, "OnWindowCloseRequest Set RTK", MethodBase.GetCurrentMethod().Name);
                try
                {
                    // A null or disposed handle throws here; the catch keeps the CVF, Dolby and
                    // Morpho signals running.
                    ewh.Set();
                }
                catch (Exception ex)
                {
                    CydaVia.MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "OnWindowCloseRequest-RTK");
                }
            }

            if (g_bIntelCVFSupport)
            {
                CydaVia.MetroEventSource.Log.FunctionInner(ClassName, "OnWindowCloseRequest Set CVF", MethodBase.GetCurrentMethod().Name);
                try
                {
                    ewhUWP.Set();
                }
                catch (Exception ex)
                {
                    CydaVia.MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "OnWindowCloseRequest-CVF");
                }
            }

            if (g_bRunDolbyProgram)
            {
                CydaVia.MetroEventSource.Log.FunctionInner(ClassName, "OnWindowCloseRequest Set Dolby", MethodBase.GetCurrentMethod().Name);
                try
                {
                    ewhDolby.Set();
                }
                catch (Exception ex)
                {
                    CydaVia.MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "OnWindowCloseRequest-Dolby");
                }
            }

            // The Morpho signal is gated by a static flag on OptimizationManager rather than by a
            // field of this class.
            if (LorneTor.Service.OptimizationManager.bCameraExtMorpho)
            {
                CydaVia.MetroEventSource.Log.FunctionInner(ClassName, "OnWindowCloseRequest Set Morpho", MethodBase.GetCurrentMethod().Name);
                try
                {
                    ewhMorpho.Set();
                }
                catch (Exception ex)
                {
                    CydaVia.MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "OnWindowCloseRequest-Morpho");
                }
            }

            // The analytics event differs by whether CalbeLorPage.g_bUpdateSettings is set,
            // recording entry to the custom page with or without changed settings; nothing is sent
            // when the page instance is null or g_bHWID2018 is false.
            if (g_bHWID2018 && CalbeLorPage.Instance != null)
            {
                // Runs before the analytics event is chosen, with the same argument the finalizer
                // passes.
                CalbeLorPage.Instance.CheckIfSendOLEMDimBI(true);
                CydaVia.MetroEventSource.Log.FunctionInner(ClassName, "CalbeLorPage.g_bUpdateSettings is " + CalbeLorPage.g_bUpdateSettings.ToString(), MethodBase.GetCurrentMethod().Name);
                if (CalbeLorPage.g_bUpdateSettings)
                {
                    sendBIEvent(
                    BI_SUBJECTS.TALDENO_OPTIMIZATION,
                    "TALDENO_HARDWARE_ADJUSTMENT_ENTERCUSTOMWITHSETTINGS",
                    BI_BEHAVIOR.Click,
                    BI_PAGES.TALDENO_HARDWARE_ADJUSTMENT);
                }
                else
                {
                    sendBIEvent(
                    BI_SUBJECTS.TALDENO_OPTIMIZATION,
                    "TALDENO_HARDWARE_ADJUSTMENT_ENTERCUSTOM",
                    BI_BEHAVIOR.Click,
                    BI_PAGES.TALDENO_HARDWARE_ADJUSTMENT);
                }
            }
            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Runs on the finalizer thread and repeats the close-time signalling for RTK, CVF and
        /// Dolby. It signals no Morpho handle and sends no analytics event. If OnWindowCloseRequest
        /// already ran, each Set is issued a second time, which leaves an already signalled event
        /// signalled.
        /// </summary>
        ~HWSettingPlugin()
        {
            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, System.Reflection.MethodBase.GetCurrentMethod().Name);
            CydaVia.MetroEventSource.Log.FunctionInner(ClassName, "~HWSettingPlugin called.", MethodBase.GetCurrentMethod().Name);
            g_bProcExit = true;

            // CloseHandle with ListenProc
            if (g_bRunRTKProgram)
            {
                CydaVia.MetroEventSource.Log.FunctionInner(ClassName, "~HWSettingPlugin - Set RTK", MethodBase.GetCurrentMethod().Name);
                try
                {
                    ewh.Set();
                }
                catch (Exception e)
                {
                    CydaVia.MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "~HWSettingPlugin-RTK");
                }
            }

            if (g_bIntelCVFSupport)
            {
                CydaVia.MetroEventSource.Log.FunctionInner(ClassName, "~HWSettingPlugin - Set CVF", MethodBase.GetCurrentMethod().Name);
                try
                {
                    ewhUWP.Set();
                }
                catch (Exception e)
                {
                    CydaVia.MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "~HWSettingPlugin-CVF");
                }
            }

            if (g_bRunDolbyProgram)
            {
                CydaVia.MetroEventSource.Log.FunctionInner(ClassName, "~HWSettingPlugin - Set Dolby", MethodBase.GetCurrentMethod().Name);
                try
                {
                    ewhDolby.Set();
                }
                catch (Exception e)
                {
                    CydaVia.MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "~HWSettingPlugin-Dolby");
                }
            }

            // Same guard as in OnWindowCloseRequest; CalbeLorPage.Instance may already be null by
            // the time finalization runs.
            if (g_bHWID2018 && CalbeLorPage.Instance != null)
            {
                CalbeLorPage.Instance.CheckIfSendOLEMDimBI(true);
            }
            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
    }
}
