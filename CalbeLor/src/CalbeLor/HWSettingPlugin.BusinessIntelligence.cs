/*
 * Reports which hardware optimization features the device supports by sending one
 * business-intelligence event per detected feature through sendBIEvent, all under the
 * TALDENO_OPTIMIZATION subject and the TALDENO_HARDWARE_MAIN page. SendOptSupportBI reads each
 * feature's state from OptimizationManager (static fields or Instance getters), SystemInfoService,
 * SplendidManager, BRIVERIADevice or the plugin's g_b* flags, and in most checks a value of -1
 * means "not supported". Each support event is gated by GetOptItemSupportBIStatus for a
 * per-feature key and is sent only when that call returns false. For several features, a -1
 * together with a true CheckOptItemIfHadSupport writes an error line to LogErrorName through
 * UWPLog instead. The method only reads this state, so whatever fills it must run first, and
 * machines without g_bHWID2018 get only the first four checks.
 */
using VelraLio;
using System.ComponentModel.Composition;
using System;
using WpfApp1.CydaVia;
using System.Windows;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Linq;
using LorneTor.Service;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Diagnostics;
using Newtonsoft.Json;
using BusinessIntelligence;
using BusinessIntelligence.Collection;
using WpfApp1.Log;
using System.Windows.Shell;
using Windows.Storage;


namespace CalbeLor
{
    partial class HWSettingPlugin : IASUSPlugin
    {
        #region Send BusinessIntelligence

        /// <summary>
        /// Runs top to bottom with no loop, and each feature check stands alone, so a -1 in one
        /// check never stops the later ones; the only early exit is the g_bHWID2018 return after
        /// the Tru2life check. Support events use BI_BEHAVIOR.InstallSuccess, while OLED dim level
        /// events use BI_BEHAVIOR.Click.
        /// </summary>
        public void SendOptSupportBI()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "SendOptSupportBI");

            // -1 is the "no battery feature" sentinel and stays so only if the chosen getter
            // itself returns -1.
            int nBatteryStatus = -1;
            // The 2018 hardware flag picks the source: the battery mode from OptimizationManager
            // on g_bHWID2018 machines, the battery power from SystemInfoService otherwise; both
            // results are compared against the same -1 sentinel below.
            if (g_bHWID2018)
            {
                nBatteryStatus = OptimizationManager.Instance.GetBatteryMode();
            }
            else
            {
                nBatteryStatus = SystemInfoService.Instance.GetBatteryPower();
            }

            if (nBatteryStatus != -1)
            {
                // strBattery is a static string on OptimizationManager, separate from the mode
                // value just read; its first three characters decide between the V3 event and the
                // plain battery event.
                string strBatteryMode = OptimizationManager.strBattery;
                // The V3 branch needs g_bHWID2018 and a string of at least three characters; a
                // non-2018 machine, or an empty or one- or two-character string, falls to the else
                // and reports the plain battery key instead.
                if (g_bHWID2018 && strBatteryMode != ""
                    && strBatteryMode.Length >= 3)
                {
                    // The prefix test ignores case (third argument true), so "1_0..." and "1_1..."
                    // qualify. For example, "1_1x" sends the V3 event, while "2_0x" on a 2018
                    // machine sends neither the V3 nor the plain battery event.
                    if ((String.Compare(strBatteryMode.Substring(0, 3), "1_0", true) == 0
                        || String.Compare(strBatteryMode.Substring(0, 3), "1_1", true) == 0)
                        && !this.GetOptItemSupportBIStatus("BISupBatteryV3"))
                    {
                        this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_BATTERYV3",
                                          BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                    }
                }
                else
                {
                    // Reached for non-2018 machines and for short strings, whatever their content;
                    // the plain battery key is separate from the V3 key, so one machine can report
                    // both over time.
                    if (!this.GetOptItemSupportBIStatus("BISupBattery"))
                    {
                        this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_BATTERY",
                                          BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                    }
                }
            }
            else
            {
                //[0x01100201] Battery had support but now not !!
                if (CheckOptItemIfHadSupport("BISupBattery"))
                {
                    // The log write starts on a thread-pool task that is not awaited, so
                    // SendOptSupportBI continues at once and the entry may be written after it
                    // returns; every "had support but now not" log below follows the same pattern.
                    Task.Run(async () => {
                        await UWPLog.WriteLogAsync(LogErrorName, "[0x01100201] Battery had support but now not !!");
                    });
                }
                // Both battery keys are checked on their own, so a device that once reported both
                // the plain and the V3 battery writes two log lines when the mode reads -1.
                if (CheckOptItemIfHadSupport("BISupBatteryV3"))
                {
                    Task.Run(async () => {
                        await UWPLog.WriteLogAsync(LogErrorName, "[0x01100201] BatteryV3 had support but now not !!");
                    });
                }
            }

