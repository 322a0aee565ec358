/*
 * Works out which hardware-setting paths this machine supports and starts the matching helpers,
 * all on one background task. It reads the app-data paths and the WebApiRegion setting first, then
 * the model and device type. The device type picks one of two branches. The V2 branch queries
 * OptimizationManager to set the exclusive, gaming, audio, camera and sensor flags. Where those
 * flags call for it, it opens named events, starts background listener threads and launches helper
 * executables. The V1 branch only initializes SystemInfoService and SplendidManager. Other members
 * poll the shared g_b flags, and the task writes them in the order shown.
 */
using VelraLio;
using LorneTor.Service;
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Windows.Storage;
using WpfApp1.CydaVia;
using WpfApp1.Log;

namespace CalbeLor
{
    internal partial class HWSettingPlugin : IASUSPlugin, IDisposable
    {
        /// <summary>
        /// The constructor's start-up: returns at once; all detection and helper start-up runs on a
        /// thread-pool task, so readers of g_bHWID2018, g_bGetDeviceDone, g_bGetIntelDone and the
        /// other flags may see their initial values until that task reaches them.
        /// </summary>
        private void RunInitialTask()
        {
            // The async lambda's Task is discarded. Every exception inside it is caught, so none
            // reach the caller, and a caught one ends only this task.
            Task.Run(async () =>
            {
                try
                {
                    // The inner try keeps a failure in path or settings lookup from stopping
                    // device detection. g_bRunInUWP becomes true only if every step up to it
                    // succeeded, otherwise it keeps its prior value.
                    try
                    {
                        //Common App Path
                        g_strCommonAppPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                        // The log lines throughout pass ".ctor" as the function name, so entries
                        // from this task are filed under the constructor.
                        MetroEventSource.Log.FunctionInner(ClassName, "Get g_strCommonAppPath:" + g_strCommonAppPath, ".ctor");
                        // Both ini paths are plain string concatenations onto the common
                        // application data folder, so they are fixed per machine and no existence
                        // check is done here.
                        g_strBIConfigPath = g_strCommonAppPath + @"\BRIVERIA\BRIVERIA System Control Interface\BriveriaOptimization\"+ "Customization.ini";
                        g_strSettingConfigPath = g_strCommonAppPath + @"\BRIVERIA\BRIVERIA System Control Interface\BriveriaOptimization\" + "CustomizationSetting.ini";

                        // ApplicationData.Current throws when the process has no package identity,
                        // which lands in the catch below and leaves g_bRunInUWP unset.
                        UWPLocalSetting = ApplicationData.Current.LocalSettings;
                        UWPLocalFolder = ApplicationData.Current.LocalFolder;

                        //Web-Api server assign : WW or CN or null.
                        object WebApiRegionValue = UWPLocalSetting.Values["WebApiRegion"];
                        // A missing key gives null, and g_strWebApiRegion then keeps its initial
                        // value.
                        if (WebApiRegionValue != null)
                        {
                            // The direct cast throws InvalidCastException if the stored value is
                            // not a string. The inner catch handles it, which also skips setting
                            // g_bRunInUWP.
                            string strWebApiInUWP = (string)WebApiRegionValue;
                            MetroEventSource.Log.FunctionInner(ClassName, "Get WebApiRegion:" + strWebApiInUWP, ".ctor");
                            // The comparison is exact and case-sensitive: "ww" or "CN " are logged
                            // but ignored, leaving g_strWebApiRegion unchanged.
                            if (strWebApiInUWP == "WW" || strWebApiInUWP == "CN")
                            {
                                g_strWebApiRegion = strWebApiInUWP;
                            }
                        }

                        g_bRunInUWP = true;
                    }
                    catch (Exception ex)
                    {
                        // Logging and continuing lets the rest of start-up run even when the
                        // settings store is unavailable.
                        MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, ".ctor");
                    }

                    // Check model
                    GetModelName();

                    //Check device ID
                    MetroEventSource.Log.FunctionInner(ClassName, "BRIVERIADevice.Instance.GetdeviceType Start, Now = " + DateTime.Now.ToString("hh:mm:ss.fff"), ".ctor");
                    // g_bGetDeviceDone is false only while the device query is awaited. If
                    // GetdeviceType throws, it stays false and the outer catch ends the task.
                    g_bGetDeviceDone = false;
                    var deviceTest = LorneTor.Service.BRIVERIADevice.Instance.GetdeviceType();
                    await deviceTest;
                    g_bGetDeviceDone = true;
                    MetroEventSource.Log.FunctionInner(ClassName, "BRIVERIADevice.Instance.GetdeviceType End, Now = " + DateTime.Now.ToString("hh:mm:ss.fff") + ", Device2018[" + LorneTor.Service.BRIVERIADevice.Instance.Device2018Exist + "]", ".ctor");
                    // Any value other than true, after the device query completes, selects the V1
                    // branch below.
                    if (LorneTor.Service.BRIVERIADevice.Instance.Device2018Exist == true)
                    {
                        g_bHWID2018 = true;
                    }
                    else
                    {
                        g_bHWID2018 = false;
                    }

                    MetroEventSource.Log.FunctionInner(ClassName, "Be4 IsDebugModeAsync", ".ctor");
                    // This await finishes before Debugger.IsDebug is read further down, so those
                    // checks see whatever IsDebugModeAsync established.
                    var isDebugTest = IsDebugModeAsync();
                    await isDebugTest;
                    MetroEventSource.Log.FunctionInner(ClassName, "After IsDebugModeAsync", ".ctor");

                    // g_bHWID2018 chooses the whole branch: OptimizationManager (V2) when true,
                    // SystemInfoService and SplendidManager (V1) otherwise.
                    if (g_bHWID2018)
                    {
                        //Thermal - v2
                        MetroEventSource.Log.FunctionInner(ClassName, "Be4 V2 Init", ".ctor");

                        // These two calls are awaited in order and their results discarded here;
                        // only their completion matters before the synchronous getters below.
                        await LorneTor.Service.OptimizationManager.Instance.IsAvailableAsync();
                        await LorneTor.Service.OptimizationManager.Instance.GetVersionStatusAsync();

                        //Exclusive
                        LorneTor.Service.OptimizationManager.Instance.GetExclusiveAPanelResult();
                        MetroEventSource.Log.FunctionInner(ClassName, "nExclusiveAPanel is " + LorneTor.Service.OptimizationManager.nExclusiveAPanel.ToString(), ".ctor");
                        // A value of 0 or more enables exclusive support, and -1 or lower leaves
                        // it at its prior value.
                        if (LorneTor.Service.OptimizationManager.nExclusiveAPanel > -1)
                        {
                            g_bExclusiveSupport = true;
                        }
                        // Debug mode forces support on after the panel check, but the hide check
                        // below runs later, so hiding still wins in debug.
                        if (Debugger.IsDebug == true)
                        {
                            MetroEventSource.Log.FunctionInner(ClassName, "IsDebug, g_bExclusiveSupport true.", ".ctor");
                            g_bExclusiveSupport = true;
                        }
                        MetroEventSource.Log.FunctionInner(ClassName, "g_bExclusiveSupport is " + g_bExclusiveSupport.ToString(), ".ctor");
                        if (g_bExclusiveSupport == true)
                        {
                            await UWPLog.WriteLogAsync(LogClassName, "Exclusive: " + LorneTor.Service.OptimizationManager.nExclusiveAPanel.ToString());
                            // When CheckIfHideExclusive returns true, support is cleared again.
                            // Example: panel 2, no debug, hide true ends with g_bExclusiveSupport
                            // false.
                            if (CheckIfHideExclusive())
                            {
                                MetroEventSource.Log.FunctionInner(ClassName, "CheckIfHideExclusive retun true!", ".ctor");
                                g_bExclusiveSupport = false;
                                await UWPLog.WriteLogAsync(LogClassName, "HideExclusive true");
                            }
                        }

                        MetroEventSource.Log.FunctionInner(ClassName, "Be4 GetRTKAudioSupportResult!", ".ctor");
                        // Both getters run before nGamingStatus, nClearVoiceMic and
                        // nClearVoiceSpeaker are read below.
                        LorneTor.Service.OptimizationManager.Instance.GetGamingSupportResult();
                        LorneTor.Service.OptimizationManager.Instance.GetRTKAudioSupportResult();
                        MetroEventSource.Log.FunctionInner(ClassName, "After GetRTKAudioSupportResult!", ".ctor");

                        // The flag is only raised, never lowered here: an already true g_bGaming
                        // stays true whatever nGamingStatus is.
                        if (!g_bGaming && LorneTor.Service.OptimizationManager.nGamingStatus == 1)
                        {
                            MetroEventSource.Log.FunctionInner(ClassName, "!g_bGaming && nGamingStatus == 1", ".ctor");
                            g_bGaming = true;
                        }

                        MetroEventSource.Log.FunctionInner(ClassName, "Be4 add OnWindowCloseRequest", ".ctor");
                        // Awaiting the DispatcherOperation waits until the handler is attached on
                        // the UI thread. WPF windows may only be touched from their dispatcher
                        // thread.
                        await System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                        {
                            System.Windows.Application.Current.MainWindow.Closing += OnWindowCloseRequest;
                        }));
                        MetroEventSource.Log.FunctionInner(ClassName, "After add OnWindowCloseRequest", ".ctor");

                        //RTK
                        if (LorneTor.Service.OptimizationManager.nGamingStatus != 1 && LorneTor.Service.OptimizationManager.nGamingStatus != 2)
                        {
                            MetroEventSource.Log.FunctionInner(ClassName, "Check RTK status - ClearVoice Mic[" + LorneTor.Service.OptimizationManager.nClearVoiceMic + "]Spk[" + LorneTor.Service.OptimizationManager.nClearVoiceSpeaker + "]", ".ctor");
                            // Both values must differ from -5 to use RPC. Example: mic 0, speaker
                            // -5 fails the test and takes the else branch, so the helper program
                            // is chosen instead.
                            if (LorneTor.Service.OptimizationManager.nClearVoiceMic != -5 && LorneTor.Service.OptimizationManager.nClearVoiceSpeaker != -5)
                            {
                                MetroEventSource.Log.FunctionInner(ClassName, "OptimizationManager ack ClearVoice Mic[" + LorneTor.Service.OptimizationManager.nClearVoiceMic + "]Spk[" + LorneTor.Service.OptimizationManager.nClearVoiceSpeaker + "]", ".ctor");
                                g_bRTKUseRPC = true;
                                g_bRunRTKProgram = false;
                                //Check SupportGen4
                                if (LorneTor.Service.OptimizationManager.nClearVoiceMic > -1 || LorneTor.Service.OptimizationManager.nClearVoiceSpeaker > -1)
                                {
                                    MetroEventSource.Log.FunctionInner(ClassName, "OptimizationManager ClearVoice SupGen4 !", ".ctor");
                                    g_bSupportRTKGen4 = true;
                                }
                            }
                            else
                            {
                                MetroEventSource.Log.FunctionInner(ClassName, "g_bRTKUseRPC = false, g_bRunRTKProgram = true;", ".ctor");
                                g_bRTKUseRPC = false;
                                g_bRunRTKProgram = true;
                            }

                            // This check comes after both branches. It can cancel the helper
                            // launch chosen in the else branch when the RPC connection is not up.
                            if (!LorneTor.Service.OptimizationManager.isRpcConnectOk)
                                g_bRunRTKProgram = false;

                            if (g_bRunRTKProgram == true)
                            {
                                //Create new thread to monitor
                                MetroEventSource.Log.FunctionInner(ClassName, "!!! Create Event (RTKThread)....", ".ctor");

                                // A named, manual-reset event starts unsignalled. Using a name
                                // lets another process open the same handle; it and the listener
                                // thread exist before the helper is launched.
                                ewh = new EventWaitHandle(false, EventResetMode.ManualReset, ewhName);
                                RTKListenThread = new Thread(RTKListenThreadProc);
                                // Background threads do not keep the process alive at exit.
                                RTKListenThread.IsBackground = true;
                                RTKListenThread.Start();

                                // The helper is looked up beside the executing assembly, so it
                                // must be deployed in the same folder.
                                String exePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\BriveriaAudioHost.exe";
                                MetroEventSource.Log.FunctionInner(ClassName, "Before run RTK program (run)....", ".ctor");
                                try
                                {
                                    // A failed launch is only logged. g_bRTKProgramRun is still
                                    // set below, whether or not Process.Start threw.
                                    System.Diagnostics.Process.Start(exePath, "-Run");
                                }
                                catch (Exception ex)
                                {
                                    MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, " run RTK program");
                                }
                                MetroEventSource.Log.FunctionInner(ClassName, "After run RTK program (run)....", ".ctor");
                                g_bRTKProgramRun = true;
                            }
                        }
                        else
                        {
                            MetroEventSource.Log.FunctionInner(ClassName, "Gaming or MB, not check RTK.", ".ctor");
                            g_bRunRTKProgram = false;
                        }

                        //Dolby
                        if (g_bGaming == true)
                        {
                            g_bRunDolbyProgram = false;
                        }
                        else { g_bRunDolbyProgram = true; }
                        if (g_bRunDolbyProgram == false)
                        { //only Debug can enable dolby
                            // Both Debugger.IsDebug and g_bDebugDolby must be true to reverse the
                            // gaming decision.
                            if (Debugger.IsDebug == true && g_bDebugDolby == true) g_bRunDolbyProgram = true;
                        }

                        if (g_bRunDolbyProgram == true)
                        {
                            //Create new thread to monitor
                            MetroEventSource.Log.FunctionInner(ClassName, "!!! Create Event (DolbyThread)....", ".ctor");

                            // Same pattern as the audio helper: named manual-reset event,
                            // background listener, then the launch attempt. A launch failure is
                            // logged, and g_bDolbyProgramRun is set anyway.
                            ewhDolby = new EventWaitHandle(false, EventResetMode.ManualReset, hDolbyModeEventName);
                            DolbyListenThread = new Thread(DolbyListenThreadProc);
                            DolbyListenThread.IsBackground = true;
                            DolbyListenThread.Start();

                            String exePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\BriveriaDolbyHost.exe";
                            MetroEventSource.Log.FunctionInner(ClassName, "Before run Dolby program (run)....", ".ctor");
                            try
                            {
                                System.Diagnostics.Process.Start(exePath, "-Run");
                            }
                            catch (Exception ex)
                            {
                                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, " run Dolby program");
                            }
                            MetroEventSource.Log.FunctionInner(ClassName, "After run Dolby program (run)....", ".ctor");

                            g_bDolbyProgramRun = true;
                        }
                        //support Camera-Ext
                        OptimizationManager.Instance.GetCameraExtResult();
                        if (LorneTor.Service.OptimizationManager.bCameraExtMorpho == true)
                        {   //Create new thread to monitor
                            MetroEventSource.Log.FunctionInner(ClassName, "!!! Create Event (MorphoPrivacyThread)....", ".ctor");

                            // This creates the event and listener for the camera-extension case
                            // without launching any helper program.
                            ewhMorpho = new EventWaitHandle(false, EventResetMode.ManualReset, hMorphoPrivacyEventName);
                            MorphoListenThread = new Thread(MorphoListenThreadProc);
                            MorphoListenThread.IsBackground = true;
                            MorphoListenThread.Start();
                        }

