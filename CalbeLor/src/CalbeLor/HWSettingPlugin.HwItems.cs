using VelraLio;
using JsonDataClass;
using LorneTor.Service;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using WpfApp1.CydaVia;
using WpfApp1.Log;

namespace CalbeLor
{
    /// <summary>
    /// The background steps GetPluginData starts: the item loaders it waits for, and the status
    /// work it leaves running after the reply (log, page refresh, service retry, touchpad set).
    /// </summary>
    internal partial class HWSettingPlugin : IASUSPlugin, IDisposable
    {
        /// <summary>
        /// Seamless-touchpad bits of OptimizationManager.nSeamlessTouchpad (GetSTPStatus answers
        /// "1_&lt;virtual&gt;_&lt;floating&gt;").
        /// </summary>
        private const int STP_FLOATING = 0x01;
        private const int STP_VIRTUAL = 0x02;

        /// <summary>
        /// Clear-voice modes the audio helper program last reported (-1: none), for the page.
        /// </summary>
        internal int RTKMICMode { get { return g_nRTKMICMode; } }
        internal int RTKSPKMode { get { return g_nRTKSPKMode; } }

        // Status of the last load, as the loaders in HWSettingPlugin.DataLoad.cs keep it.
        private ServiceStatus serverState = ServiceStatus.NotSupport;
        private VersionStatus versionStatus = VersionStatus.Consistency;
        private ServiceStatus splendidServiceStatus = ServiceStatus.NotSupport;
        private VersionStatus splendidVersionStatus = VersionStatus.Consistency;
        private HwSettingJsonData g_hwItemsData = new HwSettingJsonData();

        /// <summary>
        /// V2 item data: optimization service status and version, then every value the items read.
        /// </summary>
        private void HwItemLoadV2(ref ServiceStatus serverState, ref VersionStatus versionStatus)
        {
            MetroEventSource.Log.FunctionInner(ClassName, "bV2LoadDone action begin", "HwItemLoadV2");
            try
            {
                serverState = OptimizationManager.Instance.IsAvailableAsync().AsTask().GetAwaiter().GetResult();
                versionStatus = OptimizationManager.Instance.GetVersionStatusAsync().AsTask().GetAwaiter().GetResult();
                MetroEventSource.Log.FunctionInner(ClassName, "Be4 GetOptimizationData", "HwItemLoadV2");
                OptimizationManager.Instance.GetOptimizationData(false);
                MetroEventSource.Log.FunctionInner(ClassName, "After GetOptimizationData", "HwItemLoadV2");
                CheckRPCIfInitThread();
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "HwItemLoadV2");
            }
            this.serverState = serverState;
            this.versionStatus = versionStatus;
        }

        /// <summary>
        /// Intel presence sensor (commercial models): reads the sensor settings once, or waits for
        /// the start-up read already running (about 10 s at most).
        /// </summary>
        private void HwItemLoadIntel()
        {
            MetroEventSource.Log.FunctionInner(ClassName, "bIntelDone action begin", "HwItemLoadIntel");
            try
            {
                if (g_bCommercial)
                {
                    if (!g_bIntelPSensorChecked)
                    {
                        if (!g_bIntelPSensorInitCall)
                        {
                            RefreshFeaturesViaGetOptions().GetAwaiter().GetResult();
                            if (!g_bIntelSupport)
                            {
                                GetIntelPSensorStatusByProg();
                            }
                            g_bIntelPSensorChecked = true;
                        }
                        else
                        {
                            for (int i = 0; i <= 100 && !g_bIntelPSensorInitCallDone; i++)
                            {
                                MetroEventSource.Log.FunctionInner(ClassName, "Wait g_bIntelPSensorInitCallDone - " + i, "HwItemLoadIntel");
                                Thread.Sleep(100);
                            }
                        }
                    }
                    else if (g_bIntelSupport)
                    {
                        RefreshFeaturesViaGetOptions().GetAwaiter().GetResult();
                    }
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "HwItemLoadIntel");
            }
        }

