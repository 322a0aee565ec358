/*
 * Builds and logs a fixed set of hardware setting groups, constructs the plugin and checks the
 * state of the CVF sensor, P-sensor and RTK audio control paths. CreateBIItemList builds each
 * group as a BIGroup holding BIVendor entries, which hold BIItem name/status pairs, then
 * serializes it to JSON and logs the text with its length. The constructor sets Instance, hooks
 * ReceivePluginDataCallback and runs RunInitialTask. The CVF and P-sensor helpers work through
 * shared g_b* flags, the ewhSync and ewh handles and UWPLocalSetting. CheckAndWaitIntelDone blocks
 * its caller for at most about ten seconds while background threads finish their checks.
 * HandleRTKPROGRPCCHECK reads the OptimizationManager results to choose between RPC and
 * program-based RTK handling, and notifies waiters and CalbeLorPage when program mode turns off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using VelraLio;
using System.Threading;
using System.Diagnostics;
using System.Security.Policy;
using System.Windows.Media.Effects;
using Windows.ApplicationModel.Core;
using Windows.UI.Core;
using Windows.Storage;
using Windows.UI.Popups;
using Microsoft.Win32;
using Windows.System.Profile;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Storage.Streams;
using Windows.Networking.Connectivity;
using Windows.Networking.NetworkOperators;
using Windows.UI.Notifications;
using Windows.UI.Core.Preview;
using System.Security.AccessControl;
using WpfApp1.CydaVia;
using WpfApp1.Log;
using System.Windows.Interop;
using Windows.Graphics.Display;
using WpfApp1;
using System.Reflection;



namespace CalbeLor
{
    partial class HWSettingPlugin
    {
        /// <summary>
        /// Builds seven groups (POW, AUD, OLED, VID, CON, INP, PRI), plus two POWTEST groups, as
        /// locals. Each follows the same pattern: new BIGroup with an empty VendorList, one or more
        /// BIVendor entries whose ItemList gets BIItem objects in a fixed order, then
        /// JsonConvert.SerializeObject and a log line of the form "Label [json][length]". The
        /// groups stay local, so the log lines are their only result. Status strings are kept
        /// verbatim as comma-separated text, for example "100,0" or "DEF,", and no value is parsed
        /// here.
        /// </summary>
        private void CreateBIItemList()
        {
            #region Power
            // VendorList must be created before any Add call below, or the Add would throw a
            // NullReferenceException.
            BIGroup item0 = new BIGroup()
            {
                Name = "POW",
                VendorList = new List<BIVendor>()
            };
            // A vendor's ItemList also has to exist before items are added, which is why each
            // vendor block assigns it straight after construction.
            BIVendor item0_0 = new BIVendor();
            item0_0.Name = "BRIVERIA";
            item0_0.ItemList = new List<BIItem>();
            // Charge limit
            var item0_batItem = new BIItem
            {
                Name = "BAT2",
                Status = "100,0"
            };
            item0_0.ItemList.Add(item0_batItem);

            // FAN3 is added twice, first with "1,0" and then with "DEF,". A List keeps duplicates
            // in insertion order, so the serialized JSON shows both entries, the numeric one
            // first.
            BIItem item0_0_19 = new BIItem();
            item0_0_19.Name = "FAN3";
            item0_0_19.Status = "1,0";
            item0_0.ItemList.Add(item0_0_19);
            BIItem item0_0_20 = new BIItem();
            item0_0_20.Name = "FAN3";
            item0_0_20.Status = "DEF,";
            item0_0.ItemList.Add(item0_0_20);

            BIItem item0_0_21 = new BIItem();
            item0_0_21.Name = "MUX";
            item0_0_21.Status = "1,0";
            item0_0.ItemList.Add(item0_0_21);

            item0.VendorList.Add(item0_0);

            // The logged length is the character count of the JSON text. For example, a serialized
            // string of 120 characters is logged as "[...][120]".
            string strVerify = JsonConvert.SerializeObject(item0);
            MetroEventSource.Log.FunctionInner(ClassName, "Power [" + strVerify + "][" + strVerify.Length + "]", "CreateBIItemList");

            // VendorList is left unassigned here, so this group is serialized with whatever
            // default BIGroup gives that property.
            BIGroup item0_test = new BIGroup()
            {
                Name = "POWTEST"
            };
            string strVerify_test = JsonConvert.SerializeObject(item0_test);
            MetroEventSource.Log.FunctionInner(ClassName, "PowerTest [" + strVerify_test + "][" + strVerify_test.Length + "]", "CreateBIItemList");
            // Differs from POWTEST only by assigning an empty VendorList, so the two log lines
            // show the JSON with and without that assignment.
            BIGroup item0_test2 = new BIGroup()
            {
                Name = "POWTEST2",
                VendorList = new List<BIVendor>()
            };
            string strVerify_test2 = JsonConvert.SerializeObject(item0_test2);
            MetroEventSource.Log.FunctionInner(ClassName, "PowerTest2 [" + strVerify_test2 + "][" + strVerify_test2.Length + "]", "CreateBIItemList");
            #endregion
            #region Audio
            // AUD is the one group here with two vendors, each carrying two items. VendorList
            // order, RTK then the second vendor, is the order they appear in the JSON.
            BIGroup item1 = new BIGroup()
            {
                Name = "AUD",
                VendorList = new List<BIVendor>()
            };

            BIVendor item1_0 = new BIVendor();
            item1_0.Name = "RTK";
            item1_0.ItemList = new List<BIItem>();
            BIItem item1_0_0 = new BIItem();
            item1_0_0.Name = "MIC4";
            item1_0_0.Status = "2,0";
            item1_0.ItemList.Add(item1_0_0);
            BIItem item1_0_1 = new BIItem();
            item1_0_1.Name = "SPK";
            item1_0_1.Status = "1,0";
            item1_0.ItemList.Add(item1_0_1);
            item1.VendorList.Add(item1_0);

            BIVendor item1_1 = new BIVendor();
            item1_1.Name = "Dolby";
            item1_1.ItemList = new List<BIItem>();
            BIItem item1_1_0 = new BIItem();
            item1_1_0.Name = "SOU";
            item1_1_0.Status = "2,0";
            item1_1.ItemList.Add(item1_1_0);
            BIItem item1_1_1 = new BIItem();
            item1_1_1.Name = "BOO";
            item1_1_1.Status = "1,0";
            item1_1.ItemList.Add(item1_1_1);
            item1.VendorList.Add(item1_1);

            string strVerify1 = JsonConvert.SerializeObject(item1);
            MetroEventSource.Log.FunctionInner(ClassName, "Audio [" + strVerify1 + "][" + strVerify1.Length + "]", "CreateBIItemList");
            #endregion
            #region OLED
            // The OLED vendor's items are added in the order SCR, SHI, AUT, TRA, DIM, TAR. DIM is
            // the only one with a status other than "1,0".
            BIGroup item2 = new BIGroup()
            {
                Name = "OLED",
                VendorList = new List<BIVendor>()
            };
            BIVendor item2_0 = new BIVendor();
            item2_0.Name = "BRIVERIA";
            item2_0.ItemList = new List<BIItem>();
            BIItem item2_0_0 = new BIItem();
            item2_0_0.Name = "SCR";
            item2_0_0.Status = "1,0";
            item2_0.ItemList.Add(item2_0_0);
            BIItem item2_0_1 = new BIItem();
            item2_0_1.Name = "SHI";
            item2_0_1.Status = "1,0";
            item2_0.ItemList.Add(item2_0_1);
            BIItem item2_0_2 = new BIItem();
            item2_0_2.Name = "AUT";
            item2_0_2.Status = "1,0";
            item2_0.ItemList.Add(item2_0_2);
            BIItem item2_0_3 = new BIItem();
            item2_0_3.Name = "TRA";
            item2_0_3.Status = "1,0";
            item2_0.ItemList.Add(item2_0_3);
            BIItem item2_0_6 = new BIItem();
            item2_0_6.Name = "DIM";
            item2_0_6.Status = "80,0";
            item2_0.ItemList.Add(item2_0_6);
            BIItem item2_0_7 = new BIItem();
            item2_0_7.Name = "TAR";
            item2_0_7.Status = "1,0";
            item2_0.ItemList.Add(item2_0_7);
            item2.VendorList.Add(item2_0);
            string strVerify2 = JsonConvert.SerializeObject(item2);
            MetroEventSource.Log.FunctionInner(ClassName, "OLED [" + strVerify2 + "][" + strVerify2.Length + "]", "CreateBIItemList");
            #endregion
            #region Video
            // VID has two vendors. The first holds the single CAM item; the second holds the SP*
            // items, TRU and two RAT entries.
            BIGroup item3 = new BIGroup()
            {
                Name = "VID",
                VendorList = new List<BIVendor>()
            };
            BIVendor item3_0 = new BIVendor();
            item3_0.Name = "Arc";
            item3_0.ItemList = new List<BIItem>();
            BIItem item3_0_0 = new BIItem();
            item3_0_0.Name = "CAM";
            item3_0_0.Status = "2,0";
            item3_0.ItemList.Add(item3_0_0);
            item3.VendorList.Add(item3_0);
            BIVendor item3_1 = new BIVendor();
            item3_1.Name = "BRIVERIA";
            item3_1.ItemList = new List<BIItem>();
            BIItem item3_1_0 = new BIItem();
            item3_1_0.Name = "SPL";
            item3_1_0.Status = "1,0";
            item3_1.ItemList.Add(item3_1_0);
            BIItem item3_1_1 = new BIItem();
            item3_1_1.Name = "SPM";
            item3_1_1.Status = "50,0";
            item3_1.ItemList.Add(item3_1_1);
            BIItem item3_1_2 = new BIItem();
            item3_1_2.Name = "SPE";
            item3_1_2.Status = "5,0";
            item3_1.ItemList.Add(item3_1_2);
            BIItem item3_1_3 = new BIItem();
            item3_1_3.Name = "SPL2";
            item3_1_3.Status = "1,0";
            item3_1.ItemList.Add(item3_1_3);
            BIItem item3_1_4 = new BIItem();
            item3_1_4.Name = "SPM2";
            item3_1_4.Status = "50,0";
            item3_1.ItemList.Add(item3_1_4);
            BIItem item3_1_5 = new BIItem();
            item3_1_5.Name = "SPE2";
            item3_1_5.Status = "5,0";
            item3_1.ItemList.Add(item3_1_5);
            BIItem item3_1_6 = new BIItem();
            item3_1_6.Name = "TRU";
            item3_1_6.Status = "1,0";
            item3_1.ItemList.Add(item3_1_6);
            BIItem item3_1_7 = new BIItem();
            item3_1_7.Name = "RAT";
            item3_1_7.Status = "1,0";
            item3_1.ItemList.Add(item3_1_7);
            // RAT appears twice in this vendor, "1,0" followed by "DEF,", matching the FAN3 pair
            // in POW.
            BIItem item3_1_80 = new BIItem();
            item3_1_80.Name = "RAT";
            item3_1_80.Status = "DEF,";
            item3_1.ItemList.Add(item3_1_80);
            item3.VendorList.Add(item3_1);
            string strVerify3 = JsonConvert.SerializeObject(item3);
            MetroEventSource.Log.FunctionInner(ClassName, "Video [" + strVerify3 + "][" + strVerify3.Length + "]", "CreateBIItemList");
            #endregion
            #region Connect
            // CON has one vendor with three items, all "1,0".
            BIGroup item4 = new BIGroup()
            {
                Name = "CON",
                VendorList = new List<BIVendor>()
            };
            BIVendor item4_0 = new BIVendor();
            item4_0.Name = "BRIVERIA";
            item4_0.ItemList = new List<BIItem>();
            BIItem item4_0_0 = new BIItem();
            item4_0_0.Name = "TF";
            item4_0_0.Status = "1,0";
            item4_0.ItemList.Add(item4_0_0);
            BIItem item4_0_1 = new BIItem();
            item4_0_1.Name = "WSC";
            item4_0_1.Status = "1,0";
            item4_0.ItemList.Add(item4_0_1);
            BIItem item4_0_2 = new BIItem();
            item4_0_2.Name = "WRS";
            item4_0_2.Status = "1,0";
            item4_0.ItemList.Add(item4_0_2);
            item4.VendorList.Add(item4_0);
            string strVerify4 = JsonConvert.SerializeObject(item4);
            MetroEventSource.Log.FunctionInner(ClassName, "Connect [" + strVerify4 + "][" + strVerify4.Length + "]", "CreateBIItemList");
            #endregion
            #region Input
            // The INP items are added in the order NP, SL, FKL, KBB, KBD, all with status "1,0".
            BIGroup item5 = new BIGroup()
            {
                Name = "INP",
                VendorList = new List<BIVendor>()
            };
            BIVendor item5_0 = new BIVendor();
            item5_0.Name = "BRIVERIA";
            item5_0.ItemList = new List<BIItem>();
            BIItem item5_0_0 = new BIItem();
            item5_0_0.Name = "NP";
            item5_0_0.Status = "1,0";
            item5_0.ItemList.Add(item5_0_0);
            //2024/06/14 - Sound light
            BIItem item5_0_1 = new BIItem();
            item5_0_1.Name = "SL";
            item5_0_1.Status = "1,0";
            item5_0.ItemList.Add(item5_0_1);
            BIItem item5_0_2 = new BIItem();
            item5_0_2.Name = "FKL";
            item5_0_2.Status = "1,0";
            item5_0.ItemList.Add(item5_0_2);
            BIItem item5_0_3 = new BIItem();
            item5_0_3.Name = "KBB";
            item5_0_3.Status = "1,0";
            item5_0.ItemList.Add(item5_0_3);
            BIItem item5_0_5 = new BIItem();
            item5_0_5.Name = "KBD";
            item5_0_5.Status = "1,0";
            item5_0.ItemList.Add(item5_0_5);
            item5.VendorList.Add(item5_0);
            string strVerify5 = JsonConvert.SerializeObject(item5);
            MetroEventSource.Log.FunctionInner(ClassName, "Input [" + strVerify5 + "][" + strVerify5.Length + "]", "CreateBIItemList");
            #endregion
            #region Privacy
            // PRI holds the CVF vendor. Its WAL, WOA and DIM names match the three CVF enable
            // flags tested in CheckIntelCVFSensorIfKeepSync, though nothing here links them.
            BIGroup item6 = new BIGroup()
            {
                Name = "PRI",
                VendorList = new List<BIVendor>()
            };
            BIVendor item6_0 = new BIVendor();
            item6_0.Name = "CVF";
            item6_0.ItemList = new List<BIItem>();
            BIItem item6_0_0 = new BIItem();
            item6_0_0.Name = "WAL";
            item6_0_0.Status = "1,0";
            item6_0.ItemList.Add(item6_0_0);
            BIItem item6_0_1 = new BIItem();
            item6_0_1.Name = "WOA";
            item6_0_1.Status = "1,0";
            item6_0.ItemList.Add(item6_0_1);
            BIItem item6_0_2 = new BIItem();
            // A DIM item also exists under OLED. The two are told apart only by the group and
            // vendor they sit in.
            item6_0_2.Name = "DIM";
            item6_0_2.Status = "1,0";
            item6_0.ItemList.Add(item6_0_2);
            item6.VendorList.Add(item6_0);
            string strVerify6 = JsonConvert.SerializeObject(item6);
            MetroEventSource.Log.FunctionInner(ClassName, "Privacy [" + strVerify6 + "][" + strVerify6.Length + "]", "CreateBIItemList");
            #endregion
        }

        /// <summary>
        /// Fixed identifiers for this plugin. PluginCOMMPath starts empty and nothing in this file
        /// assigns it.
        /// </summary>
        private string PluginName = "HWSetting";
        private string PluginTitle = "Customization";
        private string PluginCOMMPath = "";
        /// <summary>
        /// Public and true at construction. Nothing in this file clears it.
        /// </summary>
        public bool bLoading = true;
        private BitmapImage bitmapPanel1Image = new BitmapImage();
        private BitmapImage bitmapPanel2Image = new BitmapImage();
        /// <summary>
        /// Starts at -1 before any panel value has been stored. g_nLastSelectGroup and g_nLastTheme
        /// below use the same -1 start value.
        /// </summary>
        private int g_nLastPanel = -1;
        /// <summary>
        /// These UI strings start empty and nothing in this file fills them.
        /// </summary>
        private string strToggleOn = "";
        private string strToggleOff = "";
        private string strToastSetTo = "";
        private string strBATBL = "";
        /// <summary>
        /// The IGO and RTK MIC/SPK fields come in pairs of a UUID list and a mode list, next to a
        /// single RPC UUID string and -1 "internal" indexes. All start empty or -1 and are public,
        /// so other code can read and fill them.
        /// </summary>
        public List<string> g_strIGOMICUUIDList = new List<string>();
        public List<int> g_nIGOMICModeList = new List<int>();
        public string g_strIGORPCUUID = "";
        public int g_nIGOMICInternal = -1;
        public int g_nIGOMIC3MICInternal = -1;
        public List<string> g_strIGOSPKUUIDList = new List<string>();
        public List<int> g_nIGOSPKModeList = new List<int>();
        public List<string> g_strRTKMICUUIDList = new List<string>();
        public List<int> g_nRTKMICModeList = new List<int>();
        public string g_strRTKRPCUUID = "";
        public int g_nRTKMICInternal = -1;
        public List<int> g_nRTKMICCapabilityList = new List<int>();
        public List<string> g_strRTKSPKUUIDList = new List<string>();
        public List<int> g_nRTKSPKModeList = new List<int>();
        private string g_strHomeHWAdjustPressed = "";
        private int g_nLastSelectGroup = -1;
        public List<int> g_nRateList = new List<int>();
        public List<int> g_nSplendidColorSpaceList = new List<int>();
        private string g_strLastLang = "";
        private string g_strLastRegion = "";
        private int g_nLastTheme = -1;

        /// <summary>
        /// Writes the entry and exit log lines on separate background threads, which do not hold up
        /// construction. Between them it publishes the instance, subscribes the data callback and
        /// runs the initial task.
        /// </summary>
        public HWSettingPlugin()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, ".ctor");
            // The version string is read from the executing assembly with
            // Assembly.GetExecutingAssembly, so the log shows the build that is actually loaded.
            new Thread(async () =>
            {
                await UWPLog.WriteLogAsync(LogClassName, "====[HWSettingPlugin][Constructor] In " + Assembly.GetExecutingAssembly().GetName().Version.ToString());
            })
            { IsBackground = true }.Start();
            // Instance is assigned before the event subscription and RunInitialTask, so any code
            // that reads Instance during them already sees this object.
            Instance = this;
            // ReceivePluginDataCallback is subscribed before RunInitialTask, so plugin data raised
            // while that task runs reaches the callback.
            EventReceivePluginData += new EventHandlerReceivePluginData(ReceivePluginDataCallback);
            MetroEventSource.Log.FunctionInner(ClassName, "Be4 run task", ".ctor");
            RunInitialTask();
            MetroEventSource.Log.FunctionInner(ClassName, "Afer run task", ".ctor");
            new Thread(async () =>
            {
                await UWPLog.WriteLogAsync(LogClassName, "====[HWSettingPlugin][Constructor] Out");
            })
            { IsBackground = true }.Start();
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, ".ctor");
        }

        #region CheckIntelCVFSensorIfKeepSync and CheckAndWaitIntelDone are for GAIA CVF sync with OOBE
        /// <summary>
        /// Decides whether ewhSync is set or reset, using the CVF enable flags and the values saved
        /// in local settings. It does nothing when resource sync is off or CVF support is absent.
        /// </summary>
        private void CheckIntelCVFSensorIfKeepSync()
        {
            // The resource-sync check comes before the support check, so when both are false only
            // the "!g_bResSync" line is logged.
            if (!g_bResSync)
            {
                MetroEventSource.Log.FunctionInner(ClassName, "!g_bResSync", "CheckIntelCVFSensorIfKeepSync");
                return;
            }

            if (!g_bIntelCVFSupport)
            {
                MetroEventSource.Log.FunctionInner(ClassName, "!g_bIntelCVFSupport", "CheckIntelCVFSensorIfKeepSync");
                return;
            }
            try
            {
                // Reset happens only when all six conditions hold: the WAL, Dim and WOA flags are
                // all false and none of LastCVFWAL, LastCVFDim or LastCVFWOA has ever been stored.
                // For example, WAL false, Dim false, WOA true leads to Set. All flags false but a
                // stored LastCVFDim also leads to Set.
                if (!g_bIntelCVFWALEnable && !g_bIntelCVFDimEnable && !g_bIntelCVFWOAEnable && UWPLocalSetting.Values["LastCVFWAL"] == null && UWPLocalSetting.Values["LastCVFDim"] == null && UWPLocalSetting.Values["LastCVFWOA"] == null)
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "Sync Reset", "CheckIntelCVFSensorIfKeepSync");
                    ewhSync.Reset();
                }
                else
                {
                    ewhSync.Set();
                }
            }
            catch (Exception ex)
            {
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "CheckIntelCVFSensorIfKeepSync");
            }
        }

        /// <summary>
        /// Runs only when g_bHWID2018 is true and the device is commercial or a CVF model. It
        /// starts up to two background checks and polls until both report done, or about ten
        /// seconds pass. In every other case it returns at once after logging.
        /// </summary>
        private void CheckAndWaitIntelDone()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "CheckAndWaitIntelDone");

            // Both locals are captured by the thread lambdas below. The threads write the same
            // variables that the polling loop reads, which is how completion is reported back.
            bool bIntelDone = false;
            bool bIntelCVFDone = false;

            if (g_bHWID2018)
            {
                if (g_bCommercial || g_bCVFModel)
                {
                    // Both start as done, so a device that is only commercial does not wait on the
                    // CVF side, and a device that is only a CVF model does not wait on the
                    // P-sensor side.
                    bIntelDone = true;
                    bIntelCVFDone = true;

                    if (g_bCommercial)
                    {
                        if (g_bIntelPSensorChecked)
                        {
                            bIntelDone = true;
                        }
                        else
                        {
                            MetroEventSource.Log.FunctionInner(ClassName, string.Format("[CheckAndWaitIntelDone]g_bIntelPSensorInitCall = {0}, g_bIntelPSensorInitCallDone = {1}, g_bIntelPSensorChecked = {2}", g_bIntelPSensorInitCall, g_bIntelPSensorInitCallDone, g_bIntelPSensorChecked), "CheckAndWaitIntelDone");
                            // Lowered just before the thread starts, so the polling loop below
                            // waits on this branch.
                            bIntelDone = false;
                            new Thread(async () =>
                            {
                                MetroEventSource.Log.FunctionInner(ClassName, "bIntelDone action begin", "CheckAndWaitIntelDone");
                                // If the P-sensor init call has already been made elsewhere, this
                                // thread only waits for g_bIntelPSensorInitCallDone. Otherwise it
                                // does the check itself and marks it checked.
                                if (g_bIntelPSensorInitCall)
                                {
                                    int nWaitCount = 0;
                                    while (!g_bIntelPSensorInitCallDone)
                                    {
                                        MetroEventSource.Log.FunctionInner(ClassName, "Wait g_bIntelPSensorInitCallDone - " + nWaitCount, "CheckAndWaitIntelDone");
                                        Thread.Sleep(100);
                                        nWaitCount++;
                                        // The loop breaks once nWaitCount passes 100, so it waits
                                        // at most 101 sleeps of 100 ms, about 10.1 s. bIntelDone
                                        // is then set true even if the init call never finished.
                                        if (nWaitCount > 100)
                                        {
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    MetroEventSource.Log.FunctionInner(ClassName, "Be4 RefreshFeaturesViaGetOptions (not checked)", "CheckAndWaitIntelDone");
                                    // Feature options are refreshed first. The program-based
                                    // P-sensor read runs only when that refresh leaves
                                    // g_bIntelSupport false.
                                    await RefreshFeaturesViaGetOptions();
                                    MetroEventSource.Log.FunctionInner(ClassName, "After RefreshFeaturesViaGetOptions (not checked)", "CheckAndWaitIntelDone");

                                    // Check PSensor status by program for Intel BIOS
                                    if (!g_bIntelSupport)
                                    {
                                        GetIntelPSensorStatusByProg();
                                    }

                                    // Marked checked so a later call takes the fast path at the
                                    // g_bIntelPSensorChecked test above.
                                    g_bIntelPSensorChecked = true;
                                }

                                bIntelDone = true;
                                MetroEventSource.Log.FunctionInner(ClassName, "bIntelDone set true", "CheckAndWaitIntelDone");
                            })
                            { IsBackground = true }.Start();
                        }
                    }

                    if (g_bCVFModel)
                    {
                        if (g_bIntelCVFChecked)
                        {
                            bIntelCVFDone = true;
                        }
                        else
                        {
                            MetroEventSource.Log.FunctionInner(ClassName, string.Format("[CheckAndWaitIntelDone]g_bIntelCVFInitCall = {0}, g_bIntelCVFInitCallDone = {1}, g_bIntelCVFChecked = {2}", g_bIntelCVFInitCall, g_bIntelCVFInitCallDone, g_bIntelCVFChecked), "CheckAndWaitIntelDone");
                            bIntelCVFDone = false;
                            new Thread(async () =>
                            {
                                MetroEventSource.Log.FunctionInner(ClassName, "bIntelCVFDone action begin", "CheckAndWaitIntelDone");
                                // Same two paths as the P-sensor thread: wait up to about 10.1 s
                                // for an init call already in flight, or read the CVF sensor
                                // status directly and mark g_bIntelCVFChecked.
                                if (g_bIntelCVFInitCall)
                                {
                                    int nWaitCount = 0;
                                    while (!g_bIntelCVFInitCallDone)
                                    {
                                        MetroEventSource.Log.FunctionInner(ClassName, "Wait g_bIntelCVFInitCallDone - " + nWaitCount, "CheckAndWaitIntelDone");
                                        Thread.Sleep(100);
                                        nWaitCount++;
                                        if (nWaitCount > 100)
                                        {
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    GetCVFPSensorStatus();

                                    g_bIntelCVFChecked = true;
                                }

                                bIntelCVFDone = true;
                                MetroEventSource.Log.FunctionInner(ClassName, "bIntelCVFDone set true", "CheckAndWaitIntelDone");
                            })
                            { IsBackground = true }.Start();
                        }
                    }


                    // Polls every 100 ms until both flags are true, giving up after 101 sleeps,
                    // about 10.1 s. If both checks finish within, say, 300 ms, the loop exits
                    // after about three or four iterations. A thread that is still running after
                    // the timeout goes on in the background and can still set its flag later.
                    int nCheckDone = 0;
                    while (!bIntelDone || !bIntelCVFDone)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, string.Format("[CheckAndWaitIntelDone] Wait, bIntelDone = {0}, bIntelCVFDone = {1}, nCheckDone = {2}", bIntelDone, bIntelCVFDone, nCheckDone), "CheckAndWaitIntelDone");
                        Thread.Sleep(100);
                        nCheckDone++;
                        if (nCheckDone > 100)
                        {
                            break;
                        }
                    }
                }
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "CheckAndWaitIntelDone");
        }
        #endregion
        /// <summary>
        /// Reads the gaming and RTK audio results from OptimizationManager and decides between RPC
        /// and program-based RTK handling, recording the choice in g_bRTKUseRPC and
        /// g_bRunRTKProgram. It then runs the program read once, and notifies waiters and the page
        /// when program mode is switched off.
        /// </summary>
        public void HandleRTKPROGRPCCHECK()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName,InAndOut.In, "HandleRTKPROGRPCCHECK");

            // Detect RTK is running
            bool bOldRTKProg;
            
            // The previous value is kept so the change from program mode to non-program mode can
            // be detected after the new decision.
            bOldRTKProg = g_bRunRTKProgram;

            MetroEventSource.Log.FunctionInner(ClassName, "Be4 GetRTKAudioSupportResult!", "HandleRTKPROGRPCCHECK");

            // Both Get*Result calls run before nGamingStatus and the ClearVoice values are read
            // below, so those reads see values after the calls rather than earlier state.
            LorneTor.Service.OptimizationManager.Instance.GetGamingSupportResult();

            LorneTor.Service.OptimizationManager.Instance.GetRTKAudioSupportResult();

            MetroEventSource.Log.FunctionInner(ClassName, "After GetRTKAudioSupportResult!", "HandleRTKPROGRPCCHECK");

            //2023/6/28 - Fix 035792
            if (!g_bGaming && LorneTor.Service.OptimizationManager.nGamingStatus == 1)
            {
                MetroEventSource.Log.FunctionInner(ClassName, "!g_bGaming && nGamingStatus == 1", "HandleRTKPROGRPCCHECK");
                g_bGaming = true;
            }
            // For nGamingStatus 1 or 2 the RTK check is skipped and program mode is turned off,
            // leaving g_bRTKUseRPC unchanged. Any other status, for example 0, goes on to the
            // ClearVoice check.
            if ((LorneTor.Service.OptimizationManager.nGamingStatus != 1) && (LorneTor.Service.OptimizationManager.nGamingStatus != 2))
            {
                MetroEventSource.Log.FunctionInner(ClassName, string.Format("Check RTK status - ClearVoice Mic[{0}]Spk[{1}]", LorneTor.Service.OptimizationManager.nClearVoiceMic, LorneTor.Service.OptimizationManager.nClearVoiceSpeaker), "HandleRTKPROGRPCCHECK");
                // -5 in either ClearVoice value selects program mode. Otherwise RPC is used. For
                // example, Mic 0 and Spk -1 gives RPC, and Gen4 support because 0 > -1. Mic -1 and
                // Spk -1 gives RPC without Gen4. Mic -5 and Spk 3 gives program mode.
                if (LorneTor.Service.OptimizationManager.nClearVoiceMic != -5 && LorneTor.Service.OptimizationManager.nClearVoiceSpeaker != -5)
                {
                    MetroEventSource.Log.FunctionInner(ClassName, string.Format("OptimizationManager ack ClearVoice Mic[{0}]Spk[{1}]", LorneTor.Service.OptimizationManager.nClearVoiceMic, LorneTor.Service.OptimizationManager.nClearVoiceSpeaker), "HandleRTKPROGRPCCHECK");
                    g_bRTKUseRPC = true;
                    g_bRunRTKProgram = false;
                    if (LorneTor.Service.OptimizationManager.nClearVoiceMic > (-1) || LorneTor.Service.OptimizationManager.nClearVoiceSpeaker > (-1))
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "OptimizationManager ClearVoice SupGen4 !", "HandleRTKPROGRPCCHECK");
                        // Set true here and never cleared in this method, so a later call that no
                        // longer qualifies leaves it true.
                        g_bSupportRTKGen4 = true;
                    }
                }
                else
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "g_bRTKUseRPC = false, g_bRunRTKProgram = true;", "HandleRTKPROGRPCCHECK");
                    g_bRTKUseRPC = false;
                    g_bRunRTKProgram = true;
                }
            }
            else
            {
                MetroEventSource.Log.FunctionInner(ClassName, "Gaming or MB, not check RTK.", "HandleRTKPROGRPCCHECK");
                g_bRunRTKProgram = false;
            }

            // g_bHadRunRTKProgram keeps the program-based status read to a single run even when
            // this method is called again while program mode is on.
            if (g_bRunRTKProgram && !g_bHadRunRTKProgram)
            {
                MetroEventSource.Log.FunctionInner(ClassName, "g_bRunRTKProgram && !g_bHadRunRTKProgram", "HandleRTKPROGRPCCHECK");
                GetRTKStatusByProgram();
            }

            // Visible state changing from false to true, then let UI refresh
            if (bOldRTKProg && !g_bRunRTKProgram)
            {
                MetroEventSource.Log.FunctionInner(ClassName, "Set RTK", "HandleRTKPROGRPCCHECK");
                try
                {
                    // A failure of the handle call is caught and logged, so the page notification
                    // below still runs.
                    ewh.Set();
                }
                catch (Exception ex)
                {
                    MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "[GetPluHandleRTKPROGRPCCHECK] -RTK");
                }
            }

            // If EUPage opened too early, Gen4 status wouldn't be ready, make sure EUPage would notify again.
            if (CalbeLorPage.Instance != null && CalbeLorPage.Instance.g_bRunRTKProgram && !g_bRunRTKProgram)
            {
                CalbeLorPage.Instance.UpdateGlobalVariables(1);
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "HandleRTKPROGRPCCHECK");
        }
    }
}
