/*
 * Holds process-wide state for OptimizationManager, the numeric function codes it uses, the native
 * callback signatures and a ServiceStatus check. Feature states live in public static fields, so
 * every instance and caller reads and writes the same values; most numeric states start at -1 and
 * strings start empty. Function_Number places getter codes in blocks of 16 per feature group and
 * setter codes in the 0x0100 range. The callback delegates pass an int function number, an int and
 * a string across the native boundary. IsAvailableTaskAsync checks hardware before the RPC handle
 * and connection, and IsAppInstalledAsync asks the Windows launcher whether a package can handle a
 * URI.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Windows.Foundation;

namespace LorneTor.Service
{
	public partial class OptimizationManager : IService
	{
        /// <summary>
        /// Static, so one value is shared by all instances and threads; being public, nBattery and
        /// most fields below can be changed from anywhere in the program.
        /// </summary>
        public static int nBattery = -1;
        /// <summary>
        /// nFanCtrl and nFnSwitch have no access modifier, so unlike their neighbours they are
        /// private to OptimizationManager.
        /// </summary>
        static int nFanCtrl = -1;
        static int nFnSwitch = -1;

        /// <summary>
        /// Each battery-health option keeps a bool and an int together; unlike most states here,
        /// both start at false and 0 rather than -1.
        /// </summary>
        public static bool bBatteryHealthACIn = false;
        public static int nBatteryHealthACIn = 0;
        public static bool bBatteryHealthFullCharge = false;
        public static int nBatteryHealthFullCharge = 0;
        public static bool bBatteryHealthWarranty = false;
        public static int nBatteryHealthWarranty = 0;
        public static bool bBatteryHealthCharging = false;
        public static int nBatteryHealthCharging = 0;

        public static int nSplendid = -1;
        public static int nEnhance = -1;
        public static bool bSupportSplendidManual = false;
        public static int nSplendidManual = -1;
        public static bool bSupportSplendidEyecare = false;
        public static int nSplendidEyecare = -1;

        public static int nFanModeSupported = -1;
        public static int nSmartAntenna = -1;
        public static int nWiFiRoaming = -1;
        public static bool isDisableSplendid = false;
        public static int nDisableSplendid = 0;

        public static int nDesktopLEDStatus = -1;

        /// <summary>
        /// The CP fields mirror the Splendid fields above field for field with the same starting
        /// values, except that nEnhance has no CP counterpart; strCPSplendid and its color-space
        /// fields likewise mirror strSplendid's group.
        /// </summary>
        public static int nCPSplendid = -1;
        public static bool bSupportCPSplendidManual = false;
        public static int nCPSplendidManual = -1;
        public static bool bSupportCPSplendidEyecare = false;
        public static int nCPSplendidEyecare = -1;
        public static bool isDisableCPSplendid = false;
        public static int nDisableCPSplendid = 0;
        public static bool isDisableRoaming = false;

        public static int nLinkStatus = -1;
        public static int nSarWifi = -1;
        public static int nDataFocus = -1;

        public static int nGamingStatus = -1;

        public static int nFanModeDescription = -1;


        /// <summary>
        /// Noise-canceling state pairs each int with a string, for both the current and the default
        /// speaker and mic; these ints start at -1.
        /// </summary>
        public static int nNoiseCancelingSpeaker = -1;
		public static string strNoiseCancelingSpeaker = "";
		public static int nDefaultNoiseCancelingSpeaker = -1;
		public static string strDefaultNoiseCancelingSpeaker = "";

		public static int nNoiseCancelingMic = -1;
		public static string strNoiseCancelingMic = "";
		public static int nDefaultNoiseCancelingMic = -1;
		public static string strDefaultNoiseCancelingMic = "";
		public static bool isDefaultNoiseCancelingMicInternal = false;
		public static bool isDefaultNoiseCanceling3MicInternal = false;
		public static bool isDefaultNoiseCanceling3MicMachine = false;
		public static bool isDefaultIGOSPK3MicMachine = false;

		/// <summary>
		/// ClearVoice values start at -5, not the -1 used by the noise-canceling fields above, so
		/// any test against the starting value must use -5 for this group.
		/// </summary>
		public static int nClearVoiceSpeaker = -5;
		public static string strClearVoiceSpeaker = "";
		public static int nDefaultClearVoiceSpeaker = -5;
		public static string strDefaultClearVoiceSpeaker = "";

		public static int nClearVoiceMic = -5;
		public static string strClearVoiceMic = "";
		public static int nDefaultClearVoiceMic = -5;
		public static string strDefaultClearVoiceMic = "";
		public static bool isDefaultClearVoiceMicInternal = false;
		public static bool isDefaultClearVoiceMicGen5Internal = false;
		public static bool isDefaultClearVoiceMicGen5Machine = false;
		public static bool isDefaultClearVoiceSpkGen5Machine = false;

		public static bool bNoiseCancelingStatusDone = false;
		public static int nNoiseCancelingStatus = -1;
		public static string strNoiseCancelingStatus = "";
		public static bool bClearVoiceStatusDone = false;
		public static int nClearVoiceStatus = -1;
		public static string strClearVoiceStatus = "";

        public static int nOLEDProtect = -1;
        public static int nSeamlessTouchpad = -1;
        public static int nDTFanMode = -1;
        public static int nExclusiveAPanel = -1;
        public static int nOLEDPanel = -1;
        public static int nOLEDTaskbar = -1;
        public static int nNumberPad = -1;
        public static int nForcePad = -1;
        public static int nRefreshRate = -1;
        public static string strRefreshRate = "";
        public static int nCameraExtension = -1;
        public static bool bCameraExtIntel = false;
        public static int nCameraExtIntelSupport = -1;
        public static bool bCameraExtMorpho = false;
        public static bool bCameraExtMMX = false;
        public static int nCameraExtMMX3DAudio = -1;
        public static string strSplendid = "";
        public static int nSplendidColorSpace = -1;
        public static int nSplendidDcScale = -1;
        public static bool bSplendidColorSpaceSRGB = false;
        public static bool bSplendidColorSpaceDCIP3 = false;
        public static bool bSplendidColorSpaceDISPLAYP3 = false;

        public static int nAutoKeyboardLight = -1;
        public static bool bAKSBrighten = false;
        public static bool bAKSDim = false;

        public static int nMuxSwitch = -1;
        public static string strMuxSetRet = "";
        public static bool bSupBitLockerOff = false;
        public static string strBattery = "";

        public static string strCPSplendid = "";
        public static int nCPSplendidColorSpace = -1;
        public static int nCPSplendidDcScale = -1;
        public static bool bCPSplendidColorSpaceSRGB = false;
        public static bool bCPSplendidColorSpaceDCIP3 = false;
        public static bool bCPSplendidColorSpaceDISPLAYP3 = false;
        public static int nStylusLock = -1;
        public static int nPrecisionTouchpad = -1;
        public static int nHibernate = -1;

        public static int nEllipticSensor = -1;
        public static bool bEllipticSensorWAL = false;
        public static bool bEllipticSensorWOA = false;
        public static int nEllipticSensorValue = -1;
        public static bool bEllipticSensorFlip = false;
        public static int nEllipticSensorLock = -1;


        /// <summary>
        /// Wait is 0, so a default-initialized CheckResultType reads as Wait.
        /// </summary>
        public enum CheckResultType
        {
            Wait = 0,
            ShowSplendid = 1,
            HideSplendid = 2
        }

        /// <summary>
        /// These numbers differ from LorneTor.SplendidMode for the same modes: Normal_Mode is 1
        /// here but SPLENDID_NORMAL_MODE is 2, Vivid is 2 here versus 3, while Manual and EyeCare
        /// agree at 6 and 7; convert by name, not by casting. Not_Support is 0x1E, which is 30.
        /// </summary>
        public enum ModeType
        {
            Unknow = 0,
            Normal_Mode = 1,
            Vivid_Mode = 2,
            Video_Enhance_on = 3,
            Video_Enhance_off = 4,
            Reset_Color_Mode = 5,
            Manual_Mode = 6,
            EyeCare_Mode = 7,
            Not_Support = 0x1E
        }

        /// <summary>
        /// Nested and private, so inside OptimizationManager this type hides
        /// LorneTor.Function_Number, which numbers functions differently (there
        /// Func_SetBatteryHealth is 6, here 0x0101). Members without a value take the previous one
        /// plus one: Func_GetQuietFanMode is 2 and Func_GetSplendidCPanelMonitorStatus is 26.
        /// </summary>
        enum Function_Number
        {
            /// <summary>
            /// Getter groups start at 1, 17, 33, 49, 65, 81, 97, 113 and 129, that is 0x01, 0x11,
            /// 0x21 up to 0x81, one block of 16 per group; codes 8 to 16, for example, are
            /// unassigned.
            /// </summary>
            Func_GetBatteryHealthMode = 1,
            Func_GetQuietFanMode,
            Func_GetFnSwitchMode,
            Func_GetBatteryHealthACIn,
            Func_GetBatteryHealthFullCharge,
            Func_GetBatteryHealthWarranty,
            Func_GetBatteryHealthCharging,
            Func_GetSplendidEnhanceMode = 17,
            Func_GetSplendidColorMode,
            Func_GetSplendidCheckOtherApp,
            Func_GetSplendidManualMode,
            Func_GetSplendidEyecareMode,
            Func_GetSplendidHDRStatus,
            Func_GetSplendidCPanelColorMode,
            Func_GetSplendidCPanelManualMode,
            Func_GetSplendidCPanelEyecareMode,
            Func_GetSplendidCPanelMonitorStatus,

            Func_GetVersionString = 33,
            Func_GetFanModeSupported,
            Func_GetFanModeDescription,

            Func_GetSmartAntennaMode = 49,
            Func_GetWiFiRoaming,
            Func_GetRFPowerTable,
            Func_GetDataFocus, 

            Func_GetDesktopLEDStatus = 65,
            Func_GetDesktopFanMode,

            Func_GetLinkStatus = 81,

            Func_GetGamingSeriesStatus = 97,

            /// <summary>
            /// Noise-canceling and ClearVoice queries take 98 to 102 and 103 to 107, each in the
            /// order speaker, mic, status, default speaker, default mic.
            /// </summary>
            Func_GetNoiseCancelingSpeaker = 98,
			Func_GetNoiseCancelingMic = 99,
			Func_GetNoiseCancelingStatus = 100,
			Func_GetNoiseCancelingDefaultSpeaker = 101,
			Func_GetNoiseCancelingDefaultMic = 102,

			Func_GetClearVoiceSpeaker = 103,
			Func_GetClearVoiceMic = 104,
			Func_GetClearVoiceStatus = 105,
			Func_GetClearVoiceDefaultSpeaker = 106,
			Func_GetClearVoiceDefaultMic = 107,

            Func_GetOLEDProtect = 113,
            Func_GetSeamlessTouchpad,
            Func_GetExclusiveAPanel,
            Func_GetOLEDPanel,
            Func_GetOLEDTaskbar,
            /// <summary>
            /// The explicit 122 skips 118 to 121, so Func_GetForcePad through
            /// Func_GetPrecisionTouchpad are 123 to 127, and 128 stays unassigned before
            /// Func_GetCameraExtension at 129.
            /// </summary>
            Func_GetNumberPad = 122,
            Func_GetForcePad,
            Func_GetRefreshRate,
            Func_GetMuxSwitch,
            Func_GetStylus,
            Func_GetPrecisionTouchpad,
            Func_GetCameraExtension = 129,
            Func_GetAutoKeyboardLight,
            Func_GetHibernateHelper,
            Func_GetEllipticSensor,

            /// <summary>
            /// Most setters equal 0x0100 plus their getter's code: Func_GetOLEDProtect is 113
            /// (0x71) and Func_SetOLEDProtect is 0x0171, and Func_SetBatteryHealthCharging is
            /// 0x0107 for getter 7. The Splendid setters, Func_SetAppFolder and
            /// Func_SetClearVoiceStatus (0x0165, while its getter is 105, 0x69) do not line up this
            /// way, so look codes up rather than computing them.
            /// </summary>
            Func_SetBatteryHealth = 0x0101,
            Func_SetQuietFan,
            Func_SetFnSwitch,
            Func_SetBatteryHealthACIn,
            Func_SetBatteryHealthFullCharge,
            Func_SetBatteryHealthCharging = 0x0107,
            /// <summary>
            /// The Splendid setters run 0x0111 to 0x0119 in declaration order, so
            /// Func_SetSplendidColorSpace is 0x0118 and Func_SetSplendidCPanelColorSpace is 0x0119.
            /// </summary>
            Func_SetSplendid = 0x0111,
            Func_SetSplendidManual,
            Func_SetSplendidEyecare,
            Func_SetSplendidCPanel,
            Func_SetSplendidCPanelManual,
            Func_SetSplendidCPanelEyecare,
            Func_SetSplendidDimming,
            Func_SetSplendidColorSpace,
            Func_SetSplendidCPanelColorSpace,

            Func_SetAppFolder = 0x0121,

            Func_SetSmartAntenna = 0x0131,
            Func_SetWiFiRoaming,
            Func_SetRFPowerTable,
            Func_SetDataFocus,

            Func_SetDesktopLEDStatus = 0x0141,
            Func_SetDesktopFanMode,

            Func_SetNoiseCancelingStatus = 0x0164,
			Func_SetClearVoiceStatus = 0x0165,

            Func_SetOLEDProtect = 0x0171,
            Func_SetSeamlessTouchpad,
            /// <summary>
            /// Jumping to 0x0175 leaves 0x0173 and 0x0174 without setters, matching getters 115 and
            /// 116, which have none.
            /// </summary>
            Func_SetOLEDTaskbar = 0x0175,
            Func_SetNumberPad = 0x017A,
            Func_SetRefreshRate = 0x017C,
            Func_SetMuxSwitch,
            Func_SetStylus,
            Func_SetPrecisionTouchpad,
            Func_SetCameraExtension = 0x0181,
            Func_SetAutoKeyboardLight,
            Func_SetHibernateHelper,
            Func_SetEllipticSensor

        }

        /// <summary>
        /// Static lock objects, so a lock on RTKStatusLock or syncRoot excludes callers across all
        /// instances; readonly keeps RTKStatusLock from being replaced.
        /// </summary>
        private static readonly object RTKStatusLock = new object();
        private static object syncRoot = new object();
        
        /// <summary>
        /// Starts as SoftwareNotAvailable, so readers see the Splendid service as unavailable until
        /// some code assigns another status.
        /// </summary>
        public static ServiceStatus SplendidSrvStatus = ServiceStatus.SoftwareNotAvailable;
        
        public static int otherAppInstall = 0;
        public static bool IsGameVisualInstalled = false;

        
        public static bool g_bInstanceRun = false;
        private static bool g_bRTKStatusUpdating = false;
        
        //callback function
        delegate void CallbackForOptimization(int nFunc, int nData, string lpstrData);
        /// <summary>
        /// Both delegates take two ints and a string; only this one fixes the string's native form,
        /// while CallbackForOptimization uses the runtime's default marshaling for delegate string
        /// parameters.
        /// </summary>
        delegate void CallbackForOptimizationEx(int nFunc, int nData, [MarshalAs(UnmanagedType.LPWStr)] string lpstrData); // native string is wchar_t*, WINAPI uses UTF-16
        
        /// <summary>
        /// Runs its checks in a fixed order: device, then RPC handle, then connection flag, and the
        /// first failure decides the result. A missing device gives HardwareNotAvailable, while a
        /// zero rpc_client or a false isRpcConnectOk both give SoftwareNotAvailable. Only these two
        /// values and Available can be returned, never OtherServiceExist or NotSupport. Exceptions
        /// from IsDeviceExistAsync are not caught here.
        /// </summary>
        private async Task<ServiceStatus> IsAvailableTaskAsync()
        {
            var IsDeviceExist = await IsDeviceExistAsync();
            if (IsDeviceExist)
            {
                // A zero handle fails here whatever isRpcConnectOk holds, so the connection flag
                // is consulted only for a non-zero handle.
                if (OptimizationManager.rpc_client.Equals(IntPtr.Zero))
                    return ServiceStatus.SoftwareNotAvailable; 

                if(!OptimizationManager.isRpcConnectOk)
                    return ServiceStatus.SoftwareNotAvailable; 

                return ServiceStatus.Available;
            }
            else
                return ServiceStatus.HardwareNotAvailable;
        }

        /// <summary>
        /// Returns true when the launcher reports Available or NotSupported for packageName and
        /// false for any other status. It also returns false after logging when the query throws,
        /// so callers cannot tell a failed query from a missing package.
        /// </summary>
        public async Task<bool> IsAppInstalledAsync(string packageName)
        {
            // Define the URI that can either be a standard web URL or a custom scheme to launch a custom app.
            try
            {
                // The fixed URI is only the probe passed to QueryUriSupportAsync; the answer
                // depends on the package named by packageName.
                Uri uri = new Uri("mailto:user@mail.example");

                // With LaunchQuerySupportType.Uri and a package family name, the launcher reports
                // whether that package can handle the URI without launching anything.
                var appInstalled = await Windows.System.Launcher.QueryUriSupportAsync(uri, Windows.System.LaunchQuerySupportType.Uri,
                            packageName);

                // For example, AppNotInstalled, AppUnavailable or Unknown falls to the else branch
                // and returns false.
                if (appInstalled == Windows.System.LaunchQuerySupportStatus.Available ||
                    appInstalled == Windows.System.LaunchQuerySupportStatus.NotSupported)
                {
                    WpfApp1.CydaVia.MetroEventSource.Log.FunctionInner(className, $"{packageName} appInstalled true", "IsAppInstalledAsync");
                    return true;
                }
                else
                {
                    WpfApp1.CydaVia.MetroEventSource.Log.FunctionInner(className, $"{packageName} appInstalled false", "IsAppInstalledAsync");
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The exception is written to both logs and swallowed, and execution continues to
                // the final return false.
                await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, "OptManager IsAppInstalled exception" + ex.Message);
                WpfApp1.CydaVia.MetroEventSource.Log.FunctionException(className, ex.Message, ex.StackTrace, "IsAppInstalledAsync");
            }
            
            return false;
        }
    }
}
