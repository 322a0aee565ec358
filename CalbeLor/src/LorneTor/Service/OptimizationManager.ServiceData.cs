/*
 * Checks whether the optimization service can be used and reads or reports its state through the
 * RPC handle kept in rpc_client. IsAvailableAsync may try to reconnect first, then turns an
 * underscore-separated check string from the service into a ServiceStatus stored in
 * SplendidSrvStatus. GetOptimizationData runs a fixed chain of RPC getters and stops at the first
 * one after which isRpcConnectOk is false. StartReporting and StopReporting make their RPC calls
 * on the thread pool and write any exception to the log once that work has finished. A zero handle
 * means there is no connection: IsAvailableAsync then falls back to a local installation check,
 * and both reporting methods do nothing.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Windows.Foundation;
using WpfApp1;
using Log = WpfApp1.Log;
using CalbeLor;
using WpfApp1.CydaVia;

namespace LorneTor.Service
{
    public partial class OptimizationManager: IService
    {
        /// <summary>
        /// Works out the service status synchronously on the caller's thread: reconnect if needed,
        /// query the service's check string, map it to a ServiceStatus, and then let an installed
        /// GameVisual override the result. Only after all of that is the status wrapped in an
        /// IAsyncOperation. The decision is kept in the shared SplendidSrvStatus field.
        /// </summary>
        public IAsyncOperation<ServiceStatus> IsAvailableAsync()
        {
            MetroEventSource.Log.FunctionInner(className, "IsAvailableAsync is called", "IsAvailableAsync");
            // A reconnect is attempted only while the connection flag is down and g_bInstanceRun
            // is not set. When g_bInstanceRun is set, the state is only logged and the method goes
            // on with whatever handle it already has.
            if (isRpcConnectOk == false)
            {
                if (g_bInstanceRun)
                {
                    MetroEventSource.Log.FunctionInner(className, "!isRpcConnectOk but g_bInstanceRun.", "IsAvailableAsync");
                }
                else
                {
                    // The file log write is fire-and-forget and not awaited, so it may finish
                    // after the event-source entries that follow it.
                    Task.Run(async () => await Log.UWPLog.WriteLogAsync(LogClassName,"OptManager [IsAvailableAsync] !isRpcConnectOk, try connect rpc server again."));
                    MetroEventSource.Log.FunctionInner(className, "!isRpcConnectOk, try connect rpc server again.", "IsAvailableAsync");

                    // This runs before the handle is tested below, so a connection it sets up can
                    // already serve this same call.
                    InitRPCConnection();
                    MetroEventSource.Log.FunctionInner(className, "!isRpcConnectOk, try connect rpc server again -> done.", "IsAvailableAsync");
                }
            }

            // A zero handle skips the service query and falls to the local GameVisual check in the
            // else branch.
            if (!rpc_client.Equals(IntPtr.Zero))
            {
                // The field is cleared before the query so that text left from an earlier query is
                // never parsed. Whatever the field holds after the call is treated as this query's
                // answer.
                OptCheckResult = "";
                Int64 rpc_result = -1;
                rpc_result = MyOptGetSplendidCheckOtherAPPFunc(rpc_client);
                // The query's result goes to updateRpcConnectStatus under the getter's name, the
                // same way every RPC getter in this class reports.
                updateRpcConnectStatus(rpc_result, "MyOptGetSplendidCheckOtherAPPFunc");
                string checkResult = OptCheckResult;
                // A null or empty answer is not parsed at all and leads to SoftwareNotAvailable.
                if (checkResult != null && checkResult != "")
                {
                    // Fields are read by position from 0 to 4, so the answer must carry at least
                    // five underscore-separated values; any fields after the fifth are ignored.
                    // For example, "1_0_0_0_1" gives icmCheck 1, gameVisualCheck 0, alsCheck 0,
                    // otherSoftwareCheck 0 and wmiCheck 1.
                    string[] checkResultList = checkResult.Split('_');
                    // int.TryParse writes 0 to its out value when parsing fails. A field that is
                    // not a number therefore counts as 0, which for icmCheck or wmiCheck is enough
                    // to produce OtherServiceExist below.
                    int icmCheck = 0;
                    int gameVisualCheck = 0;
                    int alsCheck = 0;
                    int otherSoftwareCheck = 0;
                    int wmiCheck = 0;
                    if (int.TryParse(checkResultList[0], out icmCheck))
                    {
                        MetroEventSource.Log.FunctionInner(className, String.Format("checkResultList[0] = {0}", icmCheck), "IsAvailableAsync");
                    }
                    else
                    {
                        MetroEventSource.Log.FunctionInner(className, "checkResultList[0] Error", "IsAvailableAsync");
                    }

                    if (int.TryParse(checkResultList[1], out gameVisualCheck))
                    {
                        MetroEventSource.Log.FunctionInner(className, String.Format("checkResultList[1] = {0}", gameVisualCheck), "IsAvailableAsync");
                    }
                    else
                    {
                        MetroEventSource.Log.FunctionInner(className, "checkResultList[1] Error", "IsAvailableAsync");
                    }

                    if (int.TryParse(checkResultList[2], out alsCheck))
                    {
                        MetroEventSource.Log.FunctionInner(className, String.Format("checkResultList[2] = {0}", alsCheck), "IsAvailableAsync");
                    }
                    else
                    {
                        MetroEventSource.Log.FunctionInner(className, "checkResultList[2] Error", "IsAvailableAsync");
                    }

                    if (int.TryParse(checkResultList[3], out otherSoftwareCheck))
                    {
                        MetroEventSource.Log.FunctionInner(className, String.Format("checkResultList[3] = {0}", otherSoftwareCheck), "IsAvailableAsync");
                    }
                    else
                    {
                        MetroEventSource.Log.FunctionInner(className, "checkResultList[3] Error", "IsAvailableAsync");
                    }

                    if (int.TryParse(checkResultList[4], out wmiCheck))
                    {
                        MetroEventSource.Log.FunctionInner(className, String.Format("checkResultList[4] = {0}", wmiCheck), "IsAvailableAsync");
                        // A wmiCheck of 0, whether parsed or the result of a parse failure, both
                        // triggers the error log here and forces OtherServiceExist further down.
                        if (wmiCheck == 0)
                        {
                            // The error log is written on a fire-and-forget task, so the status
                            // decision below does not wait for it.
                            Task.Run(async () => {
                                // The entry is written only when HWSettingPlugin reports no gaming
                                // session and a platform role other than desktop; otherwise a zero
                                // wmiCheck leaves no error entry.
                                if (!CalbeLor.HWSettingPlugin.g_bGaming && CalbeLor.HWSettingPlugin.ComputerRole != CalbeLor.HWSettingPlugin.POWER_PLATFORM_ROLE.PlatformRoleDesktop)
                                {
                                    await Log.UWPLog.WriteLogAsync(LogErrorName, "[0x01100306]ICM not exist");
                                }
                            });
                        }
                    }
                    else
                    {
                        MetroEventSource.Log.FunctionInner(className, "checkResultList[4] Error", "IsAvailableAsync");
                    }

                    // icmCheck is tested first, so a 0 there decides the result whatever the other
                    // fields hold. For example, "0_0_0_0_1" gives OtherServiceExist.
                    if (icmCheck == 0)
                    {
                        MetroEventSource.Log.FunctionInner(className, "0 - set to OtherServiceExist", "IsAvailableAsync");
                        SplendidSrvStatus = ServiceStatus.OtherServiceExist;
                    }
                    else if ((gameVisualCheck == 1) || (alsCheck == 1) || (otherSoftwareCheck == 1) || (wmiCheck == 0))
                    {
                        // Reached when icmCheck is non-zero but at least one of gameVisualCheck,
                        // alsCheck or otherSoftwareCheck equals exactly 1, or wmiCheck is 0. For
                        // example, "1_0_1_0_1" lands here because alsCheck is 1.
                        MetroEventSource.Log.FunctionInner(className, "1 - set to OtherServiceExist", "IsAvailableAsync");
                        SplendidSrvStatus = ServiceStatus.OtherServiceExist;
                    }
                    else
                    {
                        // Only the values 1 block availability in the three flag fields. For
                        // example, "1_2_0_0_1" still reaches Available because gameVisualCheck is
                        // 2, not 1.
                        MetroEventSource.Log.FunctionInner(className, "2 - set to Available", "IsAvailableAsync");
                        SplendidSrvStatus = ServiceStatus.Available;
                    }                    
                }
                else
                {
                    MetroEventSource.Log.FunctionInner(className, "3 - set to SoftwareNotAvailable", "IsAvailableAsync");
                    SplendidSrvStatus = ServiceStatus.SoftwareNotAvailable;
                }
            }
            else
            {
                // Without a handle the service cannot be asked, so the status rests only on
                // whether GameVisual is installed.
                MetroEventSource.Log.FunctionInner(className, "IsAvailableAsync, rpc_client zero", "IsAvailableAsync");

                IsGameVisualInstalledCheck();
                if (IsGameVisualInstalled)
                {
                    MetroEventSource.Log.FunctionInner(className, "4 - set to OtherServiceExist", "IsAvailableAsync");
                    SplendidSrvStatus = ServiceStatus.OtherServiceExist;
                }
                else
                {
                    MetroEventSource.Log.FunctionInner(className, "5 - set to SoftwareNotAvailable", "IsAvailableAsync");
                    SplendidSrvStatus = ServiceStatus.SoftwareNotAvailable;
                }
            }

            // This check runs on every path and can only move the status to OtherServiceExist,
            // overriding an Available result from the service. It also sets nSplendid and nEnhance
            // to -1. On the zero-handle path, IsGameVisualInstalledCheck is called a second time
            // here.
            IsGameVisualInstalledCheck();
            if (IsGameVisualInstalled)
            {
                MetroEventSource.Log.FunctionInner(className, "6 - set to OtherServiceExist", "IsAvailableAsync");
                SplendidSrvStatus = ServiceStatus.OtherServiceExist;
                nSplendid = -1;
                nEnhance = -1;
            }

            MetroEventSource.Log.FunctionInner(className, "SplendidSrvStatus done, prepare exit", "IsAvailableAsync");
            // The task does no work of its own; it reads SplendidSrvStatus when it runs and hands
            // that value back as the operation's result.
            return Task<ServiceStatus>.Run(async () => {
                return SplendidSrvStatus;
            }).AsAsyncOperation();
        }

        /// <summary>
        /// Reads OptSrvVersion on the thread pool and tries to parse its major number. The returned
        /// status is VersionStatus.Consistency on every path, and a parse failure only adds a log
        /// entry.
        /// </summary>
        public IAsyncOperation<VersionStatus> GetVersionStatusAsync()
        {
            return Task<VersionStatus>.Run(() => {
                MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetVersionStatusAsync");

                var optSrvVersion = OptSrvVersion;
                int nOptSrvVersion;
                // The major number is the text before the first dot. For example, "3.1.0" parses
                // to 3 with no log entry, "x.2" logs an error, and a null version skips the parse
                // entirely.
                if (optSrvVersion != null && !int.TryParse(optSrvVersion.Split('.')[0], out nOptSrvVersion))
                {
                    MetroEventSource.Log.FunctionInner(className, "get Opt Major Version Error", "GetVersionStatusAsync");
                }

                MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetVersionStatusAsync");
                return VersionStatus.Consistency;
            }).AsAsyncOperation();
        }
        /// <summary>
        /// Refreshes the service's settings with one RPC getter after another. After each getter
        /// the result goes to updateRpcConnectStatus, and isRpcConnectOk is read straight away; the
        /// first getter that leaves the flag false ends the run, so every getter after it is
        /// skipped. bFull adds the manual, eyecare, HDR, panel, link and per-device audio getters.
        /// Because the method is async void and its only await is in the catch block, the whole
        /// chain runs synchronously on the caller's thread, and callers cannot await it or see its
        /// exceptions.
        /// </summary>
        public async void GetOptimizationData(bool bFull)
        {
            try
            {
                MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetOptimizationData");

                Int64 rpc_result = -1;
                rpc_result = MyOptGetBatteryHealthModeFunc(rpc_client);
                updateRpcConnectStatus(rpc_result, "MyOptGetBatteryHealthModeFunc");
                // Every early return writes the Out trace first, so each In entry in the event log
                // still has a matching Out.
                if (isRpcConnectOk == false)
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                    return;
                }

                rpc_result = MyOptGetQuietFanModeFunc(rpc_client);
                updateRpcConnectStatus(rpc_result, "MyOptGetQuietFanModeFunc");
                if (isRpcConnectOk == false)
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                    return;
                }
                rpc_result = MyOptGetFnSwitchModeFunc(rpc_client);
                updateRpcConnectStatus(rpc_result, "MyOptGetFnSwitchModeFunc");
                if (isRpcConnectOk == false)
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                    return;
                }
                rpc_result = MyOptGetSplendidEnhanceModeFunc(rpc_client);
                updateRpcConnectStatus(rpc_result, "MyOptGetSplendidEnhanceModeFunc");
                if (isRpcConnectOk == false)
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                    return;
                }
                rpc_result = MyOptGetSplendidColorModeFunc(rpc_client);
                updateRpcConnectStatus(rpc_result, "MyOptGetSplendidColorModeFunc");
                if (isRpcConnectOk == false)
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                    return;
                }
                // The first full-only group adds the manual-mode, eyecare and fan-mode-support
                // queries between the color-mode and HDR steps.
                if (bFull)
                {
                    rpc_result = MyOptGetSplendidManualModeFunc(rpc_client);
                    updateRpcConnectStatus(rpc_result, "MyOptGetSplendidManualModeFunc");
                    if (isRpcConnectOk == false)
                    {
                        MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                        return;
                    }
                    rpc_result = MyOptGetSplendidEyecareModeFunc(rpc_client);
                    updateRpcConnectStatus(rpc_result, "MyOptGetSplendidEyecareModeFunc");
                    if (isRpcConnectOk == false)
                    {
                        MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                        return;
                    }
                    rpc_result = MyOptGetFanModeSupportedFunc(rpc_client);
                    updateRpcConnectStatus(rpc_result, "MyOptGetFanModeSupportedFunc");
                    if (isRpcConnectOk == false)
                    {
                        MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                        return;
                    }
                }
                // The HDR query is a separate block under the same bFull condition, so in a full
                // run it comes straight after the fan-mode-support query.
                if (bFull)
                {
                    rpc_result = MyOptGetSplendidHDRStatusFunc(rpc_client);
                    updateRpcConnectStatus(rpc_result, "MyOptGetSplendidHDRStatusFunc");
                    if (isRpcConnectOk == false)
                    {
                        MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                        return;
                    }
                }
                rpc_result = MyOptGetDesktopLEDStatusFunc(rpc_client);
                updateRpcConnectStatus(rpc_result, "MyOptGetDesktopLEDStatusFunc");
                if (isRpcConnectOk == false)
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                    return;
                }
                rpc_result = MyOptGetWiFiRoamingFunc(rpc_client);
                updateRpcConnectStatus(rpc_result, "MyOptGetWiFiRoamingFunc");
                if (isRpcConnectOk == false)
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                    return;
                }
                rpc_result = MyOptGetSplendidCPanelColorModeFunc(rpc_client);
                updateRpcConnectStatus(rpc_result, "MyOptGetSplendidCPanelColorModeFunc");
                if (isRpcConnectOk == false)
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                    return;
                }
                // In full mode the panel manual, panel eyecare, monitor status and link queries
                // run between the panel color-mode query and the RF power table query.
                if (bFull)
                {
                    rpc_result = MyOptGetSplendidCPanelManualModeFunc(rpc_client);
                    updateRpcConnectStatus(rpc_result, "MyOptGetSplendidCPanelManualModeFunc");
                    if (isRpcConnectOk == false)
                    {
                        MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                        return;
                    }
                    rpc_result = MyOptGetSplendidCPanelEyecareModeFunc(rpc_client);
                    updateRpcConnectStatus(rpc_result, "MyOptGetSplendidCPanelEyecareModeFunc");
                    if (isRpcConnectOk == false)
                    {
                        MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                        return;
                    }
                    rpc_result = MyOptGetSplendidCPanelMonitorStatusFunc(rpc_client);
                    updateRpcConnectStatus(rpc_result, "MyOptGetSplendidCPanelMonitorStatusFunc");
                    if (isRpcConnectOk == false)
                    {
                        MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                        return;
                    }
                    rpc_result = MyOptGetLinkStatusFunc(rpc_client);
                    updateRpcConnectStatus(rpc_result, "MyOptGetLinkStatusFunc");
                    if (isRpcConnectOk == false)
                    {
                        MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                        return;
                    }
                }
                rpc_result = MyOptGetRFPowerTableFunc(rpc_client);
                updateRpcConnectStatus(rpc_result, "MyOptGetRFPowerTableFunc");
                if (isRpcConnectOk == false)
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                    return;
                }
                rpc_result = MyOptGetDataFocusFunc(rpc_client);
                updateRpcConnectStatus(rpc_result, "MyOptGetDataFocusFunc");
                if (isRpcConnectOk == false)
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                    return;
                }
                rpc_result = MyOptGetGamingStatusFunc(rpc_client);
                updateRpcConnectStatus(rpc_result, "MyOptGetGamingStatusFunc");
                if (isRpcConnectOk == false)
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                    return;
                }
                rpc_result = MyOptGetFanModeDescriptionFunc(rpc_client);
                updateRpcConnectStatus(rpc_result, "MyOptGetFanModeDescriptionFunc");
                if (isRpcConnectOk == false)
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                    return;
                }
                // Exactly one set of four audio queries runs: the per-device speaker and mic
                // getters in full mode, or their Default counterparts otherwise.
                if (bFull)
                {
                    rpc_result = MyOptGetNoiseCancelingSpeakerFunc(rpc_client);
                    updateRpcConnectStatus(rpc_result, "MyOptGetNoiseCancelingSpeakerFunc");
                    if (isRpcConnectOk == false)
                    {
                        MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                        return;
                    }
                    rpc_result = MyOptGetNoiseCancelingMicFunc(rpc_client);
                    updateRpcConnectStatus(rpc_result, "MyOptGetNoiseCancelingMicFunc");
                    if (isRpcConnectOk == false)
                    {
                        MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                        return;
                    }
                    rpc_result = MyOptGetClearVoiceSpeakerFunc(rpc_client);
                    updateRpcConnectStatus(rpc_result, "MyOptGetClearVoiceSpeakerFunc");
                    if (isRpcConnectOk == false)
                    {
                        MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                        return;
                    }
                    rpc_result = MyOptGetClearVoiceMicFunc(rpc_client);
                    updateRpcConnectStatus(rpc_result, "MyOptGetClearVoiceMicFunc");
                    if (isRpcConnectOk == false)
                    {
                        MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                        return;
                    }
                }
                else
                {
                    // The non-full path reads the Default variants of the same four
                    // noise-canceling and clear-voice settings.
                    rpc_result = MyOptGetNoiseCancelingDefaultSpeakerFunc(rpc_client);
                    updateRpcConnectStatus(rpc_result, "MyOptGetNoiseCancelingDefaultSpeakerFunc");
                    if (isRpcConnectOk == false)
                    {
                        MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                        return;
                    }
                    rpc_result = MyOptGetNoiseCancelingDefaultMicFunc(rpc_client);
                    updateRpcConnectStatus(rpc_result, "MyOptGetNoiseCancelingDefaultMicFunc");
                    if (isRpcConnectOk == false)
                    {
                        MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                        return;
                    }
                    rpc_result = MyOptGetClearVoiceDefaultSpeakerFunc(rpc_client);
                    updateRpcConnectStatus(rpc_result, "MyOptGetClearVoiceDefaultSpeakerFunc");
                    if (isRpcConnectOk == false)
                    {
                        MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                        return;
                    }
                    rpc_result = MyOptGetClearVoiceDefaultMicFunc(rpc_client);
                    updateRpcConnectStatus(rpc_result, "MyOptGetClearVoiceDefaultMicFunc");
                    if (isRpcConnectOk == false)
                    {
                        MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                        return;
                    }
                }
                rpc_result = MyOptGetOLEDProtectFunc(rpc_client);
                updateRpcConnectStatus(rpc_result, "MyOptGetOLEDProtectFunc");
                if (isRpcConnectOk == false)
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                    return;
                }
                rpc_result = MyOptGetSeamlessTouchpadFunc(rpc_client);
                updateRpcConnectStatus(rpc_result, "MyOptGetSeamlessTouchpadFunc");
                if (isRpcConnectOk == false)
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                    return;
                }
                rpc_result = MyOptGetDesktopFanModeFunc(rpc_client);
                updateRpcConnectStatus(rpc_result, "MyOptGetDesktopFanModeFunc");
                if (isRpcConnectOk == false)
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                    return;
                }
                rpc_result = MyOptGetExclusiveAPanelFunc(rpc_client);
                updateRpcConnectStatus(rpc_result, "MyOptGetExclusiveAPanelFunc");
                if (isRpcConnectOk == false)
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                    return;
                }
                rpc_result = MyOptGetOLEDPanelFunc(rpc_client);
                updateRpcConnectStatus(rpc_result, "MyOptGetOLEDPanelFunc");
                if (isRpcConnectOk == false)
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                    return;
                }
                rpc_result = MyOptGetOLEDTaskbarFunc(rpc_client);
                updateRpcConnectStatus(rpc_result, "MyOptGetOLEDTaskbarFunc");
                if (isRpcConnectOk == false)
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                    return;
                }
                rpc_result = MyOptGetNumberPadFunc(rpc_client);
                updateRpcConnectStatus(rpc_result, "MyOptGetNumberPadFunc");
                if (isRpcConnectOk == false)
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                    return;
                }
                rpc_result = MyOptGetRefreshRateFunc(rpc_client);
                updateRpcConnectStatus(rpc_result, "MyOptGetRefreshRateFunc");
                if (isRpcConnectOk == false)
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                    return;
                }
                rpc_result = MyOptGetCameraExtensionFunc(rpc_client);
                updateRpcConnectStatus(rpc_result, "MyOptGetCameraExtensionFunc");
                if (isRpcConnectOk == false)
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                    return;
                }
                rpc_result = MyOptGetAutoKeyboardLightFunc(rpc_client);
                updateRpcConnectStatus(rpc_result, "MyOptGetAutoKeyboardLightFunc");
                if (isRpcConnectOk == false)
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                    return;
                }
                rpc_result = MyOptGetMuxSwitchFunc(rpc_client);
                updateRpcConnectStatus(rpc_result, "MyOptGetMuxSwitchFunc");
                if (isRpcConnectOk == false)
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                    return;
                }
                rpc_result = MyOptGetStylusFunc(rpc_client);
                updateRpcConnectStatus(rpc_result, "MyOptGetStylusFunc");
                if (isRpcConnectOk == false)
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                    return;
                }
                rpc_result = MyOptGetPrecisionTouchpadFunc(rpc_client);
                updateRpcConnectStatus(rpc_result, "MyOptGetPrecisionTouchpadFunc");
                if (isRpcConnectOk == false)
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                    return;
                }
                rpc_result = MyOptGetHibernateHelperFunc(rpc_client);
                updateRpcConnectStatus(rpc_result, "MyOptGetHibernateHelperFunc");
                if (isRpcConnectOk == false)
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                    return;
                }
                rpc_result = MyOptGetEllipticSensorFunc(rpc_client);
                updateRpcConnectStatus(rpc_result, "MyOptGetEllipticSensorFunc");
                if (isRpcConnectOk == false)
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
                    return;
                }

                // Reached only when every getter in the chain left isRpcConnectOk true.
                MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetOptimizationData");
            }
            catch (Exception e)
            {
                // Any exception from a getter or a status update stops the chain. It is written to
                // the file log and to the event source, and nothing reaches the caller.
                await Log.UWPLog.WriteLogAsync(LogClassName,"OptManager GetData exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "GetOptimizationData");
            }
        }

        /// <summary>
        /// Sends the application folder and then the start request on a thread-pool thread, then
        /// logs any exception once that work has completed. A zero handle sends nothing and raises
        /// no error.
        /// </summary>
        private async Task StartReporting()
        {
            // These locals carry an exception out of the synchronous lambda, so that the awaited
            // file log write can happen after Task.Run completes instead of inside it.
            bool bEx = false;
            string strEx = "";
            await Task.Run(() =>
            {
                MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "StartReporting");

                // Both RPC calls share one try block, so if sending the folder throws, the start
                // request is never made.
                if (!rpc_client.Equals(IntPtr.Zero))
                {
                    MetroEventSource.Log.FunctionInner(className, string.Format("Before MyOptStartReportingFunc"), "StartReporting");
                    try
                    {
                        MetroEventSource.Log.FunctionInner(className, AppDomain.CurrentDomain.BaseDirectory, "StartReporting");
                        // Removes every occurrence of "\TaldeNo\" from the base directory. For
                        // example "C:\Apps\TaldeNo\" becomes "C:\Apps", with no trailing
                        // separator. The folder is sent before reporting starts.
                        MyOptSetAppFolderFunc(AppDomain.CurrentDomain.BaseDirectory.Replace("\\TaldeNo\\", ""), rpc_client);
                        // The start request comes after the folder has been set, keeping the order
                        // the service receives them in.
                        MyOptStartReportingFunc(rpc_client);
                    }
                    catch (Exception e)
                    {
                        MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "StartReporting");
                        bEx = true;
                        strEx = e.Message;
                    }
                    MetroEventSource.Log.FunctionInner(className, string.Format("After MyOptStartReportingFunc"), "StartReporting");
                }

                MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "StartReporting");
            });
            // The flag is set only inside the catch block, so the file log gets an entry only when
            // an RPC call threw.
            if (bEx)
            {
                await Log.UWPLog.WriteLogAsync(LogClassName,"OptManager StartReport exception - " + strEx);
            }
        }

        /// <summary>
        /// Mirrors StartReporting for the stop request, using the same pattern of capturing the
        /// exception on the thread pool and logging it afterwards. A zero handle again makes it do
        /// nothing.
        /// </summary>
        public async Task StopReporting()
        {
            bool bEx = false;
            string strEx = "";
            await Task.Run(() =>
            {
                MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "StopReporting");

                if (!rpc_client.Equals(IntPtr.Zero))
                {
                    try
                    {
                        MyOptStopReportingFunc(rpc_client);
                    }
                    catch (Exception e)
                    {
                        MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "StopReporting");
                        bEx = true;
                        strEx = e.Message;
                    }
                }

                MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "StopReporting");
            });
            if (bEx)
            {
                await Log.UWPLog.WriteLogAsync(LogClassName,"OptManager StopReport exception - " + strEx);
            }
        }

        /// <summary>
        /// Logs the three arguments as received and forwards them unchanged to
        /// HandlerForOptimization. Although the method is marked async void, it contains no await,
        /// so it runs to completion synchronously before returning.
        /// </summary>
        private static async void HandlerForOptimizationEx(int nFunc, int nData, string lpstrData)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "HandlerForOptimizationEx");
            MetroEventSource.Log.FunctionInner(className, string.Format("HandlerForOptimizationEx, nFunc = [{0}], nData = [{1}], lpStrData = [{2}]", nFunc, nData, lpstrData), "HandlerForOptimizationEx");

            HandlerForOptimization(nFunc, nData, lpstrData);
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "HandlerForOptimizationEx");
        }
    }
}
