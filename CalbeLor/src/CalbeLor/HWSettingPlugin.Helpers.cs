/*
 * Helper methods for a hardware-settings plugin. A background loop waits on a named cross-process
 * event and, each time the event is signaled, asks the page singleton to refresh its "CVFPSensor"
 * status on the UI dispatcher. A launcher starts an executable next to the assembly and polls
 * until it exits. Several readers turn strings stored in the local application settings container
 * into booleans, some writing defaults back. A mux check compares the current switch state with
 * the stored one and sends a BI event when it changed. The loop shares g_bProcExit, ewhUWP and
 * g_bResUWP with the rest of the class.
 */
namespace CalbeLor
{
    using VelraLio;
    using System;
    using System.ComponentModel.Composition;
    using System.Threading.Tasks;
    using Windows.Storage;
    using System.Windows;
    using System.Windows.Threading;
    using System.Threading;
    using LorneTor.Service;
    using WpfApp1.CydaVia;
    using WpfApp1.Log;
    using System.Windows.Controls;
    using System.Diagnostics;
    using System.Reflection;
    using System.IO;
    using BusinessIntelligence;
    using Collection = BusinessIntelligence.Collection;
    using Newtonsoft.Json.Linq;
    using Newtonsoft.Json;
    using System.Runtime.InteropServices;

    internal partial class HWSettingPlugin : IASUSPlugin, System.IDisposable
    {
        /// <summary>
        /// Each pass tries to open the existing named event and wait on it. If the event is absent,
        /// the pass creates it and waits on that instance instead. The loop ends only when
        /// g_bProcExit is true after a pass, or when access to the event is denied.
        /// </summary>
        private void CVFListenThreadProc()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "CVFListenThreadProc");
            bool bTryAgain = false;
            bool bUnauthorized = false;


