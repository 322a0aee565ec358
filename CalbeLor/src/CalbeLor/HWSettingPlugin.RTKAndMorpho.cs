/*
 * Starts and runs background listeners that wait on named system events and refresh camera and
 * audio feature state when another process signals them. CheckRPCIfInitThread is the entry point.
 * It reads the static optimization flags, may run a helper executable once to learn what is
 * supported, then creates named manual-reset events and background threads for the features found.
 * Each listener thread loops through reset, wait and refresh. A refresh re-runs the helper,
 * decodes its exit-code bit field into shared static g_ fields, compares the result with a
 * snapshot and sends page updates to the WPF dispatcher. g_bProcExit stops the loops, but only
 * after the next signal wakes the thread.
 */
using VelraLio;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using WpfApp1.CydaVia;
using WpfApp1.Log;

namespace CalbeLor
{
    internal partial class HWSettingPlugin : IASUSPlugin, IDisposable
    {
        /// <summary>
        /// Sets up the RTK, Morpho/MMX and CVF listeners in that order. The CVF section depends on
        /// flags set by the Morpho/MMX section, so the sections must not be reordered.
        /// </summary>
        public void CheckRPCIfInitThread()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "CheckRPCIfInitThread");

            #region RTK Program
            if (g_bHadRunRTKProgram)
            {
                HandleRTKPROGRPCCHECK();
            }
            #endregion
            #region Morpho Program
            // A value of -1 returns at once and skips the Morpho, MMX and CVF sections. The
            // closing Out log is skipped too, so the trace shows an In with no Out.
            if (LorneTor.Service.OptimizationManager.nCameraExtension == -1)
            {
                MetroEventSource.Log.FunctionInner(ClassName, "!!! nCameraExtension -1...", "CheckRPCIfInitThread");
                return;
            }