            int nFanStatus = -1;
            // Unlike the other checks, the fan source is chosen by
            // BRIVERIADevice.Instance.Device2018Exist rather than by g_bHWID2018, so the two flags
            // can pick different sources on the same machine.
            if (BRIVERIADevice.Instance.Device2018Exist)
            {
                nFanStatus = OptimizationManager.Instance.GetFanMode();
            }
            else
            {
                nFanStatus = SystemInfoService.Instance.GetIsFanTrigger();
            }

            // Any value other than -1 counts as fan support; the actual mode number is not sent.
            if (nFanStatus != -1)
            {
                if (!this.GetOptItemSupportBIStatus("BISupFan"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_FAN",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
            }
            else
            {
                //[0x01100202] Fan had support but now not !!
                if (CheckOptItemIfHadSupport("BISupFan"))
                {
                    Task.Run(async () => {
                        await UWPLog.WriteLogAsync(LogErrorName, "[0x01100202] Fan had support but now not !!");
                    });
                }
            }

            int nSplendidMode = -1;
            // Splendid follows the battery pattern: OptimizationManager on g_bHWID2018 machines,
            // SplendidManager otherwise, and -1 means unsupported.
            if (g_bHWID2018)
            {
                nSplendidMode = OptimizationManager.Instance.GetSplendidMode();
            }
            else
            {
                nSplendidMode = SplendidManager.Instance.GetSplendidStatus();
            }

            if (nSplendidMode != -1)
            {
                if (!this.GetOptItemSupportBIStatus("BISupSplendid"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_SPLENDID",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
            }
            else
            {
                //[0x01100305] Splendid had support but now not !!
                if (CheckOptItemIfHadSupport("BISupSplendid"))
                {
                    Task.Run(async () => {
                        await UWPLog.WriteLogAsync(LogErrorName, "[0x01100305] Splendid had support but now not !!");
                    });
                }
            }

            // Tru2life uses the enhance mode getter on 2018 hardware and SplendidManager's
            // Tru2life status otherwise.
            int nTru2lifeMode = -1;
            if (g_bHWID2018)
            {
                nTru2lifeMode = OptimizationManager.Instance.GetEnhanceMode();
            }
            else
            {
                nTru2lifeMode = SplendidManager.Instance.GetTru2lifeStatus();
            }

            // This check has no else branch, so a Tru2life that reads -1 writes no lost-support
            // log line.
            if (nTru2lifeMode != -1)
            {
                if (!this.GetOptItemSupportBIStatus("BISupTru2Life"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_TRU2LIFE",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
            }

            // Everything after this point runs only when g_bHWID2018 is true; other machines
            // report battery, fan, Splendid and Tru2life and stop here.
            if (!g_bHWID2018)
            {
                //A/B version, the next Optimization features are not show. 
                MetroEventSource.Log.FunctionInner(ClassName, "!g_bHWID2018, V1 can return now.", "SendOptSupportBI");
                return;
            }

            // The second Splendid value is read straight from a static field with no getter call;
            // -1 again means unsupported.
            int nSplendid2 = OptimizationManager.nCPSplendid;
            if (nSplendid2 != -1)
            {
                if (!this.GetOptItemSupportBIStatus("BISupSplendid2nd"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_SPLENDID2ND",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
            }
            
            // Any one of the three color space flags for the main Splendid is enough to send the
            // color gamut event once, however many of them are set.
            if (OptimizationManager.bSplendidColorSpaceSRGB ||
                OptimizationManager.bSplendidColorSpaceDCIP3 ||
                OptimizationManager.bSplendidColorSpaceDISPLAYP3)
            {
                if (!this.GetOptItemSupportBIStatus("BISupSplendid_CS"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_SPLENDID_COLORGAMUT",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
            }

            // The same rule applies to the CP color space flags, under a separate key, so one
            // machine can send both gamut events.
            if (OptimizationManager.bCPSplendidColorSpaceSRGB ||
                OptimizationManager.bCPSplendidColorSpaceDCIP3 ||
                OptimizationManager.bCPSplendidColorSpaceDISPLAYP3)
            {
                if (!this.GetOptItemSupportBIStatus("BISupSplendid2nd_CS"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_SPLENDID2ND_COLORGAMUT",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
            }

            // The OLED block runs only for nSplendidDcScale from 40 to 100 inclusive; values
            // outside that range, -1 included, skip both the level event and the stored-change
            // event below.
            int nSplendidOLED = OptimizationManager.nSplendidDcScale;
            if (nSplendidOLED >= 40 && nSplendidOLED <= 100)
            {
                if (!this.GetOptItemSupportBIStatus("BICheckIfSendOLEDDim"))
                {
                    // Maps the scale to a tens level using integer division. For example, 40 gives
                    // 0, 52 gives (12/6)*10 = 20, 70 gives 50, 99 gives 90 and 100 gives 100; 45
                    // gives 0 because 5/6 truncates to 0.
                    int nLevel = (nSplendidOLED - 40) / 6 * 10;
                    // A level of 100, which only a scale of exactly 100 produces, sends no event.
                    // Every other level is appended to the event name, e.g.
                    // TALDENO_HARDWARE_OLEDDIM_CAHNGE_50.
                    if (nLevel != 100)
                    {
                        this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_OLEDDIM_CAHNGE_" + nLevel,
                                          BI_BEHAVIOR.Click, BI_PAGES.TALDENO_HARDWARE_MAIN);
                    }
                }

                //Capture lastest value from uwp, if uwp change OLED limit when App is not runninng.
                if (g_bRunInUWP)
                {
                    try
                    {
                        ApplicationDataContainer localSettings = UWPLocalSetting;

                        // A null result is taken to mean nothing is stored, and nothing is sent.
                        var lastOLEDDimChange = localSettings.Values["LastOLEDDimChange"];
                        if (lastOLEDDimChange != null)
                        {
                            // The (int) cast unboxes the stored object, so the value must have
                            // been saved as an int; any other type throws an InvalidCastException,
                            // which the catch below handles.
                            MetroEventSource.Log.FunctionInner(ClassName, "Get LastOLEDDimChange value " + (int) lastOLEDDimChange, "SendOptSupportBI");
                            // The stored number goes into the event name as it is, without the
                            // 40-to-100 level mapping used above.
                            this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_OLEDDIM_CAHNGE_" + (int) lastOLEDDimChange,
                                              BI_BEHAVIOR.Click, BI_PAGES.TALDENO_HARDWARE_MAIN);
                            // After sending, the entry is set to null, so the null check above
                            // skips it on the next call and each stored change is reported once.
                            localSettings.Values["LastOLEDDimChange"] = null;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception while reading, casting or sending is logged and swallowed,
                        // so the remaining feature checks still run.
                        MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "SendOptSupportBI");
                    }
                }
            }

            // nFanModeDescription is a bit field, and only bits 0x01 and 0x04 are tested. For
            // example, 5 (binary 101) sends both AIPT and dynamic fan, 4 sends only dynamic fan,
            // and 2 sends neither.
            int nFanModeDescription = OptimizationManager.nFanModeDescription;
            // The > -1 test is needed because -1, like any negative value, has every bit set and
            // would otherwise pass both mask tests.
            if (nFanModeDescription > -1)
            {
                // The two bits are tested on their own, so each event depends only on its own bit
                // and its own key.
                if ((nFanModeDescription & 0x01) == 0x01 &&
                    !this.GetOptItemSupportBIStatus("BISupAIPT"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_AIPT",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
                if ((nFanModeDescription & 0x04) == 0x04 &&
                    !this.GetOptItemSupportBIStatus("BISupDynamicFan"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_DYNAMICFAN",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
            }

            int nDTFan = OptimizationManager.nDTFanMode;
            // Any DT fan value other than -1 reports support.
            if (nDTFan != -1)
            {
                if (!this.GetOptItemSupportBIStatus("BISupDTFan"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_DTFAN",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
            }

            int nMuxSwitch = OptimizationManager.nMuxSwitch;
            if (nMuxSwitch != -1)
            {
                if (!this.GetOptItemSupportBIStatus("BISupMux"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_MUXSWITCH",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
                // CheckIfSendMuxSwitchBI runs on every call with a supported mux, not only when
                // the support event is sent.
                this.CheckIfSendMuxSwitchBI();
            }

            int nHibernate = OptimizationManager.nHibernate;
            // Any hibernate value other than -1 reports support; there is no lost-support log for
            // it.
            if (nHibernate != -1)
            {
                if (!this.GetOptItemSupportBIStatus("BISupHibernate"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_HIBERNATE",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
            }

            //[0x01100301] RTKMIC had support but now not !!!
            if (OptimizationManager.nGamingStatus != (int)GamingMode.IgoEnable &&
                OptimizationManager.nGamingStatus != (int)GamingMode.GameMode &&
                g_bSupportRTKGen4)
            {
                // Reached only when the gaming status is neither IgoEnable nor GameMode and
                // g_bSupportRTKGen4 is set.
                if (!this.GetOptItemSupportBIStatus("BISupRTKMIC"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_RTKMIC",
                                     BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
                // Nested under the RTK conditions, so the GEN5 event also needs
                // isDefaultClearVoiceMicGen5Machine; it has its own key and can be sent on a later
                // call than the base event.
                if (OptimizationManager.isDefaultClearVoiceMicGen5Machine &&
                    !this.GetOptItemSupportBIStatus("BISupRTKMIC_GEN5"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_RTKMIC_GEN5",
                                     BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
            }
            else
            {
                // The else is reached either in IgoEnable or GameMode or when g_bSupportRTKGen4 is
                // false; repeating the gaming test means the lost-support line is written only in
                // the second case, never while in one of those gaming states.
                if (OptimizationManager.nGamingStatus != (int)GamingMode.IgoEnable &&
                    OptimizationManager.nGamingStatus != (int)GamingMode.GameMode &&
                    CheckOptItemIfHadSupport("BISupRTKMIC"))
                {
                    Task.Run(async () => {
                        await UWPLog.WriteLogAsync(LogErrorName, "[0x01100301] RTKMIC had support but now not !!!");
                    });
                }
            }

            //[0x01100302] RTKSPK had support but now not !!!
            if (OptimizationManager.nGamingStatus != (int)GamingMode.IgoEnable &&
                OptimizationManager.nGamingStatus != (int)GamingMode.GameMode && 
                g_bSupportRTKGen4)
            {
                // Same conditions as the microphone check, evaluated again for the speaker key.
                if (!this.GetOptItemSupportBIStatus("BISupRTKSPK"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_RTKSPK",
                                     BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
            }
            else
            {
                // As with the microphone, the repeated gaming test keeps the speaker log line out
                // of the IgoEnable and GameMode states.
                if (OptimizationManager.nGamingStatus != (int)GamingMode.IgoEnable &&
                    OptimizationManager.nGamingStatus != (int)GamingMode.GameMode &&
                    CheckOptItemIfHadSupport("BISupRTKSPK"))
                {
                    Task.Run(async () => {
                        await UWPLog.WriteLogAsync(LogErrorName, "[0x01100302] RTKSPK had support but now not !!!");
                    });
                }
            }


            // The noise-canceling microphone counts as supported for any value other than -1.
            int nIGOMIC = OptimizationManager.nDefaultNoiseCancelingMic;
            if (nIGOMIC != -1)
            {
                if (!this.GetOptItemSupportBIStatus("BISupIGOMIC"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_IGOMIC",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
                // The three-microphone event is nested, so it needs a supported microphone plus
                // isDefaultNoiseCanceling3MicMachine, and it has its own key.
                if (OptimizationManager.isDefaultNoiseCanceling3MicMachine &&
                    !this.GetOptItemSupportBIStatus("BISupIGOMIC_3MIC"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_IGOMIC_3MIC",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
            }

            // The noise-canceling speaker uses the same -1 rule, with no sub-event.
            int nIGOSPK = OptimizationManager.nDefaultNoiseCancelingSpeaker;
            if (nIGOSPK != -1)
            {
                if (!this.GetOptItemSupportBIStatus("BISupIGOSPK"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_IGOSPK",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
            }

            // Needs g_bGaming false and g_bSupportDolby set.
            if (!g_bGaming && g_bSupportDolby)
            {
                if (!this.GetOptItemSupportBIStatus("BISupDOLBYSPK"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_DOLBYSPK",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
            }

            // The boost check is not nested under !g_bGaming. It needs a power platform role other
            // than desktop, g_bCCBUNB false and both Dolby flags; the guard call comes last in the
            // && chain, so it is evaluated only after every flag test passes.
            if (ComputerRole != POWER_PLATFORM_ROLE.PlatformRoleDesktop && 
                !g_bCCBUNB && g_bSupportDolby && g_bDolbyBoostSupport &&
                !this.GetOptItemSupportBIStatus("BISupDOLBYBoost"))
            {
                this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_DOLBYBOOST",
                                  BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
            }
            
            // Mirrors the Dolby speaker check using g_bSupportDirac.
            if (!g_bGaming && g_bSupportDirac)
            {
                if (!this.GetOptItemSupportBIStatus("BISupDIRACSPK"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_DIRACSPK",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);   
                }
            }

            // Mirrors the Dolby boost check: non-desktop role, g_bCCBUNB false, and both Dirac
            // flags.
            if (ComputerRole != POWER_PLATFORM_ROLE.PlatformRoleDesktop && 
                !g_bCCBUNB && g_bSupportDirac && g_bDiracBoostSupport &&
                !this.GetOptItemSupportBIStatus("BISupDIRACBoost"))
            {
                this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_DIRACBOOST",
                                  BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);  
            }
            
            // nOLEDProtect drives the BISupOLEDScr key; -1 with earlier support goes to the log
            // branch below.
            int nOLEDProtect = OptimizationManager.nOLEDProtect;
            if (nOLEDProtect != -1)
            {
                if (!this.GetOptItemSupportBIStatus("BISupOLEDScr"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_OLEDSCR",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
            }
            else
            {
                //[0x01100304] OLEDScr had support but now not !!
                if (CheckOptItemIfHadSupport("BISupOLEDScr"))
                {
                    Task.Run(async () => {
                        await UWPLog.WriteLogAsync(LogErrorName, "[0x01100304] OLEDScr had support but now not !!");
                    });
                }
            }

            // The local named nOLEDScr holds nOLEDPanel. A supported panel sends two events under
            // separate keys, panel and target mode, so either can go out without the other.
            int nOLEDScr = OptimizationManager.nOLEDPanel;
            if (nOLEDScr != -1)
            {
                if (!this.GetOptItemSupportBIStatus("BISupOLEDPanel"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_OLEDPANEL",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
                if (!this.GetOptItemSupportBIStatus("BISupOLEDTarget"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_TARGETMODE",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
            }
            else
            {
                //[0x01100303] OLEDPanel had support but now not !!
                if (CheckOptItemIfHadSupport("BISupOLEDPanel"))
                {
                    Task.Run(async () => {
                        await UWPLog.WriteLogAsync(LogErrorName, "[0x01100303] OLEDPanel had support but now not !!");
                    });
                }
            }

            int nRefreshRate = OptimizationManager.nRefreshRate;
            if (nRefreshRate != -1)
            {
                if (!this.GetOptItemSupportBIStatus("BISupRate"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_RATE",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
            }

            // The camera extension vendor is chosen by the first true flag in the order Intel,
            // Morpho, MMX; with none set, any value other than -1 sends the ARCSOFT event.
            int nCameraExtension = OptimizationManager.nCameraExtension;
            if (nCameraExtension != -1)
            {
                if (OptimizationManager.bCameraExtIntel)
                {
                    if (!this.GetOptItemSupportBIStatus("BISupCamExtIntel"))
                    {
                        this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_CAMERAEXT_INTEL",
                                          BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                    }
                }
                else if (OptimizationManager.bCameraExtMorpho)
                {
                    // The Morpho branch also needs g_bMorphoCameraExtSupport and a nonzero
                    // g_nCameraExtMorphoSupport. When these fail nothing is sent, and the check
                    // does not fall through to ARCSOFT.
                    if (g_bMorphoCameraExtSupport &&
                        g_nCameraExtMorphoSupport != 0 &&
                        !this.GetOptItemSupportBIStatus("BISupCamExtMorpho"))
                    {
                        this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_CAMERAEXT_MORPHO",
                                          BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                    }
                }
                else if(OptimizationManager.bCameraExtMMX)
                {
                    if(!this.GetOptItemSupportBIStatus("BISupCamExtMMX"))
                    {
                        this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_CAMERAEXT_MMX",
                                         BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                    }
                }
                else
                {
                    // Fallback for a supported extension with no vendor flag set.
                    if (!this.GetOptItemSupportBIStatus("BISupCamExtArc"))
                    {
                        this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_CAMERAEXT_ARCSOFT",
                                          BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                    }
                }
            }
            
            // Independent of nCameraExtension; depends only on g_bMorphoAIAudioSupport and its
            // key.
            if (g_bMorphoAIAudioSupport &&
                !this.GetOptItemSupportBIStatus("BISupAIAudioMorpho"))
            {
                this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_DOLBYSPK_AIAUDIO_MORPHO",
                                  BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
            }

            // DataFocus follows the pattern of support event or lost-support log.
            int nDataFocus = OptimizationManager.nDataFocus;
            if (nDataFocus != -1)
            {
                if (!this.GetOptItemSupportBIStatus("BISupDataFocus"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_DATAFOCUS",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
            }
            else
            {
                //[0x01100401] TaskFirst had support but now not !!
                if (CheckOptItemIfHadSupport("BISupDataFocus"))
                {
                    Task.Run(async () => {
                        await UWPLog.WriteLogAsync(LogErrorName, "[0x01100401] TaskFirst had support but now not !!");
                    });
                }
            }

            // Wi-Fi roaming uses the same pattern as DataFocus, with its own key and log line.
            int nWifiRoaming = OptimizationManager.nWiFiRoaming;
            if (nWifiRoaming != -1)
            {
                if (!this.GetOptItemSupportBIStatus("BISupWifiRoaming"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_WIFIROAMING",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
            }
            else
            {
                //[0x01100402] SmartConnect had support but now not !!
                if (CheckOptItemIfHadSupport("BISupWifiRoaming"))
                {
                    Task.Run(async () => {
                        await UWPLog.WriteLogAsync(LogErrorName, "[0x01100402] SmartConnect had support but now not !!");
                    });
                }
            }

            // The SAR value is reported under the BISupSarSensor key; there is no lost-support log
            // for it.
            int nSarWifi = OptimizationManager.nSarWifi;
            if (nSarWifi != -1)
            {
                if (!this.GetOptItemSupportBIStatus("BISupSarSensor"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_SARSENSOR",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
            }

            // The number pad counts as supported for any value other than -1.
            int nNumPad = OptimizationManager.nNumberPad;
            if (nNumPad != -1)
            {
                if (!this.GetOptItemSupportBIStatus("BISupNumPad"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_NUMBERPAD",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
            }

            // The stylus lock counts as supported for any value other than -1.
            int nStylusLock = OptimizationManager.nStylusLock;
            if (nStylusLock != -1)
            {
                if (!this.GetOptItemSupportBIStatus("BISupStylusLock"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_STYLUSLOCK",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
            }

            // nPrecisionTouchpad is reported under the BISupTouchpadLock key.
            int nPrecisionTouchpad = OptimizationManager.nPrecisionTouchpad;
            if (nPrecisionTouchpad != -1)
            {
                if (!this.GetOptItemSupportBIStatus("BISupTouchpadLock"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_TOUCHPADLOCK",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
            }

            // Fn mode comes from a getter on OptimizationManager.Instance rather than a static
            // field; -1 with earlier support writes the lost-support log.
            int nFn = OptimizationManager.Instance.GetFnSwitchMode();
            if (nFn != -1)
            {
                if (!this.GetOptItemSupportBIStatus("BISupFN"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_FN",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
            }
            else
            {
                //[0x01100501] Fn had support but now not !!
                if (CheckOptItemIfHadSupport("BISupFN"))
                {
                    Task.Run(async () => {
                        await UWPLog.WriteLogAsync(LogErrorName, "[0x01100501] Fn had support but now not !!");
                    });
                }
            }

            // The automatic keyboard light counts as supported for any value other than -1.
            int nAKS = OptimizationManager.nAutoKeyboardLight;
            if (nAKS != -1)
            {
                if (!this.GetOptItemSupportBIStatus("BISupAKS"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_AKS",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
            }

            // Presence sensor support depends only on g_bIntelSupport.
            if (g_bIntelSupport)
            {
                if (!this.GetOptItemSupportBIStatus("BISupPSensor"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_PSENSOR",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
            }

            if (g_bIntelCVFSupport)
            {
                // The Lattice variant is chosen when bCameraExtMMX is set or the model string
                // contains one of the three listed substrings; Contains compares case-sensitively.
                // Each call takes only one of the two branches, so only one of the two keys is
                // checked.
                if (OptimizationManager.bCameraExtMMX ||
                    g_strModel.Contains("H7604JI") ||
                    g_strModel.Contains("H7604JV") ||
                    g_strModel.Contains("W7604J3D"))
                {
                    if (!this.GetOptItemSupportBIStatus("BISupCVFPSensorLattice"))
                    {
                        this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_PRESENCEDETECTION_LATTICE",
                                          BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                    }
                }
                else
                {
                    if (!this.GetOptItemSupportBIStatus("BISupCVFPSensor"))
                    {
                        this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_CVFPSENSOR",
                                          BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                    }  
                }
            }

            // Adaptive dim depends only on g_bMorphoAdaptiveDimSupport and its key.
            if (g_bMorphoAdaptiveDimSupport &&
                !this.GetOptItemSupportBIStatus("BISupAdaptiveDimMorpho"))
            {
                 this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_PRESENCEDETECTION_MORPHO",
                                  BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
            }

            // The Elliptic sensor counts as supported for any value other than -1.
            int nEllipticSensor = OptimizationManager.nEllipticSensor;
            if (nEllipticSensor != -1)
            {
                if (!this.GetOptItemSupportBIStatus("BISupEllipticSensor"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_ELLIPTICSENSOR",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
            }

            // nDesktopLEDStatus is reported under the BISupLightBar key; any value other than -1
            // counts.
            int nLightBar= OptimizationManager.nDesktopLEDStatus;
            if (nLightBar != -1)
            {
                if (!this.GetOptItemSupportBIStatus("BISupLightBar"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_LIGHTBAR",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
            }
            
            // The last check depends only on g_bExclusiveSupport; after it the method returns with
            // no further work.
            if (g_bExclusiveSupport)
            {
                if (!this.GetOptItemSupportBIStatus("BISupExclusive"))
                {
                    this.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_SUPPORT_EXCLUSIVE",
                                      BI_BEHAVIOR.InstallSuccess, BI_PAGES.TALDENO_HARDWARE_MAIN);
                }
            }
        }

        #endregion Send BusinessIntelligence
    }
}