                        //Check MMX/Lattice/Glance
                        if (LorneTor.Service.OptimizationManager.bCameraExtMMX == true)
                        {
                            MetroEventSource.Log.FunctionInner(ClassName, "Support MMX/Lattice/Glance -> Check CVF....", ".ctor");
                            g_bCVFModel = true;
                            // The AI audio probe, and the listener it may start, only run when
                            // g_bDebugEnableDolby3DAudio is set. Otherwise MMX only marks
                            // g_bCVFModel.
                            if (g_bDebugEnableDolby3DAudio == true)
                            {
                                GetMorphoStatusByProgram();
                                if (g_bMorphoAIAudioSupport == true)
                                {
                                    MetroEventSource.Log.FunctionInner(ClassName, "Support MMX and AIAudio !!! Create Event (MMXAIAudio, MorphoPrivacThread)....", ".ctor");
                                    ewhMorpho = new EventWaitHandle(false, EventResetMode.ManualReset, hMorphoPrivacyEventName);
                                    MorphoListenThread = new Thread(MorphoListenThreadProc);
                                    MorphoListenThread.IsBackground = true;
                                    MorphoListenThread.Start();
                                }
                                else
                                {
                                    MetroEventSource.Log.FunctionInner(ClassName, "Support MMX but not support AIAudio", ".ctor");
                                }
                            }
                        }
                        else if (LorneTor.Service.OptimizationManager.bCameraExtMorpho == true)
                        {
                            // String.Contains is an ordinal, case-sensitive substring match, so
                            // any model name containing one of these codes qualifies. A null
                            // g_strModel would throw here and end start-up through the outer
                            // catch.
                            if (g_strModel.Contains("H7604JI") || g_strModel.Contains("H7604JV") || g_strModel.Contains("W7604J3D"))
                            {
                                MetroEventSource.Log.FunctionInner(ClassName, "Support Morpho and model name -> Check CVF....", ".ctor");
                                g_bCVFModel = true;
                            }
                        }

