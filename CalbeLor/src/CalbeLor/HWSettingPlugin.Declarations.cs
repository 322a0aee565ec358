/*
 * Declares, for the partial HWSettingPlugin class, the JSON-mapped BI record types, a
 * sequential-layout power status record, and many static flags, counters, paths and wait handles
 * that hold hardware and debug state. Because these fields are static, all instances and all code
 * in the class read and write the same values. Two methods sit at the end. One subscribes a close
 * handler to the WPF application's main window. The other decides debug mode from marker files,
 * first in the UWP local folder and, if that lookup throws, in the folder of the executing
 * assembly.
 */
using VelraLio;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WpfApp1.CydaVia;
using WpfApp1.Log;
using Newtonsoft.Json;
using System.IO;
using ContextSensingClient;
using System.Runtime.InteropServices;
using System.Reflection;
using LorneTor.Service;

namespace CalbeLor
{
    partial class HWSettingPlugin : IASUSPlugin, IDisposable
    {
        #region Custom Type Declare

        #region BI Info

        /// <summary>
        /// Top of a three-level tree: a group holds vendors and each vendor holds items; the short
        /// JsonProperty keys map to the readable property names when Newtonsoft.Json reads or
        /// writes the data.
        /// </summary>
        public class BIGroup
        {
            [JsonProperty("N")]
            public string Name { get; set; }
            [JsonProperty("VL")]
            public List<BIVendor> VendorList { get; set; }
        }
        public class BIVendor
        {
            [JsonProperty("N")]
            public string Name { get; set; }
            [JsonProperty("IL")]
            public List<BIItem> ItemList { get; set; }
        }
        /// <summary>
        /// Leaf of the BI tree; Status stays a plain string and is not parsed or checked here.
        /// </summary>
        public class BIItem
        {
            [JsonProperty("N")]
            public string Name { get; set; }
            [JsonProperty("St")]
            public string Status { get; set; }
        }

        #endregion

        #region Battery Info

        /// <summary>
        /// Sequential layout places these fields in memory in declaration order, so their order and
        /// types must not change if the class is passed to native code.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class PowerState
        {
            public ACLineStatus ACLineStatus;
            public BatteryFlag BatteryFlag;
            public byte BatteryLifePercent;
            public byte Reserved1;
            public int BatteryLifeTime;
            public int BatteryFullLifeTime;
        }
        #endregion
        #endregion
        /// <summary>
        /// Static and null at startup, so one link is shared by all instances and nothing can be
        /// called through it until it is assigned.
        /// </summary>
        public static ClientBackendLink _commClient = null;

        /// <summary>
        /// Variables define.
        /// </summary>

