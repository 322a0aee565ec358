/*
 * Wraps the ALU RPC client in a lazily built, process-wide singleton and answers questions about
 * the background update service behind it. The first read of Instance runs initALUService under a
 * lock. That call creates the client, records its version, checks model support, loads the initial
 * update lists and counts history log entries. Later, GetVersionStr refreshes the cached version
 * from the client. GetVersionIntArr, IsAvailableAsync, GetVersionStatusAsync and the two version
 * gate checks all build on that string. The checks catch exceptions internally and turn a failure
 * into a negative result.
 */
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Windows.ApplicationModel.Core;



namespace LorneTor.Service
{
    /// <summary>
    /// 延遲型別實體化，當被使用時才實體化
    /// 軟體設計採Singleton模式，全專案會共用ALUService
    /// </summary>
    class ALU_Service :IService
    {
        //可在C#檔案中直接給默認值
        public readonly uint DEF_RESULT_STATE_WAITING = 0;
        public int UpdatingItemIndex;
        public bool lastItemNeedReboot;
        public bool g_ALU_DelayReboot;
        public bool AlreadyCallUpdate = false;
        public int g_HistoryLogCount;
        public string lastLanguageStr;
        public int g_ALUCurrentPageIndex;
        public DIALGENUM g_ALUUdPageDlgIndex;
        #region ErrorCodeDefine
        /// <summary>
        /// Success-side codes are single bits (0x1, 0x2, 0x4 up to 0x100), each one a distinct
        /// power of two.
        /// </summary>
        public readonly uint DEF_ERROR_SUCCESS = 0x1;
        public readonly uint DEF_ERROR_REBOOT_NEEDED = 0x2;
        public readonly uint DEF_ERROR_SHUTDOWN_NEEDED = 0x4;
        public readonly uint DEF_ERROR_CANCELED = 0x8;
        public readonly uint DEF_ERROR_NO_MORE_UPDATE = 0x10;
        public readonly uint DEF_ERROR_SELF_UPDATE = 0x20;
        public readonly uint DEF_ERROR_INST_SUCCESS = 0x40;
        public readonly uint DEF_ERROR_INST_FAIL = 0x80;
        public readonly uint DEF_ERROR_SHUTDOWN2_NEEDED = 0x100;

        /// <summary>
        /// Failure codes start at 0x70001000 and count upward from there, far above the 0x1 to
        /// 0x100 range of the bit codes.
        /// </summary>
        public readonly uint DEF_ERROR_FAIL = 0x70001000;
        public readonly uint DEF_ERROR_INSUFFICIENT_BUFFER = 0x70001001;
        public readonly uint DEF_ERROR_DEPENDENCE = 0x70001002;
        public readonly uint DEF_ERROR_WINFLASH = 0x70001003;
        public readonly uint DEF_ERROR_FAIL_CONNECT_SERVER = 0x70001004;
        public readonly uint DEF_ERROR_INVALID_ARGUMENT = 0x70001005;
        public readonly uint DEF_ERROR_INCOMPLETE_UPDATE = 0x70001006;
        public readonly uint DEF_ERROR_MISMATCHED_ITEM = 0x70001007;
        public readonly uint DEF_ERROR_NEW_LIVEUPDATE = 0x70001008;
        public readonly uint DEF_ERROR_MULTIPLE_INSTANCES = 0x70001009;
        public readonly uint DEF_ERROR_MULTIPLE_USERS = 0x70001010;
        public readonly uint DEF_ERROR_DISKFULL = 0x70001011;
        public readonly uint DEF_ERROR_INVALID_PATH = 0x70001012;
        public readonly uint DEF_ERROR_BATTERY_LOW = 0x70001013;
        public readonly uint DEF_ERROR_NOT_SUPPORT = 0x70001014;