                        //Intel Sensor
                        featureCallback = new FeatureCallback();
                        // The client is static, so it is shared by every plugin instance, and it
                        // is created whether or not g_bCommercial is set.
                        HWSettingPlugin._commClient = new ContextSensingClient.ClientBackendLink(featureCallback);
                        // Only the g_bCommercial path queries the sensor. The else branch still
                        // sets g_bGetIntelDone, so code waiting on it is released on other
                        // machines.
                        if (g_bCommercial == true)
                        {
                            g_bIntelPSensorInitCall = true;

                            MetroEventSource.Log.FunctionInner(ClassName, "Be4 RefreshFeaturesViaGetOptions", ".ctor");
                            // g_bGetIntelDone is false only while RefreshFeaturesViaGetOptions is
                            // awaited. An exception leaves it false and ends the task.
                            g_bGetIntelDone = false;
                            var task = RefreshFeaturesViaGetOptions();
                            await task;
                            g_bGetIntelDone = true;
                            MetroEventSource.Log.FunctionInner(ClassName, "After RefreshFeaturesViaGetOptions", ".ctor");
                            // When the client query reports no support, the program-based status
                            // check is tried as a fallback.
                            if(g_bIntelSupport == false)
                            {
                                GetIntelPSensorStatusByProg();
                            }
                            // The InitCall and InitCallDone pair bracket the query: InitCall is
                            // raised before it and InitCallDone only after both checks.
                            g_bIntelPSensorInitCallDone = true;
                            g_bIntelPSensorChecked = true;

                            // The client path and the program path exclude each other through
                            // g_bIntelPSensorByProg. With g_bIntelSupport false, neither runs.
                            if (HWSettingPlugin._commClient != null && g_bIntelSupport == true && g_bIntelPSensorByProg == false)
                            {
                                MetroEventSource.Log.FunctionInner(ClassName, "_commClient != null && g_bIntelSupport - Set AppName.", ".ctor");
                                // The three options are awaited one after another, so each is set
                                // before the next is sent.
                                await HWSettingPlugin._commClient.SetOption(ContextSensingClient.FeatureType.GeneralSettings, ContextSensingClient.FeatureProperty.AppName, "TaldeNo", ContextSensingClient.SettingsAccessType.None);
                                MetroEventSource.Log.FunctionInner(ClassName, "Set PrivacyEnabled.", ".ctor");
                                await HWSettingPlugin._commClient.SetOption(ContextSensingClient.FeatureType.GeneralSettings, ContextSensingClient.FeatureProperty.PrivacyEnabled, false, ContextSensingClient.SettingsAccessType.None);
                                MetroEventSource.Log.FunctionInner(ClassName, "Set MonitorApp.", ".ctor");
                                await HWSettingPlugin._commClient.SetOption(ContextSensingClient.FeatureType.GeneralSettings, ContextSensingClient.FeatureProperty.MonitorApp, false, ContextSensingClient.SettingsAccessType.None);
                                MetroEventSource.Log.FunctionInner(ClassName, "Set MonitorApp Done.", ".ctor");
                            }
                            else if (g_bIntelSupport == true && g_bIntelPSensorByProg == true) {
                                String exePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\CVF\BriveriaAdaptiveLock.exe";
                                MetroEventSource.Log.FunctionInner(ClassName, "Before run program (set monitor app)....", ".ctor");
                                // This launch is not wrapped in its own try. A failure here goes
                                // to the outer catch and skips the rest of the initialization.
                                System.Diagnostics.Process.Start(exePath, "SetMonitorApp");
                                MetroEventSource.Log.FunctionInner(ClassName, "After run program (set monitor app)....", ".ctor");
                            }
                        }
                        else
                        {
                            g_bGetIntelDone = true;
                        }

