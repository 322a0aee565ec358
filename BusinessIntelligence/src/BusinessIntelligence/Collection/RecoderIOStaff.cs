/*
 * Records analytics events either by posting them at once over HTTP or by handing them to a
 * RecorderStrategy that queues them for local storage, depending on
 * UserConfiguration.InitRpcService. The constructor subscribes to configuration changes, starts
 * creating the storage folder and builds a RecorderStrategyV2 bound to this instance. Sending is
 * gated by _isConfig and by a startup handshake: SetAppMainInitTask stores a task that the first
 * send awaits before moving _appMainInitFlag on. Suspend, close and forced-exit paths flush the
 * current file name through EnqueueJobs under a lock, and resume re-arms the strategy's timer.
 */
using System;
using Windows.Storage;
using System.Windows;
using BusinessIntelligence.Transmission;
using System.Collections;
using System.Threading.Tasks;
using JalleMex.Collection;
using JalleMex.Collection.Recorder;
using Windows.Foundation;
using System.Collections.Generic;

namespace BusinessIntelligence.Collection
{
    public class RecoderIOStaff : IRecoderIOStaff
    {
        private readonly IList<Task> _dispatchingTasks;

        private Queue _OutputEventQueue;

        private TaskSchedulerTimer _WriteEventTimer;
        private TaskSchedulerTimer _changeFileNameTimer;
        private DateTime _startTime;

        private string _fileName;
        private string _lastCloseFileName;
        private string _location;
        private bool _handleAppExit;
        private BIErrorCode _result;
        public AbstractRecorderStrategy RecorderStrategy { get; set; }