        public static bool g_bIntelSupport = false;
        public static bool g_bIntelWALEnable = false;
        public static bool g_bIntelWOAEnable = false;
        public static int g_nIntelWALLockTime = 0;
        public static int g_nIntelWALDimTime = 0;
        public static bool g_bHWID2018 = true;
        public static bool g_bSMode = false;
        public static bool g_bRegSMode = false;
        public static bool g_bRTKUseRPC = false;
        public static bool g_bSupportRTKGen4 = false;
        public static bool g_bRunRTKProgram = true;
        public static bool g_bHadRunRTKProgram = false;
        public static bool g_bHamburgerClick = false;
        public static bool g_bExclusiveSupport = false;
        public static bool g_bDebugDolby = false;
        /// <summary>
        /// The int debug values start at -1, not 0, unlike their bool partners, which start false.
        /// </summary>
        public static int g_nDebugDolby = -1;
        public static bool g_bDebugMorpho = false;
        public static int g_nDebugMorpho = -1;
        public static bool g_bDebugFanAC50 = false;
        public static bool g_bDebugFanFnF = false;
        public static bool g_bDebugFanAC50Disable = false;
        public static bool g_bDebugAIPT = false;
        public static bool g_bDebugAIPTDisable = false;
        public static bool g_bLightTheme = true;
        public static bool g_bGaming = false;
        public static bool g_bCommercial = false;
        public static bool g_bCCBUNB = false;
        public static bool g_bMiniPC = false;
        public static bool g_bCVFModel = false;
        public static bool g_bIntelPSensorByProg = false;
        public static bool g_bIntelPSensorChecked = false;
        /// <summary>
        /// Region starts as "WW" and the language code starts empty until something sets them.
        /// </summary>
        public static string g_strWebApiRegion = "WW";
        public static string g_langCode = "";
        public static bool g_bIntelCVFSupport = false;
        public static bool g_bIntelCVFWALEnable = false;
        public static bool g_bIntelCVFWOAEnable = false;
        public static bool g_bIntelCVFDimEnable = false;
        public static bool g_bIntelCVFChecked = false;
        public static bool g_bDebugIntelCVF = false;
        /// <summary>
        /// Each wait handle starts null; calling Set or WaitOne on one before it is created throws
        /// NullReferenceException.
        /// </summary>
        public static System.Threading.EventWaitHandle ewhSync = null;
        public static System.Threading.EventWaitHandle ewhMode = null;
        public static System.Threading.EventWaitHandle ewhUWP = null;
        public static bool g_bResSync = false;
        public static bool g_bResMode = false;
        public static bool g_bResUWP = false;
        public static System.Threading.EventWaitHandle ewhDolby = null;
        public static bool g_bRunInUWP = false;
        public static bool g_bDebugIGOMIC3MIC = false;
        public static bool g_bDebugToast = false;
        public static bool g_bDebugRTKMICGEN5 = false;
        public static bool g_bDebugBatV3 = false;

        #region Dolby
        /// <summary>
        /// These Dolby run flags are private, so only members of this class can change them, unlike
        /// the public support and status fields below.
        /// </summary>
        private static bool g_bRunDolbyProgram = false;
        private static bool g_bDolbyProgramRun = false;
        private static bool g_bHadRunDolbyProgram = false;
        public static bool g_bSupportDolby = false;
        public static int g_nDolbyStatus = 0;
        #endregion
        #region Dirac
        public static bool g_bSupportDirac = false;
        public static int g_nDiracStatus = 0;
        #endregion
        public static string g_strCommonAppPath = "";
        public static string g_strBIConfigPath = "";
        public static string g_strSettingConfigPath = "";
        public static IASUSPlugin ExclusivePlugin = null;
        /// <summary>
        /// Starts as PlatformRoleUnspecified until a real role is stored.
        /// </summary>
        public static POWER_PLATFORM_ROLE ComputerRole = POWER_PLATFORM_ROLE.PlatformRoleUnspecified;
        public static string g_strModel = "";
        public static bool g_bDebugEnableDolby3DAudio = false;
        public static bool g_bDebugEnableMorphoDim = false;
        public static bool g_bDebugExclusive = false;

        #region MIC
        public static int g_nMorphoCameraExtMode = -1;
        public static bool g_bMorphoCameraExtPrivacyEnable = false;
        public static bool g_bMorphoCameraExtSupport = false;
        public static int g_nCameraExtMorphoSupport = -1;
        public static int g_nCameraExtMorphoReturn = -1;
        public static bool g_bMorphoAIAudioSupport = false;
        public static bool g_bMorphoAIAudioEnable = false;
        public static bool g_bMorphoAIAudioDCMode = false;
        public static bool g_bMorphoAdaptiveDimSupport = false;
        public static bool g_bMorphoAdaptiveDimEnable = false;
        public static bool g_bMorphoAdaptiveDimDisableUI = false;
        public static bool g_bRunMorphoProgram = false;
        private static bool g_bHadRunMorphoProgram = false;
        private static bool g_bMorphoCamCheckIniBI = false;
        public static System.Threading.EventWaitHandle ewhMorpho = null;
        #endregion

        #region Dolby Audio
        public static int g_nDolbySpkMode = -1;
        public static bool g_bDolbyUIEnable = false;
        public static bool g_bDolbyBoostSupport = false;
        public static bool g_bDolbyBoostEnable = false;
        public static bool g_bDolbyVirtualizerEnable = false;
        #endregion

