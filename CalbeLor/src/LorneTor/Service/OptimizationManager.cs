/*
 * Wraps a native RPC client library in a lazily created singleton that connects, registers two
 * result callbacks and then awaits a reporting session. The Instance getter creates the object
 * under a lock and calls InitRPCConnection, retrying while isRpcConnectOk stays false.
 * InitRPCConnection obtains the client handle, keeps the callback delegates alive in static
 * fields, resets the cached setting values and awaits StartReporting; the connection flag is
 * raised just before that await and lowered when it completes. Every imported function takes the
 * shared static rpc_client handle as its last argument, and the finalizer stops reporting and then
 * closes that handle.
 */
using System;
using System.Threading.Tasks;
using Windows.Storage;
using System.Runtime.InteropServices;
using Windows.ApplicationModel;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Data;
using System.Threading;

using WpfApp1.CydaVia;
using WpfApp1;
using WpfApp1.Log;


namespace LorneTor.Service
{
	public partial class OptimizationManager : IService
	{
		/// <summary>
		/// Holds the delegate handed to native code as a function pointer; a delegate passed
		/// through P/Invoke must stay reachable, or the garbage collector may free it while the
		/// library can still call it, so it is kept in a static field rather than a local.
		/// </summary>
		private static OptimizationManager.CallbackForOptimization mInstanceForOptimization;

		/// <summary>
		/// Same lifetime rule as the field above, for the second callback registered on the same
		/// handle.
		/// </summary>
		private static OptimizationManager.CallbackForOptimizationEx mInstanceForOptimizationEx;

		/// <summary>
		/// Volatile so that a thread passing the unlocked null check in Instance sees a fully
		/// published reference, which double-checked locking depends on.
		/// </summary>
		private static volatile OptimizationManager instance;

		/// <summary>
		/// Written only by InitRPCConnection: true from just before StartReporting is awaited until
		/// that await finishes, false after a failed handle request or once reporting ends.
		/// Instance reads it to decide whether to retry.
		/// </summary>
		public static bool isRpcConnectOk;

		/// <summary>
		/// One handle shared by every call in the class; each connection attempt overwrites it, and
		/// the finalizer closes whatever value it holds at that time.
		/// </summary>
		private static IntPtr rpc_client;

		/// <summary>
		/// Source name passed to MetroEventSource for entry, exit and step events.
		/// </summary>
		private const string className = "OptimizationManager";

		/// <summary>
		/// Channel name for ordinary progress lines written through UWPLog.
		/// </summary>
		private const string LogClassName = "HWSettingsOpt";

		/// <summary>
		/// Channel name that receives the same failure and end-of-reporting messages, each prefixed
		/// with a bracketed tag.
		/// </summary>
		private const string LogErrorName = "HardwareSettings_ErrorCode";

		/// <summary>
		/// Appended to the log line written when reporting starts; InitRPCConnection calls
		/// GetServiceVersion before that line is built.
		/// </summary>
		private static string OptSrvVersion;

		public static string OptCheckResult;