                        //Sync with Intel Sensor - CVF
                        if (g_bCVFModel == true)
                        {
                            // As with the sensor above, g_bIntelCVFInitCall is raised before the
                            // status check and the Done and Checked flags after it.
                            g_bIntelCVFInitCall = true;
                            MetroEventSource.Log.FunctionInner(ClassName, "Be4 GetCVFPSensorStatus", ".ctor");
                            GetCVFPSensorStatus();
                            MetroEventSource.Log.FunctionInner(ClassName, "After GetCVFPSensorStatus", ".ctor");
                            g_bIntelCVFInitCallDone = true;
                            g_bIntelCVFChecked = true;

                            // The listener, its event and the helper launch happen only when the
                            // status check reports support. A launch failure here also reaches the
                            // outer catch.
                            if (g_bIntelCVFSupport == true)
                            {
                                //Create new thread to monitor
                                MetroEventSource.Log.FunctionInner(ClassName, "!!! Create Event (CVFThread)....", ".ctor");
                                ewhUWP = new EventWaitHandle(false, EventResetMode.ManualReset, hUWPEventName);
                                CVFListenThread = new Thread(CVFListenThreadProc);
                                CVFListenThread.IsBackground = true;
                                CVFListenThread.Start();

                                String exePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\CVF\BriveriaAdaptiveLock.exe";
                                MetroEventSource.Log.FunctionInner(ClassName, "Before run program (cvf set monitor app)....", ".ctor");
                                System.Diagnostics.Process.Start(exePath, "SetMonitorApp");
                                MetroEventSource.Log.FunctionInner(ClassName, "After run program (cvf set monitor app)....", ".ctor");
                            }

                            //Check if want keep sync status
                            g_bResSync = EventWaitHandle.TryOpenExisting(hSyncEventName, out ewhSync);
                            if (g_bResSync == true)
                            {
                                CheckIntelCVFSensorIfKeepSync();
                            }
                        }

                        MetroEventSource.Log.FunctionInner(ClassName, "After V2 Init", ".ctor");
                    }
                    else
                    {
                        //Thermal - v1
                        MetroEventSource.Log.FunctionInner(ClassName, "Be4 V1 Init", ".ctor");

                        // On the V1 path, InitFunction is awaited before the availability and
                        // version queries of both services.
                        await LorneTor.Service.SystemInfoService.Instance.InitFunction();

                        await LorneTor.Service.SystemInfoService.Instance.IsAvailableAsync();
                        await LorneTor.Service.SystemInfoService.Instance.GetVersionStatusAsync();

                        await LorneTor.Service.SplendidManager.Instance.IsAvailableAsync();
                        await LorneTor.Service.SplendidManager.Instance.GetVersionStatusAsync();

                        MetroEventSource.Log.FunctionInner(ClassName, "After V1 Init", ".ctor");
                    }
                }
                catch (Exception ex)
                {
                    // Any exception that reaches here ends the task. Flags set so far keep their
                    // values, and later ones keep their initial values.
                    MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "HWSettingPlugin task run exception");
                }
            });
        }
    }
}
