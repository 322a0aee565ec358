/*
 * Wraps calls into an optimization service in per-feature getters and setters, and logs each
 * method's entry, exit and any exceptions through MetroEventSource. Each RPC method starts
 * rpcStatus at -1, calls a MyOpt...Func with the shared rpc_client, and then passes the resulting
 * status to updateRpcConnectStatus. The setters run their call on the thread pool through
 * Task.Run. Some setters copy the requested mode into a cached field, but only when isRpcConnectOk
 * is true after the status update. The plain Get...Mode methods make no call and return those
 * cached fields, while the async void Get...Result methods run their RPC synchronously on the
 * caller's thread.
 */
using System;
using System.Threading.Tasks;
using WpfApp1.CydaVia;

namespace LorneTor.Service
{
    public partial class OptimizationManager : IService
    {
        /// <summary>
        /// Queries the service through MyOptGetVersionStringFunc, and uses the returned long only
        /// as the status fed to updateRpcConnectStatus. Because the method is async void, callers
        /// cannot await it or observe its completion. The RPC finishes before the method returns,
        /// since the only await is the log write in the catch block.
        /// </summary>
        public async void GetServiceVersion()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetServiceVersion");
            // Starting at -1 means a status value still exists if the RPC throws before the
            // assignment, so the failure path also reports something to updateRpcConnectStatus.
            long rpcStatus = -1L;
            try
            {
                rpcStatus = MyOptGetVersionStringFunc(rpc_client);
            }
            catch (Exception e)
            {
                // The exception is logged to both the UWP log and the event source and then
                // swallowed, so a failing RPC does not skip the status update below.
                await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, "OptManager GetSrvVer exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "GetServiceVersion");
            }
            // Placed after the try/catch so that both the value returned on success and the -1
            // left on failure reach the connection status handling.
            updateRpcConnectStatus(rpcStatus, "GetServiceVersion");
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetServiceVersion");
        }

