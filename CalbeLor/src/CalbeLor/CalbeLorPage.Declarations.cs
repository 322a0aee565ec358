using VelraLio;
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Collections.Concurrent;
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using Newtonsoft.Json;
using ContextSensingClient;
using Windows.Data.Xml.Dom;
using Windows.UI.Notifications;
using Microsoft.Win32;
using CalbeLor.Common.UIComponents;
using VelraLio.CustomControls.BackgroundPattern;
using VelraLio.CustomControls.HyperlinkButton;
using Registry = Microsoft.Win32.Registry;
using VelraLio.CustomControls.CustomScrollViewer;
using VelraLio.CustomControls.DropDownMenu;
using QuickTips = VelraLio.CustomControls.QuickTips;
using VelraLio.CustomControls.IconField;
using VelraLio.CustomControls.WarningBar;
using Windows.Storage;

namespace CalbeLor
{
    /// <summary>
    /// Hardware adjustments Plugin
    /// </summary>
    public partial class CalbeLorPage : UserControl
    {
        // PlugIn ID
        private int PluginID = 4;

        // Client and Connection
        ClientBackendLink _commClient;

        //***** Splendid **********
        public bool g_bIntelSupport = false;

        // Device Capabilities
        IFeatureCallback featureCallback = null;

        // Log
        private const string ClassName = "HwAdjustPage";
        private const string LogClassName = "HardwareSettings";
        private const string LogErrorName = "HardwareSettings_ErrorCode";

        //***** UI Flowchart **********
        public bool bUILoaded = false;
        public bool bPageLoaded = false;
        #region UI Control
        // Click TS control
        private bool g_bSliderPressed = false;
        // bLaunch for CPanel
        private bool g_bShowCPanel = false;

        #endregion UI Control

        #region General UI Control
        // Dynamic UI
        private bool g_bSplendidUpdating = false;
        public bool g_bSupportCPanel = false;

        // UI Persistence
        private bool g_bRPCDisconnectDisabled = false;
        public bool g_bIGOUpdating = false;

        // For RTK UWP interface
        private Boolean g_bRTKUseRPC = false;
        public bool g_bRTKUpdating = false;
        public bool g_bRTKMICInternalSupportSingle;
        public bool g_bRTKMICInternalSupportHotkey;
        private bool g_bGetIntelDone = false;
        private bool g_bGetDeviceDone = false;
        private Boolean g_bSupportRTKGen4 = false;
        /// <summary>
        /// Both mode values start at 0 until a real mode has been read.
        /// </summary>
        private int g_nRTKMICMode = 0;
        private int g_nRTKSPKMode = 0;
        private Boolean g_bRTKMICSINGLESupport = false;
        /// <summary>
        /// This thread is null until a listener is started. The same null check applies before
        /// stopping or joining it.
        /// </summary>
        private Thread RTKListenThread = null;
        /// <summary>
        /// Named events are shared between processes by name, so this string must match the name
        /// the other process uses exactly. Changing it here alone would stop the two sides from
        /// signalling each other.
        /// </summary>
        private const string ewhName = "BRIVERIA Audio Host ClearVoice Change Event";
        /// <summary>
        /// The event wait handle
        /// </summary>
        EventWaitHandle ewh = null;
        private bool g_bProcExit = false; // Is the application exiting
        private bool g_bHadRunRTKProgram = false;
        private bool g_bRpcConnectOk = false;

        // For Exclusive UWP UI
        private bool g_bExTabSelected = false;
        public bool g_bExclusiveSupport = false;

        #endregion General UI Control

        #region Hardware Sensor UI Control
        // UI Persistence
        private bool g_bDebugAIPT = false;
        private bool g_bChkSupportBI = false;
        private bool g_bGroupClick = false;
        private bool g_bGroupBtnPreview = false;
        private bool g_bGaming = false;
        private bool g_bCommercial = false;
        private bool g_bCCBUNB = false;