        #region Dirac
        public static int g_nDiracSpkMode = -1;
        public static bool g_bDiracUIEnable = false;
        public static bool g_bDiracBoostSupport = false;
        public static bool g_bDiracBoostEnable = false;
        public static bool g_bDiracSpkAutoSupport = false;
        #endregion
        private static bool g_bDolbyCheckIniBI = false;
        private static bool g_bDiracCheckIniBI = false;

        /// <summary>
        /// Needs Application.Current.MainWindow to be non-null. Each call adds one more
        /// subscription, so calling it twice makes OnWindowCloseRequest run twice on one close.
        /// </summary>
        private void HookMainWindowClosing()
        {
            System.Windows.Application.Current.MainWindow.Closing += OnWindowCloseRequest;

        }

        /// <summary>
        /// Resets Debugger.IsDebug to false, then checks marker files in order. If debug.txt
        /// exists, it enables device debug mode with false and skips the other files. Otherwise it
        /// checks debug2018.txt, which enables debug mode with true, and debugaipt.txt, which sets
        /// g_bDebugAIPT; each of these two is checked whether or not the other was found.
        /// </summary>
        private static async Task IsDebugModeAsync()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "IsDebugModeAsync");
            try
            {
                Debugger.IsDebug = false;
                // A null result means no item with that name was found in the local folder.
                if (await UWPLocalFolder.TryGetItemAsync("debug.txt") != null)
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "debug.txt exist!", "IsDebugModeAsync");
                    BRIVERIADevice.Instance.EnableDebugMode(false);
                    Debugger.IsDebug = true;
                }
                else
                {
                    if (await UWPLocalFolder.TryGetItemAsync("debug2018.txt") != null)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "debug2018.txt exist!", "IsDebugModeAsync");
                        BRIVERIADevice.Instance.EnableDebugMode(true);
                        Debugger.IsDebug = true;
                    }

                    // This check sits inside the else branch, so g_bDebugAIPT is never set from
                    // the local folder when debug.txt is present.
                    if (await UWPLocalFolder.TryGetItemAsync("debugaipt.txt") != null)
                    {
                        HWSettingPlugin.g_bDebugAIPT = true;
                    }
                }

                MetroEventSource.Log.FunctionInner(ClassName, "check file done, call CheckIsDebug !", "IsDebugModeAsync");
                MetroEventSource.Log.FunctionInner(ClassName, "check file done, call CheckIsDebug done !", "IsDebugModeAsync");
            }
            catch (Exception s)
            {
                // On any exception the flag is reset first, so a partly finished local-folder
                // check cannot leave debug mode on. The fallback checks only debug2018.txt and
                // debugaipt.txt; debug.txt is not looked for here. Example: the local-folder
                // lookup throws and debug2018.txt sits beside the assembly, so
                // EnableDebugMode(true) runs and IsDebug becomes true.
                Debugger.IsDebug = false;
                MetroEventSource.Log.FunctionException(ClassName, s.Message, s.StackTrace, "IsDebugModeAsync");
                await UWPLog.WriteLogAsync(LogClassName, "IsDebugModeAsync exception:" + s.Message);

                // The path is built by joining the assembly's directory and a backslash plus the
                // file name.
                if (File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\debug2018.txt"))
                {
                    BRIVERIADevice.Instance.EnableDebugMode(true);
                    Debugger.IsDebug = true;
                    MetroEventSource.Log.FunctionInner(ClassName, "debug2018 exist, call CheckIsDebug !", "IsDebugModeAsync");
                    MetroEventSource.Log.FunctionInner(ClassName, "debug2018 exist, call CheckIsDebug done!", "IsDebugModeAsync");
                }
                if (File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\debugaipt.txt"))
                {
                    HWSettingPlugin.g_bDebugAIPT = true;
                }
            }

            // The catch block does not rethrow, so this exit log is written after both the normal
            // path and the exception path.
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "IsDebugModeAsync");
        }
    }
}
