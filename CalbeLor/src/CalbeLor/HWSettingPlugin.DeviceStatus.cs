/*
 * Runs helper console programs next to the assembly and turns their exit codes into cached static
 * flags for audio and sensor features. GetDolbyStatusByProgram and GetRTKStatusByProgram start a
 * host exe through RunDolbyConsoleProgram or RunRTKConsoleProgram, which block until that process
 * exits. They then decode the returned integer into support, mode and boost fields.
 * DolbyListenThreadProc waits on a named event and calls CheckIfUpdateDolbyStatus after each
 * signal. That method snapshots the fields, re-runs the query, pushes changed values to the page
 * through the WPF dispatcher and rewrites the INI values. The sensor and OLED getters use
 * RunAndWaitProgram in the same way, where a negative exit code means the feature is unsupported.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.Storage;
using Windows.UI.StartScreen;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using WpfApp1.CydaVia;
using WpfApp1.Log;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using VelraLio;
using Windows.Foundation;

namespace CalbeLor
{
	internal partial class HWSettingPlugin : IASUSPlugin, IDisposable
	{
        /// <summary>
        /// Refreshes the audio fields by running the host with -GetDolbyStatus. The order is: two
        /// gate checks, a short wait for g_bDolbyProgramRun, clearing both support flags and their
        /// status fields, running the host, then decoding. Because the flags are cleared before the
        /// run, an exit code of 0 or below (including -5 and -6 from RunDolbyConsoleProgram) leaves
        /// both features marked unsupported with status 0. The mode, enable and boost fields keep
        /// their earlier values in that case.
        /// </summary>
        public static void GetDolbyStatusByProgram()
        {

            // When the program is not enabled at all, every cached field is left exactly as it
            // was.
            if (!g_bRunDolbyProgram)
            {
                MetroEventSource.Log.FunctionInner(ClassName, "!g_bRunDolbyProgram", "GetDolbyStatusByProgram");
                return;
            }
            
            // After one completed run found neither feature, later calls return without starting
            // the host again. A debug build can still force a re-run.
            if (g_bHadRunDolbyProgram && !g_bSupportDolby && !g_bSupportDirac)
            {
                MetroEventSource.Log.FunctionInner(ClassName, "g_bHadRunDolbyProgram && !g_bSupportDolby && !g_bSupportDirac", "GetDolbyStatusByProgram");
                // Both Debugger.IsDebug and g_bDebugDolby must be true to go on; otherwise the
                // cached "unsupported" result stands.
                if (Debugger.IsDebug == false || g_bDebugDolby == false)
                {
                    return;
                }
            }
            if (!g_bDolbyProgramRun)
            {
                MetroEventSource.Log.FunctionInner(ClassName, "!g_bDolbyProgramRun !!!", "GetDolbyStatusByProgram");
                // Polls g_bDolbyProgramRun 20 times at 50 ms, about one second in all. If the flag
                // never turns true, the method carries on and runs the host anyway.
                for (int i = 0; i < 20; i++)
                {
                    if (g_bDolbyProgramRun)
                        break;

                    Thread.Sleep(50);
                }
                MetroEventSource.Log.FunctionInner(ClassName, "!g_bDolbyProgramRun !!!  leave loop", "GetDolbyStatusByProgram");
            }
            // Cleared first so that each branch below is the only place support can be set again.
            // A run that sets neither bit reports both features unsupported.
            g_bSupportDolby = false;
            g_nDolbyStatus = 0;

            g_bSupportDirac = false;
            g_nDiracStatus = 0;

            // The exit code is a bit field: 0x10000000 and 0x20000000 select the two branches
            // below, bits 4-7 hold the speaker mode, and bits 0-3 hold status flags.
            int nRet = RunDolbyConsoleProgram("-GetDolbyStatus");
            // Debug substitution only replaces a zero result. A g_nDebugDolby of -1 selects the
            // built-in constant; any other value is used as the exit code itself.
            if (Debugger.IsDebug == true && g_bDebugDolby == true && nRet == 0)
            {
                nRet = g_nDebugDolby != -1 ? g_nDebugDolby : 0x10000075;
            }

            // Requires nRet > 0 as well as the bit, so negative error codes never count as
            // support. Both this branch and the next run when both bits are set.
            if (nRet > 0 && ((nRet & 0x10000000) == 0x10000000))
            {
                //support dolby mode
                g_bSupportDolby = true;
                g_nDolbyStatus = nRet;

                // Example: nRet 0x10000131 gives nMode (0x30 >> 4) = 3, nStatus 1, so bEnable is
                // true and the boost bits are clear. Bit 0x100 is set, so bVirtual is true.
                int nMode = (nRet & 0xF0) >> 4;
                int nStatus = nRet & 0xF;
                // Low nibble layout: bit 1 means enabled, bit 2 means boost is on, bit 4 means
                // boost is supported.
                bool bEnable = (nStatus & 1) == 1;
                bool bSupportBoost = (nStatus & 4) == 4;
                bool bBoostEnable = (nStatus & 2) == 2;
                bool bVirtual = (nRet & 0x100) == 0x100;
                g_bDolbyVirtualizerEnable = bVirtual;
                g_nDolbySpkMode = nMode;
                g_bDolbyUIEnable = bEnable;
                g_bDolbyBoostSupport = bSupportBoost;
                g_bDolbyBoostEnable = bBoostEnable;
                MetroEventSource.Log.FunctionInner(ClassName, string.Format("Dolby:[0x{5}] nMode[{0}], nStatus[{1}], bEnable[{2}], bSupportBoost[{3}], bBoostEnable[{4}], bVirtual[{6}]", nMode, nStatus, bEnable, bSupportBoost, bBoostEnable, nRet.ToString("X"), g_bDolbyVirtualizerEnable), "GetDolbyStatusByProgram");

                // The INI section is seeded only while g_bDolbyCheckIniBI is false, so later
                // refreshes do not rewrite it here. CheckIfUpdateDolbyStatus writes the value keys
                // when they change.
                if (g_bDolbyCheckIniBI == false)
                {
                    g_bDolbyCheckIniBI = true;

                    // The manufacturer key gets "1" here and "2" in the 0x20000000 branch. If both
                    // bits are set and both sections are still unseeded, the later branch's values
                    // are the ones left in the file.
                    CalbeLorPage.WriteIniString(g_strBIConfigPath, "SoundModes", "manufacturer", "1", false);
                    if (g_bDolbyBoostSupport)
                    {
                        CalbeLorPage.WriteIniString(g_strBIConfigPath, "VolumeBooster", "manufacturer", "1", false);
                    }
                    // The VolumeBooster keys are written only when bit 4 reported boost support.
                    // Without it the section is left untouched.
                    CalbeLorPage.WriteIniString(g_strBIConfigPath, "SoundModes", "value", g_nDolbySpkMode.ToString(), true);
                    if (g_bDolbyBoostSupport)
                    {
                        CalbeLorPage.WriteIniString(g_strBIConfigPath, "VolumeBooster", "value", g_bDolbyBoostEnable ? "1" : "0", true);
                    }
                }
            }
            // Decodes like the branch above with the same mode and nibble positions, but it reads
            // bit 8 as auto-mode support and has no virtualizer bit.
            if (nRet > 0 && ((nRet & 0x20000000) == 0x20000000))
            {
                //support dirac mode
                g_bSupportDirac = true;
                g_nDiracStatus = nRet;

                int nMode = (nRet & 0xF0) >> 4;
                int nStatus = nRet & 0xF;
                bool bEnable = (nStatus & 1) == 1;
                bool bSupportBoost = (nStatus & 4) == 4;
                bool bBoostEnable = (nStatus & 2) == 2;
                // Example: nStatus 0xD (binary 1101) gives enabled, boost supported, boost off,
                // and auto supported.
                bool bSupportAuto = (nStatus & 8) == 8;
                g_nDiracSpkMode = nMode;
                g_bDiracUIEnable = bEnable;
                g_bDiracBoostSupport = bSupportBoost;
                g_bDiracBoostEnable = bBoostEnable;
                g_bDiracSpkAutoSupport = bSupportAuto;
                MetroEventSource.Log.FunctionInner(ClassName, string.Format("Dirac: nMode[{0}], nStatus[{1}], bEnable[{2}], bSupportBoost[{3}], bBoostEnable[{4}], bSupportAuto[{5}]", nMode, nStatus, bEnable, bSupportBoost, bBoostEnable, bSupportAuto), "GetDolbyStatusByProgram");

                // Seeded once, guarded by its own flag, independent of g_bDolbyCheckIniBI.
                if (g_bDiracCheckIniBI == false)
                {
                    g_bDiracCheckIniBI = true;

                    CalbeLorPage.WriteIniString(g_strBIConfigPath, "SoundModes", "manufacturer", "2", false);
                    if (g_bDiracBoostSupport)
                    {
                        CalbeLorPage.WriteIniString(g_strBIConfigPath, "VolumeBooster", "manufacturer", "2", false);
                    }
                    CalbeLorPage.WriteIniString(g_strBIConfigPath, "SoundModes", "value", g_nDiracSpkMode.ToString(), true);
                    if (g_bDiracBoostSupport)
                    {
                        CalbeLorPage.WriteIniString(g_strBIConfigPath, "VolumeBooster", "value", g_bDiracBoostEnable ? "1" : "0", true);
                    }
                }
            }
            // Set at the end even when neither bit was found; this is what lets the check at the
            // top skip later runs.
            g_bHadRunDolbyProgram = true;
        }

        /// <summary>
        /// Starts BriveriaDolbyHost.exe from the assembly folder and returns its exit code. It
        /// returns -5 if the process is still running after the wait loop ends, and -6 if starting
        /// or waiting throws.
        /// </summary>
        public static int RunDolbyConsoleProgram(string param)
        {
            try
            {
                // Stays -5 only if the wait below ends while the process is still alive.
                int nRet = -5;
                // The host exe is resolved from the folder of the executing assembly, not from the
                // current directory.
                string strEXEPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string strBriveriaAUdioPath = strEXEPath + "\\BriveriaDolbyHost.exe";

                MetroEventSource.Log.FunctionInner(ClassName, "Be4 Process.Start, param is " + param, "RunDolbyConsoleProgram");
                // The using block disposes the Process handle on every return path. Exceptions
                // from Process.Start itself go to the outer catch and give -6.
                using (Process P_Process = Process.Start(strBriveriaAUdioPath, param))
                {
                    try
                    {
                        // The loop has no pass limit, so it ends only when the process exits or a
                        // Process call throws. Each pass waits at most 1000 ms.
                        while (!P_Process.HasExited)
                        {
                            MetroEventSource.Log.FunctionInner(ClassName, "Wait Process Exit", "RunDolbyConsoleProgram");
                            // Responding is read only for the log; it never changes the result.
                            if (P_Process.Responding)
                            {
                                MetroEventSource.Log.FunctionInner(ClassName, "Status = Running", "RunDolbyConsoleProgram");
                            }
                            else
                            {
                                MetroEventSource.Log.FunctionInner(ClassName, "Status = Not Responding", "RunDolbyConsoleProgram");
                            }

                            if (P_Process.WaitForExit(1000))
                                break;

                        }
                    }
                    catch (Exception ex)
                    {
                        // Swallowed here so that the exit code can still be read below if the
                        // process has finished.
                        MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "RunDolbyConsoleProgram (Wait/Exit/Responding)");
                    }

                    // ExitCode is only valid once the process has exited, so it is read only
                    // behind this check.
                    if (P_Process.HasExited)
                    {
                        nRet = P_Process.ExitCode;
                        MetroEventSource.Log.FunctionInner(ClassName, "Process exit code : " + P_Process.ExitCode, "RunDolbyConsoleProgram");

                    }
                    else
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "!!!! Process not exit !!!!," + strBriveriaAUdioPath + param, "RunDolbyConsoleProgram");
                    }

                    return nRet;
                }
            }
            catch (Exception ex)
            {
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "RunDolbyConsoleProgram");
                // The log write is started without being awaited; -6 is returned at once.
                var task = Task.Run(async delegate
                {
                    await UWPLog.WriteLogAsync(LogClassName, "RunDolbyConsoleProgram exception:" + ex.Message);
                });
                
                return -6;
            }
        }

        /// <summary>
        /// Snapshots the cached fields of whichever feature was supported before the call, then
        /// re-runs GetDolbyStatusByProgram and compares the old and new values. For each
        /// difference, it queues a page update on the UI thread and rewrites the matching INI
        /// value. If neither feature was supported beforehand, no query is run, so a feature that
        /// has just become available is not picked up here.
        /// </summary>
        public async void CheckIfUpdateDolbyStatus()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "CheckIfUpdateDolbyStatus");


            // These locals are assigned only inside the branch that uses them.
            int nLastDolbySpkMode;
            int nLastDiracSpkMode;

            bool bLastDolbyBoostEnable;
            bool bLastDolbyUIEnable;

            bool bLastDolbyVirtualizerEnable;
            // The support flag is read before the refresh, so the branch is chosen by the previous
            // state, not the new one.
            if (g_bSupportDolby)
            {
                nLastDolbySpkMode = g_nDolbySpkMode;
                bLastDolbyBoostEnable = g_bDolbyBoostEnable;
                bLastDolbyUIEnable = g_bDolbyUIEnable;
                // Only this branch tracks the virtualizer, so a virtualizer change alone can
                // trigger an update here but has no counterpart for the second feature.
                bLastDolbyVirtualizerEnable = g_bDolbyVirtualizerEnable;


            
            try
            {
                MetroEventSource.Log.FunctionInner(ClassName, "Be4 GetDolbyStatusByProgram", "CheckIfUpdateDolbyStatus");
                // This call overwrites the g_ fields that the snapshot above is compared against.
                GetDolbyStatusByProgram();
                MetroEventSource.Log.FunctionInner(ClassName, "After GetDolbyStatusByProgram", "CheckIfUpdateDolbyStatus");

                MetroEventSource.Log.FunctionInner(ClassName, string.Format("nLastDolbySpkMode[{0}], g_nDolbySpkMode[{1}], bLastDolbyBoostEnable[{2}], g_bDolbyBoostEnable[{3}], bLastDolbyUIEnable[{4}], g_bDolbyUIEnable[{5}]", nLastDolbySpkMode, g_nDolbySpkMode, bLastDolbyBoostEnable, g_bDolbyBoostEnable, bLastDolbyUIEnable, g_bDolbyUIEnable), "CheckIfUpdateDolbyStatus");

                // No UI or INI update happens when the page is missing or still loading, but the
                // refreshed values remain cached in the fields.
                if (CalbeLorPage.Instance != null && CalbeLorPage.Instance.bLoading == false)
                {
                    // An enable change also appears in the boost check below, so both controls
                    // refresh when the feature is switched on or off.
                    if (nLastDolbySpkMode != g_nDolbySpkMode || bLastDolbyUIEnable != g_bDolbyUIEnable || bLastDolbyVirtualizerEnable != g_bDolbyVirtualizerEnable)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "Last Mode !=  Now Mode", "CheckIfUpdateDolbyStatus");

                        // Awaiting the DispatcherOperation makes the following log line and INI
                        // write wait until UpdateFuncStatus has run on the UI thread.
                        await Application.Current.Dispatcher.BeginInvoke(
                        System.Windows.Threading.DispatcherPriority.Normal,
                        new Action(() =>
                        {
                            CalbeLorPage.Instance.UpdateFuncStatus("DolbySpk");
                        }));
                        MetroEventSource.Log.FunctionInner(ClassName, "Last Mode !=  Now Mode done", "CheckIfUpdateDolbyStatus");

                        // Written only when a change was seen, so an unchanged mode causes no file
                        // write.
                        CalbeLorPage.WriteIniString(g_strBIConfigPath, "SoundModes", "value", g_nDolbySpkMode.ToString(), false);

                    }

                    // The boost control is refreshed only when the latest query reported boost
                    // support.
                    if (g_bDolbyBoostSupport)
                    {
                        if (bLastDolbyBoostEnable != g_bDolbyBoostEnable || bLastDolbyUIEnable != g_bDolbyUIEnable)
                        {
                            MetroEventSource.Log.FunctionInner(ClassName, "Last Boost != Now Boost", "CheckIfUpdateDolbyStatus");

                            await Application.Current.Dispatcher.BeginInvoke(
                            System.Windows.Threading.DispatcherPriority.Normal,
                            new Action(() =>
                            {
                                CalbeLorPage.Instance.UpdateFuncStatus("DolbyBoost");
                            }));
                            MetroEventSource.Log.FunctionInner(ClassName, "Last Boost != Now Boost done", "CheckIfUpdateDolbyStatus");

                            CalbeLorPage.WriteIniString(g_strBIConfigPath, "VolumeBooster", "value", g_bDolbyBoostEnable ? "1" : "0", false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures from the query, the dispatcher or the INI write. The method
                // returns normally after logging, and the leave log below still runs.
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "CheckIfUpdateDolbyStatus");
                await UWPLog.WriteLogAsync(LogClassName, "CheckIfUpdateDolbyStatus exception:" + ex.Message);
            }
            }
            else if(g_bSupportDirac)
            {
                // The second feature's values are stored in the locals named for the first one;
                // the comparisons below read them as its boost and enable values.
                nLastDiracSpkMode = g_nDiracSpkMode;
                bLastDolbyBoostEnable = g_bDiracBoostEnable;
                bLastDolbyUIEnable = g_bDiracUIEnable;


                try
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "Be4 Dirac GetDolbyStatusByProgram", "CheckIfUpdateDolbyStatus");
                    GetDolbyStatusByProgram();
                    MetroEventSource.Log.FunctionInner(ClassName, "After Dirac GetDolbyStatusByProgram", "CheckIfUpdateDolbyStatus");

                    MetroEventSource.Log.FunctionInner(ClassName, string.Format("nLastDiracSpkMode[{0}], g_nDiracSpkMode[{1}], bLastDiracBoostEnable[{2}], g_bDiracBoostEnable[{3}], bLastDiracUIEnable[{4}], g_bDiracUIEnable[{5}]", nLastDiracSpkMode, g_nDiracSpkMode, bLastDolbyBoostEnable, g_bDiracBoostEnable, bLastDolbyUIEnable, g_bDiracUIEnable), "CheckIfUpdateDolbyStatus");

                    if (CalbeLorPage.Instance != null && CalbeLorPage.Instance.bLoading == false)
                    {
                        // There is no virtualizer field for this feature, so only mode and enable
                        // changes trigger DiracSpk.
                        if ( nLastDiracSpkMode != g_nDiracSpkMode || bLastDolbyUIEnable != g_bDiracUIEnable)
                        {
                            MetroEventSource.Log.FunctionInner(ClassName, "Last Dirac Mode !=  Now Dirac Mode", "CheckIfUpdateDolbyStatus");

                            await Application.Current.Dispatcher.BeginInvoke(
                            System.Windows.Threading.DispatcherPriority.Normal,
                            new Action(() =>
                            {
                                CalbeLorPage.Instance.UpdateFuncStatus("DiracSpk");
                            }));
                            MetroEventSource.Log.FunctionInner(ClassName, "Last Dirac Mode !=  Now Dirac Mode done", "CheckIfUpdateDolbyStatus");

                            CalbeLorPage.WriteIniString(g_strBIConfigPath, "SoundModes", "value", g_nDiracSpkMode.ToString(), false);

                        }

                        if (g_bDiracBoostSupport)
                        {
                            // As in the first branch, a change in enable also refreshes the boost
                            // control.
                            if (bLastDolbyBoostEnable != g_bDiracBoostEnable || bLastDolbyUIEnable != g_bDiracUIEnable)
                            {
                                MetroEventSource.Log.FunctionInner(ClassName, "Last Dirac Boost != Now Dirac Boost", "CheckIfUpdateDolbyStatus");

                                await Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(() =>
                                {
                                    CalbeLorPage.Instance.UpdateFuncStatus("DiracBoost");
                                }));
                                MetroEventSource.Log.FunctionInner(ClassName, "Last Dirac Boost != Now Dirac Boost done", "CheckIfUpdateDolbyStatus");

                                CalbeLorPage.WriteIniString(g_strBIConfigPath, "VolumeBooster", "value", g_bDiracBoostEnable ? "1" : "0", false);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "CheckIfUpdateDolbyStatus");
                    await UWPLog.WriteLogAsync(LogClassName, "CheckIfUpdateDolbyStatus exception:" + ex.Message);
                }
            }
            else
            {
                // Neither feature was supported, so nothing is queried or compared.
                MetroEventSource.Log.FunctionInner(ClassName, "!g_bSupportDolby and !g_bSupportDirac", "CheckIfUpdateDolbyStatus");
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "CheckIfUpdateDolbyStatus");
        }
        /// <summary>
        /// Listener loop that runs until g_bProcExit is set. Each pass opens the named event,
        /// clears it, blocks until it is signalled, then refreshes through
        /// CheckIfUpdateDolbyStatus. If the event does not exist yet, it is created and waited on
        /// instead. An access error ends the thread; any other exception just starts the next pass.
        /// </summary>
        private void DolbyListenThreadProc()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "DolbyListenThreadProc");
            // The flags are reset at the top of every pass so that an outcome from one pass never
            // carries over.
            bool bCreate = false;
            bool bUnauthorized = false;
            while (!g_bProcExit)
            {
                bCreate = false;
                bUnauthorized = false;
                try
                {
                    // OpenExisting throws WaitHandleCannotBeOpenedException when no event has this
                    // name and UnauthorizedAccessException when access is denied; both have their
                    // own handler below.
                    ewhDolby = EventWaitHandle.OpenExisting(hDolbyModeEventName);

                    // For a manual-reset event, a signal left over from an earlier pass would
                    // otherwise wake WaitOne at once and start another refresh without a new
                    // signal.
                    ewhDolby.Reset();
                    MetroEventSource.Log.FunctionInner(ClassName, "Waiting....", "DolbyListenThreadProc");
                    // Blocks with no timeout, so g_bProcExit is only seen after the event is
                    // signalled.
                    ewhDolby.WaitOne();
                    

                    MetroEventSource.Log.FunctionInner(ClassName, "After wait....", "DolbyListenThreadProc");

                    // Rechecked after waking so that a signal sent during shutdown does not start
                    // a refresh.
                    if (!g_bProcExit)
                        CheckIfUpdateDolbyStatus();
                }
                catch (WaitHandleCannotBeOpenedException ex)
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "Named event does not exist.", "DolbyListenThreadProc");
                    MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "DolbyListenThreadProc");

                    // Marks that the event should be created after the catch block, outside the
                    // try.
                    bCreate = true;
                    var task = Task.Run(async delegate
                    {
                        await UWPLog.WriteLogAsync(LogClassName, "DolbyListenThreadProc 01 exception:" + ex.Message);
                    });
                }
                catch (UnauthorizedAccessException ex)
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "Unauthorized access.", "DolbyListenThreadProc");
                    MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "DolbyListenThreadProc");
                    // An access failure ends the loop, because retrying would fail the same way.
                    bUnauthorized = true;
                    var task = Task.Run(async delegate
                    {
                        await UWPLog.WriteLogAsync(LogClassName, "DolbyListenThreadProc 02 exception:" + ex.Message);
                    });
                }
                catch (Exception ex)
                {
                    // Other errors only log; the while loop then tries to open the event again at
                    // once.
                    MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "DolbyListenThreadProc");
                    var task = Task.Run(async delegate
                    {
                        await UWPLog.WriteLogAsync(LogClassName, "DolbyListenThreadProc 03 exception:" + ex.Message);
                    });
                }

                if (bCreate)
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "Create event again.", "DolbyListenThreadProc");
                    // A manual-reset event that starts unsignalled. If another process created an
                    // event with this name in the meantime, that existing event is opened instead
                    // and the initial state is ignored.
                    ewhDolby = new EventWaitHandle(false, EventResetMode.ManualReset, hDolbyModeEventName);

                    ewhDolby.Reset();
                    MetroEventSource.Log.FunctionInner(ClassName, "Waiting....", "DolbyListenThreadProc");
                    ewhDolby.WaitOne();

                    MetroEventSource.Log.FunctionInner(ClassName, "After wait....", "DolbyListenThreadProc");

                    if (!g_bProcExit)
                        CheckIfUpdateDolbyStatus();
                }

                // Checked after the create branch, which cannot run in the same pass because the
                // two flags come from separate catch blocks.
                if (bUnauthorized)
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "unauthorized is true...", "DolbyListenThreadProc");
                    break;
                }
            }


            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "DolbyListenThreadProc");
        }

        /// <summary>
        /// Queries the host twice, with -GetMic and -GetSpeaker, and stores each exit code as a
        /// mode. g_bSupportRTKGen4 ends up reflecting the speaker query, except that a -1 from
        /// either query forces it to true. It shares the gate, wait and skip logic of
        /// GetDolbyStatusByProgram but has no debug override.
        /// </summary>
        private void GetRTKStatusByProgram()
        {
            if (!g_bRunRTKProgram)
            {
                MetroEventSource.Log.FunctionInner(ClassName, "!g_bRunRTKProgram", "GetRTKStatusByProgram");
                return;
            }
            // After a completed run found no support, later calls skip the host entirely.
            if (g_bHadRunRTKProgram && !g_bSupportRTKGen4)
            {
                MetroEventSource.Log.FunctionInner(ClassName, "g_bHadRunRTKProgram && !g_bSupportRTKGen4", "GetRTKStatusByProgram");
                return;
            }
            if (!g_bRTKProgramRun)
            {
                MetroEventSource.Log.FunctionInner(ClassName, "!g_bRTKProgramRun !!!", "GetRTKStatusByProgram");
                // Same bounded wait as the audio query: 20 polls at 50 ms, after which the method
                // continues regardless.
                for (int i = 0; i < 20; i++)
                {
                    if (g_bRTKProgramRun)
                        break;

                    Thread.Sleep(50);
                }
                MetroEventSource.Log.FunctionInner(ClassName, "!g_bRTKProgramRun !!!  leave loop", "GetRTKStatusByProgram");
            }


            // A non-negative exit code counts as support; -5 and -6 from RunRTKConsoleProgram
            // count as failure.
            int nRet = RunRTKConsoleProgram("-GetMic");

            if (nRet >= 0)
            {
                g_bSupportRTKGen4 = true;
            }
            else
            {
                g_bSupportRTKGen4 = false;
            }
            // The raw code is stored even when it is negative, so the mode field can hold an error
            // value.
            g_nRTKMICMode = nRet;

            // This result overwrites the support flag from the mic query. Example: mic returns 2
            // and speaker returns -5, so the flag ends false.
            nRet = RunRTKConsoleProgram("-GetSpeaker");
            if (nRet >= 0)
            {
                g_bSupportRTKGen4 = true;
            }
            else
            {
                g_bSupportRTKGen4 = false;
            }
            g_nRTKSPKMode = nRet;

            // Example: mic returns 2 and speaker returns -1. The line above sets the flag false,
            // then this sets it back to true. Both modes keep their raw values.
            if (g_nRTKMICMode == -1 || g_nRTKSPKMode == -1)
            {
                g_bSupportRTKGen4 = true;
            }

            // Lets the check near the top skip later runs once support has been found missing.
            g_bHadRunRTKProgram = true;
        }
        /// <summary>
        /// This behaves like RunDolbyConsoleProgram but uses BriveriaAudioHost.exe, with the same
        /// -5 and -6 results.
        /// </summary>
        private int RunRTKConsoleProgram(string param)
        {
            try
            {
                // The same -5 default as RunDolbyConsoleProgram; it survives only when the process
                // has not exited after the wait loop.
                int nRet = -5;
                string strEXEPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string strBriveriaAUdioPath = strEXEPath +"\\BriveriaAudioHost.exe";

                MetroEventSource.Log.FunctionInner(ClassName, "Be4 Process.Start, param is " + param, "RunRTKConsoleProgram");
                using (Process P_Process = Process.Start(strBriveriaAUdioPath, param))
                { 
                    try
                    {
                        // The loop has no pass limit, so it ends only on exit or on an exception
                        // from a Process call.
                        while (!P_Process.HasExited)
                        {
                            MetroEventSource.Log.FunctionInner(ClassName, "Wait Process Exit", "RunRTKConsoleProgram");
                            if (P_Process.Responding)
                            {
                                MetroEventSource.Log.FunctionInner(ClassName, "Status = Running", "RunRTKConsoleProgram");
                            }
                            else
                            {
                                MetroEventSource.Log.FunctionInner(ClassName, "Status = Not Responding", "RunRTKConsoleProgram");
                            }

                            if (P_Process.WaitForExit(1000))
                                break;

                        }
                    }
                    catch (Exception ex)
                    {
                        MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "RunRTKConsoleProgram (Wait/Exit/Responding)");
                    }

                    // ExitCode is read only once HasExited is true; otherwise the -5 default is
                    // returned.
                    if (P_Process.HasExited)
                    {
                        nRet = P_Process.ExitCode;
                        MetroEventSource.Log.FunctionInner(ClassName, "Process exit code : " + P_Process.ExitCode, "RunRTKConsoleProgram");

                    }
                    else
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "!!!! Process not exit !!!!," + strBriveriaAUdioPath + param, "RunRTKConsoleProgram");
                    }

                    return nRet;
                }
            }
            catch (Exception ex)
            {
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "RunRTKConsoleProgram");
                // The exception is logged without awaiting the write, and -6 is returned at once.
                var task = Task.Run(async delegate
                {
                    await UWPLog.WriteLogAsync(LogClassName, "RunRTKConsoleProgram exception:" + ex.Message);
                });
                
                return -6;
            }
        }

        /// <summary>
        /// Runs the adaptive-lock helper with GetCVFStatus and decodes its exit code. A
        /// non-negative code sets support and three enable flags from bits 1, 2 and 4. A negative
        /// code clears all four flags. The raw code is returned in both cases.
        /// </summary>
        private int GetCVFPSensorStatus()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "GetCVFPSensorStatus");
            int nRet = RunAndWaitProgram("CVF\\BriveriaAdaptiveLock.exe", "GetCVFStatus");
            MetroEventSource.Log.FunctionInner(ClassName, "nRet is 0x" + nRet.ToString("X"), "GetCVFPSensorStatus");
            if (nRet >= 0)
            {
                g_bIntelCVFSupport = true;
                MetroEventSource.Log.FunctionInner(ClassName, "g_bIntelCVFSupport set true !!!", "GetCVFPSensorStatus");

                // Example: nRet 5 (binary 101) sets WAL and Dim on and leaves WOA off.
                if ((nRet & 0x01) == 0x01)
                    g_bIntelCVFWALEnable = true;
                else
                    g_bIntelCVFWALEnable = false;

                if ((nRet & 0x02) == 0x02)
                    g_bIntelCVFWOAEnable = true;
                else
                    g_bIntelCVFWOAEnable = false;
                if ((nRet & 0x04) == 0x04)
                    g_bIntelCVFDimEnable = true;
                else
                    g_bIntelCVFDimEnable = false;

                // In the UWP case, stored "On" values can switch a flag on after decoding, but a
                // stored value never switches one off. Values other than "On" leave the decoded
                // bit as it is.
                if (g_bRunInUWP)
                {
                    var localSetting = UWPLocalSetting;
                    var getSetting = localSetting.Values["LastCVFWAL"];
                    if (getSetting != null)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "Get LastCVFWAL value [" + (string)getSetting + "]", "GetCVFPSensorStatus");
                        if ((string)getSetting == "On")
                        {
                            g_bIntelCVFWALEnable = true;
                        }
                    }

                    getSetting = localSetting.Values["LastCVFDim"];
                    if (getSetting != null)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "Get LastCVFDim value [" + (string)getSetting + "]", "GetCVFPSensorStatus");
                        if ((string)getSetting == "On")
                        {
                            g_bIntelCVFDimEnable = true;
                        }
                    }
                    getSetting = localSetting.Values["LastCVFWOA"];
                    if (getSetting != null)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "Get LastCVFWOA value [" + (string)getSetting + "]", "GetCVFPSensorStatus");
                        if ((string)getSetting == "On")
                        {
                            g_bIntelCVFWOAEnable = true;
                        }
                    }
                }
            }
            else
            {
                // On failure all three enable flags are cleared together with support, so no stale
                // enable state remains.
                g_bIntelCVFSupport = false;
                MetroEventSource.Log.FunctionInner(ClassName, "g_bIntelCVFSupport set false !!!", "GetCVFPSensorStatus");

                g_bIntelCVFWALEnable = false;
                g_bIntelCVFWOAEnable = false;
                g_bIntelCVFDimEnable = false;
            }
            // The debug flag forces support on after decoding, but the enable flags keep whatever
            // value the code above set.
            if (g_bDebugIntelCVF)
                g_bIntelCVFSupport = true;
            return nRet;
        }
        /// <summary>
        /// Reads the OLEDShifter setting: "Off" gives false and "On" gives true. A missing or
        /// unrecognised value is rewritten to "On" and gives true. If reading the setting throws,
        /// the result comes from the INI key HWSetting/OLEDShifter, where only the value 1 gives
        /// true.
        /// </summary>
        internal bool GetOLEDShifterStatus()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "GetOLEDShifterStatus");

            bool bRet = false;
            try
            {
                var localSetting = UWPLocalSetting;


                var getSetting = localSetting.Values["OLEDShifter"];
                if (getSetting == null)
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "Get value null", "GetOLEDShifterStatus");
                    // The default is stored back so that later reads find a defined value.
                    localSetting.Values["OLEDShifter"] = "On";
                    bRet = true;
                }
                else
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "Get value " + (string)getSetting, "GetOLEDShifterStatus");
                    if ((string)getSetting == "On")
                    {
                        bRet = true;
                    }
                    else if ((string)getSetting == "Off")
                    {
                        bRet = false;
                    }
                    else
                    {
                        localSetting.Values["OLEDShifter"] = "On";
                        bRet = true;
                    }
                }
            }
            catch (Exception ex)
            {
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "GetOLEDShifterStatus");
                // In this fallback path the local setting is not written.
                if (CalbeLorPage.GetConfigIni(g_strSettingConfigPath, "HWSetting", "OLEDShifter") == 1)
                    bRet = true;
            }
            return bRet;
        }
        /// <summary>
        /// Only an exit code of exactly 1 gives true; 0, other positive codes and negative error
        /// codes all give false.
        /// </summary>
        private bool GetOLEDBarStatus()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "GetOLEDBarStatus");
            int nRet = RunAndWaitProgram("BriveriaOLEDShifter.exe", "-GetTaskBarAutoHideStatus");
            MetroEventSource.Log.FunctionInner(ClassName, "nRet is " + nRet.ToString(), "GetOLEDBarStatus");
            bool bRet = false;
            if (nRet == 1)
            {
                bRet = true;
            }
            return bRet;
        }
        /// <summary>
        /// Same mapping as GetOLEDBarStatus: only an exit code of 1 gives true.
        /// </summary>
        internal bool GetOLEDBarTransparentStatus()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "GetOLEDBarTransparentStatus");
            int nRet = RunAndWaitProgram("BriveriaOLEDShifter.exe", "-GetUseOLEDTaskbarTransparency");
            MetroEventSource.Log.FunctionInner(ClassName, "nRet is " + nRet.ToString(), "GetOLEDBarTransparentStatus");
            bool bRet = false;
            if (nRet == 1)
            {
                bRet = true;
            }
            return bRet;
        }

        /// <summary>
        /// Runs the adaptive-lock helper with GetPSensorStatus and splits a non-negative exit code
        /// into three fields. Bits 24-27 hold status flags, bits 12-23 the lock time and bits 0-11
        /// the dim time.
        /// </summary>
        private int GetIntelPSensorStatusByProg()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "GetIntelPSensorStatusByProg");
            int nRet = RunAndWaitProgram("CVF\\BriveriaAdaptiveLock.exe", "GetPSensorStatus");
            MetroEventSource.Log.FunctionInner(ClassName, "nRet is " + nRet.ToString(), "GetIntelPSensorStatusByProg");
            if (nRet >= 0)
            {
                g_bIntelSupport = true;
                g_bIntelPSensorByProg = true;
                // Example: nRet 0x0300A014 gives nStatus 3, nLock 0x00A = 10 and nDim 0x014 = 20,
                // so both WAL and WOA end up enabled.
                int nStatus = (nRet & 0xF000000) >> 24;
                int nLock = (nRet & 0xFFF000) >> 12;
                int nDim = nRet & 0xFFF;

                MetroEventSource.Log.FunctionInner(ClassName, string.Format("nStatus[{0:X}][0x{0:X}]", nStatus), "GetIntelPSensorStatusByProg");
                MetroEventSource.Log.FunctionInner(ClassName, string.Format("nLock[{0:X}][0x{0:X}]", nLock), "GetIntelPSensorStatusByProg");
                MetroEventSource.Log.FunctionInner(ClassName, string.Format("nDim[{0:X}][0x{0:X}]", nDim), "GetIntelPSensorStatusByProg");


                // Status bit 1 drives WAL and status bit 2 drives WOA; the other two bits of the
                // status nibble are not read.
                if ((nStatus & 0x01) == 0x01)
                    g_bIntelWALEnable = true;
                else
                    g_bIntelWALEnable = false;

                if ((nStatus & 0x02) == 0x02)
                    g_bIntelWOAEnable = true;
                else
                    g_bIntelWOAEnable = false;

                g_nIntelWALDimTime = nDim;
                g_nIntelWALLockTime = nLock;
            }
            else
            {
                // Only the support flags are cleared here; the WAL and WOA flags and both times
                // keep their previous values.
                g_bIntelSupport = false;
                g_bIntelPSensorByProg = false;
            }
            // The raw exit code is returned, including negative error values.
            return nRet;
        }
    }


}