        private bool g_bMiniPC = false;
        public bool g_bIntelCVFSupport = false;
        private bool g_bCVFModel = false;
        private bool g_bIntelPSensorByProg = false;
        private bool g_bIntelPSensorChecked = false;
        private bool g_bIntelPSensorInitCall = false;
        private bool g_bIntelPSensorInitCallDone = false;
        private bool g_bAIPT = false;
        private bool g_bBATV3 = false;
        /// <summary>
        /// This is the only flag in the group that starts true, so OLED auto-enable is on unless
        /// something turns it off.
        /// </summary>
        public bool g_bOLEDAutoEnable = true;

        /// <summary>
        /// The app data the plugin opened at start-up; null in a process without package identity
        /// (ApplicationData.Current throws there).
        /// </summary>
        private ApplicationDataContainer UWPLocalSetting = HWSettingPlugin.UWPLocalSetting;
        private StorageFolder UWPLocalFolder = HWSettingPlugin.UWPLocalFolder;
        #endregion Hardware Sensor UI Control

        #region CVF Sensor UI Control
        private bool g_bDebugIntelCVF = false;
        /// <summary>
        /// The three event names below are shared between processes by name. Each must stay
        /// byte-for-byte identical to the name the other process opens, or the signals are never
        /// seen.
        /// </summary>
        private const string hSyncEventName = "BRIVERIA AsMonStartupTask PSensor Synchronize Event";
        private const string hModeEventName = "BRIVERIA AsMonStartupTask PSensor Mode Event";
        private const string hUWPEventName = "BRIVERIA TaldeNo CVF PSensor Mode Event";
        /// <summary>
        /// These handles have no initializer, so they stay null until an event is created or
        /// opened. Code that waits on or sets them must allow for null.
        /// </summary>
        private EventWaitHandle ewhSync = null;
        private EventWaitHandle ewhMode = null;
        private EventWaitHandle ewhUWP = null;
        /// <summary>
        /// Only g_bResUWP has an explicit initializer, but C# fields default to false, so all three
        /// start false.
        /// </summary>
        private bool g_bResSync, g_bResMode, g_bResUWP = false;
        private bool g_bIntelCVFChecked = false;
        private bool g_bIntelCVFInitCall = false;
        private bool g_bIntelCVFInitCallDone = false;
        /// <summary>
        /// This thread is null until a listener is started, so stopping or joining it must check
        /// for null first.
        /// </summary>
        private Thread CVFListenThread = null;
        #endregion CVF Sensor UI Control

        #region Oled Control
        /// <summary>
        /// This starts at 0, and that value is in place before any OLED dim value has been sent.
        /// </summary>
        private int g_nOLEDDimSendBI = 0;
        #endregion
        /// <summary>
        /// for debug
        /// </summary>
        private bool g_bDebugIGOMIC3MIC = false;

        private bool g_bDebugToast = false;

        // The named elements of the page are declared by CalbeLorPage.xaml (markup-compiler generated).

        /// <summary>
        /// Import from kernel32, Get Private Profile String, it is used to get string from ini file
        /// </summary>
        /// <param name="lpAppName">
        /// Application Name
        /// </param>
        /// <param name="lpKeyName">
        /// Key Name
        /// </param>
        /// <param name="lpDefault">
        /// Default
        /// </param>
        /// <param name="lpReturnedString">
        /// Returned String
        /// </param>
        /// <param name="nSize">
        /// Size
        /// </param>
        /// <param name="lpFileName">
        /// File Name
        /// </param>
        /// <returns>
        /// The result in Integer
        /// </returns>
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        public static extern int GetPrivateProfileString(
            string lpAppName,
            string lpKeyName,
            string lpDefault,
            StringBuilder lpReturnedString,
            int nSize,
            string lpFileName);

        /// <summary>
        /// DllImport defaults to CharSet.Ansi here. That binds this call and
        /// GetPrivateProfileString to their ANSI entry points, so section names, keys, values and
        /// file paths pass through the system ANSI code page.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern bool WritePrivateProfileString(
          string lpAppName,
          string lpKeyName,
          string lpString,
          string lpFileName);
    }
}