        /// <summary>
        /// Intel CVF presence sensor (CVF models): reads its state once, or waits for the start-up
        /// read already running (about 10 s at most).
        /// </summary>
        private void HwItemLoadIntelCVF()
        {
            MetroEventSource.Log.FunctionInner(ClassName, "bIntelCVFDone action begin", "HwItemLoadIntelCVF");
            try
            {
                if (g_bCVFModel)
                {
                    if (g_bIntelCVFChecked)
                    {
                        if (g_bIntelCVFSupport)
                        {
                            GetCVFPSensorStatus();
                        }
                    }
                    else if (!g_bIntelCVFInitCall)
                    {
                        GetCVFPSensorStatus();
                        g_bIntelCVFChecked = true;
                    }
                    else
                    {
                        for (int i = 0; i <= 100 && !g_bIntelCVFInitCallDone; i++)
                        {
                            MetroEventSource.Log.FunctionInner(ClassName, "Wait g_bIntelCVFInitCallDone - " + i, "HwItemLoadIntelCVF");
                            Thread.Sleep(100);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "HwItemLoadIntelCVF");
            }
        }

        /// <summary>
        /// V1 item data: system-analysis and Splendid service status and version, then the values
        /// the items read.
        /// </summary>
        private void HwItemLoadV1(ref ServiceStatus serverState, ref VersionStatus versionStatus,
            ref ServiceStatus splendidServiceStatus, ref VersionStatus splendidVersionStatus)
        {
            MetroEventSource.Log.FunctionInner(ClassName, "Be4 SystemInfoService IsAvailableAsync", "HwItemLoadV1");
            try
            {
                serverState = SystemInfoService.Instance.IsAvailableAsync().AsTask().GetAwaiter().GetResult();
                versionStatus = SystemInfoService.Instance.GetVersionStatusAsync().AsTask().GetAwaiter().GetResult();
                MetroEventSource.Log.FunctionInner(ClassName, "Be4 SplendidManager IsAvailableAsync", "HwItemLoadV1");
                splendidServiceStatus = SplendidManager.Instance.IsAvailableAsync().AsTask().GetAwaiter().GetResult();
                splendidVersionStatus = SplendidManager.Instance.GetVersionStatusAsync().AsTask().GetAwaiter().GetResult();
                MetroEventSource.Log.FunctionInner(ClassName, "Be4 SystemInfoService GetRPCHwAdjustInfo", "HwItemLoadV1");
                SystemInfoService.Instance.GetRPCHwAdjustInfo().GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "HwItemLoadV1");
            }
            this.serverState = serverState;
            this.versionStatus = versionStatus;
            this.splendidServiceStatus = splendidServiceStatus;
            this.splendidVersionStatus = splendidVersionStatus;
        }

        /// <summary>
        /// Writes each host data request to the HardwareSettings log.
        /// </summary>
        private async Task ProcessCommandAsync(string command)
        {
            await UWPLog.WriteLogAsync(LogClassName, "[GetPluginData] command [" + command + "]");
        }

        /// <summary>
        /// Logs an answered status and refreshes the page's sections for it, when a page is shown
        /// and not loading.
        /// </summary>
        private async Task UpdatePageStatusAsync(string status, params string[] funcNames)
        {
            try
            {
                await UWPLog.WriteLogAsync(LogClassName, "[GetPluginData] " + status);
                CalbeLorPage page = CalbeLorPage.Instance;
                if (page == null || page.bLoading)
                {
                    return;
                }
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    foreach (string funcName in funcNames)
                    {
                        page.UpdateFuncStatus(funcName);
                    }
                }));
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "UpdatePageStatusAsync");
            }
        }

        private Task UpdateRTKStatusAsync()
        {
            return UpdatePageStatusAsync(string.Format("RTK status: Gen4[{0}], MIC mode[{1}], SPK mode[{2}]", g_bSupportRTKGen4, g_nRTKMICMode, g_nRTKSPKMode), "RTKMIC", "RTKSPK");
        }

        private Task UpdateFanStatusAsync(int iValue)
        {
            return UpdatePageStatusAsync("Fan status: " + iValue, "Fan");
        }

        private Task UpdateCVFPSensorStatusAsync(int iValue)
        {
            return UpdatePageStatusAsync("CVF presence sensor status: " + iValue, "CVFPSensor");
        }

        private Task UpdateSTPStatusAsync()
        {
            return UpdatePageStatusAsync("Seamless touchpad status: " + OptimizationManager.nSeamlessTouchpad, "SeamlessTouchpad");
        }

        private Task UpdateExclusiveStatusAsync()
        {
            return UpdatePageStatusAsync("Exclusive panel status: " + OptimizationManager.nExclusiveAPanel, "ExclusiveAPanel");
        }

        /// <summary>
        /// Turns the seamless-touchpad floating mode on or off. False when the touchpad has no
        /// seamless mode or the service did not take the value.
        /// </summary>
        internal Task<bool> SetSTPFloatingAsync(bool bSetOn)
        {
            return SetSTPBitAsync(STP_FLOATING, bSetOn);
        }

        /// <summary>
        /// Turns the seamless-touchpad virtual mode on or off, as SetSTPFloatingAsync does.
        /// </summary>
        internal Task<bool> SetSTPVirtualAsync(bool bSetOn)
        {
            return SetSTPBitAsync(STP_VIRTUAL, bSetOn);
        }

        private async Task<bool> SetSTPBitAsync(int nBit, bool bSetOn)
        {
            int nValue = OptimizationManager.nSeamlessTouchpad;
            if (nValue < 0)
            {
                MetroEventSource.Log.FunctionInner(ClassName, "STP not support.", "SetSTPBitAsync");
                return false;
            }
            int nNew = bSetOn ? (nValue | nBit) : (nValue & ~nBit);
            await OptimizationManager.Instance.SetSeamlessTouchpad(nNew);
            if (!OptimizationManager.isRpcConnectOk)
            {
                return false;
            }
            OptimizationManager.nSeamlessTouchpad = nNew;
            return true;
        }

        private Task NotifySTPFloatingAsync(bool bSetOn, bool bSucceed)
        {
            return UpdatePageStatusAsync(string.Format("Set STP floating {0}: {1}", bSetOn ? "on" : "off", bSucceed ? "done" : "failed"), "SeamlessTouchpad");
        }

        private Task NotifySTPVirtualAsync(bool bSetOn, bool bSucceed)
        {
            return UpdatePageStatusAsync(string.Format("Set STP virtual {0}: {1}", bSetOn ? "on" : "off", bSucceed ? "done" : "failed"), "SeamlessTouchpad");
        }

        /// <summary>
        /// After a request found the services down: logs the service registration and tries the
        /// connection again.
        /// </summary>
        private async Task RetryServiceStatusAsync()
        {
            try
            {
                GetServicePath();
                ServiceStatus status;
                if (g_bHWID2018)
                {
                    status = await OptimizationManager.Instance.IsAvailableAsync();
                }
                else
                {
                    status = await SystemInfoService.Instance.IsAvailableAsync();
                }
                await UWPLog.WriteLogAsync(LogClassName, "[RetryServiceStatus] " + status);
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "RetryServiceStatusAsync");
            }
        }

        /// <summary>
        /// Logs which service backs the settings answered (V2 optimization, or V1 system analysis
        /// and Splendid) and whether it is connected.
        /// </summary>
        private async Task SetOptSupportAsync()
        {
            string strStatus = g_bHWID2018
                ? string.Format("V2 RPC[{0}], Splendid[{1}]", OptimizationManager.isRpcConnectOk, OptimizationManager.SplendidSrvStatus)
                : string.Format("V1 RPC[{0}], Splendid RPC[{1}]", SystemInfoService.isRpcConnectOk, SplendidManager.isRpcConnectOk);
            await UWPLog.WriteLogAsync(LogClassName, "[OptSupport] " + strStatus);
        }
    }
}