            while (!g_bProcExit)
            {
                // Both flags are cleared at the start of each pass, so an earlier failure does not
                // change how this pass ends.
                bTryAgain = false;
                bUnauthorized = false;
                try
                {
                    // TryOpenExisting returns false instead of throwing when no event has that
                    // name; that case takes the create-and-wait path below.
                    g_bResUWP = EventWaitHandle.TryOpenExisting(hUWPEventName, out ewhUWP);

                    if (g_bResUWP)
                    {
                        // A manual-reset event stays signaled after Set, so clearing it first
                        // makes WaitOne return only for a new signal; without it the loop would
                        // wake again at once on every pass.
                        ewhUWP.Reset();

                        MetroEventSource.Log.FunctionInner(ClassName, "Waiting....", "CVFListenThreadProc");


                        // WaitOne has no timeout, so this thread stays here until another party
                        // signals the event, even if g_bProcExit has already been set.
                        ewhUWP.WaitOne();

                        MetroEventSource.Log.FunctionInner(ClassName, "After wait....", "CVFListenThreadProc");

                        // The exit flag is checked after waking so that a signal used to stop the
                        // thread does not also trigger a UI refresh.
                        if (!g_bProcExit)
                        {

                            // The refresh is handed to a pool task so this thread can go straight
                            // back to waiting. BeginInvoke runs the page call on the UI
                            // dispatcher, and awaiting the returned operation delays the "After"
                            // log until that call has run.
                            Task.Run(async () => {
                                if (CalbeLorPage.Instance != null)
                                {
                                    MetroEventSource.Log.FunctionInner(ClassName, "CVF Be4 BeginInvoke", "CVFListenThreadProc");
                                    await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                    {
                                        CalbeLorPage.Instance.UpdateFuncStatus("CVFPSensor");
                                    }));

                                    MetroEventSource.Log.FunctionInner(ClassName, "CVF After BeginInvoke", "CVFListenThreadProc");

                                }
                                else
                                {
                                    MetroEventSource.Log.FunctionInner(ClassName, "CVF Instance null....", "CVFListenThreadProc");
                                }
                            });

                        }

                    }
                    else
                    {
                        bTryAgain = true;
                    }

                }
                catch (WaitHandleCannotBeOpenedException Ex)
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "Named event does not exist.", "CVFListenThreadProc");
                    MetroEventSource.Log.FunctionException(ClassName, Ex.Message, Ex.StackTrace, "CVFListenThreadProc");
                    bTryAgain = true;
                    // The log write is fire-and-forget; the loop does not wait for it.
                    Task.Run(async () => {
                        await UWPLog.WriteLogAsync(LogClassName, "CVFListenThreadProc 01 exception:" + Ex.Message);
                    });
                }

                catch (UnauthorizedAccessException Ex)
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "Unauthorized access.", "CVFListenThreadProc");
                    MetroEventSource.Log.FunctionException(ClassName, Ex.Message, Ex.StackTrace, "CVFListenThreadProc");
                    // This flag makes the loop break after this pass, ending the listener for
                    // good.
                    bUnauthorized = true;

                    Task.Run(async () => {
                        await UWPLog.WriteLogAsync(LogClassName, "CVFListenThreadProc 02 exception:" + Ex.Message);
                    });
                }

                catch (Exception _e)
                {
                    MetroEventSource.Log.FunctionException(ClassName, _e.Message, _e.StackTrace, "CVFListenThreadProc");

                    Task.Run(async () => {
                        await UWPLog.WriteLogAsync(LogClassName, "CVFListenThreadProc 03 exception:" + _e.Message);
                    });
                }


                // Creates the event as unsignaled and manual-reset. If another process created the
                // name in the meantime, the constructor opens that event instead. The steps after
                // it mirror the open path: reset, block without a timeout, then dispatch the
                // refresh unless exiting.
                if (bTryAgain)
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "Create event again.", "CVFListenThreadProc");

                    try
                    {
                        ewhUWP = new EventWaitHandle(false, EventResetMode.ManualReset, hUWPEventName);
                        ewhUWP.Reset();

                        MetroEventSource.Log.FunctionInner(ClassName, "Waiting....", "CVFListenThreadProc");


                        ewhUWP.WaitOne();

                        MetroEventSource.Log.FunctionInner(ClassName, "After wait....", "CVFListenThreadProc");

                        if (!g_bProcExit)
                        {
                            Task.Run(async () => {
                                if (CalbeLorPage.Instance != null)
                                {
                                    MetroEventSource.Log.FunctionInner(ClassName, "CVF Be4 BeginInvoke", "CVFListenThreadProc");
                                    await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                    {
                                        CalbeLorPage.Instance.UpdateFuncStatus("CVFPSensor");
                                    }));

                                    MetroEventSource.Log.FunctionInner(ClassName, "CVF After BeginInvoke", "CVFListenThreadProc");

                                }
                                else
                                {
                                    MetroEventSource.Log.FunctionInner(ClassName, "CVF Instance null....", "CVFListenThreadProc");
                                }
                            });
                        }

                    }
                    catch (Exception _e)
                    {
                        MetroEventSource.Log.FunctionException(ClassName, _e.Message, _e.StackTrace + " - CVF create agin exception", "CVFListenThreadProc");
                    }
                }


                // Checked after the retry block; access denial skips that block because it never
                // sets bTryAgain.
                if (bUnauthorized)
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "unauthorized is true...", "CVFListenThreadProc");
                    break;
                }


            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "CVFListenThreadProc");
        }


        /// <summary>
        /// Launches path, taken relative to the directory of the executing assembly, with param as
        /// arguments, and blocks until the process exits. It returns the process exit code. It
        /// returns -5 if the wait was cut short before exit, and -6 if starting the process or
        /// anything outside the inner try throws.
        /// </summary>
        private int RunAndWaitProgram(string path, string param)
        {

            try
            {
                int processExitCode = -5;
                
               
                // The directory and path are joined with a literal backslash, so path must be
                // relative and must not begin with a separator.
                string fileName = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\" + path;

                MetroEventSource.Log.FunctionInner(ClassName, "Be4 Process.Start, path is " + fileName, "RunAndWaitProgram");
                MetroEventSource.Log.FunctionInner(ClassName, "Be4 Process.Start, param is " + param, "RunAndWaitProgram");

                using (Process proc = Process.Start(fileName, param))
                {
                    try
                    {
                        // WaitForExit(1000) polls once per second, and each second the loop logs
                        // whether the process is responding. There is no overall limit, so a
                        // process that never exits keeps this call here indefinitely.
                        do
                        {
                            if (!proc.HasExited)
                            {
                                MetroEventSource.Log.FunctionInner(ClassName, "Wait Process Exit", "RunAndWaitProgram");
                                if (proc.Responding == true)
                                {
                                    MetroEventSource.Log.FunctionInner(ClassName, "Status = Running", "RunAndWaitProgram");
                                    
                                }
                                    
                                else
                                {
                                    MetroEventSource.Log.FunctionInner(ClassName, "Status = Not Responding", "RunAndWaitProgram");
                                    
                                }
                                    
                            }
                        } while (proc.WaitForExit(1000) == false);
                    }
                    catch (Exception procE)
                    {
                        MetroEventSource.Log.FunctionException(ClassName, procE.Message, procE.StackTrace, "RunAndWaitProgram (Wait/Exit/Responding)");
                    }

                    // HasExited is checked again because the inner catch can end the polling loop
                    // while the process is still running. In that case only a log line is written,
                    // and -5 is returned.
                    if (proc.HasExited)
                    {
                        processExitCode = proc.ExitCode;
                        MetroEventSource.Log.FunctionInner(ClassName, "Process exit code : " + proc.ExitCode, "RunAndWaitProgram");
                    }
                    else
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "!!!! Process not exit !!!!," + fileName + param, "RunAndWaitProgram");
                    }
                        

                    return processExitCode;
                    
                }

                
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "RunAndWaitProgram");
                Task.Run(async () => {
                    await UWPLog.WriteLogAsync(LogClassName, "RunAndWaitProgram exception:" + e.Message);
                });
            }

            return -6;


        }


        /// <summary>
        /// Maps the "OLEDTarget" setting: "On" gives true and "Off" gives false. A missing value or
        /// any other string is rewritten as "Off" and gives false.
        /// </summary>
        internal bool GetOLEDTargetModeStatus()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "GetOLEDTargetModeStatus");

            bool bRes = false;

            try
            {
                ApplicationDataContainer roamingSettings = UWPLocalSetting;
                object objVal = roamingSettings.Values["OLEDTarget"];

                if (objVal == null)
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "Get value null", "GetOLEDTargetModeStatus");
                    roamingSettings.Values["OLEDTarget"] = "Off";
                    bRes = false;
                }
                else
                {
                    // A stored value that is not a string makes this cast throw. Control then goes
                    // to the catch, which falls back to the config file.
                    MetroEventSource.Log.FunctionInner(ClassName, "Get value " + (string)objVal, "GetOLEDTargetModeStatus");
                    if ((string)objVal == "On")
                    {
                        bRes = true;
                    }
                    else if ((string)objVal == "Off")
                    {
                        bRes = false;
                    }
                    else
                    {
                        roamingSettings.Values["OLEDTarget"] = "Off";
                        bRes = false;
                    }
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "GetOLEDTargetModeStatus");
                // When the settings store cannot be read, the HWSetting/OLEDTarget entry of the
                // config file decides instead. Only a value of 1 turns the mode on.
                if (CalbeLorPage.GetConfigIni(g_strSettingConfigPath, "HWSetting", "OLEDTarget")==1  )
                {
                    
                    bRes = true;
                }

            }


            return bRes;

        }



        /// <summary>
        /// Returns true only if the item was already stored as "1". A missing or different value is
        /// overwritten with "1" but still gives false for this call. For example, a first call for
        /// a new key returns false and stores "1", and a second call returns true.
        /// </summary>
        private bool GetOptItemSupportBIStatus(string ItemName)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "GetOptItemSupportBIStatus");
            MetroEventSource.Log.FunctionInner(ClassName, "ItemName is "+ItemName, "GetOptItemSupportBIStatus");
            bool bRes = false;
            try
            {
                ApplicationDataContainer roamingSettings = UWPLocalSetting;
                object objVal = roamingSettings.Values[ItemName];

                if (objVal == null)
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "Get value null", "GetOptItemSupportBIStatus");
                    roamingSettings.Values[ItemName] =  "1";

                }
                else
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "Get value " + (string)objVal, "GetOptItemSupportBIStatus");
                    if ((string)objVal == "1")
                    {
                        bRes = true;
                    }

                    else
                    {
                        roamingSettings.Values[ItemName] =  "1";

                    }
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "GetOptItemSupportBIStatus");

            }


            return bRes;
        }

        /// <summary>
        /// Read-only counterpart of GetOptItemSupportBIStatus: it never writes the setting. It
        /// returns true only for a stored "1", and false for a missing value, another string, or a
        /// read error.
        /// </summary>
        private bool CheckOptItemIfHadSupport(string ItemName)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "CheckOptItemIfHadSupport");
            MetroEventSource.Log.FunctionInner(ClassName, "ItemName is " + ItemName, "CheckOptItemIfHadSupport");
            bool bRes = false;
            try
            {
                ApplicationDataContainer roamingSettings =  UWPLocalSetting;
                object objVal = roamingSettings.Values[ItemName];

                if (objVal != null)
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "Get value " + (string)objVal, "CheckOptItemIfHadSupport");
                    if ((string)objVal == "1")
                    {
                        bRes = true;
                    }
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "CheckOptItemIfHadSupport");

            }


            return bRes;


        }

        /// <summary>
        /// Sends a BI event only when the current mux switch state differs from the value stored in
        /// "MuxStatus", then stores the current state. For example, if 0 is stored and the current
        /// state is 1, the hybrid event is sent and 1 is stored, so a later call with 1 sends
        /// nothing.
        /// </summary>
        private void CheckIfSendMuxSwitchBI()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "CheckIfSendMuxSwitchBI");

            try
            {
                string physical_MuxSwitch = "MuxStatus"; 

                int currentMuxStatus = OptimizationManager.nMuxSwitch;

                // A state of -1 leaves without reading or writing the stored value, so the next
                // real state is still compared against the old one.
                if (currentMuxStatus == -1)
                {
                    return;
                }

                bool bReset = false;

                ApplicationDataContainer roamingSettings = UWPLocalSetting;
                Object value = roamingSettings.Values[physical_MuxSwitch];
                // With no stored value, the current state is saved as a baseline and no event is
                // sent.
                if (value == null)
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "Get value null", "CheckIfSendMuxSwitchBI");
                    bReset = true;
                }
                else
                {
                    // The stored value is unboxed as int; a value of another type throws and is
                    // only logged, leaving the setting unchanged.
                    MetroEventSource.Log.FunctionInner(ClassName, "Get value " + (int)value, "CheckIfSendMuxSwitchBI");
                    if ((int)value != currentMuxStatus)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "value different, send BI", "CheckIfSendMuxSwitchBI");
                        bReset = true;

                       
                        
                            // Every state other than 1 reaching here, for example 0, is reported
                            // as the discrete-GPU event.
                            if (currentMuxStatus == 1)
                            {
                                //Hybrid
                                sendBIEvent(Collection.BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_MUXSWITCH_HYBRID", Collection.BI_BEHAVIOR.Click, Collection.BI_PAGES.TALDENO_HARDWARE_MAIN);
                            }
                            else
                            {
                                //discrete
                                sendBIEvent(Collection.BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_MUXSWITCH_DGPU", Collection.BI_BEHAVIOR.Click, Collection.BI_PAGES.TALDENO_HARDWARE_MAIN);
                            }                       
                        
                    }
                }

                if (bReset)
                {

                    // Saving the state stops the same change from being reported again on later
                    // calls.
                    roamingSettings.Values[physical_MuxSwitch] = currentMuxStatus;
                }




            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "CheckIfSendMuxSwitchBI");

            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "CheckIfSendMuxSwitchBI");


        }

      


    }
}