		/// <summary>
		/// Fills rpcClient with the handle used by every other import; InitRPCConnection judges
		/// success by whether that handle is nonzero, not by the returned code.
		/// </summary>
		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptRpcClientInitialize")]
		private static extern long MyOptRpcClientInitialize(out IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptRpcClientClose")]
		private static extern long MyOptRpcClientClose(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetBatteryHealthModeFunc")]
		private static extern long MyOptGetBatteryHealthModeFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetQuietFanModeFunc")]
		private static extern long MyOptGetQuietFanModeFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetFnSwitchModeFunc")]
		private static extern long MyOptGetFnSwitchModeFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetSplendidEnhanceModeFunc")]
		private static extern long MyOptGetSplendidEnhanceModeFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetSplendidColorModeFunc")]
		private static extern long MyOptGetSplendidColorModeFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetSplendidCheckOtherAPPFunc")]
		private static extern long MyOptGetSplendidCheckOtherAPPFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetVersionStringFunc")]
		private static extern long MyOptGetVersionStringFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetBatteryHealthFunc")]
		private static extern long MyOptSetBatteryHealthFunc(int nValue, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetQuietFanFunc")]
		private static extern long MyOptSetQuietFanFunc(int nValue, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetFnSwitchFunc")]
		private static extern long MyOptSetFnSwitchFunc(int nValue, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetSplendidFunc")]
		private static extern long MyOptSetSplendidFunc(int nValue, IntPtr rpcClient);

		/// <summary>
		/// Cdecl and CharSet.Unicode make the string reach native code as a UTF-16 pointer with the
		/// caller cleaning the stack; imports without these settings use the platform default
		/// calling convention.
		/// </summary>
		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetAppFolderFunc", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		private static extern long MyOptSetAppFolderFunc(string folderString, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptStartReportingFunc")]
		private static extern long MyOptStartReportingFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptStopReportingFunc")]
		private static extern long MyOptStopReportingFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetBatteryHealthACInFunc")]
		private static extern long MyOptGetBatteryHealthACInFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetBatteryHealthFullChargeFunc")]
		private static extern long MyOptGetBatteryHealthFullChargeFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetBatteryHealthWarrantyFunc")]
		private static extern long MyOptGetBatteryHealthWarrantyFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetBatteryHealthChargingFunc")]
		private static extern long MyOptGetBatteryHealthChargingFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetSplendidManualModeFunc")]
		private static extern long MyOptGetSplendidManualModeFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetSplendidEyecareModeFunc")]
		private static extern long MyOptGetSplendidEyecareModeFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetFanModeSupportedFunc")]
		private static extern long MyOptGetFanModeSupportedFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetBatteryHealthACInFunc")]
		private static extern long MyOptSetBatteryHealthACInFunc(int nValue, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetBatteryHealthFullChargeFunc")]
		private static extern long MyOptSetBatteryHealthFullChargeFunc(int nValue, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetBatteryHealthChargingFunc")]
		private static extern long MyOptSetBatteryHealthChargingFunc(int nValue, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetSplendidManualFunc")]
		private static extern long MyOptSetSplendidManualFunc(int nValue, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetSplendidEyecareFunc")]
		private static extern long MyOptSetSplendidEyecareFunc(int nValue, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetSmartAntennaModeFunc")]
		private static extern long MyOptGetSmartAntennaModeFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetSmartAntennaFunc")]
		private static extern long MyOptSetSmartAntennaFunc(int nValue, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetSplendidHDRStatusFunc")]
		private static extern long MyOptGetSplendidHDRStatusFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetDesktopLEDStatusFunc")]
		private static extern long MyOptGetDesktopLEDStatusFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetDesktopLEDStatusFunc")]
		private static extern long MyOptSetDesktopLEDStatusFunc(int nValue, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetWiFiRoamingFunc")]
		private static extern long MyOptGetWiFiRoamingFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetWiFiRoamingFunc")]
		private static extern long MyOptSetWiFiRoamingFunc(int nValue, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetSplendidCPanelColorModeFunc")]
		private static extern long MyOptGetSplendidCPanelColorModeFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetSplendidCPanelManualModeFunc")]
		private static extern long MyOptGetSplendidCPanelManualModeFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetSplendidCPanelEyecareModeFunc")]
		private static extern long MyOptGetSplendidCPanelEyecareModeFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetSplendidCPanelMonitorStatusFunc")]
		private static extern long MyOptGetSplendidCPanelMonitorStatusFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetSplendidCPanelFunc")]
		private static extern long MyOptSetSplendidCPanelFunc(int nValue, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetSplendidCPanelManualFunc")]
		private static extern long MyOptSetSplendidCPanelManualFunc(int nValue, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetSplendidCPanelEyecareFunc")]
		private static extern long MyOptSetSplendidCPanelEyecareFunc(int nValue, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetLinkStatusFunc")]
		private static extern long MyOptGetLinkStatusFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetRFPowerTableFunc")]
		private static extern long MyOptGetRFPowerTableFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetRFPowerTableFunc")]
		private static extern long MyOptSetRFPowerTableFunc(int nValue, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetDataFocusFunc")]
		private static extern long MyOptGetDataFocusFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetDataFocusFunc")]
		private static extern long MyOptSetDataFocusFunc(int nValue, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetGamingStatusFunc")]
		private static extern long MyOptGetGamingStatusFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetFanModeDescriptionFunc")]
		private static extern long MyOptGetFanModeDescriptionFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetNoiseCancelingSpeakerFunc")]
		private static extern long MyOptGetNoiseCancelingSpeakerFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetNoiseCancelingMicFunc")]
		private static extern long MyOptGetNoiseCancelingMicFunc(IntPtr rpcClient);

		/// <summary>
		/// The string-taking imports all use Cdecl with Unicode marshalling, and in each one the
		/// handle still comes last, so argument order must match the native export exactly.
		/// </summary>
		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetNoiseCancelingStatusFunc", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		private static extern long MyOptGetNoiseCancelingStatusFunc(string UUIDString, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetNoiseCancelingStatusFunc", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		private static extern long MyOptSetNoiseCancelingStatusFunc(string UUIDString, int nValue, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetNoiseCancelingDefaultSpeakerFunc")]
		private static extern long MyOptGetNoiseCancelingDefaultSpeakerFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetNoiseCancelingDefaultMicFunc")]
		private static extern long MyOptGetNoiseCancelingDefaultMicFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetClearVoiceSpeakerFunc")]
		private static extern long MyOptGetClearVoiceSpeakerFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetClearVoiceMicFunc")]
		private static extern long MyOptGetClearVoiceMicFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetClearVoiceStatusFunc", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		private static extern long MyOptGetClearVoiceStatusFunc(string UUIDString, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetClearVoiceStatusFunc", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		private static extern long MyOptSetClearVoiceStatusFunc(string UUIDString, int nValue, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetClearVoiceDefaultSpeakerFunc")]
		private static extern long MyOptGetClearVoiceDefaultSpeakerFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetClearVoiceDefaultMicFunc")]
		private static extern long MyOptGetClearVoiceDefaultMicFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetOLEDProtectFunc")]
		private static extern long MyOptGetOLEDProtectFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetOLEDProtectFunc")]
		private static extern long MyOptSetOLEDProtectFunc(int nValue, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetSeamlessTouchpadFunc")]
		private static extern long MyOptGetSeamlessTouchpadFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetSeamlessTouchpadFunc")]
		private static extern long MyOptSetSeamlessTouchpadFunc(int nValue, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetDesktopFanModeFunc")]
		private static extern long MyOptGetDesktopFanModeFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetDesktopFanModeFunc")]
		private static extern long MyOptSetDesktopFanModeFunc(int nValue, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetExclusiveAPanelFunc")]
		private static extern long MyOptGetExclusiveAPanelFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetOLEDPanelFunc")]
		private static extern long MyOptGetOLEDPanelFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetOLEDTaskbarFunc")]
		private static extern long MyOptGetOLEDTaskbarFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetOLEDTaskbarFunc")]
		private static extern long MyOptSetOLEDTaskbarFunc(int nValue, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetNumberPadFunc")]
		private static extern long MyOptGetNumberPadFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetNumberPadFunc")]
		private static extern long MyOptSetNumberPadFunc(int nValue, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetForcePadFunc")]
		private static extern long MyOptGetForcePadFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetRefreshRateFunc")]
		private static extern long MyOptGetRefreshRateFunc(IntPtr rpcClient);

		/// <summary>
		/// Takes both a number and a string before the handle; the string is marshalled as UTF-16.
		/// </summary>
		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetRefreshRateFunc", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		private static extern long MyOptSetRefreshRateFunc(int nValue, string RateString, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetCameraExtensionFunc")]
		private static extern long MyOptGetCameraExtensionFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetCameraExtensionFunc")]
		private static extern long MyOptSetCameraExtensionFunc(int nValue, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetSplendidColorSpaceFunc")]
		private static extern long MyOptSetSplendidColorSpaceFunc(int nValue, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetAutoKeyboardLightFunc")]
		private static extern long MyOptGetAutoKeyboardLightFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetAutoKeyboardLightFunc")]
		private static extern long MyOptSetAutoKeyboardLightFunc(int nValue, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetSplendidDimmingFunc")]
		private static extern long MyOptSetSplendidDimmingFunc(int nValue, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetMuxSwitchFunc")]
		private static extern long MyOptGetMuxSwitchFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetMuxSwitchFunc", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		private static extern long MyOptSetMuxSwitchFunc(int nValue, string MuxString, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetSplendidCPanelColorSpaceFunc")]
		private static extern long MyOptSetSplendidCPanelColorSpaceFunc(int nValue, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetStylusFunc")]
		private static extern long MyOptGetStylusFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetStylusFunc")]
		private static extern long MyOptSetStylusFunc(int nValue, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetPrecisionTouchpadFunc")]
		private static extern long MyOptGetPrecisionTouchpadFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetPrecisionTouchpadFunc")]
		private static extern long MyOptSetPrecisionTouchpadFunc(int nValue, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetHibernateHelperFunc")]
		private static extern long MyOptGetHibernateHelperFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetHibernateHelperFunc")]
		private static extern long MyOptSetHibernateHelperFunc(int nValue, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptGetEllipticSensorFunc")]
		private static extern long MyOptGetEllipticSensorFunc(IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "MyOptSetEllipticSensorFunc")]
		private static extern long MyOptSetEllipticSensorFunc(int nValue, IntPtr rpcClient);

		/// <summary>
		/// Registers the delegate for the given handle; the delegate must outlive the registration,
		/// which is why InitRPCConnection stores it in a static field before passing it here.
		/// </summary>
		[DllImport("RenneDexRpcClient.dll", EntryPoint = "SetCallbackForReturnOptimizationResult", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		private static extern void SetCallbackForReturnOptimizationResult(OptimizationManager.CallbackForOptimization fn, IntPtr rpcClient);

		[DllImport("RenneDexRpcClient.dll", EntryPoint = "SetCallbackForReturnOptimizationResultEx", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		private static extern void SetCallbackForReturnOptimizationResultEx(OptimizationManager.CallbackForOptimizationEx fn, IntPtr rpcClient);

		/// <summary>
		/// Private so that the only way to obtain an object is the Instance getter.
		/// </summary>
		private OptimizationManager()
		{
		}

		/// <summary>
		/// Because the static instance field keeps the singleton reachable, the runtime does not
		/// collect it while that field holds it. Reporting is stopped before the handle is closed,
		/// since the stop call needs the handle still open.
		/// </summary>
		~OptimizationManager()
		{
			MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "Finalize");

			try
			{
				MetroEventSource.Log.FunctionInner(className, "Call StopReporting", "Finalize");
				MyOptStopReportingFunc(rpc_client);

				MetroEventSource.Log.FunctionInner(className, "Call Close", "Finalize");
				MyOptRpcClientClose(rpc_client);
			}
			catch (Exception ex)
			{
				// Any exception from either native call is logged and swallowed, so the exit event
				// below is still written.
				MetroEventSource.Log.FunctionException(className, ex.Message, ex.StackTrace, "Finalize");
			}

			MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "Finalize");
		}

		/// <summary>
		/// Lazily creates the singleton and tries to connect it; callers get the object whether or
		/// not the connection came up and must check isRpcConnectOk themselves.
		/// </summary>
		public static OptimizationManager Instance
		{
			get
			{
				// The unlocked check lets later calls return at once without taking the lock.
				if (OptimizationManager.instance == null)
				{
					lock (OptimizationManager.syncRoot)
					{
						// Checked again inside the lock because another thread may have created
						// the instance between the first check and acquiring the lock; without it
						// two objects and two connections could be made.
						if (OptimizationManager.instance == null)
						{
							MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "Instance");

							// True for the whole span of creation and connection retries, and set
							// back to false once they finish.
							g_bInstanceRun = true;

							// Assigned before connecting because InitRPCConnection works through
							// the static instance field; a thread passing the outer null check can
							// therefore receive the object while retries are still running.
							instance = new OptimizationManager();
							// Returns at the first incomplete await inside InitRPCConnection, so
							// the flag checked next reflects only the synchronous part of the
							// attempt.
							instance.InitRPCConnection();

							if (!isRpcConnectOk)
							{
								// Up to five more attempts: if the first call leaves the flag
								// false, each pass tries again and sleeps 100 ms only when it
								// still failed, so all five failing means six attempts and about
								// 500 ms of sleeping while the lock is held.
								for (int iLoop = 0; iLoop < 5; iLoop++)
								{
									instance.InitRPCConnection();

									if (isRpcConnectOk)
										break;

									// Wait for initialization
									Thread.Sleep(100);
								}
							}

							g_bInstanceRun = false;
						}
					}
				}
				return OptimizationManager.instance;
			}
		}

		/// <summary>
		/// Reads the device flag on a thread-pool thread and exposes the result as a WinRT
		/// IAsyncOperation&lt;bool&gt;.
		/// </summary>
		private Windows.Foundation.IAsyncOperation<bool> IsDeviceExistAsync()
		{
			return Task.Run(() =>
			{
				return BRIVERIADevice.Instance.Device2018Exist;
			}).AsAsyncOperation();
		}

		/// <summary>
		/// Because this is async void, the caller regains control at the first awaited step that
		/// does not complete at once and cannot observe when the method ends; exceptions from the
		/// try body are caught and logged here instead of reaching the caller.
		/// </summary>
		private async void InitRPCConnection()
		{
			try
			{
				MetroEventSource.Log.FunctionInner(className, "Call Initialize", "InitRPCConnection");

				// Cleared first so that the nonzero test below reflects only this attempt.
				rpc_client = (IntPtr)0;

				// The returned code is kept only for the failure log; success is decided by the
				// handle alone.
				long ret = MyOptRpcClientInitialize(out rpc_client);

				// Initialize connection success.
				if (!rpc_client.Equals((IntPtr)0))
				{
					MetroEventSource.Log.FunctionInner(className, "Call Initialize, get rpc_client", "InitRPCConnection");

					MetroEventSource.Log.FunctionInner(className, "prepare set callback", "InitRPCConnection");

					// Delegates are created and stored before registration so the native side
					// never holds a pointer to an unrooted delegate.
					mInstanceForOptimization = new OptimizationManager.CallbackForOptimization(HandlerForOptimization);
					SetCallbackForReturnOptimizationResult(mInstanceForOptimization, rpc_client);

					MetroEventSource.Log.FunctionInner(className, "prepare set callbackEx", "InitRPCConnection");
					mInstanceForOptimizationEx = new OptimizationManager.CallbackForOptimizationEx(HandlerForOptimizationEx);
					SetCallbackForReturnOptimizationResultEx(mInstanceForOptimizationEx, rpc_client);

					// Each successful connection resets the cached values to -1 or false, so
					// nothing read during an earlier connection carries over into the new session.
					nBattery = -1;
					nFanCtrl = -1;
					nFnSwitch = -1;
					bBatteryHealthACIn = false;
					bBatteryHealthFullCharge = false;
					bBatteryHealthWarranty = false;
					bBatteryHealthCharging = false;
					nSplendid = -1;
					nEnhance = -1;
					bSupportSplendidEyecare = false;
					bSupportSplendidManual = false;

					nSmartAntenna = -1;

					// Runs before the start-of-reporting log line is built, so that line can
					// include the version it stores.
					instance.GetServiceVersion();

					// Set before this method's first await, so when control returns to the
					// Instance getter at that await the getter already sees true and stops
					// retrying, provided StartReporting does not complete at once.
					isRpcConnectOk = true;

					MetroEventSource.Log.FunctionInner(className, "Call StartReporting", "InitRPCConnection");

					// Not awaited: the log write runs on a thread-pool thread while StartReporting
					// begins immediately, so the two may happen in either order.
					Task.Run(async () =>
					{
						await UWPLog.WriteLogAsync(LogClassName, "OptManager StartReporting begins..." + "[" + OptSrvVersion + "]");
					});

					// Control stays here for as long as the reporting call's task is pending;
					// everything after it runs only once that task completes.
					await instance.StartReporting();

					// The flag drops back to false as soon as reporting ends, so a later call to
					// Instance will not reconnect because the instance already exists; only code
					// that calls InitRPCConnection again can restore the connection.
					isRpcConnectOk = false;
					await UWPLog.WriteLogAsync(LogClassName, "OptManager StartReporting ends...");
					// The end of reporting is also written to the error channel, tagged
					// differently from the two failure paths.
					await UWPLog.WriteLogAsync(LogErrorName, "[0x01100102]" + "OptManager StartReporting ends...");
				}
				else
				{
					// Reached when the native initializer left the handle at zero; the flag stays
					// false, so the Instance getter keeps retrying while it has attempts left.
					MetroEventSource.Log.FunctionInner(className, "Init RPC server error " + ret + ".\n", "InitRPCConnection");

					isRpcConnectOk = false;
					await UWPLog.WriteLogAsync(LogClassName, "Init RPC server error " + ret + ".\n");
					await UWPLog.WriteLogAsync(LogErrorName, "[0x01100101]" + "Init RPC server error " + ret + ".\n");
				}

				MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "InitRPCConnection");
			}
			catch (Exception ex)
			{
				// Written first to the progress channel and then to the error channel with the
				// same tag as the handle failure path, followed by a MetroEventSource exception
				// event with the stack trace.
				await UWPLog.WriteLogAsync(LogClassName, "OptManager InitRPC exception" + ex.Message);
				await UWPLog.WriteLogAsync(LogErrorName, "[0x01100101]" + "OptManager InitRPC exception" + ex.Message);
				MetroEventSource.Log.FunctionException(className, ex.Message, ex.StackTrace, "InitRPCConnection");
			}
		}
	}
}