            // This local becomes true only on the two paths that also switch g_bCVFModel from
            // false to true. The CVF section below therefore runs only on a call that makes that
            // switch, not on every call.
            bool bMorphoPrivacyOrMMXSupport = false;
            if (LorneTor.Service.OptimizationManager.bCameraExtMorpho || (Debugger.IsDebug && g_bDebugMorpho))
            {
                MetroEventSource.Log.FunctionInner(ClassName, "!!! ewhMorpho:" + (ewhMorpho == null ? "null" : "not null") + "!!! MorphoListenThread:" + (MorphoListenThread == null ? "null" : "not null"), "CheckRPCIfInitThread");
                // Requiring both the handle and the thread to be null keeps repeated calls from
                // starting a second Morpho listener.
                if (ewhMorpho == null && MorphoListenThread == null)
                {
                    // g_bRunMorphoProgram is set before the query, so the helper executable is
                    // counted as in use even when no support is found.
                    g_bRunMorphoProgram = true;
                    GetMorphoStatusByProgram();
                    if (g_bMorphoCameraExtSupport)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "!!! Create Event (MorphoPrivacyThread)....", "CheckRPCIfInitThread");
                        // The event is created before the thread starts, so the thread's
                        // OpenExisting normally finds it. Holding the handle in a field keeps the
                        // named kernel object alive. ManualReset means the event stays signaled
                        // until someone resets it, and the listener does that reset before each
                        // wait.
                        ewhMorpho = new EventWaitHandle(false, EventResetMode.ManualReset, hMorphoPrivacyEventName);
                        MorphoListenThread = new Thread(MorphoListenThreadProc);
                        MorphoListenThread.IsBackground = true;
                        MorphoListenThread.Start();

                        // Model-name matching is a second way to mark a CVF model. It is tried
                        // only when camera-extension support was reported and the flag is not
                        // already set.
                        if (!g_bCVFModel)
                        {
                            if (g_strModel.Contains("H7604JI") || g_strModel.Contains("H7604JV") || g_strModel.Contains("W7604J3D"))
                            {
                                MetroEventSource.Log.FunctionInner(ClassName, "Support Morpho and model name -> Check CVF....", "CheckRPCIfInitThread");
                                g_bCVFModel = true;
                                bMorphoPrivacyOrMMXSupport = true;
                            }
                        }
                    }
                }
            }

            // MMX marks the model as CVF without running the helper. The 3D-audio query and its
            // listener are added only when the 3D-audio debug flag is on.
            if (LorneTor.Service.OptimizationManager.bCameraExtMMX && !g_bCVFModel)
            {
                MetroEventSource.Log.FunctionInner(ClassName, "Support MMX/Lattice/Glance -> Check CVF....", "CheckRPCIfInitThread");
                g_bCVFModel = true;
                bMorphoPrivacyOrMMXSupport = true;
                if (g_bDebugEnableDolby3DAudio)
                {
                    GetMorphoStatusByProgram();
                    if (g_bMorphoAIAudioSupport)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "Support MMX and AIAudio !!! Create Event (MMXAIAudio, MorphoPrivacThread)....", "CheckRPCIfInitThread");
                        // This branch has no null check on ewhMorpho or MorphoListenThread, unlike
                        // the Morpho branch above.
                        ewhMorpho = new EventWaitHandle(false, EventResetMode.ManualReset, hMorphoPrivacyEventName);
                        MorphoListenThread = new Thread(MorphoListenThreadProc);
                        MorphoListenThread.IsBackground = true;
                        MorphoListenThread.Start();
                    }
                    else
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "Support MMX but not support AIAudio", "CheckRPCIfInitThread");
                    }
                }                
            }
            #endregion
            #region CVF PSensor
            // Both conditions must hold, so a g_bCVFModel set by an earlier call does not start
            // the CVF listener again.
            if (bMorphoPrivacyOrMMXSupport && g_bCVFModel)
            {
                // The two flags on either side of GetCVFPSensorStatus mark when the first CVF
                // status read begins and ends. g_bIntelCVFChecked records that the check has been
                // done at least once.
                g_bIntelCVFInitCall = true;

                MetroEventSource.Log.FunctionInner(ClassName, "Be4 GetCVFPSensorStatus", "CheckRPCIfInitThread");
                GetCVFPSensorStatus();
                MetroEventSource.Log.FunctionInner(ClassName, "After GetCVFPSensorStatus", "CheckRPCIfInitThread");
                g_bIntelCVFInitCallDone = true;
                g_bIntelCVFChecked = true;

                if (g_bIntelCVFSupport)
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "!!! Create Event (CVFThread)....", "CheckRPCIfInitThread");
                    // The CVF listener follows the same pattern as the Morpho one. It uses its own
                    // named event, hUWPEventName, which is held in ewhUWP.
                    ewhUWP = new EventWaitHandle(false, EventResetMode.ManualReset, hUWPEventName);
                    CVFListenThread = new Thread(CVFListenThreadProc);
                    CVFListenThread.IsBackground = true;
                    CVFListenThread.Start();

                    // The helper is started from a CVF subfolder next to this assembly. Its
                    // process handle is not kept and its exit is not awaited.
                    string exePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\CVF\\" + "BriveriaAdaptiveLock.exe";
                    MetroEventSource.Log.FunctionInner(ClassName, "Before run program (cvf set monitor app)....", "CheckRPCIfInitThread");
                    Process.Start(exePath, "SetMonitorApp");
                    MetroEventSource.Log.FunctionInner(ClassName, "After run program (cvf set monitor app)....", "CheckRPCIfInitThread");
                }

                // 檢查是否有在同步的事件
                g_bResSync = EventWaitHandle.TryOpenExisting(hSyncEventName, out ewhSync);
                // TryOpenExisting returns false instead of throwing when no event has that name.
                // This code never creates the sync event, so the keep-sync check runs only if
                // another party has already created it.
                if (g_bResSync)
                {
                    CheckIntelCVFSensorIfKeepSync();
                }
            }
            #endregion
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "CheckRPCIfInitThread");
        }
        #region  OLEDCare
        #endregion
        /// <summary>
        /// Runs on a background thread until the process exits, RTK stops running, or access to the
        /// named event is denied. Each pass opens or creates the event named ewhName, resets it and
        /// blocks until it is signaled. It then refreshes the RTK status.
        /// </summary>
        private void RTKListenThreadProc()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "RTKListenThreadProc");

            bool bRetry = false;
            bool bUnauthorizedAccess = false;

            // Both flags are read only at the top of a pass and after a wake-up. A thread blocked
            // in WaitOne stops only after the flag is changed and the event is then signaled.
            while (!g_bProcExit && g_bRunRTKProgram)
            {
                bRetry = false;
                bUnauthorizedAccess = false;
                try
                {
                    ewh = EventWaitHandle.OpenExisting(ewhName);
                    // Because the event is manual-reset, a signal from before this pass would make
                    // WaitOne return at once. Without the Reset the loop could spin on a single
                    // old signal.
                    ewh.Reset();
                    MetroEventSource.Log.FunctionInner(ClassName, "Waiting....", "RTKListenThreadProc");
                    ewh.WaitOne();
                    MetroEventSource.Log.FunctionInner(ClassName, "After wait....", "RTKListenThreadProc");
                    if (!g_bProcExit && g_bRunRTKProgram)
                    {
                        CheckIfUpdateRTKStatus();
                    }
                }
                catch (WaitHandleCannotBeOpenedException ex)
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "Named event does not exist.", "RTKListenThreadProc");
                    MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "RTKListenThreadProc");
                    // A missing event is not treated as fatal. The code below creates the event
                    // itself and waits on it, so a signaling party that opens it later will reach
                    // this thread.
                    bRetry = true;
                    _ = Task.Run(async () =>
                    {
                        await UWPLog.WriteLogAsync(LogClassName, "RTKListenThreadProc 01 exception:" + ex.Message);
                    });
                }
                catch (UnauthorizedAccessException ex)
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "Unauthorized access.", "RTKListenThreadProc");
                    MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "RTKListenThreadProc");
                    // Access denied is treated as permanent. The flag set here ends the loop after
                    // the catch block, and the thread then exits.
                    bUnauthorizedAccess = true;
                    _ = Task.Run(async () =>
                    {
                        await UWPLog.WriteLogAsync(LogClassName, "RTKListenThreadProc 02 exception:" + ex.Message);
                    });
                }
                catch (Exception ex)
                {
                    // Any other failure keeps both flags false, so the loop starts the next pass
                    // at once and tries OpenExisting again.
                    MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "RTKListenThreadProc");
                    _ = Task.Run(async () =>
                    {
                        await UWPLog.WriteLogAsync(LogClassName, "RTKListenThreadProc 03 exception:" + ex.Message);
                    });
                }

                if (bRetry)
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "Create event again.", "RTKListenThreadProc");
                    // With the three-argument constructor, this call creates the named event or
                    // opens it if it already exists. The next pass's OpenExisting then finds it.
                    ewh = new EventWaitHandle(false, EventResetMode.ManualReset, ewhName);
                    ewh.Reset();
                    MetroEventSource.Log.FunctionInner(ClassName, "Waiting....", "RTKListenThreadProc");
                    ewh.WaitOne();
                    MetroEventSource.Log.FunctionInner(ClassName, "After wait....", "RTKListenThreadProc");
                    if (!g_bProcExit && g_bRunRTKProgram)
                    {
                        CheckIfUpdateRTKStatus();
                    }
                }

                if (bUnauthorizedAccess)
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "unauthorized is true...", "RTKListenThreadProc");
                    break;
                }
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "RTKListenThreadProc");
        }

        /// <summary>
        /// The listener thread calls this method as async void and does not wait for it. Control
        /// goes back to the listener at the first await, while the page update finishes on the UI
        /// thread.
        /// </summary>
        private async void CheckIfUpdateRTKStatus()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "CheckIfUpdateRTKStatus");
            MetroEventSource.Log.FunctionInner(ClassName, string.Format("[CheckIfUpdateRTKStatus] g_bSupportRTKGen4[{0}], OptimizationManager.nGamingStatus[{1}]", g_bSupportRTKGen4, LorneTor.Service.OptimizationManager.nGamingStatus), "CheckIfUpdateRTKStatus");
            // A gaming status of 1 or 2 suppresses the refresh, and so does a missing Gen4 RTK
            // support flag. Only this outer check writes the skip log. A missing or loading page
            // skips the update without any log.
            if (g_bSupportRTKGen4 && g_bRunRTKProgram && LorneTor.Service.OptimizationManager.nGamingStatus != 1 && LorneTor.Service.OptimizationManager.nGamingStatus != 2)
            {
                if (CalbeLorPage.Instance != null && !CalbeLorPage.Instance.bLoading)
                {
                    try
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "[CheckIfUpdateRTKStatus] call page CheckIfUpdateRTKStatus", "CheckIfUpdateRTKStatus");
                        // BeginInvoke queues the page method on the WPF UI thread at Normal
                        // priority. Awaiting the returned operation waits until the method has
                        // run, and any exception it throws reaches the catch below.
                        await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                    System.Windows.Threading.DispatcherPriority.Normal,
                                    new Action(() =>
                                    {
                                        CalbeLorPage.Instance.CheckIfUpdateRTKStatus();
                                    })
                                );
                        MetroEventSource.Log.FunctionInner(ClassName, "[CheckIfUpdateRTKStatus] call page CheckIfUpdateRTKStatus done", "CheckIfUpdateRTKStatus");
                    }
                    catch (Exception e)
                    {
                        MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "CheckIfUpdateRTKStatus");
                        await UWPLog.WriteLogAsync(LogClassName, "CheckIfUpdateRTKStatus exception:" + e.Message);
                    }
                }
            }
            else
            {
                MetroEventSource.Log.FunctionInner(ClassName, "!SupportRTKGen4 or Gaming/MB", "CheckIfUpdateRTKStatus");
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "CheckIfUpdateRTKStatus");
        }

        #region Morpho
        /*================================Morpho=============================*/
        public static void GetMorphoStatusByProgram()
        {
            // Runs the camera helper to read feature support and enable state, then decodes its
            // exit code into the static Morpho flags. With the MMX path active and
            // nCameraExtMMX3DAudio equal to 0, it returns without touching any flag.
            if (LorneTor.Service.OptimizationManager.bCameraExtMMX && LorneTor.Service.OptimizationManager.nCameraExtMMX3DAudio == 0)
            {
                MetroEventSource.Log.FunctionInner(ClassName, "OptimizationManager.bCameraExtMMX && OptimizationManager.nCameraExtMMX3DAudio == 0", "GetMorphoStatusByProgram");
                return;
            }
            // After one run has reported that no feature is supported, later calls return without
            // starting the helper again. The flags keep their all-false values.
            if (g_bHadRunMorphoProgram && !g_bMorphoCameraExtSupport && !g_bMorphoAIAudioSupport && !g_bMorphoAdaptiveDimSupport)
            {
                MetroEventSource.Log.FunctionInner(ClassName, "g_bHadRunMorphoProgram && all functions not support", "GetMorphoStatusByProgram");
                return;
            }
            // The previous camera mode is saved before the reset. It is restored below when
            // camera-extension support and privacy are both reported.
            int nLastCamMode = g_nMorphoCameraExtMode;
            // Each flag is reset here before decoding, so a failed or zero result leaves every
            // feature reported as unsupported. g_nCameraExtMorphoSupport and
            // g_nCameraExtMorphoReturn are not reset and keep their values from an earlier call.
            g_bMorphoCameraExtSupport = false;
            g_nMorphoCameraExtMode = -1;
            g_bMorphoCameraExtPrivacyEnable = false;
            g_bMorphoAIAudioSupport = false;
            g_bMorphoAIAudioEnable = false;
            g_bMorphoAIAudioDCMode = false;
            g_bMorphoAdaptiveDimSupport = false;
            g_bMorphoAdaptiveDimEnable = false;
            g_bMorphoAdaptiveDimDisableUI = false;
            int nCMDRes = 0;
            if (LorneTor.Service.OptimizationManager.bCameraExtMorpho)
            {
                // The Morpho path passes nCameraExtension only when it is positive; otherwise the
                // argument after -GetMorpho is empty. The MMX path below passes "0" instead of an
                // empty argument. If neither flag is set, nCMDRes stays 0.
                nCMDRes = RunMorphoCameraProgram("-GetMorpho " + (LorneTor.Service.OptimizationManager.nCameraExtension > 0 ? LorneTor.Service.OptimizationManager.nCameraExtension.ToString() : ""));
            }
            else if (LorneTor.Service.OptimizationManager.bCameraExtMMX)
            {
                nCMDRes = RunMorphoCameraProgram("-GetMorpho " + (LorneTor.Service.OptimizationManager.nCameraExtMMX3DAudio > 0 ? LorneTor.Service.OptimizationManager.nCameraExtMMX3DAudio.ToString() : "0"));
            }
            // In a debug build with the Morpho debug flag set, a zero result is replaced by
            // g_nDebugMorpho, or by the fixed default when that field is -1.
            if (Debugger.IsDebug && g_bDebugMorpho && nCMDRes == 0)
            {
                nCMDRes = (g_nDebugMorpho != -1 ? g_nDebugMorpho : 0x10000058);
            }
            // Zero and the negative codes from RunMorphoCameraProgram (-5 and -6) skip decoding
            // and keep the cleared defaults. As an example, take 0x10030121. Bit 28 is set, so
            // support is true. The mode is (0x21 & 0xF0) >> 4 = 2, and g_nCameraExtMorphoSupport
            // becomes 0x0100.
            if (nCMDRes > 0)
            {
                if ((nCMDRes & 0x10000000) == 0x10000000)
                {
                    g_bMorphoCameraExtSupport = true;
                    g_nMorphoCameraExtMode = (nCMDRes & 0xF0) >> 4;
                    g_nCameraExtMorphoSupport = nCMDRes & 0xFF00;  //保留原值,// 先賦值等函式抓取後,確認是否沒有執行過 cache後 , 執行一次 cache
                    g_nCameraExtMorphoReturn = nCMDRes;
                }
                // In the example the low nibble is 1. Bit 3 is clear but bit 0 is set, so privacy
                // is enabled. If the previous mode was 4, the mode shown stays 4 instead of 2.
                int nCamMorphoStatus = nCMDRes & 0x0F;
                g_bMorphoCameraExtPrivacyEnable = (nCamMorphoStatus & 0x08) == 0x08;
                if (!g_bMorphoCameraExtPrivacyEnable)
                {
                    g_bMorphoCameraExtPrivacyEnable = (nCamMorphoStatus & 0x01) == 0x01;
                }
                if (g_bMorphoCameraExtSupport && g_bMorphoCameraExtPrivacyEnable)
                {
                    MetroEventSource.Log.FunctionInner(ClassName, string.Format("Morpho:Bit3[{0}], Bit1[{1}], nMode[{2}], nLast[{3}]", ((nCamMorphoStatus & 0x08) == 0x08), ((nCamMorphoStatus & 0x01) == 0x01), g_nMorphoCameraExtMode, nLastCamMode), "GetMorphoStatusByProgram");
                    // -1 is the reset value, so it means no earlier mode was known. In that case
                    // the freshly decoded mode is kept.
                    if (nLastCamMode != -1)
                    {
                        g_nMorphoCameraExtMode = nLastCamMode; //priority
                    }
                }
                // In the example, bit 0x20000 is set, but AI-audio support is reported only when
                // the 3D-audio debug flag is on. The enable bit 0x10000 and the DC bit (status bit
                // 1) are read either way. In the example they give enabled = true and DC = false.
                if (g_bDebugEnableDolby3DAudio)
                {
                    g_bMorphoAIAudioSupport = (nCMDRes & 0x20000) == 0x20000;
                }
                else
                {
                    g_bMorphoAIAudioSupport = false;
                }
                g_bMorphoAIAudioEnable = (nCMDRes & 0x10000) == 0x10000;
                g_bMorphoAIAudioDCMode = (nCamMorphoStatus & 0x02) == 0x02;

                // Adaptive-dim support also depends on a debug flag. The dim-enable and disable-UI
                // bits are decoded whether or not that flag is set.
                if (g_bDebugEnableMorphoDim)
                {
                    g_bMorphoAdaptiveDimSupport = (nCMDRes & 0x80000) == 0x80000;
                }
                else
                {
                    g_bMorphoAdaptiveDimSupport = false;
                }
                g_bMorphoAdaptiveDimEnable = (nCMDRes & 0x40000) == 0x40000;
                g_bMorphoAdaptiveDimDisableUI = (nCMDRes & 0x100000) == 0x100000;

                MetroEventSource.Log.FunctionInner(ClassName, string.Format("Morpho:[0x{5}] nMode[{0}], nStatus[{1}], bPrivacy[{2}], b3DAudio[{3}], b3DAudioEnable[{4}]", g_nMorphoCameraExtMode, nCamMorphoStatus, g_bMorphoCameraExtPrivacyEnable, g_bMorphoAIAudioSupport, g_bMorphoAIAudioEnable, nCMDRes.ToString("X")), "GetMorphoStatusByProgram");
                MetroEventSource.Log.FunctionInner(ClassName, string.Format("Morpho: bDC[{0}], bDim[{1}], bDimEnable[{2}], bDimDisable[{3}]", g_bMorphoAIAudioDCMode, g_bMorphoAdaptiveDimSupport, g_bMorphoAdaptiveDimEnable, g_bMorphoAdaptiveDimDisableUI), "GetMorphoStatusByProgram");

                // g_bMorphoCamCheckIniBI is set on the first decode even when nothing is written.
                // A call that gets no support byte at that point means later calls never write
                // these two INI values.
                if (!g_bMorphoCamCheckIniBI)
                {
                    g_bMorphoCamCheckIniBI = true;
                    if (g_nCameraExtMorphoSupport > 0)   //代表第一次有 CameraExt 初始化
                    {
                        CalbeLorPage.WriteIniString(g_strBIConfigPath, "BRIVERIAAiSenseCamera", "value", g_nMorphoCameraExtMode.ToString(), true);
                        CalbeLorPage.WriteIniString(g_strBIConfigPath, "BRIVERIAAiSenseCamera", "manufacturer", "3", false);  //3==Morpho
                    }
                }

            }

            // -CacheMorpho runs at most once, on the first run that reports camera-extension
            // support with a nonzero support byte. RunMorphoCameraProgram returns 0 for it without
            // waiting.
            if (!g_bHadRunMorphoProgram && g_bMorphoCameraExtSupport && g_nCameraExtMorphoSupport > 0)
            {
                RunMorphoCameraProgram("-CacheMorpho");
            }
            // This flag is set even when the helper failed or no flag was decoded. Later calls
            // then take the early return above if no feature was reported.
            g_bHadRunMorphoProgram = true;
        }

        /// <summary>
        /// Starts the helper executable in this assembly's folder with the given arguments and
        /// returns its exit code. It returns 0 without waiting for the three fire-and-forget
        /// commands. It returns -5 if the process had not exited when waiting stopped, and -6 if
        /// starting failed.
        /// </summary>
        public static int RunMorphoCameraProgram(string param)
        {
            try
            {
                // Initial return value, assume it failed before doing anything.
                int retValue = -5;

                string exePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\BriveriaAIAudioCameraHost.exe";

                MetroEventSource.Log.FunctionInner(ClassName, "Be4 Process.Start, param is " + param, "RunMorphoCameraProgram");
                // Disposing the Process object at the end of the using block frees only the
                // handle. A helper that is still running keeps running.
                using (Process p = Process.Start(exePath, param))
                {
                    try
                    {
                        // These are substring matches on the argument string. For these commands
                        // the exit code is never read, so the 0 returned here says nothing about
                        // whether the command succeeded.
                        if (param.Contains("-Set3DAudio 1") || param.Contains("-SetDimming 1") || param.Contains("-CacheMorpho"))
                        {
                            MetroEventSource.Log.FunctionInner(ClassName, "No wait.", "RunMorphoCameraProgram");
                            return 0;
                        }
                        // WaitForExit(1000) returns false after each second the helper is still
                        // running, so this loop logs once a second with no overall timeout. It
                        // ends only when the helper exits or a call throws.
                        do
                        {
                            if (!p.HasExited)
                            {
                                MetroEventSource.Log.FunctionInner(ClassName, "Wait Process Exit", "RunMorphoCameraProgram");
                                if (p.Responding)
                                {
                                    MetroEventSource.Log.FunctionInner(ClassName, "Status = Running", "RunMorphoCameraProgram");
                                }
                                else
                                {
                                    MetroEventSource.Log.FunctionInner(ClassName, "Status = Not Responding", "RunMorphoCameraProgram");
                                }
                            }
                        } while (!p.WaitForExit(1000));
                    }
                    catch (Exception e)
                    {
                        MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "RunMorphoCameraProgram (Wait/Exit/Responding)");
                    }

                    // HasExited is false here only when the loop above was left by an exception.
                    // In that case -5 is returned.
                    if (p.HasExited)
                    {
                        retValue = p.ExitCode;
                        MetroEventSource.Log.FunctionInner(ClassName, "Process exit code : " + p.ExitCode, "RunMorphoCameraProgram");
                    }
                    else
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "!!!! Process not exit !!!!," + exePath + param, "RunMorphoCameraProgram");
                    }
                    return retValue;
                }
            }
            catch (Exception ex)
            {
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "RunMorphoCameraProgram");
                _ = Task.Run(async () =>
                {
                    await UWPLog.WriteLogAsync(LogClassName, "RunMorphoCameraProgram exception:" + ex.Message);
                });
                return -6; // Should not arrive here, usually because cannot find file to start process.
            }
        }

        /// <summary>
        /// Refreshes the Morpho status and tells the page about each group of values that changed.
        /// It is called as async void from the listener thread. The helper run inside
        /// GetMorphoStatusByProgram blocks that thread, and only the UI updates after the first
        /// await run separately.
        /// </summary>
        public async void CheckIfUpdateMorphoStatus()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "CheckIfUpdateMorphoStatus");

            // When none of the three features was supported, the helper is not run at all.
            if (g_bMorphoCameraExtSupport || g_bMorphoAIAudioSupport || g_bMorphoAdaptiveDimSupport)
            {
                // These snapshots are compared after the refresh. The mode snapshot may not change
                // even when the helper reports a new mode, because GetMorphoStatusByProgram keeps
                // the previous mode while privacy is enabled.
                int nLastMode = g_nMorphoCameraExtMode;
                bool bLastPrivacyEnable = g_bMorphoCameraExtPrivacyEnable;
                bool bLastAIAudio = g_bMorphoAIAudioEnable;
                bool bLastAIAudioDC = g_bMorphoAIAudioDCMode;
                bool bLastDim = g_bMorphoAdaptiveDimEnable;
                bool bLastDimDisable = g_bMorphoAdaptiveDimDisableUI;
                try
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "Be4 GetMorphoStatusByProgram", "CheckIfUpdateMorphoStatus");
                    GetMorphoStatusByProgram();
                    MetroEventSource.Log.FunctionInner(ClassName, "After GetMorphoStatusByProgram", "CheckIfUpdateMorphoStatus");
                    MetroEventSource.Log.FunctionInner(ClassName, string.Format("CamExt: nLastMode[{0}], g_nMorphoMode[{1}], bLastPrivacy[{2}], g_bPrivacyEnable[{3}]", nLastMode, g_nMorphoCameraExtMode, bLastPrivacyEnable, g_bMorphoCameraExtPrivacyEnable), "CheckIfUpdateMorphoStatus");
                    MetroEventSource.Log.FunctionInner(ClassName, string.Format("AIAudio: bLast[{0}], now[{1}], bLastDC[{2}], now[{3}]", bLastAIAudio, g_bMorphoAIAudioEnable, bLastAIAudioDC, g_bMorphoAIAudioDCMode), "CheckIfUpdateMorphoStatus");
                    // With the page missing or still loading, the refreshed values stay in the
                    // static fields, but no UI update or INI write happens. The next comparison
                    // then uses the new values as its baseline.
                    if (CalbeLorPage.Instance != null && !CalbeLorPage.Instance.bLoading)
                    {
                        // A change in privacy appears in all three conditions, so it alone
                        // triggers the camera, audio and dim updates. The three dispatches run one
                        // after another, each waiting for the previous one.
                        if (nLastMode != g_nMorphoCameraExtMode || bLastPrivacyEnable != g_bMorphoCameraExtPrivacyEnable)
                        {
                            MetroEventSource.Log.FunctionInner(ClassName, "Cam Last Mode !=  Now Mode", "CheckIfUpdateMorphoStatus");
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                        DispatcherPriority.Normal,
                                        new Action(() =>
                                        {
                                            CalbeLorPage.Instance.UpdateFuncStatus("CameraExt");
                                        })
                                    );
                            MetroEventSource.Log.FunctionInner(ClassName, "Cam Last Mode !=  Now Mode done", "CheckIfUpdateMorphoStatus");
                            // Only a camera mode or privacy change rewrites the mode INI value,
                            // and this write runs after the UI update has finished.
                            CalbeLorPage.WriteIniString(g_strBIConfigPath, "BRIVERIAAiSenseCamera", "value", g_nMorphoCameraExtMode.ToString(), false);
                        }
                        if (bLastAIAudio != g_bMorphoAIAudioEnable || bLastPrivacyEnable != g_bMorphoCameraExtPrivacyEnable || bLastAIAudioDC != g_bMorphoAIAudioDCMode)
                        {
                            MetroEventSource.Log.FunctionInner(ClassName, "AI Last Mode !=  Now Mode", "CheckIfUpdateMorphoStatus");
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                        DispatcherPriority.Normal,
                                        new Action(() =>
                                        {
                                            CalbeLorPage.Instance.UpdateFuncStatus("DolbySpk");
                                        })
                                    );
                            MetroEventSource.Log.FunctionInner(ClassName, "AI Last Mode !=  Now Mode done", "CheckIfUpdateMorphoStatus");
                        }
                        // A change in the DC-mode bit refreshes both the audio item and the
                        // presence-detection item.
                        if (bLastDim != g_bMorphoAdaptiveDimEnable || bLastPrivacyEnable != g_bMorphoCameraExtPrivacyEnable || bLastAIAudioDC != g_bMorphoAIAudioDCMode || bLastDimDisable != g_bMorphoAdaptiveDimDisableUI)
                        {
                            MetroEventSource.Log.FunctionInner(ClassName, "AdaDim Last Mode !=  Now Mode", "CheckIfUpdateMorphoStatus");
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                        DispatcherPriority.Normal,
                                        new Action(() =>
                                        {
                                            CalbeLorPage.Instance.UpdateFuncStatus("PresenceDetection");
                                        })
                                    );
                            MetroEventSource.Log.FunctionInner(ClassName, "AdaDim Last Mode !=  Now Mode done", "CheckIfUpdateMorphoStatus");
                        }
                    }
                }
                catch (Exception e)
                {
                    MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "CheckIfUpdateMorphoStatus (Morpho)");
                    await UWPLog.WriteLogAsync(LogClassName, "CheckIfUpdateMorphoStatus (Morpho) exception:" + e.Message);
                }
            }
            else
            {
                MetroEventSource.Log.FunctionInner(ClassName, "!g_bMorphoCameraExtSupport && !g_bMMXAIAudioSupport", "CheckIfUpdateMorphoStatus");
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "CheckIfUpdateMorphoStatus");
        }

        /// <summary>
        /// Same reset, wait and refresh loop as the RTK listener, on the Morpho privacy event. It
        /// checks only g_bProcExit, so it keeps running whatever the Morpho run flag is.
        /// </summary>
        private void MorphoListenThreadProc()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "MorphoListenThreadProc");

            bool bRetry = false;
            bool bUnauthorizedAccess = false;

            while (!g_bProcExit)
            {
                bRetry = false;
                bUnauthorizedAccess = false;
                try
                {
                    // Each pass overwrites the shared ewhMorpho field. CheckRPCIfInitThread tests
                    // that field for null when deciding whether a listener already exists.
                    ewhMorpho = EventWaitHandle.OpenExisting(hMorphoPrivacyEventName);
                    ewhMorpho.Reset();
                    MetroEventSource.Log.FunctionInner(ClassName, "Waiting....", "MorphoListenThreadProc");
                    ewhMorpho.WaitOne();
                    MetroEventSource.Log.FunctionInner(ClassName, "After wait....", "MorphoListenThreadProc");
                    if (!g_bProcExit)
                    {
                        CheckIfUpdateMorphoStatus();
                    }
                }
                catch (WaitHandleCannotBeOpenedException ex)
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "Named event does not exist.", "MorphoListenThreadProc");
                    MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "MorphoListenThreadProc");
                    bRetry = true;
                    _ = Task.Run(async () =>
                    {
                        await UWPLog.WriteLogAsync(LogClassName, "MorphoListenThreadProc 01 exception:" + ex.Message);
                    });
                }
                catch (UnauthorizedAccessException ex)
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "Unauthorized access.", "MorphoListenThreadProc");
                    MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "MorphoListenThreadProc");
                    bUnauthorizedAccess = true;
                    _ = Task.Run(async () =>
                    {
                        await UWPLog.WriteLogAsync(LogClassName, "MorphoListenThreadProc 02 exception:" + ex.Message);
                    });
                }
                catch (Exception ex)
                {
                    MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "MorphoListenThreadProc");
                    _ = Task.Run(async () =>
                    {
                        await UWPLog.WriteLogAsync(LogClassName, "MorphoListenThreadProc 03 exception:" + ex.Message);
                    });
                }

                // As with RTK, a missing event is created here and waited on. If this wait throws,
                // the exception is not caught inside the loop.
                if (bRetry)
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "Create event again.", "MorphoListenThreadProc");
                    ewhMorpho = new EventWaitHandle(false, EventResetMode.ManualReset, hMorphoPrivacyEventName);
                    ewhMorpho.Reset();
                    MetroEventSource.Log.FunctionInner(ClassName, "Waiting....", "MorphoListenThreadProc");
                    ewhMorpho.WaitOne();
                    MetroEventSource.Log.FunctionInner(ClassName, "After wait....", "MorphoListenThreadProc");
                    if (!g_bProcExit)
                    {
                        CheckIfUpdateMorphoStatus();
                    }
                }

                // Access denied ends the thread for good. A new listener starts only if
                // CheckRPCIfInitThread finds both ewhMorpho and MorphoListenThread null, but
                // neither field is cleared here.
                if (bUnauthorizedAccess)
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "unauthorized is true...", "MorphoListenThreadProc");
                    break;
                }
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "MorphoListenThreadProc");
        }

        #endregion
    }
}
