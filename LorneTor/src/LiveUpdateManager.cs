/*
 * Coordinates the live-update UI as one shared instance, using `Instance` throughout. `Init`
 * stores the navigation and dialog callbacks and captures the dispatcher. It then reads the RPC
 * service major version, and that version decides whether the driver-tool view model is
 * initialised or freed and whether `TraceOut` forwards anything. View models are created,
 * initialised, reinitialised and freed as one group. `directToNextState` turns state changes into
 * page or dialog callbacks on the captured dispatcher. Driver and BIOS lists come from
 * `DriverToolManager` and are merged, but only after `isSuuportNewRPCVersion` has cached the
 * version check or `isNoHwId` is set. `UpdatingClass` runs update checks through the RPC client,
 * with the item fetch guarded by a semaphore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LiveUpdate.Model;
using LorneTor.LiveUpdatePage_v2.UpdatePage;
using LorneTor.LiveUpdatePage_v2.UpdatePage.LiveUpdateViewModel;
using System.Windows;
using LorneTor.LiveUpdatePage_v2.SubPage;
using System.Windows.Controls;
using LorneTor.Service;
using LorneTor.LiveUpdatePage_v2;
using System.Threading;
using System.Windows.Threading;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using LiveUpdate.LiveUpdatePage_v2.Managers;
using LorneTor.LiveUpdatePage_v2.DriverToolPage.ViewModel;
using LorneTor.LiveUpdatePage_v2.DriverToolPage;
using System.Windows.Resources;
using Windows.Security.Cryptography.Core;
using Windows.UI.ViewManagement;
using Newtonsoft.Json.Linq;
using static LiveUpdate.Model.CurrentRegion;
using static LorneTor.Service.ALU_Service;
using VelraLio;

namespace LorneTor
{
    /// <summary>
    /// Most members reach shared state through `Instance` rather than `this`, so they act on the
    /// lazily created instance even when called on another object.
    /// </summary>
    public class LiveUpdateManager
    {
        /// <summary>
        /// `Lazy&lt;T&gt;` with no mode argument builds the instance with the default constructor
        /// on first access, and only one thread runs that construction.
        /// </summary>
        static Lazy<LiveUpdateManager> layzInstance = new Lazy<LiveUpdateManager>();
        /// <summary>
        /// Passed as the category or class name to every logger call in this class.
        /// </summary>
        private string className = "LiveUpdateManager";

        public static LiveUpdateManager Instance
        {
            get { return layzInstance.Value; }
        }

        /// <summary>
        /// `Init` always fills these three callbacks, with no-op defaults when the caller passes
        /// null, so invoking them afterwards never meets a null delegate.
        /// </summary>
        LiveUpdateFrameChange frameChangedCB;
        LiveUpdateFrameChange frameClearCB;
        PopupDialog PopupDialogCB;
        public CloseDialog CloseDialogCB = null;
        public FuncDelegateForBoolSwitch ControlNavigatePivotCB = null;
        public FuncDelegateForBoolSwitch ResetNavigateTab = null;

        public delegate void LiveUpdateFrameChange(Type pageType, object para);

        public delegate void PopupDialog(UserControl dialog);

        public delegate Task CloseDialog();

        public delegate void FuncDelegateForBoolSwitch(bool enable);

        public bool closeByLiveUpdateDialog = false;
        public bool closeDialogCriticalAreaFlag = false;
        // 判斷當前state
        public DIALGENUM currentState = DIALGENUM.DLG_UPDATEDETAILS;
        /// <summary>
        /// `directToNextState` copies `currentState` here before navigating; this class writes
        /// `prevState` only.
        /// </summary>
        public DIALGENUM prevState = DIALGENUM.DLG_UPDATEDETAILS;

        public LiveUpdateResourceManager resourceLoader;
        Dispatcher dispatcher;

        /// <summary>
        /// Holds the format that the low-battery dialog is opened with; `Init` and
        /// `directToNextState` reset it or set it before each dialog is constructed.
        /// </summary>
        public LOWBATTERY_DIALOG_FORMAT currentLowBatteryDialogFormat = LOWBATTERY_DIALOG_FORMAT.LOWBATTERY_ONLY_CANCEL;
        public int pivotSelectedIndexCache = 0;

        public string currentServiceVersion = string.Empty;
        //另外一個版本號，當使用的版本大於此版本時，使用新的API取得Driver清單
        private string newRpcVersion = "3.0.7.0";
        /// <summary>
        /// Set only by `isSuuportNewRPCVersion`, so it stays false and the list fetches and tracing
        /// stay on the old path until that method has run once.
        /// </summary>
        private bool isSupportNewRpcVersion = false;
        /// <summary>
        /// When true, it sends the list fetches and `TraceOut` down the new path even if the
        /// version check failed.
        /// </summary>
        public bool isNoHwId = false;
        public string modelNameOnSupportAPI = string.Empty;
        /// <summary>
        /// The value "CN" makes `getLatestCount` request language "cn" instead of the region's
        /// two-letter language.
        /// </summary>
        public string currentWebApiRegion = "WW";
        public LiveUpdatePageViewModel lvm;            //主頁面分析更新的ViewModel
        /// <summary>
        /// Each init task is kept so other code can await a view model's initialisation without
        /// starting it again.
        /// </summary>
        public Task lvmInitTask;

        public UpdatePageViewModel uvm;             //進度頁面的ViewModel
        public Task uvmInitTask;

        public UpdateDriverToolPageVM utm;
        public Task utmInitTask;

        public CurrentRegion currentRegion;
        public EventHandler<ThemeChangedEventArgs> themeChangedEventHandler;
        public FlowDirection currentFlowDirection;
        public bool IsPageLoading;
        public LorneTor.LiveUpdatePage_v2.UpdatePage.UpdatePage updatePageObj;
        public UpdateDriverToolPage driverPageObj;

        /// <summary>
        /// Only the stored task references are cleared; tasks already running keep running.
        /// </summary>
        public void cancelAllViewModelInitTask()
        {
            Instance.lvmInitTask = null;
            Instance.uvmInitTask = null;
            Instance.utmInitTask = null;
        }

        /// <summary>
        /// Starts all the inits like `initAllViewModel`, but awaits only the main page's task
        /// before resetting the navigation tab. A null `ResetNavigateTab`, a null view model or a
        /// failing `lvm.init` lands in the catch and is logged as an error.
        /// </summary>
        public async Task reinitAllViewModel()
        {
            try
            {
                Instance.MetroInOutLogger(className, InAndOut.In, "reinitAllViewModel");
                Instance.lvmInitTask = Instance.lvm.init();
                Instance.uvmInitTask = Instance.uvm.init();
                if (currentServiceVer != SERVICE_VER.VER1)
                {
                    Instance.utmInitTask = Instance.utm.init();
                }
                // Only the main page's init gates the tab reset; `uvmInitTask` and `utmInitTask`
                // may still be running when this returns.
                await Instance.lvmInitTask;
                ResetNavigateTab.Invoke(true);
                Instance.MetroInOutLogger(className, InAndOut.Out, "reinitAllViewModel");
            }
            catch (Exception ex)
            {
                Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, "reinitAllViewModel", ex.StackTrace);
            }
        }

        /// <summary>
        /// Fire-and-forget version: the three inits are started and their tasks stored, but none is
        /// awaited. `createViewModel` must have run first, or the `init` calls throw on null.
        /// </summary>
        public void initAllViewModel()
        {
            Instance.MetroInOutLogger(className, InAndOut.In, "initAllViewModel");
            Instance.lvmInitTask = Instance.lvm.init();
            Instance.uvmInitTask = Instance.uvm.init();
            if (currentServiceVer != SERVICE_VER.VER1)
            {
                Instance.utmInitTask = Instance.utm.init();
            }
            Instance.MetroInOutLogger(className, InAndOut.Out, "initAllViewModel");
        }

        /// <summary>
        /// All three view models are created regardless of service version; only init and free are
        /// gated on it.
        /// </summary>
        public void createViewModel()
        {
            Instance.MetroInOutLogger(className, InAndOut.In, "createViewModel");
            Instance.lvm = new LiveUpdatePageViewModel();
            Instance.uvm = new UpdatePageViewModel();
            Instance.utm = new UpdateDriverToolPageVM();
            Instance.MetroInOutLogger(className, InAndOut.Out, "createViewModel");
        }

        /// <summary>
        /// Frees in the order progress page, driver tool (not under VER1), then main page, clearing
        /// each reference. Any exception is swallowed, so a null view model stops the remaining
        /// frees without any log entry.
        /// </summary>
        public void freeViewModel()
        {
            try
            {
                Instance.MetroInOutLogger(className, InAndOut.In, "freeViewModel");

                Instance.uvm.freeViewModel();
                Instance.uvm = null;
                if (currentServiceVer != SERVICE_VER.VER1)
                {
                    Instance.utm.freeViewModel();
                    Instance.utm = null;
                }

                Instance.lvm.freeViewModel();
                Instance.lvm = null;

                Instance.MetroInOutLogger(className, InAndOut.Out, "freeViewModel");
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Callbacks must be registered here before navigation works. Frame change, frame clear and
        /// popup fall back to empty handlers, while close-dialog, pivot control and tab reset are
        /// stored as given, possibly null. Any failure is logged as critical and not rethrown.
        /// </summary>
        async public Task Init(LiveUpdateFrameChange luFrameCb = null, LiveUpdateFrameChange luFrameClearCB = null, PopupDialog popupDialog = null, CloseDialog closeDialog = null, FuncDelegateForBoolSwitch controlNavigatePivot = null, FuncDelegateForBoolSwitch resetNavigateTab = null)
        {
            try
            {
                // 配置相關Nav換頁Callback Function
                currentLowBatteryDialogFormat = LOWBATTERY_DIALOG_FORMAT.LOWBATTERY_ONLY_CANCEL;
                if (luFrameCb != null)
                {
                    this.frameChangedCB = luFrameCb;
                }
                else
                {
                    this.frameChangedCB = new LiveUpdateFrameChange(defaultLiveUpdateFrameChange);
                }
                if (luFrameClearCB != null)
                {
                    this.frameClearCB = luFrameClearCB;
                }
                else
                {
                    this.frameClearCB = new LiveUpdateFrameChange(defaultLiveUpdateFrameChange);
                }
                if (popupDialog != null)
                {
                    this.PopupDialogCB = popupDialog;
                }
                else
                {
                    this.PopupDialogCB = new PopupDialog(defaultPopupDialog);
                }
                // Unlike the callbacks above, these three get no default, so callers must check
                // for null before invoking them.
                this.CloseDialogCB = closeDialog;
                this.ControlNavigatePivotCB = controlNavigatePivot;
                this.ResetNavigateTab = resetNavigateTab;

                //配置WPF dispatcher
                dispatcher = Dispatcher.CurrentDispatcher;

                // The dispatcher is captured above before the version check, so if the version
                // parsing throws, `directToNextState` can still marshal.
                CheckRPCServiceVersion();

                Instance.MetroInOutLogger(className, InAndOut.In, "Init");
                Instance.MetroInOutLogger(className, InAndOut.Out, "Init");
            }
            catch (Exception ex)
            {
                MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, "init", ex.StackTrace);
            }
        }

        private void CheckRPCServiceVersion()
        {
            string funcName = "CheckRPCServiceVersion";

            string currentVersion = ALU_Service.Instance.GetVersionStr();
            MetroEventLogger(LOG_LEVEL.INFO, className, "ALU RPC service version: " + currentVersion, funcName);

            // A string without a dot makes `arr[1]` throw, and a non-numeric part makes
            // `Convert.ToInt32` throw; both reach `Init`'s catch.
            string[] arr = currentVersion.Split(new char[] { '.' });
            int major = Convert.ToInt32(arr[0]);
            int minor = Convert.ToInt32(arr[1]);

            if (major == Service3_MAJOR_VERSION)
            {
                currentServiceVer = SERVICE_VER.VER3;
            }

            if (major == Service2_MAJOR_VERSION)
            {
                currentServiceVer = SERVICE_VER.VER2;
            }

            if (major == Service1_MAJOR_VERSION)
            {
                currentServiceVer = SERVICE_VER.VER1;
            }
       }

        #region 頁面導向相關
        public string currentLang = "";
        public int cacheTheme = -1;

        public Uri lightThemeStyleUri = new Uri("pack://application:,,,/BriveriaLiveUpdate;component/LiveUpdatePage_v2/Styles/LiveUpdateV2Template.xaml");
        public Uri darkThemeStyleUri = new Uri("pack://application:,,,/BriveriaLiveUpdate;component/LiveUpdatePage_v2/Styles/LiveUpdateV2_DarkTemplate.xaml");
        public Uri currentThemeStyleUri = new Uri("pack://application:,,,/BriveriaLiveUpdate;component/LiveUpdatePage_v2/Styles/LiveUpdateV2Template.xaml");
        /// <summary>
        /// 0 selects the light style and 1 the dark one; any other value is still cached in
        /// `cacheTheme` but leaves `currentThemeStyleUri` unchanged.
        /// </summary>
        public void changeCurrentThemeUri(int theme = 0)
        {
            cacheTheme = theme;
            if (theme == 0)
            {
                this.currentThemeStyleUri = lightThemeStyleUri;
            }
            if(theme == 1)
            {
                this.currentThemeStyleUri = darkThemeStyleUri;
            }
        }

        /// <summary>
        /// Reads the service version, caches it in `currentServiceVersion`, and caches the
        /// comparison against `newRpcVersion`. That cached flag is what the list fetches and
        /// `TraceOut` consult later.
        /// </summary>
        public bool isSuuportNewRPCVersion()
        {
            currentServiceVersion = ALU_Service.Instance.GetVersionStr();
            isSupportNewRpcVersion = checkValidServiceVersion(currentServiceVersion, this.newRpcVersion);
            return isSupportNewRpcVersion;
        }

        /// <summary>
        /// Queues the transition on the dispatcher captured by `Init`, so it returns before
        /// navigation happens, and `Init` must have run. Exceptions inside the queued work are
        /// logged as critical. States not listed in the switch only update `prevState`.
        /// </summary>
        public void directToNextState(DIALGENUM nextState, object passData = null)
        {
            dispatcher.InvokeAsync(() =>
            {
                try
                {
                    MetroEventLogger(LOG_LEVEL.INFO, className, "From prev state: " + prevState + " to " + nextState, "directToNextState");
                    this.prevState = this.currentState;

                    switch (nextState)
                    {
                        // The no-internet page receives `currentState` as its parameter.
                        case DIALGENUM.DLG_NOOINTERNETCONTROL:

                            //導向無網路連線專用頁面
                            frameChangedCB(typeof(NoInternetControl), this.currentState);
                            break;

                        case DIALGENUM.DLG_RPC_FAILED_PAGE:

                            frameChangedCB(typeof(LiveUpdateUserControl), "RpcFailed");
                            break;

                        case DIALGENUM.DLG_INVALID_SERVICE_VERSION_PAGE:

                            frameChangedCB(typeof(LiveUpdateUserControl), "invalidServiceVersion");
                            break;

                        case DIALGENUM.DLG_LOWBATTERY:

                            // `passData` must be a boxed `LOWBATTERY_DIALOG_FORMAT`; any other
                            // type throws `InvalidCastException`, which the catch below logs. Null
                            // falls back to cancel-only.
                            if (passData != null)
                            {
                                this.currentLowBatteryDialogFormat = (LOWBATTERY_DIALOG_FORMAT)passData;
                            }
                            else
                            {
                                this.currentLowBatteryDialogFormat = LOWBATTERY_DIALOG_FORMAT.LOWBATTERY_ONLY_CANCEL;
                            }

                            PopupDialogCB(new LowBatteryDialog());
                            break;

                        // Reuses the low-battery dialog, and the dialog variant is carried only by
                        // `currentLowBatteryDialogFormat`, which is set before the dialog is
                        // constructed.
                        case DIALGENUM.DLG_CRITICAL_CONFIRMATION:

                            this.currentLowBatteryDialogFormat = LOWBATTERY_DIALOG_FORMAT.CRITICAL_UPDATE_CONFIRMATION;

                            PopupDialogCB(new LowBatteryDialog());
                            break;
                    }
                }
                catch (Exception e)
                {
                    MetroEventLogger(LOG_LEVEL.CRITICAL, className, e.Message, "directToNextState", e.StackTrace);
                }
            }, DispatcherPriority.Normal);
        }
        #endregion

        /// <summary>
        /// Runs synchronously through WinINet's `InternetGetConnectedState`; the
        /// connection-description flags are discarded, and an interop failure returns false.
        /// </summary>
        public bool CheckInternetStatusAsync()
        {
            try
            {
                int desc;
                return InternetGetConnectedState(out desc, 0);
            }
            catch (Exception ex)
            {
                MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, "CheckInternetStatusAsync", ex.StackTrace);
                return false;
            }
        }

        [DllImport("wininet.dll")]
        private static extern bool InternetGetConnectedState(out int Description, int ReservedValue);

        /// <summary>
        /// Runs the RPC update check on a task-pool task and returns its status code; an exception
        /// inside the check becomes `DEF_ERROR_FAIL`.
        /// </summary>
        public async Task<uint> checkUpdate(bool refresh = true)
        {
            // A new source replaces the shared one on every call, so cancelling through
            // `g_updateCls.tokenSource` affects only the most recent check.
            ALU_Service.Instance.g_updateCls.tokenSource = new CancellationTokenSource();

            // The token is passed both as the task state and as `StartNew`'s cancellation token;
            // the lambda casts the state back to read it.
            var updateLUsTask = Task.Factory.StartNew(async token =>
            {
                uint updateRet = 0;
                try
                {
                    var eToken = (CancellationToken)token;
                    updateRet = await ALU_Service.Instance.g_updateCls.CheckUpdates(eToken, refresh);
                }
                catch (Exception ex)
                {
                    MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, "checkUpdate", ex.StackTrace);
                    updateRet = ALU_Service.Instance.DEF_ERROR_FAIL;
                }
                return updateRet;
            }, ALU_Service.Instance.g_updateCls.tokenSource.Token);

            // `StartNew` with an async lambda yields a task of a task: the first await gets the
            // inner task and the second gets the `uint`. A token cancelled before the task starts
            // makes the outer await throw to the caller.
            uint rpcReturn = await await updateLUsTask;

            return rpcReturn;
        }

        /// <summary>
        /// Returns the merged driver-plus-BIOS item count, or -1 on a null result, a non-SUCCESS
        /// status or any exception.
        /// </summary>
        public async Task<int> getLatestCount()
        {
            try
            {
                int currentOid = 0;
                string currentLang = Instance.currentRegion.CurrentLangTwo;
                string webApiRegion = Instance.currentWebApiRegion;
                string currentPN = "default";

                DriverDownloadListV2 getDriverListV2Obj = null;

                // CN region overrides the language to "cn", whatever the region's two-letter
                // language is.
                if (webApiRegion == "CN")
                {
                    currentLang = "cn";
                }
                
                // `modelname` "default" is sent here, but on the new path
                // `GetDriverDownloadListV2` overwrites it with the model name looked up from the
                // support API.
                getDriverListV2Obj = await Instance.GetDriverDownloadListV2(new GetDriverListRequest() { oid = currentOid, ln = currentLang, modelname = currentPN, enable_update_fileter = true}, webApiRegion);

                if(getDriverListV2Obj == null)
                {
                    return -1;
                }

                // `Result.Count` already includes the BIOS entries merged in by
                // `GetDriverDownloadListV2`.
                if (getDriverListV2Obj.Status == "SUCCESS")
                {
                    return getDriverListV2Obj.Result.Count;
                }
                else
                {
                    return -1;
                }

            }
            catch (Exception ex)
            {
                Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, "getLatestCount", ex.StackTrace);
            }
            return -1;
        }

        /// <summary>
        /// Queues a single update: the RPC item whose `wszName` equals `luItem.Name` becomes the
        /// only entry in `m_UpdateItems`, so the count argument is 1. Any exception returns
        /// `DEF_ERROR_FAIL`.
        /// </summary>
        public uint requestUpdateService(LUItem_BRIVERIA luItem)
        {
            try
            {
                FensaBex.SWITEM_RT switemrt = ALU_Service.ALU_rpcClient.m_Items.ToList().Find((item) => { return item.wszName == luItem.Name; });
                // Clearing first drops any items left from an earlier request, so only this one is
                // submitted.
                ALU_Service.ALU_rpcClient.m_UpdateItems.Clear();
                ALU_Service.ALU_rpcClient.m_UpdateItems.Add(switemrt);
                uint retVal = ALU_Service.ALU_rpcClient.AddUpdateRequest(3, ALU_Service.ALU_rpcClient.GetRunningMode(), (uint)ALU_Service.ALU_rpcClient.m_UpdateItems.Count);
                return retVal;
            }
            catch (Exception ex)
            {
                MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, "requestUpdateService", ex.StackTrace);
            }
            return ALU_Service.Instance.DEF_ERROR_FAIL;
        }

        #region Default Function (For wait sub page initilize)
        void defaultLiveUpdateFrameChange(Type pageType, object para)
        {

        }

        void defaultTitleBtnSetter(bool ckBtn, bool historyBtn)
        {

        }

        void defaultPopupDialog(UserControl dialog)
        {

        }
        #endregion

        #region ALU Service相關
        private const int Service3_MAJOR_VERSION = 3;
        private const int Service2_MAJOR_VERSION = 2;
        private const int Service2_MINOR_VERSION = 0;
        private const int Service1_MAJOR_VERSION = 1;
        /// <summary>
        /// Stays VER2 when `CheckRPCServiceVersion` sees an unmatched major number or is never
        /// reached.
        /// </summary>
        public SERVICE_VER currentServiceVer = SERVICE_VER.VER2;

        #endregion

        #region 2023.08.16 tracing功能調整,LOG功能調整
        /// <summary>
        /// Writes an entry or exit marker to the log printer and to `TraceOut`; `funcName` defaults
        /// to the caller's member name.
        /// </summary>
        public Stopwatch MetroInOutLogger(string className, InAndOut inOrOut, [CallerMemberName] string funcName = "")
        {
            string timeStr = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            string statement = string.Format("[{0}] className={1} | message={2} | funcName={3}", timeStr, className, inOrOut.ToString(), funcName); 
            LiveUpdateLogPrinter.Instance.functionInner(className,inOrOut.ToString(),funcName);
            Instance.TraceOut(statement);
            // Callers may keep it to time the function they entered.
            return Stopwatch.StartNew();
        }

        /// <summary>
        /// Logging never throws to the caller: any failure while formatting or printing is
        /// swallowed.
        /// </summary>
        public void MetroEventLogger(LOG_LEVEL level, string categoryName, string message, [CallerMemberName] string funcName = "", string exceptionStackTrace = null, [System.Runtime.CompilerServices.CallerLineNumber] int lineCount = 0)
        {
            try
            {
                string timeStr = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");

                // Without a stack trace the message goes to `functionInner`; with one, the stack
                // trace is added to the statement and routed to `functionException`.
                if (exceptionStackTrace == null)
                {
                    string statement = string.Format("[{0}] className={1} | message={2} | funcName={3}", timeStr, categoryName, message, funcName);
                    LiveUpdateLogPrinter.Instance.functionInner(categoryName, message, funcName);
                    Instance.TraceOut(statement);
                }
                else
                {
                    string statement = string.Format("[{0}] className={1} | message={2} | funcName={3} | stackTrace={4}", timeStr, categoryName, message, funcName, exceptionStackTrace);
                    LiveUpdateLogPrinter.Instance.functionException(categoryName, message, funcName, exceptionStackTrace);
                    Instance.TraceOut(statement);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Writes an error-code entry to its own printer and to `TraceOut`; `lineNumber` defaults
        /// to the caller's source line. Any failure is swallowed.
        /// </summary>
        public void MetroErrorCodeLogger(LOG_LEVEL level, TaldeNoErrorCode errorCode, string className, string msg, string funcName, [System.Runtime.CompilerServices.CallerLineNumber] int lineNumber = 0)
        {
            try
            {
                string timeStr = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");


                // The `x` format writes the enum's underlying value in lowercase hex, so a code
                // with value 255 appears as "0xff".
                string errCodeHex = string.Format("0x{0:x}", errorCode);

                string statement;

                statement = string.Format("[{0}][{1}][{2}][{3}][{4}] message={5}", timeStr, errCodeHex, className, funcName, lineNumber.ToString(), msg);
                LiveUpdateErrorCodeLogPrinter.Instance.functionInner(errCodeHex, className, msg, funcName, lineNumber);
                Instance.TraceOut(statement);
            }
            catch (Exception ex)
            {

            }
        }
        #endregion

        #region Support API取得清單

        /// <summary>
        /// Compares dotted versions field by field and returns true when `currentVersion` is
        /// greater than or equal to `targetVersion`. Parts left out count as 0, and a string with
        /// more than four parts throws on the array index.
        /// </summary>
        private bool checkValidServiceVersion(string currentVersion, string targetVersion)
        {
            string[] currentVersionArr = currentVersion.Split(new char[] { '.' });
            int currentVersionLength = currentVersionArr.Length;

            int[] current = new int[4];
            for (int i = 0; i < currentVersionLength; i++)
            {
                current[i] = Convert.ToInt32(currentVersionArr[i]);
            }

            string[] targetVersionArr = targetVersion.Split(new char[] { '.' });
            int[] target = new int[4];
            int targetVersionLength = targetVersionArr.Length;
            for (int i = 0; i < targetVersionLength; i++)
            {
                target[i] = Convert.ToInt32(targetVersionArr[i]);
            }

            for (int i = 0; i < 4; i++)
            {
                if (current[i] < target[i])
                {
                    return false;
                }
                else if (current[i] > target[i])
                {
                    return true;
                }
            }

            // Reached only when all four fields are equal, so equal versions count as supported.
            return true;
        }

        /// <summary>
        /// Fetches the BIOS list from `DriverToolManager` on the new path only; otherwise, or after
        /// a logged exception, it returns null.
        /// </summary>
        public async Task<DriverDownloadListV2> GetBIOSDownloadListV2(GetDriverListRequest request, string webApiRegion)
        {
            try
            {
                // Relies on the flag cached by `isSuuportNewRPCVersion`; if that has not been
                // called, only `isNoHwId` can enable this path.
                if (this.isSupportNewRpcVersion || isNoHwId == true)
                {
                    Instance.MetroEventLogger(LOG_LEVEL.INFO,className,"Current version" + this.currentServiceVersion + " is biggers or equal to contract version.", "GetBIOSDownloadListV2");
                    return await DriverToolManager.Instance.GetBIOSDownloadListV2(request, webApiRegion);
                }
                else
                {
                    Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Current version" + this.currentServiceVersion + " is less than contract version.", "GetBIOSDownloadListV2");
                }
            }
            catch (Exception ex)
            {
                Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, "GetBIOSDownloadListV2", ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// On the new path, looks up the support-API model name, fetches the driver and BIOS lists,
        /// and moves BIOS entries to the front. The old path returns null. A null driver list
        /// throws when its `Status` is read, is logged as critical, and also yields null.
        /// </summary>
        public async Task<DriverDownloadListV2> GetDriverDownloadListV2(GetDriverListRequest request, string webApiRegion)
        {
            try
            {
                // `request.modelname` is overwritten in the caller's own request object before
                // both fetches use it.
                if (this.isSupportNewRpcVersion || isNoHwId == true)
                {
                    Instance.MetroEventLogger(LOG_LEVEL.INFO,className,"Current version" + this.currentServiceVersion + " is biggers or equal to contract version.", "GetDriverDownloadListV2");
                    // 20220715 Fix model name not match during weekend for Driver & BIOS.
                    request.modelname = await DriverToolManager.Instance.GetModelNameOnSupportAPI(request, webApiRegion);
                    // The BIOS request is started before the driver list is awaited, so the two
                    // web calls run concurrently.
                    Task<DriverDownloadListV2> getBiosDataTask = DriverToolManager.Instance.GetBIOSDownloadListV2(request, webApiRegion);

                    DriverDownloadListV2 driverListV2 = await DriverToolManager.Instance.GetDriverDownloadListV2(request, webApiRegion);
                    Instance.MetroEventLogger(LOG_LEVEL.DEBUG,className,"driverListV2.Status: " + driverListV2.Status, "GetDriverDownloadListV2");
                    var biosListV2 = await getBiosDataTask;
                    // A null or failed BIOS result leaves the driver list exactly as returned.
                    if (biosListV2 != null && biosListV2.Status == "SUCCESS")
                    {
                        List<FileObject> updateAvailableDriverList = driverListV2.Result.Obj;
                        // Reversing the BIOS list in place and then inserting each entry at index
                        // 0 leaves the BIOS entries at the top in their original order.
                        biosListV2.Result.Obj.Reverse();
                        foreach (FileObject item in biosListV2.Result.Obj)
                        {
                            // Names match case-insensitively; a driver entry with the same name as
                            // a BIOS entry is replaced by the BIOS entry.
                            int indexForAddingBIOS = updateAvailableDriverList.FindIndex((d) => { return d.Name.ToLower() == item.Name.ToLower(); });
                            if (indexForAddingBIOS == -1)
                            {
                                updateAvailableDriverList.Insert(0, item);
                            }
                            else
                            {
                                updateAvailableDriverList.RemoveAt(indexForAddingBIOS);
                                updateAvailableDriverList.Insert(0, item);
                                // Each replaced duplicate is subtracted here because the BIOS
                                // count added below counts it again. For example, with 5 drivers
                                // and 2 BIOS entries, one of them a duplicate: 5 - 1 + 2 = 6.
                                driverListV2.Result.Count = driverListV2.Result.Count - 1;
                            }
                        }
                        driverListV2.Result.Count = driverListV2.Result.Count + biosListV2.Result.Count;
                        // Assigns the reordered list back to `Obj`.
                        driverListV2.Result.Obj = updateAvailableDriverList;
                    }
                    return driverListV2;

                }
                else
                {
                    Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Current version" + this.currentServiceVersion + " is less than contract version.", "GetDriverDownloadListV2");
                }
            }
            catch (Exception ex)
            {
                Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, "GetDriverDownloadListV2", ex.StackTrace);
            }
            return null;
        }

        #endregion

        #region 2024.07.04 tracing功能調整請Windows-RPC Layer trace
        /// <summary>
        /// Forwards a log line to `DriverToolManager.Log` only when the service is not VER1 and the
        /// new path is enabled; otherwise the line is dropped. Failures are ignored.
        /// </summary>
        public void TraceOut(string msg)
        {
            try
            {
                if (Instance.currentServiceVer == SERVICE_VER.VER1)
                {
                    return;
                }

                if (this.isSupportNewRpcVersion || isNoHwId == true)
                {
                    DriverToolManager.Log(msg);
                }
            }
            catch (Exception ex)
            { 
                //nothing
            }
        }
        #endregion

    }

    /// <summary>
    /// Runs update checks against the RPC client; `IsCheckUpdates` reports whether a check is in
    /// progress.
    /// </summary>
    public class UpdatingClass
    {
        private string className = "UpdatingClass";
        /// <summary>
        /// `LiveUpdateManager.checkUpdate` replaces this source before every check.
        /// </summary>
        public CancellationTokenSource tokenSource = new CancellationTokenSource();
        public bool IsCheckUpdates = false;
        public bool UserCancelUpdate = false;


        private string updatingStr = "";
        private string downloadingStr = "";

        /// <summary>
        /// Initial and maximum count of 1, so only one `GetUpgradableItems` RPC call runs at a time
        /// across threads; other callers block synchronously in `Wait`.
        /// </summary>
        readonly SemaphoreSlim semaphoreGetUpgradableItems = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Fetches the item lists, then refreshes `g_ALUInfo` from the RPC client, and returns the
        /// fetch status. `IsCheckUpdates` is cleared at the end only if `GetAluInfoFromRPCClient`
        /// does not throw.
        /// </summary>
        public async Task<uint> CheckUpdates(object token, bool refresh = true)
        {
            CancellationToken cToken = (CancellationToken)token;

            uint ret = ALU_Service.Instance.DEF_ERROR_SUCCESS;

            // reset flag
            IsCheckUpdates = true;

            // `GetLUsFunc` catches its own exceptions, so this step returns a status instead of
            // throwing.
            ret = GetLUsFunc(refresh);

            ALU_Service.Instance.g_ALUInfo.GetAluInfoFromRPCClient();

            IsCheckUpdates = false;
            return ret;
        }

        public uint GetUpgradableItemsWithSemaphore()
        {
            uint result = ALU_Service.Instance.DEF_ERROR_FAIL;
            try
            {
                // Release runs in finally, so the semaphore is freed even if GetUpgradableItems
                // throws.
                semaphoreGetUpgradableItems.Wait();
                try
                {
                    result = ALU_Service.ALU_rpcClient.GetUpgradableItems(ALU_Service.ALU_rpcClient.GetRunningMode());
                }
                finally
                {
                    semaphoreGetUpgradableItems.Release();
                }
            }
            catch(Exception ex)
            {

            }
            return result;
        }

        /// <summary>
        /// With refresh, the result is the status of the semaphore-guarded upgradable-items call.
        /// Without it, the initial lists are loaded and the result is always `DEF_ERROR_SUCCESS`,
        /// whatever that call returns.
        /// </summary>
        public uint GetLUsFunc(bool blRefresh = true)
        {
            uint ret = ALU_Service.Instance.DEF_ERROR_SUCCESS;
            try
            {
                if (blRefresh)
                {
                    // get "end user" items list 
                    ret = GetUpgradableItemsWithSemaphore();
                }
                else
                {
                    // get all items list
                    ALU_Service.ALU_rpcClient.GetALUInitialLists();
                }
            }
            catch (Exception ex)
            {
                
            }

            return ret;
        }

        /// <summary>
        /// Each string is cleared and then, being empty, set to its English text, so after any call
        /// the values are always "Updating" and "Downloading".
        /// </summary>
        public void ChangeLangua()
        {
            updatingStr = "";

            if (updatingStr == "")
            {
                updatingStr = "Updating";
            }


            downloadingStr = "";
            if (downloadingStr == "")
            {
                downloadingStr = "Downloading";
            }
        }
    }
}
