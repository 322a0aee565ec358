/*
 * Sends device and display settings to a backend through RPC helper calls that take rpc_client,
 * and keeps local copies of the values that were applied. Almost every setter follows the same
 * path: it logs entry, runs one blocking RPC call on the thread pool, and catches and logs any
 * exception. It then passes the returned status to updateRpcConnectStatus and, for most features,
 * caches the new mode only while isRpcConnectOk is still set. That flag is state shared across all
 * these methods: one failed call clears it, and in every later setter that checks the flag, the
 * cache update is skipped. ResetParamsToDefault puts the cached fields back to their sentinel
 * values, and IsGameVisualInstalledCheck records whether either of two app packages is present.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.Devices.Enumeration;
using Windows.Devices.Power;
using Windows.Management.Deployment;
using Windows.Networking;
using WpfApp1;
using WpfApp1.CydaVia;
using WpfApp1.Log;

namespace LorneTor.Service
{
    public partial class OptimizationManager : IService
    {


        /// <summary>
        /// set Desktop Fan Mode
        /// </summary>
        /// <param name="nMode"></param>
        public async Task SetDesktopFan(int nMode)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetDesktopFan");

            // Starts at -1 so that if the RPC call throws, the status stays non-zero.
            // updateRpcConnectStatus then treats the call as a failed connection rather than a
            // success.
            long rpcStatus = -1;
            try
            {
                // Task.Run moves the blocking RPC call off the caller's thread. Awaiting the task
                // makes the lambda's write to rpcStatus visible here, and any exception from the
                // call is rethrown into the catch below.
                await Task.Run(() => { rpcStatus = MyOptSetDesktopFanModeFunc(nMode, rpc_client); });
            }
            catch (Exception e)
            {
                // The exception is logged and swallowed, so the returned Task still completes
                // normally. A caller can only tell that the call failed through isRpcConnectOk or
                // the cached field not changing.
                await UWPLog.WriteLogAsync(LogClassName, "OptManager SetDesktopFan exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetDesktopFan");
            }

            // This must run before the check below. A failing status clears isRpcConnectOk before
            // updateRpcConnectStatus reaches its own await, so the guard that follows sees the
            // outcome of this call.
            updateRpcConnectStatus(rpcStatus, "SetDesktopFan");

            MetroEventSource.Log.FunctionInner(className, "nDTFanMode old is " + nDTFanMode, "SetDesktopFan");
            // The cached fan mode is overwritten only while the connection flag is set. After a
            // failure nDTFanMode keeps its previous value, for example staying -1 after
            // ResetParamsToDefault.
            if (isRpcConnectOk)
            {
                nDTFanMode = nMode;
            }
            MetroEventSource.Log.FunctionInner(className, "nDTFanMode new is " + nDTFanMode, "SetDesktopFan");


            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetDesktopFan");
        }


        /// <summary>
        /// This method is async void, so callers cannot await it or see when it finishes. Its only
        /// await is the log write inside the catch.
        /// </summary>
        public async void GetExclusiveAPanelResult()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetExclusiveAPanelResult");

            long rpcStatus = -1;
            try
            {
                // Unlike the setters, this call runs directly on the caller's thread without
                // Task.Run, so the caller blocks until the RPC returns. This method only reports
                // the status; nExclusiveAPanel is not written here.
                rpcStatus = MyOptGetExclusiveAPanelFunc(rpc_client);
            }
            catch (Exception e)
            {
                await UWPLog.WriteLogAsync(LogClassName, "OptManager GetExclusiveAPanel exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "GetExclusiveAPanelResult");
            }

            updateRpcConnectStatus(rpcStatus, "GetExclusiveAPanel");


            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetExclusiveAPanelResult");
        }


        /// <summary>
        /// The mode is sent, but no cached copy is kept: nOLEDTaskbar is not updated, and only the
        /// connection flag can change.
        /// </summary>
        public async Task SetOLEDTaskbar(int nMode)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetOLEDTaskbar");

            long rpcStatus = -1;
            try
            {
                await Task.Run(() => { rpcStatus = MyOptSetOLEDTaskbarFunc(nMode, rpc_client); });
            }
            catch (Exception e)
            {
                await UWPLog.WriteLogAsync(LogClassName, "OptManager SetOLEDTaskbar exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetOLEDTaskbar");
            }

            updateRpcConnectStatus(rpcStatus, "SetOLEDTaskbar");

            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetOLEDTaskbar");
        }

        /// <summary>
        /// Set value to RefreshRate.
        /// 
        /// </summary>
        /// <param name="nMode"> 
        ///             value of refresh rate
        /// </param>
        /// <param name="RateString">
        ///              string of refresh rate
        /// </param>
        public async Task SetRefreshRate(int nMode, string RateString)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetRefreshRate");
            // The raw string and mode are logged before anything else, so a value that later fails
            // still shows up in the trace.
            MetroEventSource.Log.FunctionInner(className, "str[" + RateString + "] nMode[" + nMode + "]", "SetRefreshRate");
            long rpcStatus = -1;

            // nCharCode is used only for the log lines. After the loop it holds the code of the
            // last character; for example, "60" logs 54, then 48, and leaves 48.
            int nCharCode = 0;
            // An empty RateString skips the per-character logging, but it is still passed to the
            // RPC call below.
            if (RateString != "")
            {
                int length = RateString.Length;

                // A length above one is only logged; it changes nothing about how the value is
                // sent.
                if (length > 1)
                {
                    MetroEventSource.Log.FunctionInner(className, "str size > 1 [" + length + "]", "SetRefreshRate");
                }

                for (int i = 0; i < length; i++)
                {
                    nCharCode = RateString[i];
                    MetroEventSource.Log.FunctionInner(className, string.Format("RateString array[{0}] = [{1}][{2}]", i, RateString[i], nCharCode), "SetRefreshRate");
                }
            }

            try
            {
                // The numeric mode and the string both go to the backend. This method does not
                // update nRefreshRate or strRefreshRate, whatever the status.
                await Task.Run(() => { rpcStatus = MyOptSetRefreshRateFunc(nMode, RateString, rpc_client); });
            }
            catch (Exception e)
            {
                await UWPLog.WriteLogAsync(LogClassName, "OptManager SetRefreshRate exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetRefreshRate");
            }

            updateRpcConnectStatus(rpcStatus, "SetRefreshRate");

            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetRefreshRate");
        }


        /// <summary>
        /// set Auto NumberPad
        /// </summary>
        /// <param name="nMode"></param>
        public async Task SetNumberPad(int nMode)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetNumberPad");

            long rpcStatus = -1;
            try
            {
                // Same thread-pool pattern as SetDesktopFan; on success the mode is cached in
                // nNumberPad below.
                await Task.Run(() => { rpcStatus = MyOptSetNumberPadFunc(nMode, rpc_client); });
            }
            catch (Exception e)
            {
                await UWPLog.WriteLogAsync(LogClassName, "OptManager SetNumberPad exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetNumberPad");
            }

            updateRpcConnectStatus(rpcStatus, "SetNumberPad");


            MetroEventSource.Log.FunctionInner(className, "nNumberPad old is " + nNumberPad, "SetNumberPad");
            // If the connection flag was already cleared by an earlier call, nNumberPad stays
            // unchanged even when this RPC returned 0.
            if (isRpcConnectOk)
            {
                nNumberPad = nMode;
            }
            MetroEventSource.Log.FunctionInner(className, "nNumberPad new is " + nNumberPad, "SetNumberPad");


            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetNumberPad");
        }

        public async Task SetCameraExtension(int nMode)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetCameraExtension");

            long rpcStatus = -1;
            try
            {
                await Task.Run(() => { rpcStatus = MyOptSetCameraExtensionFunc(nMode, rpc_client); });
            }
            catch (Exception e)
            {
                await UWPLog.WriteLogAsync(LogClassName, "OptManager SetCameraExtension exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetCameraExtension");
            }

            updateRpcConnectStatus(rpcStatus, "SetCameraExtension");


            MetroEventSource.Log.FunctionInner(className, "nCameraExtension old is " + nCameraExtension, "SetCameraExtension");
            // The cache update depends on the shared flag, not on this call's own status. A status
            // of 1783 leaves the flag as it was, so the mode can still be cached.
            if (isRpcConnectOk)
            {
                nCameraExtension = nMode;
            }
            MetroEventSource.Log.FunctionInner(className, "nCameraExtension new is " + nCameraExtension, "SetCameraExtension");


            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetCameraExtension");
        }

        public async Task SetSplendidColorSpace(int nMode)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetSplendidColorSpace");

            long rpcStatus = -1;
            try
            {
                await Task.Run(() => { rpcStatus = MyOptSetSplendidColorSpaceFunc(nMode, rpc_client); });
            }
            catch (Exception e)
            {
                await UWPLog.WriteLogAsync(LogClassName, "OptManager SetSplendidColorSpace exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetSplendidColorSpace");
            }

            updateRpcConnectStatus(rpcStatus, "SetSplendidColorSpace");


            MetroEventSource.Log.FunctionInner(className, "nSplendidColorSpace old is " + nSplendidColorSpace, "SetSplendidColorSpace");
            if (isRpcConnectOk)
            {
                // On success nSplendidColorSpace takes the raw mode. The separate sRGB, DCI-P3 and
                // Display P3 flags are not touched by this method.
                nSplendidColorSpace = nMode;
            }
            MetroEventSource.Log.FunctionInner(className, "nSplendidColorSpace new is " + nSplendidColorSpace, "SetSplendidColorSpace");


            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetSplendidColorSpace");
        }


        public async Task SetAutoKeyboardLight(int nMode)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetAutoKeyboardLight");

            long rpcStatus = -1;
            try
            {
                await Task.Run(() => { rpcStatus = MyOptSetAutoKeyboardLightFunc(nMode, rpc_client); });
            }
            catch (Exception e)
            {
                await UWPLog.WriteLogAsync(LogClassName, "OptManager SetAutoKeyboardLight exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetAutoKeyboardLight");
            }

            updateRpcConnectStatus(rpcStatus, "SetAutoKeyboardLight");

            // Unlike the other setters, these flags change even when the RPC failed, because there
            // is no isRpcConnectOk check. Modes 0 and 1 set bAKSBrighten to false and true; modes
            // 2 and 3 set bAKSDim to false and true. Any other value leaves both flags and
            // nAutoKeyboardLight unchanged.
            if (nMode == 0 || nMode == 1)
                bAKSBrighten = (nMode == 1) ? true : false;
            else if (nMode == 2 || nMode == 3)
                bAKSDim = (nMode == 3) ? true : false;


            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetAutoKeyboardLight");
        }

        public async Task SetSplendidDimming(int nMode)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetSplendidDimming");

            long rpcStatus = -1;
            try
            {
                await Task.Run(() => { rpcStatus = MyOptSetSplendidDimmingFunc(nMode, rpc_client); });
            }
            catch (Exception e)
            {
                await UWPLog.WriteLogAsync(LogClassName, "OptManager SetSplendidDimming exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetSplendidDimming");
            }

            updateRpcConnectStatus(rpcStatus, "SetSplendidDimming");


            MetroEventSource.Log.FunctionInner(className, "nSplendidDcScale old is " + nSplendidDcScale, "SetSplendidDimming");
            if (isRpcConnectOk)
            {
                // The dimming value is stored in nSplendidDcScale; for example, a successful
                // SetSplendidDimming(50) makes it 50.
                nSplendidDcScale = nMode;
            }
            MetroEventSource.Log.FunctionInner(className, "nSplendidDcScale new is " + nSplendidDcScale, "SetSplendidDimming");


            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetSplendidDimming");
        }

        public async Task SetMuxSwitch(int nMode, string MuxString)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetMuxSwitch");

            long rpcStatus = -1;
            try
            {
                // MuxString is sent to the backend together with the mode, but it is not kept
                // locally.
                await Task.Run(() => { rpcStatus = MyOptSetMuxSwitchFunc(nMode, MuxString, rpc_client); });
            }
            catch (Exception e)
            {
                await UWPLog.WriteLogAsync(LogClassName, "OptManager SetMuxSwitch exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetMuxSwitch");
            }

            updateRpcConnectStatus(rpcStatus, "SetMuxSwitch");


            MetroEventSource.Log.FunctionInner(className, "nMuxSwitch old is " + nMuxSwitch, "SetMuxSwitch");

            // Two conditions must hold: the connection flag is still set and strMuxSetRet is
            // empty. A non-empty strMuxSetRet keeps the old nMuxSwitch even after a zero status.
            if (isRpcConnectOk && strMuxSetRet == "")
            {
                nMuxSwitch = nMode;
            }
            MetroEventSource.Log.FunctionInner(className, "nMuxSwitch new is " + nMuxSwitch, "SetMuxSwitch");


            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetMuxSwitch");
        }

        public async Task SetSplendidCPanelColorSpace(int nMode)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetSplendidCPanelColorSpace");

            long rpcStatus = -1;
            try
            {
                // This is the C-panel counterpart of SetSplendidColorSpace; it writes
                // nCPSplendidColorSpace instead of nSplendidColorSpace.
                await Task.Run(() => { rpcStatus = MyOptSetSplendidCPanelColorSpaceFunc(nMode, rpc_client); });
            }
            catch (Exception e)
            {
                await UWPLog.WriteLogAsync(LogClassName, "OptManager SetSplendidCPanelColorSpace exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetSplendidCPanelColorSpace");
            }

            updateRpcConnectStatus(rpcStatus, "SetSplendidCPanelColorSpace");

            MetroEventSource.Log.FunctionInner(className, "nCPSplendidColorSpace old is " + nCPSplendidColorSpace, "SetSplendidCPanelColorSpace");
            if (isRpcConnectOk)
            {
                nCPSplendidColorSpace = nMode;
            }
            MetroEventSource.Log.FunctionInner(className, "nCPSplendidColorSpace new is " + nCPSplendidColorSpace, "SetSplendidCPanelColorSpace");


            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetSplendidCPanelColorSpace");
        }

        public async Task SetStylusLock(int nMode)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetStylusLock");

            long rpcStatus = -1;
            try
            {
                // The RPC helper is MyOptSetStylusFunc, while the cached value is nStylusLock.
                await Task.Run(() => { rpcStatus = MyOptSetStylusFunc(nMode, rpc_client); });
            }
            catch (Exception e)
            {
                await UWPLog.WriteLogAsync(LogClassName, "OptManager SetStylusLock exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetStylusLock");
            }

            updateRpcConnectStatus(rpcStatus, "SetStylusLock");

            MetroEventSource.Log.FunctionInner(className, "nStylusLock old is " + nStylusLock, "SetStylusLock");
            if (isRpcConnectOk)
            {
                nStylusLock = nMode;
            }
            MetroEventSource.Log.FunctionInner(className, "nStylusLock new is " + nStylusLock, "SetStylusLock");


            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetStylusLock");
        }

        public async Task SetPrecisionTouchpad(int nMode)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetPrecisionTouchpad");

            long rpcStatus = -1;
            try
            {
                // As with SetOLEDTaskbar, nothing is cached: nPrecisionTouchpad is left as it is.
                await Task.Run(() => { rpcStatus = MyOptSetPrecisionTouchpadFunc(nMode, rpc_client); });
            }
            catch (Exception e)
            {
                await UWPLog.WriteLogAsync(LogClassName, "OptManager SetPrecisionTouchpad exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetPrecisionTouchpad");
            }

            updateRpcConnectStatus(rpcStatus, "SetPrecisionTouchpad");

            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetPrecisionTouchpad");
        }

        public async Task SetHibernate(int nMode)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetHibernate");

            long rpcStatus = -1;
            try
            {
                // The RPC helper is MyOptSetHibernateHelperFunc; on success the mode is cached in
                // nHibernate below.
                await Task.Run(() => { rpcStatus = MyOptSetHibernateHelperFunc(nMode, rpc_client); });
            }
            catch (Exception e)
            {
                await UWPLog.WriteLogAsync(LogClassName, "OptManager SetHibernate exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetHibernate");
            }

            updateRpcConnectStatus(rpcStatus, "SetHibernate");

            MetroEventSource.Log.FunctionInner(className, "nHibernate old is " + nHibernate, "SetHibernate");
            if (isRpcConnectOk)
            {
                nHibernate = nMode;
            }
            MetroEventSource.Log.FunctionInner(className, "nHibernate new is " + nHibernate, "SetHibernate");


            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetHibernate");
        }

        public async Task SetEllipticSensor(int nMode)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetEllipticSensor");

            long rpcStatus = -1;
            try
            {
                await Task.Run(() => { rpcStatus = MyOptSetEllipticSensorFunc(nMode, rpc_client); });
            }
            catch (Exception e)
            {
                await UWPLog.WriteLogAsync(LogClassName, "OptManager SetEllipticSensor exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "SetEllipticSensor");
            }

            updateRpcConnectStatus(rpcStatus, "SetEllipticSensor");

            MetroEventSource.Log.FunctionInner(className, "nEllipticSensor old is " + nEllipticSensor, "SetEllipticSensor");
            if (isRpcConnectOk)
            {
                // Modes 0 to 3 each set one of two flags to false or true. Any other value is
                // stored as nEllipticSensorLock and leaves both flags as they are. Nothing in this
                // block runs after a failed connection.
                if (nMode == 0)
                    bEllipticSensorWAL = false;
                else if (nMode == 1)
                    bEllipticSensorWAL = true;
                else if (nMode == 2)
                    bEllipticSensorWOA = false;
                else if (nMode == 3)
                    bEllipticSensorWOA = true;
                else
                    nEllipticSensorLock = nMode;

                // nEllipticSensor is rebuilt as a bit mask from the two flags, with bit 0 for WAL
                // and bit 1 for WOA. WAL alone gives 1, WOA alone gives 2, and both give 3. A lock
                // mode such as 5 still recomputes it from the unchanged flags, so this method
                // never stores the raw mode here.
                nEllipticSensor = (bEllipticSensorWAL ? 1 : 0) + (bEllipticSensorWOA ? 2 : 0);
            }

            MetroEventSource.Log.FunctionInner(className, "nEllipticSensor new is " + nEllipticSensor, "SetEllipticSensor");


            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetEllipticSensor");
        }

        public async void GetCameraExtResult()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetCameraExtResult");

            long rpcStatus = -1;
            try
            {
                // Same shape as GetExclusiveAPanelResult: a blocking call on the caller's thread
                // whose status only feeds the connection flag; nCameraExtension is not written.
                rpcStatus = MyOptGetCameraExtensionFunc(rpc_client);
            }
            catch (Exception e)
            {
                await UWPLog.WriteLogAsync(LogClassName, "OptManager GetCameraExtResult exception" + e.Message);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "GetCameraExtResult");
            }

            updateRpcConnectStatus(rpcStatus, "GetCameraExtResult");


            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetCameraExtResult");
        }



        /// <summary>
        /// Puts every cached feature value back to its unset state. Most ints become -1, the
        /// ClearVoice levels become -5, the battery-health and disable counters become 0, strings
        /// become empty and flags become false. isRpcConnectOk and IsGameVisualInstalled are not
        /// touched, so a connection already marked as failed stays marked after a reset.
        /// </summary>
        public void ResetParamsToDefault()
        {
            nBattery = -1;
            nFanCtrl = -1;
            nFnSwitch = -1;

            // Each battery-health option is a flag paired with a counter, and both parts are
            // cleared together.
            bBatteryHealthACIn = false;
            nBatteryHealthACIn = 0;

            bBatteryHealthFullCharge = false;
            nBatteryHealthFullCharge = 0;

            bBatteryHealthWarranty = false;
            nBatteryHealthWarranty = 0;

            bBatteryHealthCharging = false;
            nBatteryHealthCharging = 0;
            nSplendid = -1;
            nEnhance = -1;
            bSupportSplendidManual = false;
            nSplendidManual = -1;
            bSupportSplendidEyecare = false;
            nSplendidEyecare = -1;
            nFanModeSupported = -1;
            nSmartAntenna = -1;
            nWiFiRoaming = -1;
            isDisableSplendid = false;
            nDisableSplendid = 0;
            nDesktopLEDStatus = -1;
            nCPSplendid = -1;
            bSupportCPSplendidManual = false;
            nCPSplendidManual = -1;
            bSupportCPSplendidEyecare = false;
            nCPSplendidEyecare = -1;
            isDisableCPSplendid = false;
            nDisableCPSplendid = 0;
            isDisableRoaming = false;
            nLinkStatus = -1;

            nSarWifi = -1;
            nDataFocus = -1;
            nGamingStatus = -1;

            nFanModeDescription = -1;
            nNoiseCancelingSpeaker = -1;
            strNoiseCancelingSpeaker = "";
            nDefaultNoiseCancelingSpeaker = -1;
            strDefaultNoiseCancelingSpeaker = "";
            nNoiseCancelingMic = -1;
            strNoiseCancelingMic = "";
            nDefaultNoiseCancelingMic = -1;
            strDefaultNoiseCancelingMic = "";
            isDefaultNoiseCancelingMicInternal = false;
            isDefaultNoiseCanceling3MicInternal = false;
            // The ClearVoice fields use -5 as their unset value, unlike the -1 used by the
            // neighbouring noise-canceling fields.
            nClearVoiceSpeaker = -5;
            strClearVoiceSpeaker = "";
            nDefaultClearVoiceSpeaker = -5;
            strDefaultClearVoiceSpeaker = "";
            nClearVoiceMic = -5;
            strClearVoiceMic = "";
            nDefaultClearVoiceMic = -5;
            strDefaultClearVoiceMic = "";
            isDefaultClearVoiceMicInternal = false;
            bNoiseCancelingStatusDone = false;
            nNoiseCancelingStatus = -1;
            strNoiseCancelingStatus = "";
            bClearVoiceStatusDone = false;
            nClearVoiceStatus = -1;
            strClearVoiceStatus = "";
            nOLEDProtect = -1;
            nSeamlessTouchpad = -1;
            // These are the fields the setters above cache into, so after a reset they read -1
            // until a setter succeeds while the connection flag is set.
            nDTFanMode = -1;
            nExclusiveAPanel = -1;
            nOLEDPanel = -1;
            nOLEDTaskbar = -1;
            nNumberPad = -1;
            nForcePad = -1;
            nRefreshRate = -1;
            strRefreshRate = "";
            nCameraExtension = -1;
            bCameraExtIntel = false;
            nCameraExtIntelSupport = -1;
            strSplendid = "";
            nSplendidColorSpace = -1;
            nSplendidDcScale = -1;
            bSplendidColorSpaceSRGB = false;
            bSplendidColorSpaceDCIP3 = false;
            bSplendidColorSpaceDISPLAYP3 = false;
            nAutoKeyboardLight = -1;
            bAKSBrighten = false;
            bAKSDim = false;
            nMuxSwitch = -1;
            // strMuxSetRet is reset to empty, which is the state SetMuxSwitch needs before it will
            // cache a new mode.
            strMuxSetRet = "";
            bSupBitLockerOff = false;
            strBattery = "";
            strCPSplendid = "";
            nCPSplendidColorSpace = -1;
            nCPSplendidDcScale = -1;
            bCPSplendidColorSpaceSRGB = false;
            bCPSplendidColorSpaceDCIP3 = false;
            bCPSplendidColorSpaceDISPLAYP3 = false;
            nStylusLock = -1;
            nPrecisionTouchpad = -1;
            nHibernate = -1;
            nEllipticSensor = -1;
            bEllipticSensorWAL = false;
            bEllipticSensorWOA = false;
            nEllipticSensorValue = -1;
            bEllipticSensorFlip = false;
            // The elliptic-sensor state is fully cleared: both flags are false, and the mask,
            // value and lock are -1.
            nEllipticSensorLock = -1;
        }

        /// <summary>
        /// Turns an RPC status into the shared connection flag. A status of 0 leaves the flag
        /// alone, 1783 is only logged, and any other value, including the -1 left when a call
        /// threw, sets isRpcConnectOk to false. Nothing in this file sets the flag back to true.
        /// Although it is async void, the flag is written before the first await, so a caller
        /// checking isRpcConnectOk right after the call sees the change. The file log write
        /// finishes later without being observed.
        /// </summary>
        private async void updateRpcConnectStatus(long rpcStatus, string functionName)
        {
            if (rpcStatus != 0)
            {
                if (rpcStatus == 1783)
                {
                    // 1783 it means this function not supported.
                    MetroEventSource.Log.FunctionInner(className, String.Format("Error code : 1783 , rpcStatus = {0}, functionName = {1}", rpcStatus, functionName), "updateRpcConnectStatus");
                }
                else
                {
                    isRpcConnectOk = false;
                    MetroEventSource.Log.FunctionInner(className, String.Format("isRpcConnectOk = false, rpcStatus = {0}, functionName = {1}", rpcStatus, functionName), "updateRpcConnectStatus");
                    // The file log records only the function name; the numeric status goes to the
                    // event-source line above.
                    await UWPLog.WriteLogAsync(LogClassName, "OptManager [updateRpcConnectStatus] rpcStatus != 0 - [" + functionName + "]");
                }
            }
        }

        public async void IsGameVisualInstalledCheck()
        {
            // The two package identities are checked one after the other. Because the method is
            // async void, the caller carries on before IsGameVisualInstalled is assigned.
            bool isInstalled = await IsAppInstalledAsync("B9ECED6F.ROGGameVisual_qmba6cd70vzyy");
            bool isInstalled1 = await IsAppInstalledAsync("B9ECED6F.Splendid_qmba6cd70vzyy");

            MetroEventSource.Log.FunctionInner(className, string.Format("ROGGameVisual_qmba6cd70vzyy isInstalled = {0}, Splendid isInstalled1 = {1}", (isInstalled) ? "true" : "false", (isInstalled1) ? "true" : "false"), "IsGameVisualInstalledCheck");

            // Either package is enough: if one is installed and the other is not, the result is
            // true. It is false only when both are missing.
            IsGameVisualInstalled = isInstalled || isInstalled1;

            // The file log is written only when at least one package is found. Otherwise the
            // per-package results appear only in the event-source line above.
            if (IsGameVisualInstalled)
                await UWPLog.WriteLogAsync(LogClassName, string.Format("[OptManager] ROGGameVisual:[{0}], Splendid:[{1}]", (isInstalled) ? "1" : "0", (isInstalled1) ? "1" : "0"));
        }
    }

}