        /// <summary>
        /// Equals DEF_ERROR_SUCCESS combined with DEF_ERROR_INST_SUCCESS: 0x1 | 0x40 = 0x41.
        /// </summary>
        public readonly uint DEF_UPDATE_SUCCEED = 0x41;
        #endregion ErrorCodeDefine

        #region ResultStateDefine
        /// <summary>
        /// Result states are consecutive values, not bit flags; DEF_RESULT_STATE_WAITING above is
        /// 0, so the full range is 0 to 4.
        /// </summary>
        public readonly uint DEF_RESULT_STATE_UPDATING = 0x1;
        public readonly uint DEF_RESULT_STATE_INSTALLED = 0x2;
        public readonly uint DEF_RESULT_STATE_FAILED = 0x3;
        public readonly uint DEF_RESULT_STATE_REBOOT = 0x4;
        #endregion ResultStateDefine


        /// <summary>
        /// Filled during initALUService through GetAluInfoFromRPCClient, after the LU and WU lists
        /// are loaded.
        /// </summary>
        public ALUInfo g_ALUInfo = new ALUInfo();
        public UpDetial_BRIVERIA g_ALU_upDetails = new UpDetial_BRIVERIA();
        public string g_lastUpdateName = "";
        public UpdatingClass g_updateCls = new UpdatingClass();
        public double g_ProgressBarWid = 1559 + 5;
        /// <summary>
        /// Last version string read successfully from the RPC client. It starts as "0.0.0", so a
        /// leading-"0" test treats it as unknown until a read succeeds. IsAvailableAsync reads this
        /// field directly.
        /// </summary>
        private string strVer = "0.0.0";
        /// <summary>
        /// Starts true; initALUService clears it when the client reports that the model is not
        /// supported.
        /// </summary>
        private bool IsALUClientSupported = true;
        /// <summary>
        /// Private, so the only instance is the one initALUService creates.
        /// </summary>
        private ALU_Service() { }
        /// <summary>
        /// Assigned inside the lock before any RPC setup, so it is non-null even when that setup
        /// later throws.
        /// </summary>
        private static volatile ALU_Service instance;
        /// <summary>
        /// Set once the first initialisation has finished; until then other threads wait on
        /// syncRoot rather than take the instance while initALUService is still filling it.
        /// </summary>
        private static volatile bool initDone;
        private static object syncRoot = new object();
        /// <summary>
        /// Null until initALUService constructs it. Later methods either test it for null or catch
        /// the exception that dereferencing it throws.
        /// </summary>
        public static FensaBex.ALU_RPCClientRT ALU_rpcClient = null;
        private const string className = "ALU_Service";

        /// <summary>
        /// Major, minor and build numbers for known service generations. IsAvailableAsync compares
        /// the parsed major version against Service1_MAJOR_VERSION to choose the version-1 path.
        /// </summary>
        private const int Service3_MAJOR_VERSION = 3;
        private const int Service3_MINOR_VERSION = 0;
        private const int Service2_MAJOR_VERSION = 2;
        private const int Service2_MINOR_VERSION = 2;
        private const int Service2_BUILD_VERSION = 0;
        private const int Service1_MAJOR_VERSION = 1;
        private const int Service1_MINOR_VERSION = 0;
        private const int Service1_BUILD_VERSION = 12;

        public static ALU_Service Instance
        {
            get
            {
                // Double-checked locking: this fast path skips the lock once initialisation has
                // finished, and initALUService checks again under the lock. Only the initialising
                // thread, re-entering while it holds syncRoot, gets the instance before that.
                if (!initDone)
                {
                    initALUService();
                    // IsEntered is true only on the nested call made from inside initALUService.
                    // Skipping the flag there keeps initDone false until the outermost call has
                    // finished.
                    if (!System.Threading.Monitor.IsEntered(syncRoot))
                        initDone = true;
                }
                return instance;
            }
        }