        /// <summary>
        /// Follows the same flow as GetServiceVersion, calling MyOptGetSplendidCheckOtherAPPFunc
        /// synchronously. The return value is consumed only as the connection status, and nothing
        /// is cached.
        /// </summary>
        public async void GetSplendidCheckResult()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetSplendidCheckResult");
            long rpcStatus = -1L;
            try
            {
                rpcStatus = MyOptGetSplendidCheckOtherAPPFunc(rpc_client);
            }
            catch (Exception e)
            {
                await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, "OptManager GetSplendidCheckResult exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "GetSplendidCheckResult");
            }
            updateRpcConnectStatus(rpcStatus, "GetSplendidCheckResult");
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetSplendidCheckResult");
        }

        /// <summary>
        /// Returns the cached value without contacting the service. SetBatteryMode writes nBattery
        /// only after a call that leaves isRpcConnectOk true, so a failed set leaves this returning
        /// the earlier value.
        /// </summary>
        public int GetBatteryMode()
        {
            return nBattery;
        }

        /// <summary>
        /// Returns the cached nFanCtrl with no RPC. SetFanMode writes it after a successful call.
        /// </summary>
        public int GetFanMode()
        {
            return nFanCtrl;
        }
        /// <summary>
        /// Returns the cached nFnSwitch with no RPC. SetFnSwitchMode writes it after a successful
        /// call.
        /// </summary>
        public int GetFnSwitchMode()
        {
            return nFnSwitch;
        }

        /// <summary>
        /// Returns the cached nSplendid with no RPC. SetSplendidMode in this file does not assign
        /// it.
        /// </summary>
        public int GetSplendidMode()
        {
            return nSplendid;
        }

        /// <summary>
        /// Returns the cached nEnhance with no RPC. No method in this file assigns it.
        /// </summary>
        public int GetEnhanceMode()
        {
            return nEnhance;
        }

        /// <summary>
        /// Returns the cached nSmartAntenna with no RPC. SetSmartAntennaMode writes it after a
        /// successful call.
        /// </summary>
        public int GetSmartAntennaMode()
        {
            return nSmartAntenna;
        }

        /// <summary>
        /// Sends the mode through MyOptSetBatteryHealthFunc on a pool thread, so the caller is not
        /// blocked while the RPC runs. The mode is then cached in nBattery for GetBatteryMode, but
        /// only if isRpcConnectOk reads true after this call's status has been processed.
        /// </summary>
        public async Task SetBatteryMode(int nMode)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetBatteryMode");
            long rpcStatus = -1L;
            try
            {
                // An exception thrown inside the lambda surfaces at this await and is handled by
                // the catch below. In that case the assignment never ran, so rpcStatus is still
                // -1.
                await Task.Run(() => rpcStatus = MyOptSetBatteryHealthFunc(nMode, rpc_client));
            }
            catch (Exception e)
            {
                await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, "OptManager SetBattery exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetBatteryMode");
            }
            // This must come before the isRpcConnectOk check so that the check sees the state this
            // call's status leaves behind. For example, if the RPC threw, -1 is passed in, and
            // nBattery keeps its old value whenever isRpcConnectOk then reads false.
            updateRpcConnectStatus(rpcStatus, "SetBatteryMode");
            if (isRpcConnectOk)
            {
                nBattery = nMode;
            }
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetBatteryMode");

        }

        /// <summary>
        /// Follows the same flow as SetBatteryMode, sending the fan mode through
        /// MyOptSetQuietFanFunc and caching it into nFanCtrl only when the connection check passes
        /// afterwards.
        /// </summary>
        public async Task SetFanMode(int nMode)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetFanMode");
            long rpcStatus = -1L;
            try
            {
                await Task.Run(() => rpcStatus = MyOptSetQuietFanFunc(nMode, rpc_client));
            }
            catch (Exception e)
            {
                await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, "OptManager SetFan exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetFanMode");
            }
            updateRpcConnectStatus(rpcStatus, "SetFanMode");
            // Skipping the assignment on failure keeps GetFanMode at the last mode that went
            // through, instead of a value the service may never have received.
            if (isRpcConnectOk)
            {
                nFanCtrl = nMode;
            }
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetFanMode");
        }

        /// <summary>
        /// Sends the Fn switch mode through MyOptSetFnSwitchFunc on a pool thread. It stores
        /// nFnSwitch only after updateRpcConnectStatus leaves isRpcConnectOk true.
        /// </summary>
        public async Task SetFnSwitchMode(int nMode)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetFnSwitchMode");
            long rpcStatus = -1L;
            try
            {
                await Task.Run(() => rpcStatus = MyOptSetFnSwitchFunc(nMode, rpc_client));
            }
            catch (Exception e)
            {
                await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, "OptManager SetFn exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetFnSwitchMode");
            }
            updateRpcConnectStatus(rpcStatus, "SetFnSwitchMode");
            if (isRpcConnectOk)
            {
                nFnSwitch = nMode;
            }
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetFnSwitchMode");
        }

        /// <summary>
        /// Sends the antenna mode through MyOptSetSmartAntennaFunc. It updates nSmartAntenna under
        /// the same post-call isRpcConnectOk check as the other caching setters.
        /// </summary>
        public async Task SetSmartAntennaMode(int nMode)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetSmartAntennaMode");
            long rpcStatus = -1L;
            try
            {
                await Task.Run(() => rpcStatus = MyOptSetSmartAntennaFunc(nMode, rpc_client));
            }
            catch (Exception e)
            {
                await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, "OptManager SetSmartAntenna exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetSmartAntennaMode");
            }
            updateRpcConnectStatus(rpcStatus, "SetSmartAntennaMode");
            if (isRpcConnectOk)
            {
                nSmartAntenna = nMode;
            }
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetSmartAntennaMode");
        }

        /// <summary>
        /// Forwards the LED mode to MyOptSetDesktopLEDStatusFunc. Unlike the setters above, it
        /// writes no cached field, so only the connection status changes here.
        /// </summary>
        public async Task SetDesktopLEDMode(int nMode)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetDesktopLEDMode");
            long rpcStatus = -1L;
            try
            {
                await Task.Run(() => rpcStatus = MyOptSetDesktopLEDStatusFunc(nMode, rpc_client));
            }
            catch (Exception e)
            {
                await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, "OptManager SetDesktopLED exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetDesktopLEDMode");
            }
            updateRpcConnectStatus(rpcStatus, "SetDesktopLEDMode");
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetDesktopLEDMode");
        }

        /// <summary>
        /// Passes the mode to MyOptSetSplendidFunc and refreshes the connection status. It does not
        /// assign nSplendid, the field that GetSplendidMode returns.
        /// </summary>
        public async Task SetSplendidMode(int nMode)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetSplendidMode");
            long rpcStatus = -1L;
            try
            {
                await Task.Run(() => rpcStatus = MyOptSetSplendidFunc(nMode, rpc_client));
            }
            catch (Exception e)
            {
                await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, "OptManager SetSplendid exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetSplendidMode");
            }
            updateRpcConnectStatus(rpcStatus, "SetSplendidMode");
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetSplendidMode");
        }

        /// <summary>
        /// Forwards nValue to MyOptSetSplendidManualFunc exactly as given, with no range check in
        /// this method and no cached copy kept.
        /// </summary>
        public async Task SetSplendidManualMode(int nValue)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetSplendidManualMode");
            long rpcStatus = -1L;
            try
            {
                await Task.Run(() => rpcStatus = MyOptSetSplendidManualFunc(nValue, rpc_client));
            }
            catch (Exception e )
            {
                await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, "OptManager SetSplendidManual exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetSplendidManualMode");
            }
            updateRpcConnectStatus(rpcStatus, "SetSplendidManualMode");
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetSplendidManualMode");
        }

        /// <summary>
        /// Forwards nValue to MyOptSetSplendidEyecareFunc unchanged. Only the resulting status is
        /// recorded, and no local state changes.
        /// </summary>
        public async Task SetSplendidEyecareMode(int nValue)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetSplendidEyecareMode");
            long rpcStatus = -1L;
            try
            {

                await Task.Run(() => rpcStatus = MyOptSetSplendidEyecareFunc(nValue, rpc_client));
            }
            catch (Exception e)
            {
                await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, "OptManager SetSplendidEyecare exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetSplendidEyecareMode");
            }
            updateRpcConnectStatus(rpcStatus, "SetSplendidEyecareMode");
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetSplendidEyecareMode");
        }

        /// <summary>
        /// Sends nValue through MyOptSetBatteryHealthACInFunc on a pool thread. Like the other
        /// battery health setters below, it caches nothing and only refreshes the connection
        /// status.
        /// </summary>
        public async Task SetBatteryHealthACIn(int nValue)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetBatteryHealthACIn");
            long rpcStatus = -1L;
            try
            {
                await Task.Run(() => rpcStatus = MyOptSetBatteryHealthACInFunc(nValue, rpc_client));
            }
            catch (Exception e)
            {
                await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, "OptManager SetBatteryACIn exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetBatteryHealthACIn");
            }
            updateRpcConnectStatus(rpcStatus, "SetBatteryHealthACIn");
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetBatteryHealthACIn");
        }

        /// <summary>
        /// Passes nValue to MyOptSetBatteryHealthFullChargeFunc. A thrown exception is logged and
        /// turns into a -1 status rather than propagating to the awaiting caller.
        /// </summary>
        public async Task SetBatteryHealthFullCharge(int nValue)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetBatteryHealthFullCharge");
            long rpcStatus = -1L;
            try
            {
                await Task.Run(() => rpcStatus = MyOptSetBatteryHealthFullChargeFunc(nValue, rpc_client));
            }
            catch (Exception e)
            {
                await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, "OptManager SetBatteryFC exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetBatteryHealthFullCharge");
            }
            updateRpcConnectStatus(rpcStatus, "SetBatteryHealthFullCharge");
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetBatteryHealthFullCharge");
        }

        /// <summary>
        /// Passes nValue to MyOptSetBatteryHealthChargingFunc, following the same log, call and
        /// status-update sequence as the two methods above.
        /// </summary>
        public async Task SetBatteryHealthCharging(int nValue)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetBatteryHealthCharging");
            long rpcStatus = -1L;
            try
            {
                await Task.Run(() => rpcStatus = MyOptSetBatteryHealthChargingFunc(nValue, rpc_client));
            }
            catch (Exception e)
            {
                await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, "OptManager SetBatteryHC exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetBatteryHealthCharging");
            }
            updateRpcConnectStatus(rpcStatus, "SetBatteryHealthCharging");
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetBatteryHealthCharging");
        }

        /// <summary>
        /// Sends the roaming mode through MyOptSetWiFiRoamingFunc. It stores nWiFiRoaming only when
        /// isRpcConnectOk is true after the status update.
        /// </summary>
        public async Task SetWiFiRoaming(int nMode)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetWiFiRoaming");
            long rpcStatus = -1L;
            try
            {
                await Task.Run(() => rpcStatus = MyOptSetWiFiRoamingFunc(nMode, rpc_client));
            }
            catch (Exception e)
            {
                await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, "OptManager SetWifiRoaming exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetWiFiRoaming");
            }
            updateRpcConnectStatus(rpcStatus, "SetWiFiRoaming");
            if (isRpcConnectOk)
            {
                nWiFiRoaming = nMode;
            }
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetWiFiRoaming");
        }

        /// <summary>
        /// Sends the mode through MyOptSetSplendidCPanelFunc. The label handed to
        /// updateRpcConnectStatus is SetSplendidCPanelMode, not the method name, so status entries
        /// for this call carry that string.
        /// </summary>
        public async Task SetSplendidCPMode(int nMode)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetSplendidCPMode");
            long rpcStatus = -1L;
            try
            {
                await Task.Run(() => rpcStatus = MyOptSetSplendidCPanelFunc(nMode, rpc_client));
            }
            catch (Exception e)
            {
                await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, "OptManager SetSplendidCP exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetSplendidCPMode");
            }
            updateRpcConnectStatus(rpcStatus, "SetSplendidCPanelMode");
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetSplendidCPMode");
        }

        /// <summary>
        /// Forwards nValue to MyOptSetSplendidCPanelManualFunc. Its status label is
        /// SetSplendidCPanelManualMode, while its entry and exit logs use SetSplendidCPManualMode.
        /// </summary>
        public async Task SetSplendidCPManualMode(int nValue)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetSplendidCPManualMode");
            long rpcStatus = -1L;

            try
            {
                await Task.Run(() => rpcStatus = MyOptSetSplendidCPanelManualFunc(nValue, rpc_client));
            }
            catch (Exception e)
            {
                await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, "OptManager SetSplendidCPManual exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetSplendidCPManualMode");
            }
            updateRpcConnectStatus(rpcStatus, "SetSplendidCPanelManualMode");
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetSplendidCPManualMode");
        }

        /// <summary>
        /// Forwards nValue to MyOptSetSplendidCPanelEyecareFunc and reports the status under the
        /// label SetSplendidCPanelEyecareMode. No cached field is touched.
        /// </summary>
        public async Task SetSplendidCPEyecareMode(int nValue)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetSplendidCPEyecareMode");
            long rpcStatus = -1L;
            try
            {
                await Task.Run(() => rpcStatus = MyOptSetSplendidCPanelEyecareFunc(nValue, rpc_client));
            }
            catch (Exception e)
            {
                await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, "OptManager SetSplendidCPEyecare exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetSplendidCPEyecareMode");
            }
            updateRpcConnectStatus(rpcStatus, "SetSplendidCPanelEyecareMode");
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetSplendidCPEyecareMode");
        }

        /// <summary>
        /// Sends the mode through MyOptSetRFPowerTableFunc. It caches the mode in nSarWifi only
        /// after a call that leaves isRpcConnectOk true.
        /// </summary>
        public async Task SetSarWiFi(int nMode)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetSarWiFi");
            long rpcStatus = -1L;

            try
            {
                await Task.Run(() => rpcStatus = MyOptSetRFPowerTableFunc(nMode, rpc_client));
            }
            catch (Exception e)
            {
                await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, "OptManager SetSarWifi exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetSarWiFi");
            }
            updateRpcConnectStatus(rpcStatus, "SetSarWiFi");
            if (isRpcConnectOk)
            {
                nSarWifi = nMode;
            }
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetSarWiFi");
        }

        /// <summary>
        /// Sends the mode through MyOptSetDataFocusFunc on a pool thread, storing nDataFocus only
        /// when the post-call connection check passes.
        /// </summary>
        public async Task SetDataFocus(int nMode)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetDataFocus");
            long rpcStatus = -1L;
            try
            {
                await Task.Run(() => rpcStatus = MyOptSetDataFocusFunc(nMode, rpc_client));
            }
            catch (Exception e)
            {
                await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, "OptManager SetDataFocus exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetDataFocus");
            }
            updateRpcConnectStatus(rpcStatus, "SetDataFocus");
            if (isRpcConnectOk)
            {
                nDataFocus = nMode;
            }
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetDataFocus");
        }

        /// <summary>
        /// Queries gaming support synchronously through MyOptGetGamingStatusFunc. As with the other
        /// async void getters, the result is used only as the connection status, and callers cannot
        /// await completion.
        /// </summary>
        public async void GetGamingSupportResult()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetGamingSupportResult");
            long rpcStatus = -1L;
            try
            {
                rpcStatus = MyOptGetGamingStatusFunc(rpc_client);
            }
            catch (Exception e)
            {
                await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, "OptManager GetGaming exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "GetGamingSupportResult");
            }
            updateRpcConnectStatus(rpcStatus, "GetGamingSupportResult");
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetGamingSupportResult");
        }

        /// <summary>
        /// Makes two synchronous queries, microphone first and then speaker. Each query's status is
        /// reported right after that query inside the try block.
        /// </summary>
        public async void GetRTKAudioSupportResult()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetRTKAudioSupportResult");
            long rpcStatus = -1L;
            try
            {
                rpcStatus = MyOptGetClearVoiceMicFunc(rpc_client);
                // Reporting each status as soon as its call returns means both results reach
                // updateRpcConnectStatus in turn. If the microphone call throws, however, the
                // speaker call and both reports are skipped, and the -1 default is never passed
                // on.
                updateRpcConnectStatus(rpcStatus, "MyOptGetClearVoiceMicFunc");
                rpcStatus = MyOptGetClearVoiceSpeakerFunc(rpc_client);
                updateRpcConnectStatus(rpcStatus, "MyOptGetClearVoiceSpeakerFunc");
            }
            catch (Exception e)
            {
                await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, "OptManager GetRTKAudio exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "GetRTKAudioSupportResult");
            }
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetRTKAudioSupportResult");
        }

        /// <summary>
        /// Runs MyOptGetNoiseCancelingStatusFunc for the given UUID string on a pool thread. Unlike
        /// the async void getters, it returns a Task that callers can await. The returned long is
        /// used only as the connection status.
        /// </summary>
        public async Task GetIGOStatus(string UUIDstring)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetIGOStatus");
            // Logs the UUID string before the call, so a failed query can be matched in the event
            // log to the string it was made for.
            MetroEventSource.Log.FunctionInner(className, UUIDstring, "GetIGOStatus");
            long rpcStatus = -1L;
            try
            {
                await Task.Run(() => rpcStatus = MyOptGetNoiseCancelingStatusFunc(UUIDstring, rpc_client));
            }
            catch (Exception e)
            {
                await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, "OptManager GetIGOStatus exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "GetIGOStatus");
            }
            updateRpcConnectStatus(rpcStatus, "GetIGOStatus");
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetIGOStatus");
        }

        /// <summary>
        /// Mirrors GetIGOStatus, but calls MyOptGetClearVoiceStatusFunc for the given UUID string.
        /// Only the connection status is updated.
        /// </summary>
        public async Task GetRTKStatus(string UUIDstring)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetRTKStatus");
            MetroEventSource.Log.FunctionInner(className, UUIDstring, "GetRTKStatus");
            long rpcStatus = -1L;
            try
            {
                await Task.Run(() => rpcStatus = MyOptGetClearVoiceStatusFunc(UUIDstring, rpc_client));
            }
            catch (Exception e)
            {
                await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, "OptManager GetRTKStatus exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "GetRTKStatus");
            }
            updateRpcConnectStatus(rpcStatus, "GetRTKStatus");
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetRTKStatus");
        }

        /// <summary>
        /// Sends the UUID string and mode to MyOptSetNoiseCancelingStatusFunc on a pool thread. No
        /// cached field records the mode.
        /// </summary>
        public async Task SetIGOStatus(string UUIDstring, int nMode)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetIGOStatus");
            // Concatenating the string with the int adds no separator, so UUID "abc" with mode 1
            // is logged as "abc1".
            MetroEventSource.Log.FunctionInner(className, UUIDstring + nMode, "SetIGOStatus");
            long rpcStatus = -1L;
            try
            {
                await Task.Run(() => rpcStatus = MyOptSetNoiseCancelingStatusFunc(UUIDstring, nMode, rpc_client));
            }
            catch (Exception e)
            {
                await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, "OptManager SetIGOStatus exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetIGOStatus");
            }
            updateRpcConnectStatus(rpcStatus, "SetIGOStatus");
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetIGOStatus");
        }

        /// <summary>
        /// Mirrors SetIGOStatus, calling MyOptSetClearVoiceStatusFunc with the UUID string and
        /// mode. It refreshes only the connection status.
        /// </summary>
        public async Task SetRTKStatus(string UUIDstring, int nMode)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetRTKStatus");
            MetroEventSource.Log.FunctionInner(className, UUIDstring + nMode, "SetRTKStatus");
            long rpcStatus = -1L;
            try
            {
                await Task.Run(() => rpcStatus = MyOptSetClearVoiceStatusFunc(UUIDstring, nMode, rpc_client));
            }
            catch (Exception e)
            {
                await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, "OptManager SetRTKStatus exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetRTKStatus");
            }
            updateRpcConnectStatus(rpcStatus, "SetRTKStatus");
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetRTKStatus");
        }

        /// <summary>
        /// Sends the mode through MyOptSetOLEDProtectFunc and caches it in nOLEDProtect only after
        /// a passing connection check. The field's value is logged before and after that step.
        /// </summary>
        public async Task SetOLEDProtect(int nMode)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetOLEDProtect");
            long rpcStatus = -1L;
            try
            {
                await Task.Run(() => rpcStatus = MyOptSetOLEDProtectFunc(nMode, rpc_client));
            }
            catch (Exception e)
            {
                await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, "OptManager SetOLEDProtect exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetOLEDProtect");
            }
            updateRpcConnectStatus(rpcStatus, "SetOLEDProtect");
            // The old value is logged after the RPC but before any assignment. When isRpcConnectOk
            // is false, both log lines show the same number, for example old 0 and new 0 after a
            // failed request for mode 1.
            MetroEventSource.Log.FunctionInner(className, "nOLEDProtect old is " + nOLEDProtect, "SetOLEDProtect");
            if (isRpcConnectOk)
            {
                nOLEDProtect = nMode;
            }
            MetroEventSource.Log.FunctionInner(className, "nOLEDProtect new is " + nOLEDProtect, "SetOLEDProtect");
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetOLEDProtect");
        }

        /// <summary>
        /// Sends the mode through MyOptSetSeamlessTouchpadFunc on a pool thread and refreshes the
        /// connection status with the result, or with -1 if the call threw.
        /// </summary>
        public async Task SetSeamlessTouchpad(int nMode)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetSeamlessTouchpad");
            long rpcStatus = -1L;
            try
            {
                await Task.Run(() => rpcStatus = MyOptSetSeamlessTouchpadFunc(nMode, rpc_client));
            }
            catch (Exception e)
            {
                await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, "OptManager SetSeamlessTouchpad exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetSeamlessTouchpad");
            }
            updateRpcConnectStatus(rpcStatus, "SetSeamlessTouchpad");
            MetroEventSource.Log.FunctionInner(className, "nSeamlessTouchpad old is " + nSeamlessTouchpad, "SetSeamlessTouchpad");

            MetroEventSource.Log.FunctionInner(className, "nSeamlessTouchpad new is " + nSeamlessTouchpad, "SetSeamlessTouchpad");
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetSeamlessTouchpad");
        }

	}
}