        protected Application _appObj;
        protected TrackingManagerID _recordeID;
        protected bool _isConfig;
        protected bool _isAppExit;
        protected bool _hasRpcService;
        protected bool _isDebug;
        /// <summary>
        /// Startup task stored by SetAppMainInitTask; a send method awaits it once and then clears
        /// it.
        /// </summary>
        private Task _appMainInit;
        /// <summary>
        /// 0 means no startup task was registered, so BISendEvent refuses with Uninit. 1 means one
        /// is pending. After awaiting it, BISendEvent sets the flag to 2 and BISendEventExt sets it
        /// to 3, and neither later value is tested again.
        /// </summary>
        private int _appMainInitFlag;
        public bool IsConfig
        {
            get
            {
                return _isConfig;
            }
        }
        public Queue OutputEventQueue
        {
            get
            {
                return _OutputEventQueue;
            }
        }
        public string Location
        {
            get
            {
                return _location;
            }
            protected set
            {
                _location = value;
            }
        }
        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                _fileName = value;
            }
        }
        public string LastCloseFileName
        {
            get
            {
                return _lastCloseFileName;
            }
            set
            {
                _lastCloseFileName = value;
            }
        }
        private object _writeFileSectionLock = new object();
        /// <summary>
        /// Serialises Close so the timer teardown and the final flush do not run twice at once.
        /// </summary>
        private object _closeRecorderLock = new object();
        private readonly string RCD = ".rcd";
        protected string ABI = ".abi";

        protected readonly string AbiDirectory = "Abistorage";
        /// <summary>
        /// Fallback base path, used when the app's local data folder cannot be created; the folder
        /// name is appended to it.
        /// </summary>
        protected readonly string TaldeNoWin32TempABIBasePATH = "C:\\ProgramData\\BRIVERIA\\BI\\";
        private const string ClassName = "RecoderIOStaff";

        public IList<Task> DispatchingTasks
        {
            get { return _dispatchingTasks; }
        }
        public BIErrorCode Result
        {
            get { return _result; }
            set { _result = value; }
        }
        /// <summary>
        /// Subscribes to configuration changes before reading InitRpcService. Folder creation is
        /// started without being awaited, so Location stays null until that call finishes. The
        /// strategy is built last because it receives this instance.
        /// </summary>
        public RecoderIOStaff()
        {
            _isConfig = false;
            _isAppExit = false;
            _hasRpcService = false;
            _handleAppExit = false;

            _dispatchingTasks = new List<Task>();
            _OutputEventQueue = new Queue();

            _isDebug = false;
            ABI = ".abi";
            _fileName = string.Empty;
            _lastCloseFileName = string.Empty;
            _result = BIErrorCode.Success;

            UserConfiguration.Context.UserConfigurationNotifyHandler += CustomerConfiguration;

            _hasRpcService = UserConfiguration.Context.InitRpcService;
            _appMainInit = null;
            _appMainInitFlag = 0;
            CreateAbiStorage();
            RecorderStrategy = new RecorderStrategyV2(this);
        }

        /// <summary>
        /// Prefers a folder under the app's local data. If that throws, it creates the same folder
        /// name under the fixed base path. If that also fails, Location is left unset and only a
        /// trace is written.
        /// </summary>
        private async void CreateAbiStorage()
        {
            try
            {
                StorageFolder storageFolder = await ApplicationData.Current.LocalFolder.CreateFolderAsync(
                         AbiDirectory, CreationCollisionOption.OpenIfExists);
                _location = storageFolder.Path;
            }
            catch
            {
                BIEventSource.Instance.FunctionInner(ClassName, "UWP Create Abi folder failed, use Win32 version", "CreateAbiStorage");
                try
                {
                    string location = TaldeNoWin32TempABIBasePATH + AbiDirectory;
                    if (!System.IO.Directory.Exists(location))
                    {
                        System.IO.Directory.CreateDirectory(location);
                    }
                    this._location = location;
                }
                catch (Exception ex)
                {
                    BIEventSource.Instance.FunctionInner(ClassName, "Create Abi folder failed: " + ex.Message, "CreateAbiStorage");
                }
            }
        }

        protected async Task InitTimer()
        {
            await RecorderStrategy.InitTimer();
        }

        /// <summary>
        /// Blocks the calling thread until the current file has been passed to EnqueueJobs and the
        /// strategy's timer has been re-armed, so the next expiry is scheduled only after this
        /// flush.
        /// </summary>
        private void TimerExpireHandler(object state)
        {
            Task.Run(async () =>
            {
                await RecorderStrategy.EnqueueJobs(_fileName, null);
                await InitTimer();
            }).Wait();
        }

        /// <summary>
        /// Wraps the queuing of a configuration snapshot as a WinRT async operation; the snapshot
        /// is read from the singleton when the task runs, not when this method is called.
        /// </summary>
        protected IAsyncOperation<BIErrorCode> CustomerConfiguration()
        {
            return Task.Run(async () =>
            {
                var config = UserConfiguration.Context;
                return await RecorderStrategy.EnqueueJobs(BIEventDataBuilder.EventConfigBuilder(config), _fileName);
            }).AsAsyncOperation();

        }

        /// <summary>
        /// Handler for UserConfigurationNotifyHandler. It queues the new configuration only when
        /// recording is enabled and local storage is in use, and it ignores senders that are not a
        /// UserConfiguration.
        /// </summary>
        async private void CustomerConfiguration(object sender, EventArgs e)
        {
            if (_isConfig)
            {
                if (UserConfiguration.Context.InitRpcService)
                {
                    var config = sender as UserConfiguration;
                    if (config != null)
                    {
                        await Task.Run(async () => { return await RecorderStrategy.EnqueueJobs(BIEventDataBuilder.EventConfigBuilder(config), _fileName); }).AsAsyncOperation();
                    }
                }
            }
        }

        /// <summary>
        /// The last closed file name is cleared even when recording is disabled. The timer is
        /// re-armed only when _isConfig is true, and the caller is blocked until that finishes.
        /// </summary>
        protected void OnResuming(object sender, Object e)
        {
            _lastCloseFileName = string.Empty;
            if (!_isConfig) return;
            Task.Run(async () =>
            {
                await InitTimer();
            }).Wait();
        }

        protected void OnSuspending(object sender, Windows.ApplicationModel.SuspendingEventArgs e)
        {
            // The deferral holds back suspension until Complete runs; Complete is in finally, so
            // even a throwing Close releases it.
            var deferral = e.SuspendingOperation.GetDeferral();
            try
            {
                Close();
            }
            catch (Exception)
            {

            }
            finally
            {
                deferral.Complete();
            }
        }

        public void Close()
        {
            if (!_isConfig)
                return;
            lock (_closeRecorderLock)
            {
                try
                {
                    try
                    {
                        // Saving the control configuration is best effort, so a failure here does
                        // not stop the timer teardown and flush below.
                        JalleMex.Collection.ControlConfig.ConfigUtils.SaveConfig(Location);
                    }
                    catch (Exception)
                    {
                    }

                    if (_changeFileNameTimer != null)
                    {
                        _changeFileNameTimer.Cancel();

                        _changeFileNameTimer.Dispose();
                        // Nulling the timer before the flush means a second Close skips both the
                        // teardown and the extra EnqueueJobs call.
                        _changeFileNameTimer = null;
                        // Hands the current file name to the strategy and waits, so the recorder's
                        // data is queued before Close returns.
                        Task.Run(async () => { return await RecorderStrategy.EnqueueJobs(_fileName, null); }).Wait();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Resolves the startup handshake first, then routes the event. With InitRpcService false
        /// it is posted at once over HTTP; otherwise it is stored through the strategy under the
        /// default app id with an empty label.
        /// </summary>
        public IAsyncOperation<BIErrorCode> BISendEvent(
            BI_SUBJECTS subject, string category,
            BI_BEHAVIOR action, BI_PAGES page, uint count = 1)
        {
            return Task.Run(async () =>
            {

                BIEventSource.Instance.FunctionInAndOut(ClassName, BIInAndOut.In, "BISendEvent");

                // Flag 0 means SetAppMainInitTask was never called, so the event is rejected
                // rather than sent before startup.
                if (_appMainInitFlag == 0)
                {
                    BIEventSource.Instance.FunctionInner(ClassName, "Can't use BISendEvent too early, before BI init", "BISendEvent");
                    return BIErrorCode.Uninit;
                }
                if (_appMainInitFlag == 1)
                {
                    //_appMainInit should not be null, so just wait
                    if (_appMainInit != null)
                    {
                        try
                        {
                            // The first event after SetAppMainInitTask waits here for startup to
                            // finish. A failed startup task is only traced, and sending continues.
                            await _appMainInit;
                        }
                        catch (System.Exception ex1)
                        {
                            BIEventSource.Instance.FunctionInner(ClassName, "AppMainInit wait exception:" + ex1.ToString(), "BISendEvent");
                        }
                        _appMainInit = null;
                    }
                    //upgrade the flag, switch to immd directly
                    _appMainInitFlag = 2;
                }
                if (_isConfig)
                {
                    if (!UserConfiguration.Context.InitRpcService)
                    {
                        BIEventSource.Instance.FunctionInner(ClassName, "Call Send BI, post immediately", "BISendEvent");
                        return await HttpClientTransmitter.Context.SendBIImmediately(subject, category, action, page, count);
                    }
                    else
                    {
                        BIEventSource.Instance.FunctionInner(ClassName, "Call Send BI, store to local file", "BISendEvent");

                        // The D format writes the enum's numeric value, so the app id travels as a
                        // decimal number string.
                        return await RecorderStrategy.BISendEvent(
                            subject, category, action, page, string.Format("{0:D}", DEFAULT_APPID.TaldeNo), string.Empty, count);
                    }
                }
                else
                {
                    BIEventSource.Instance.FunctionInner(ClassName, "BI disabled (_isConfig false), never send", "BISendEvent");
                    return BIErrorCode.Uninit;
                }

            }).AsAsyncOperation();

        }

        /// <summary>
        /// Unlike BISendEvent, this takes an explicit app id and label, has no flag-0 rejection and
        /// never posts over HTTP. Without InitRpcService it returns FileIoError.
        /// </summary>
        public IAsyncOperation<BIErrorCode> BISendEventExt(
            BI_SUBJECTS subject, string category,
            BI_BEHAVIOR action, BI_PAGES page, string appId, string label, uint count = 1)
        {
            BIEventSource.Instance.FunctionInAndOut(ClassName, BIInAndOut.In, "BISendEventExt");
            return Task.Run(async () =>
            {
                if (_appMainInitFlag == 1)
                {
                    //_appMainInit should not be null, so just wait
                    if (_appMainInit != null)
                    {
                        try
                        {
                            await _appMainInit;
                        }
                        catch (System.Exception ex1)
                        {
                            BIEventSource.Instance.FunctionInner(ClassName, "AppMainInit await exception:" + ex1.ToString(), "BISendEventExt");
                        }
                        _appMainInit = null;
                    }
                    //upgrade the flag, switch to immd directly
                    _appMainInitFlag = 3;
                }

                if (!_isConfig)
                {
                    BIEventSource.Instance.FunctionInner(ClassName, "BI disabled, never send", "BISendEventExt");
                    return BIErrorCode.Uninit;
                }

                if (!UserConfiguration.Context.InitRpcService)
                {
                    BIEventSource.Instance.FunctionInner(ClassName, "InitRpcService false, never send", "BISendEventExt");
                    return BIErrorCode.FileIoError;
                }

                return await RecorderStrategy.BISendEvent(subject, category, action, page, appId, label, count);
            }).AsAsyncOperation();
        }

        /// <summary>
        /// Close errors are swallowed, so a forced close during shutdown cannot throw to the
        /// caller.
        /// </summary>
        public void ForceBiRecorderClose()
        {
            try
            {
                Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The branch is chosen from InitRpcService at call time. In both branches _handleAppExit
        /// lets only the first call act, and later calls return Success without sending or closing.
        /// The non-RPC branch posts the exit event over HTTP, the RPC branch stores it through
        /// BISendEventExt, and both then close the recorder.
        /// </summary>
        public IAsyncOperation<BIErrorCode> ForceBiRecorderCloseAsync()
        {
            if (!UserConfiguration.Context.InitRpcService)
            {
                return Task.Run(async () =>
                {
                    if (_handleAppExit)
                    {
                        return BIErrorCode.Success;
                    }
                    _handleAppExit = true;
                    BIErrorCode ret;
                    if (_isConfig)
                    {
                        ret = await HttpClientTransmitter.Context.SendBIImmediately(BI_SUBJECTS.TALDENO_MAIN, "TaldeNo Exit", BI_BEHAVIOR.Exit, BI_PAGES.TALDENO_MAIN, 1u);
                        ForceBiRecorderClose();
                    }
                    else
                    {
                        ret = BIErrorCode.Uninit;
                    }
                    return ret;
                }).AsAsyncOperation();
            }
            else
                return Task.Run(async () =>
            {
                if (_handleAppExit)
                {
                    return BIErrorCode.Success;
                }
                _handleAppExit = true;
                BIErrorCode ret;
                if (_isConfig)
                {
                    ret = await BISendEventExt(BI_SUBJECTS.TALDENO_MAIN, "TaldeNo Exit", BI_BEHAVIOR.Exit, BI_PAGES.TALDENO_MAIN, string.Format("{0:D}", DEFAULT_APPID.TaldeNo), string.Empty);
                    ForceBiRecorderClose();
                }
                else
                {
                    ret = BIErrorCode.Uninit;
                }
                return ret;
            }).AsAsyncOperation();
        }

        /// <summary>
        /// OnResuming does not read its arguments, so nulls are passed.
        /// </summary>
        public void ForceBiRecorderResume()
        {
            OnResuming(null, null);
        }

        /// <summary>
        /// Call this before sending; the next BISendEvent or BISendEventExt call awaits this task
        /// once before it routes its event.
        /// </summary>
        public void SetAppMainInitTask(Task _maininit_t)
        {
            _appMainInitFlag = 1;
            _appMainInit = _maininit_t;
        }
    }
}