        private static void initALUService()
        {
            lock (syncRoot)
            {
                // Once instance is set, even after a failed setup, later calls return here without
                // retrying the RPC steps.
                if (instance == null)
                {
                    instance = new ALU_Service();
                    try
                    {
                        // If this constructor throws, the assignment never happens and
                        // ALU_rpcClient stays null for the rest of the process.
                        ALU_rpcClient = new FensaBex.ALU_RPCClientRT();
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Complete init ALU_RPCClientRT", "initALUService");

                        // GetALUServiceVersion is called first to fill m_ServiceVersion, which is
                        // then copied into strVer.
                        ALU_rpcClient.GetALUServiceVersion();
                        instance.strVer = ALU_rpcClient.m_ServiceVersion;
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "ALU_rpcClient.m_ServiceVersion: " + instance.strVer, "initALUService");

                        bool isSupported = ALU_rpcClient.IsSupported();
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "ALU_rpcClient.IsSupported(): " + isSupported, "initALUService");
                        // An unsupported model clears IsALUClientSupported and throws into the
                        // catch below. List loading, info loading and log counting are then
                        // skipped.
                        if (!isSupported)
                        {
                            Exception ex = new Exception("ALU RPC_client is not supporting this model!");
                            instance.IsALUClientSupported = false;
                            throw ex;
                        }

                        // Loads the LU lists, then the WU lists, before g_ALUInfo is filled from
                        // the client.
                        ALU_rpcClient.GetALUInitialLists();
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Complete get LU initial lists", "initALUService");

                        ALU_rpcClient.GetWUInitialLists();
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Complete get WU initil lists", "initALUService");

                        // Instance here re-enters the property getter while this thread holds
                        // syncRoot. The nested initALUService call takes the re-entrant lock, sees
                        // instance already set and returns. Because IsEntered keeps initDone
                        // false, this expression yields the same object as instance.
                        Instance.g_ALUInfo.GetAluInfoFromRPCClient();

                        // For History Log Count
                        int LUHisCount = ALU_rpcClient.GetLogCount();
                        int WUHisCount = 0;
                        // WU entries are counted only when GetWULogLists returns nonzero. The
                        // count is the number of "@@@" separators: "a@@@b@@@" splits into three
                        // parts, giving 2.
                        if (ALU_rpcClient.GetWULogLists() != 0U)
                            WUHisCount = ALU_rpcClient.m_WULogItems.Split(new[] { "@@@" }, StringSplitOptions.None).Count() - 1;
                        // This sum is the last step, so g_HistoryLogCount stays 0 whenever an
                        // earlier step throws.
                        instance.g_HistoryLogCount = (LUHisCount + WUHisCount);
                    }
                    catch (Exception e)
                    {
                        // The failure is logged and swallowed, and callers of Instance still
                        // receive the partly filled object.
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, "BRIVERIA LiveUpdate server init error:" + e.Message, "initALUService", e.StackTrace);
                    }
                }
            }
        }

        public string GetVersionStr()
        {
            try
            {
                if (ALU_rpcClient != null)
                {
                    ALU_rpcClient.GetALUServiceVersion();

                    instance.strVer = ALU_rpcClient.m_ServiceVersion;
                    return ALU_rpcClient.m_ServiceVersion;
                }
            }
            catch (Exception e)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, "service error:" + e.Message, "GetVersionStr", e.StackTrace);
            }
            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "return 0.0.0.0", "GetVersionStr");
            return "0.0.0.0";
        }

        /// <summary>
        /// Parses GetVersionStr into four integers and leaves unfilled slots at 0, so "2.2.26"
        /// gives [2, 2, 26, 0]. A non-numeric part, or a fifth part, throws inside the loop and is
        /// caught. The parts parsed before it are kept and the rest stay 0.
        /// </summary>
        public int[] GetVersionIntArr()
        {
            int[] strArr = new int[4];
            try
            {
                string[] strArrverString = GetVersionStr().Split('.');
                int i = strArrverString.Length;
                for (int idx = 0; idx < i; idx++)
                {
                    strArr[idx] = Convert.ToInt32(strArrverString[idx]);
                }
            }
            catch (Exception e)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, "service error:" + e.Message, "GetVersionIntArr", e.StackTrace);
            }
            return strArr;
        }

        /// <summary>
        /// Runs on the thread pool and returns the first failing verdict, checked in this order: no
        /// hardware id, major version 0, the version-1 support flag, new-RPC support, then the
        /// LiveUpdate probe. Control reaches the block after the first try only if all checks
        /// passed or one of them threw. In either case the answer then rests on the cached version
        /// string alone.
        /// </summary>
        public Task<ServiceStatus> IsAvailableAsync()
        {
            string funcName = "IsAvailableAsync";
            return Task.Run(
                () =>
                {
                    try
                    {
                        if (LiveUpdateManager.Instance.isNoHwId)
                        {
                            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "return ServiceStatus.HardwareNotAvailable", funcName);
                            LiveUpdateManager.Instance.MetroErrorCodeLogger(LOG_LEVEL.ERROR, TaldeNoErrorCode.liveupdate_service_03, className, "ServiceStatus.HardwareNotAvailable", funcName);
                            return ServiceStatus.HardwareNotAvailable;
                        }

                        // Get RPC Service version
                        string strVer = GetVersionStr();
                        int[] arrVer = GetVersionIntArr();
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Current service: " + strVer, funcName);

                        // define service major as 0
                        if (arrVer[0] == 0)
                        {
                            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Current service is falied or not exists", funcName);
                            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "return ServiceStatus.SoftwareNotAvailable", funcName);
                            LiveUpdateManager.Instance.MetroErrorCodeLogger(LOG_LEVEL.ERROR, TaldeNoErrorCode.liveupdate_service_03, className, "ServiceStatus.SoftwareNotAvailable: Version 0.x.x.x.", funcName);
                            return ServiceStatus.SoftwareNotAvailable;
                        }

                        // define service major as 1
                        if (arrVer[0] == Service1_MAJOR_VERSION)
                        {
                            // Version-1 services are judged only by IsSupported. The RPC-version
                            // and LiveUpdate probes below apply to every other nonzero major
                            // version.
                            bool bIsSupport = ALU_rpcClient.IsSupported();
                            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "ServiceVer1 check IsSupported: " + bIsSupport.ToString(), funcName);
                            if (!bIsSupport)
                            {
                                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "return ServiceStatus.SoftwareNotAvailable", funcName);
                                LiveUpdateManager.Instance.MetroErrorCodeLogger(LOG_LEVEL.ERROR, TaldeNoErrorCode.liveupdate_service_03, className, "ServiceStatus.SoftwareNotAvailable: RPC IsSupported false.", funcName);
                                return ServiceStatus.SoftwareNotAvailable;
                            }
                            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "return ServiceStatus.SoftwareAvailable", funcName);
                            return ServiceStatus.Available;
                        }

                        // chcek support new rpc version
                        bool isSupportNewRpc = LiveUpdateManager.Instance.isSuuportNewRPCVersion();
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "isSupportNewRpc: " + isSupportNewRpc.ToString(), funcName);
                        // This is the one verdict here that asks for a newer service rather than
                        // reporting the service as missing.
                        if (!isSupportNewRpc)
                        {
                            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "return ServiceStatus.SoftwareNeedUpdate", funcName);
                            LiveUpdateManager.Instance.MetroErrorCodeLogger(LOG_LEVEL.ERROR, TaldeNoErrorCode.liveupdate_service_03, className, "ServiceStatus.SoftwareNotAvailable: isSuuportNewRPCVersion false.", funcName);
                            return ServiceStatus.SoftwareNeedUpdate;
                        }

                        // check support livepude
                        bool isSupportLiveUpdate = CheckSupportLiveUpdate();
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "isSupportLiveUpdate: " + isSupportLiveUpdate.ToString(), funcName);
                        if (!isSupportLiveUpdate)
                        {
                            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "return ServiceStatus.SoftwareNotAvailable", funcName);
                            LiveUpdateManager.Instance.MetroErrorCodeLogger(LOG_LEVEL.ERROR, TaldeNoErrorCode.liveupdate_service_03, className, "ServiceStatus.SoftwareNotAvailable: ALUServiceStatus.ServiceNotAvailAble.", funcName);
                            return ServiceStatus.SoftwareNotAvailable;
                        }
                    }
                    catch (Exception ex)
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, funcName, ex.StackTrace);
                    }

                    // strVer in this block is the instance field, not the local declared inside
                    // the try above, which is out of scope here. The field holds the last version
                    // GetVersionStr read successfully.
                    bool blIsAvailable = false;
                    try
                    {
                        //就不应该判定是否等于0.0.0.0，因为中文操作系统对应.0.0.0，那么将会被认为是不可识别的硬件，将无法正常使用LU了
                        if (strVer.StartsWith("0"))
                            strVer = GetVersionStr();
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "ALU_rpcClinet version is " + strVer, funcName);

                        if (strVer.StartsWith("0"))
                            blIsAvailable = false;
                        else
                            blIsAvailable = true;
                    }
                    catch (Exception ex)
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, funcName, ex.StackTrace);
                        LiveUpdateManager.Instance.MetroErrorCodeLogger(LOG_LEVEL.ERROR, TaldeNoErrorCode.liveupdate_service_03, className, "ServiceStatus.SoftwareNotAvailable: Exception while evaluating blIsAvailable.", funcName);
                        blIsAvailable = false;
                    }

                    if (blIsAvailable)
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "return ServiceStatus.Available", funcName);
                        return ServiceStatus.Available;
                    }
                    else
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "return ServiceStatus.SoftwareNotAvailable", funcName);
                        LiveUpdateManager.Instance.MetroErrorCodeLogger(LOG_LEVEL.ERROR, TaldeNoErrorCode.liveupdate_service_03, className, "ServiceStatus.SoftwareNotAvailable: blIsAvailable false.", funcName);
                        return ServiceStatus.SoftwareNotAvailable;
                    }
                });
        }
        static object getVerState = new object();

        /// <summary>
        /// ALU version to compare to RPC version
        /// </summary>
        /// <returns></returns>
        public Task<VersionStatus> GetVersionStatusAsync()
        {
            // The lambda is marked async but contains no await, so it runs start to finish on the
            // pool thread. A strVer that checkValidServiceVersion accepts gives Consistency;
            // otherwise the result is UpdateService. An exception gives OtherIssue.
            return Task.Run(async () =>
            {
                try
                {
                    LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, "GetVersionStatusAsync");

                    // Returns before the Out trace below, so only the In entry is logged on this
                    // path.
                    if(LiveUpdateManager.Instance.isNoHwId)
                    {
                        return VersionStatus.NoHwId;
                    }

                    // Get RPC Service version
                    string strVer = GetVersionStr();
                    ContractVersion serviceContractVersion = new ContractVersion(strVer);
                    serviceContractVersion.GetIntVersionArray();
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className,
                        "Current service version: " + strVer + ", Contract service version: " + serviceContractVersion.GetCurrentContractVer(), "GetVersionStatusAsync");

                    // Compare RPC Service version to LU version
                    bool blIsAvailable = serviceContractVersion.checkValidServiceVersion(strVer);
                    VersionStatus retVersCompareConsistency = VersionStatus.OtherIssue;

                    if (blIsAvailable)
                    {
                        retVersCompareConsistency = VersionStatus.Consistency;
                    }
                    else
                    {
                        retVersCompareConsistency = VersionStatus.UpdateService;
                    }

                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Return: " + retVersCompareConsistency.ToString(), "GetVersionStatusAsync");
                    LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out, "GetVersionStatusAsync");
                    return retVersCompareConsistency;
                }
                catch (Exception e)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, e.Message, "GetVersionStatusAsync", e.StackTrace);
                }
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "return VersionStatus.OtherIssue", "GetVersionStatusAsync");
                return VersionStatus.OtherIssue;
            });
        }

        /// <summary>
        /// Sends message id 0x11101 through RpcCmdRequest and treats only a return of 0 as support.
        /// Returns of 1722 and 87 are logged under their own error codes and then reported as
        /// false. An exception, including one from a null ALU_rpcClient, becomes code 1 and also
        /// yields false.
        /// </summary>
        public bool CheckSupportLiveUpdate()
        {
            string funcName = "CheckSupportLiveUpdate";
            try
            {
                Int64 err_code = 0;
                // 0x11101 = 73729
                long liveUpdateCheckMsgId = 0x11101;
                try
                {
                    err_code = ALU_rpcClient.RpcCmdRequest(0, liveUpdateCheckMsgId, null, null);

                    if (err_code == 1722)
                    {
                        LiveUpdateManager.Instance.MetroErrorCodeLogger(LOG_LEVEL.ERROR, TaldeNoErrorCode.liveupdate_service_01, className, string.Format("RpcCmdRequest: [{0}], rpcReturn: [{1}]", liveUpdateCheckMsgId, err_code), funcName);

                    }
                    else if (err_code == 87)
                    {
                        LiveUpdateManager.Instance.MetroErrorCodeLogger(LOG_LEVEL.ERROR, TaldeNoErrorCode.liveupdate_service_02, className, string.Format("RpcCmdRequest: [{0}], rpcReturn: [{1}]", liveUpdateCheckMsgId, err_code), funcName);
                    }
                }
                catch (Exception e)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, e.Message, funcName, e.StackTrace);
                    err_code = 1;
                }
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "err_code: " + err_code.ToString(), funcName);

                if (err_code == 0)
                    return true;
                else
                    return false;
            }
            catch (Exception e)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, e.Message, funcName, e.StackTrace);
            }
            return false;
        }

        public bool CheckRPCServiceVersionSupportDriverListV2()
        {
            try
            {
                string[] arrVerS = GetVersionStr().Split('.');
                int[] arrVer = new int[4];
                arrVer[0] = Convert.ToInt32(arrVerS[0]);
                arrVer[1] = Convert.ToInt32(arrVerS[1]);
                arrVer[2] = Convert.ToInt32(arrVerS[2]);

                if (arrVer[0] > 2)
                    return true;
                if (arrVer[0] == 2 && arrVer[1] > 2)
                    return true;
                if (arrVer[0] == 2 && arrVer[1] == 2 && arrVer[2] >= 26)
                    return true;
                return false;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Uses the same comparison as the check above with a threshold of 2.2.23, so 2.2.23 passes
        /// and 2.2.22 fails. GetALUServiceVersion runs here and again inside GetVersionStr. With a
        /// null client the first call throws and the method returns false.
        /// </summary>
        public bool CheckRPCServiceVersionSupportSetFilePermission()
        {
            try
            {
                ALU_rpcClient.GetALUServiceVersion();
                string[] arrVerS = GetVersionStr().Split('.');
                int[] arrVer = new int[4];
                arrVer[0] = Convert.ToInt32(arrVerS[0]);
                arrVer[1] = Convert.ToInt32(arrVerS[1]);
                arrVer[2] = Convert.ToInt32(arrVerS[2]);

                // serviceVerion 2.2.0 can work with newALU, 2.2.23 is the testing version, and cause this verion can basic function both 2.2 and 2.3
                if (arrVer[0] > 2)
                    return true;
                if (arrVer[0] == 2 && arrVer[1] > 2)
                    return true;
                if (arrVer[0] == 2 && arrVer[1] == 2 && arrVer[2] >= 23)
                    return true;
                return false;
            }
            catch (Exception)
            {
            }
            return false;
        }
    }
}
