/*
 * Sets up and runs client-side collection of behavior data. Init copies the caller's identity into
 * the shared UserConfiguration.Context, chooses a recorder strategy from the caller service
 * version, and reads server domains from a config file. It then prunes old recorder files, checks
 * the track ID checksum and loads the control config. Success sets _isConfig, which later calls
 * test before sending anything. File cleanup first tries UWP LocalFolder storage and, when that
 * throws, falls back to a Win32 temp directory. Exit, Deactivated and Activated events of a WPF
 * Application close the recorder or save the control config.
 */
namespace BusinessIntelligence.Collection
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using JalleMex;
    using JalleMex.Collection.Recorder;
    using JalleMex.Collection.ControlConfig;
    using Windows.Storage;
    using Windows.Storage.Search;
    using System.Windows;
    using Newtonsoft.Json;

    /// \~ english
    /// <summary>
    /// This is lib (BI - data collect and upload to BI server)
    /// Init();         --> Pass CallerServiceVersion, decide use which BI recorder
    /// StartTracking   --> Start data collect
    ///
    /// Data collect rely on Context.TrackId which passed by Ux app or BI RpcService
    ///                     if `Context.TrackId` is empty, or checksum failed, collect will be stopped.
    /// Where does old abi files stored ?
    ///     For VS.Net 3.0    App works at   LocalFolder + `\\Abistorage`
    ///     For VS.Net 3.1    BI Rpc works at C:\ProgramData\BRIVERIA\BRIVERIA_BI\temp\Abistorage
    ///     This lib worked on Win32 and UWP.
    ///
    /// New directory/folder for VS.Net3.1 (Since 2019.08.30) is "C:\ProgramData\BRIVERIA\BRIVERIA_BI\temp\Abistorage\".
    /// </summary>

    public sealed class BITrackingManager : RecoderIOStaff
    {
        /// <summary>
        /// Passed as the class tag to every BIEventSource trace written by this class.
        /// </summary>
        const string ClassName = "BITrackingManager";
        /// <summary>
        /// Joined to the common application data folder by plain string concatenation, so the
        /// leading backslash supplies the path separator.
        /// </summary>
        private const string CONFIG_PATH = "\\BRIVERIA\\biconfig";
        /// <summary>
        /// Limit on kept .abi and .rcd files after a valid track ID. With 2005 matching files,
        /// DeleteEventFiles removes the 5 oldest and keeps 2000.
        /// </summary>
        readonly int MaxSafetyCounts = 2000;

        /// <summary>
        /// A null appObj is accepted; ApplicationLifeCycle then hooks no events, and
        /// AppLifeCycleDependency can supply the application later.
        /// </summary>
        public BITrackingManager(TrackingManagerID recorder, Application appObj)
        {
            this._recordeID = recorder;
            this.ApplicationLifeCycle(appObj);
        }

        /// \~ english
        /// <summary>
        /// 'Must' be first call for BI while application startup.
        /// </summary>
        /// <param name="_TrackId"> For VS.Net 3.0, Ux app generates. For VS.Net 3.1, BI Rpc Service generates.</param>
        /// <param name="_IsRpcServiceReady"> Is Rpc Service ready ? VS.Net3.0 passes false. </param>
        /// <param name="_RandomUUID"> Both VS.Net3.0 and 3.1 pass RandomUUID by Ux App. </param>
        /// <param name="_DeviceSN"> Both VS.Net3.0 and 3.1 pass DeviceSN by Ux App. </param>
        /// <param name="_CallerServiceVersion"> For determining data collect logic(SQLite vs. File Operation). VS.Net3.0 passes lower version number, like 1.1.2.0 </param>
        /// <param name="_CurrentUiLanguage">Language setting from caller service</param>
        public async Task<bool> Init(string _TrackID,
                                     bool _IsRpcServiceReady,
                                     string _RandomUUID,
                                     string _DeviceSN,
                                     string _CallerServiceVersion,
                                     string _CurrentUiLanguage,
                                     bool _forceConfig = false,
                                     bool isDebug = false,
                                     int _BIServer = 1)
        {
            BIEventSource.Instance.FunctionInAndOut(ClassName, BIInAndOut.In, "Init");

            // Clearing _isConfig makes the one-time setup block further down run again, even if an
            // earlier Init already completed it.
            if (_forceConfig)
            {
                _isConfig = false;
            }
            // Only _isDebug and the protocol version below differ between debug and normal runs.
            if (isDebug)
            {
                _isDebug = true;
                ABI = string.Format(".abi");
            }
            else
            {
                _isDebug = false;
                ABI = string.Format(".abi");
            }

            // These setters write into UserConfiguration.Context before any validation, so the
            // values stay there even when Init returns false.
            this.TrackID = _TrackID;
            this.IsRpcServiceReady = _IsRpcServiceReady;
            this.RandomUUID = _RandomUUID;
            this.DeviceID = _DeviceSN;
            this.CallerServiceVersion = _CallerServiceVersion;
            this.CurrentUiLanguage = _CurrentUiLanguage;

            this.BIServer = _BIServer;
            if (isDebug)
            {
                // Without isDebug the protocol version is left as the context already holds it.
                TrackProtocolVer = "4.0_D";
            }

            // An empty, unparsable or too-low caller version selects RecorderStrategyV1. Otherwise
            // RecorderStrategy is not assigned here.
            if (!CheckSQLiteVersionService(this.CallerServiceVersion))
            {
                RecorderStrategy = new RecorderStrategyV1(this);
            }
            // Runs before the checks below, so server domains from the config file are loaded even
            // if Init later fails.
            GetBIConfig();

            // With deleteAll set and a limit of 1, every .dbi file is removed whenever at least
            // one exists. DeleteEventFiles is async void, so Init does not wait for any deletion
            // here and carries on while it runs.
            this.DeleteEventFiles("*.dbi", 1, true);

            SimpleCheckSum checkSum = new SimpleCheckSum();
            // On success the out value realTrackID replaces the checked string as the context's
            // TrackID.
            if (checkSum.ValidateCheckSumString(this.TrackID, out string realTrackID))
            {
                this.TrackID = realTrackID;
                // The count limit trims only the oldest files, so recent unsent data survives.
                this.DeleteEventFiles("*.abi", MaxSafetyCounts);
                this.DeleteEventFiles("*.rcd", MaxSafetyCounts);
            }
            else
            {
                // A failed checksum removes every .abi and .rcd file and returns false. The
                // RandomUUID and DeviceID checks are never reached.
                BIEventSource.Instance.FunctionInner(ClassName,
                                                     "TrackId checksum failed, delete abi files",
                                                     "BI Init");
                this.DeleteEventFiles("*.abi", 1, true); //Delete all
                this.DeleteEventFiles("*.rcd", 1, true); //Delete all
                _isConfig = false;
                return _isConfig;
            }

            // By this point file cleanup has already started, so a rejected RandomUUID does not
            // undo the deletions.
            if (string.IsNullOrEmpty(this.RandomUUID))
            {
                BIEventSource.Instance.FunctionInner(ClassName,
                                                     "RandomUUID is empty, init failed.",
                                                     "BI Init");
                _isConfig = false;
                return _isConfig;
            }

            if (string.IsNullOrEmpty(this.DeviceID))
            {
                BIEventSource.Instance.FunctionInner(ClassName,
                                                     "DeviceID is empty, init failed.",
                                                     "BI Init");
                _isConfig = false;
                return _isConfig;
            }

            // The flag is set true before the setup work runs. Once one Init has passed this
            // point, later calls skip the block unless _forceConfig clears the flag.
            if (false == _isConfig)
            {
                _isConfig = true; //Recoder is not ready for collect data.
                // The encryption context is keyed by DeviceID, which the check above has already
                // ensured is non-empty.
                AesUwpEncryptDecrypt.Context.Init(DeviceID);

                try
                {
                    // The config is loaded only when none is in memory or its ConfigVersion is 0.
                    // LoadConfig reads from Location, and ResetConfig supplies defaults when
                    // loading returns false. Exceptions are swallowed, so _isConfig stays true
                    // even if loading throws.
                    if (ConfigUtils.ControlConfig == null || ConfigUtils.ControlConfig.ConfigVersion == 0)
                    {
                        //Get controls from json file
                        if (false == ConfigUtils.LoadConfig(Location))
                        {
                            //Get default configs from memory
                            ConfigUtils.ResetConfig();
                        }
                    }
                }
                catch (Exception)
                {
                }

                // This is the only awaited step in Init. Without a ready RPC service no timer
                // starts, and Init completes without awaiting anything.
                if (IsRpcServiceReady)
                {
                    await InitTimer();
                }
            }
            BIEventSource.Instance.FunctionInner(ClassName,
                                                 $"BI init out, _isConfig={_isConfig}",
                                                 "Init");

            BIEventSource.Instance.FunctionInAndOut(ClassName, BIInAndOut.Out, "Init");
            // Returns true both when setup ran in this call and when an earlier call had already
            // done it.
            return _isConfig;
        }

        /// \~ english
        /// <summary>
        /// Init for Win32 callers (e.g. CalbeRen): the caller also names its app and OS versions,
        /// its device product type and the folder that keeps the recorder files; the rest is the
        /// Init above (the core version is the caller service version).
        /// </summary>
        public Task<bool> Init(string _TrackID,
                               string _DeviceSN,
                               string _CoreVersion,
                               string _AppVersion,
                               string _OSVersion,
                               string _CurrentUiLanguage,
                               string _AbiPath,
                               int _DeviceProductType,
                               string _RandomUUID,
                               int _BIServer,
                               bool _IsRpcServiceReady,
                               bool isDebug)
        {
            // Location must be set before delegating, because the Init above loads the control
            // config from it. CallerOSVersion goes straight into the context because the property
            // here has no setter. _forceConfig is always false on this path.
            this.Location = _AbiPath;
            this.CallerAppVersion = _AppVersion;
            UserConfiguration.Context.CallerOSVersion = _OSVersion;
            UserConfiguration.Context.DeviceProductType = _DeviceProductType;
            return Init(_TrackID, _IsRpcServiceReady, _RandomUUID, _DeviceSN, _CoreVersion, _CurrentUiLanguage, false, isDebug, _BIServer);
        }

        /// \~ english
        /// <summary>
        /// BISendEventExt for callers that send right after Init: it does not wait for the
        /// main-init task given to SetAppMainInitTask.
        /// </summary>
        public Task<BIErrorCode> BISendEventExtNoWait(
            BI_SUBJECTS subject, string category,
            BI_BEHAVIOR action, BI_PAGES page, string appId, string label, uint count = 1)
        {
            // Both failures return an already-completed task without touching the recorder
            // strategy. Uninit means Init has not succeeded, and FileIoError means the RPC service
            // is not ready.
            if (!_isConfig)
            {
                return Task.FromResult(BIErrorCode.Uninit);
            }
            if (!IsRpcServiceReady)
            {
                return Task.FromResult(BIErrorCode.FileIoError);
            }
            return RecorderStrategy.BISendEvent(subject, category, action, page, appId, label, count);
        }

        /// <summary>
        /// The UWP branch runs first. Any exception from it, including failure to reach
        /// LocalFolder, moves the same request to the Win32 directory in the catch. Example: limit
        /// 2000 with 2003 matches deletes the 3 oldest. With deleteAll, every match is deleted once
        /// the count reaches the limit. With fewer matches than the limit, nothing is deleted.
        /// </summary>
        async void DeleteEventFiles(string filepattern , int maxFileCount , bool deleteAll = false)
        {
            try
            {
                QueryOptions queryOption = new QueryOptions();
                // An Advanced Query Syntax filter on the file name, for example
                // "System.FileName:*.abi".
                queryOption.ApplicationSearchFilter = "System.FileName:" + filepattern;

                // OpenIfExists creates AbiDirectory under LocalFolder when it is missing, so the
                // query below always has a folder to search.
                StorageFolder folderPath = await ApplicationData.Current.LocalFolder.CreateFolderAsync(AbiDirectory, CreationCollisionOption.OpenIfExists);

                IReadOnlyList<StorageFile> files =
                    await folderPath.CreateFileQueryWithOptions(queryOption).GetFilesAsync();
                // Ascending creation date puts the oldest files first, so the first delCount
                // elements are the ones removed.
                var orderedFiles = files.OrderBy(f => f.DateCreated);

                if (orderedFiles.Count() >= maxFileCount)
                {
                    await Task.Run(async () =>
                    {
                        var delCount = deleteAll ? orderedFiles.Count() : orderedFiles.Count() - maxFileCount;
                        for (var i = 0; i < delCount; i++)
                        {
                            try
                            {
                                // A failed delete is logged and the loop moves on to the next
                                // file.
                                await orderedFiles.ElementAt(i).DeleteAsync();
                            }
                            catch (Exception ex)
                            {
                                BIEventSource.Instance.FunctionException(ClassName,
                                                                         $"Delete File failed(UWP): {ex.Message}",
                                                                         ex.ToString(),
                                                                         nameof(DeleteEventFiles));
                            }
                        }
                    });
                }
            }
            catch
            {
                try
                {
                    //For win32... need to find ABIStorage C:\ProgramData\BRIVERIA\BRIVERIA_BI\temp\Abistorage
                    filepattern = Path.GetExtension(filepattern);

                    //Only for win32 cleanup
                    string tempPath = $"{TaldeNoWin32TempABIBasePATH}{AbiDirectory}";

                    List<string> extensions = new List<string> { filepattern };
                    // The Win32 path orders by LastWriteTime, not creation time. A missing
                    // directory makes GetFiles throw, which the outer catch logs.
                    List<FileInfo> orderedFiles = new DirectoryInfo(tempPath)
                        .GetFiles()
                        .Where(f => extensions.Contains(f.Extension))
                        .OrderBy(f => f.LastWriteTime).ToList();

                    if (orderedFiles.Count() >= maxFileCount)
                    {
                        await Task.Run(() =>
                        {
                            var delCount = deleteAll ? orderedFiles.Count() : orderedFiles.Count() - maxFileCount;
                            for (var i = 0; i < delCount; i++)
                            {
                                try
                                {
                                    File.Delete(orderedFiles.ElementAt(i).FullName);
                                }
                                catch (Exception ex)
                                {
                                    BIEventSource.Instance.FunctionException(ClassName,
                                                                             $"Delete File failed: {ex.Message}",
                                                                             ex.ToString(),
                                                                             nameof(DeleteEventFiles));
                                }
                            }
                        });
                    }
                }
                catch (Exception e)
                {
                    BIEventSource.Instance.FunctionException(ClassName,
                                                             $"Exception: {e.Message}",
                                                             e.ToString(),
                                                             nameof(DeleteEventFiles));
                }
            }

        }

        /// <summary>
        /// Reads JSON from the common application data folder plus CONFIG_PATH and overwrites both
        /// server domains in the context. A missing file leaves the domains unchanged, and
        /// unreadable or malformed content is silently ignored.
        /// </summary>
        void GetBIConfig()
        {
            try
            {
                var folderPathDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                string fileconfig = folderPathDirectory + CONFIG_PATH;

                if (File.Exists(fileconfig))
                {
                    var strFileText = File.ReadAllText(fileconfig);
                    BIConfig biConfig = JsonConvert.DeserializeObject<BIConfig>(strFileText);
                    WWServerDomain = biConfig.ww_server;
                    CNServerDomain = biConfig.cn_server;
                }
            }
            catch (Exception)
            {

            }
        }

        bool CheckSQLiteVersionService(string serviceVersion)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(serviceVersion))
                {
                    return false;
                }

                /***********************************
                 * For old lib(Not implement RPC, serviceVersion is 0)
                 * if 0 given, use RecorderStrategyV1
                 ***********************************/

                System.Version requestedVersion = new System.Version("3.1.5.0");
                System.Version callerSersionNumber = new System.Version(serviceVersion);
                /************************************
                * For support Version 1.1.x
                *************************************/
                if (callerSersionNumber.Major == 1)
                {
                    requestedVersion = new System.Version("1.1.5.0");
                }

                if (callerSersionNumber >= requestedVersion)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Renames every leftover .rcd file in the Win32 directory to .abi. A failure on one file
        /// is skipped silently so the rest are still processed.
        /// </summary>
        async Task PreCleanUnSaveBIRecorderFiles_Win32()
        {
            //Only for win32 cleanup
            try
            {
                string tempPath = $"{TaldeNoWin32TempABIBasePATH}{AbiDirectory}";

                List<string> extensions = new List<string> { ".rcd" };
                List<FileInfo> RcdFiles = new DirectoryInfo(tempPath)
                    .GetFiles()
                    .Where(f => extensions.Contains(f.Extension))
                    .ToList();

                await Task.Run(() =>
                {
                    for (int i = 0; i < RcdFiles.Count; i++)
                    {
                        try
                        {
                            FileInfo fiInfo = RcdFiles.ElementAt(i);
                            // Only the extension changes, so each .rcd file is paired with the
                            // .abi file of the same base name.
                            string abiFullPath = fiInfo.FullName.Replace(".rcd", ".abi");
                            if (File.Exists(abiFullPath))
                            {
                                // File.Move throws when the target exists, so an existing .abi
                                // file of the same name is deleted first and replaced by the .rcd
                                // content.
                                File.Delete(abiFullPath);
                            }
                            File.Move(fiInfo.FullName, abiFullPath);
                        }
                        catch (Exception ex)
                        {
                            //Delete File Exception
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                BIEventSource.Instance.FunctionException(ClassName, ex.Message, ex.ToString(), nameof(PreCleanUnSaveBIRecorderFiles_Win32));
            }
        }

        /// <summary>
        /// Only the Windows zone ID "China Standard Time" selects China. Any other zone, or an
        /// exception reading the local zone, gives WorldWide.
        /// </summary>
        public BIServerType GetSystemTimeZone()
        {
            BIServerType result = BIServerType.WorldWide;
            try
            {
                if(TimeZoneInfo.Local.Id == "China Standard Time")
                {
                    result = BIServerType.China;
                }
            }catch(Exception)
            {

            }
            return result;
        }

        /// \~ english
        /// <summary>
        /// Cleanup unsave(uncompleted) files.
        /// For Win32:
        ///     Given folder path. C:\ProgramData\BRIVERIA\BRIVERIA_BI\temp\Abistorage\
        /// For UWP:
        ///     LocalFolder
        /// </summary>
        public async Task PreCleanUnSaveBIRecorderFiles()
        {
            BIEventSource.Instance.FunctionInAndOut(ClassName, BIInAndOut.In, nameof(PreCleanUnSaveBIRecorderFiles));
            QueryOptions queryOption = null;
            try
            {
                StorageFolder folderPath = null;
                try
                {
                    List<string> extensions = new List<string> { ".rcd" };
                    // The query keeps only .rcd files and orders them by name.
                    queryOption = new QueryOptions(CommonFileQuery.OrderByName, extensions);

                    //Only for UWP... need to find ABIStorage in LocalFolder
                    //The lib ensure the directory exists
                    folderPath = await ApplicationData.Current.LocalFolder.GetFolderAsync("Abistorage");
                }
                catch (Exception ex)
                {
                    //For win32... need to find ABIStorage C:\ProgramData\BRIVERIA\BRIVERIA_BI\temp\Abistorage
                    await PreCleanUnSaveBIRecorderFiles_Win32();
                    BIEventSource.Instance.FunctionInAndOut(ClassName, BIInAndOut.Out, nameof(PreCleanUnSaveBIRecorderFiles));
                    return;
                }

                //Only for UWP cleanup
                try
                {
                    IReadOnlyList<StorageFile> FilesSorted = await folderPath.CreateFileQueryWithOptions(queryOption).GetFilesAsync();
                    // No .rcd files means an early return, before the closing trace.
                    if (FilesSorted.Count == 0)
                    {
                        return;
                    }
                    foreach (StorageFile temp in FilesSorted)
                    {
                        try
                        {
                            string aFileName = temp.Name.Replace(".rcd", ".abi");
                            // RenameAsync without a collision option fails if the .abi name
                            // already exists. The exception is swallowed, so that .rcd file stays
                            // as it is.
                            await temp.RenameAsync(aFileName);
                        }
                        catch (Exception)
                        {
                            //For Exception
                        }
                    }
                }
                catch (Exception ex)
                {
                    //UWP cleanup Exception
                    BIEventSource.Instance.FunctionException(ClassName, ex.Message, ex.ToString(), nameof(PreCleanUnSaveBIRecorderFiles));
                }

                BIEventSource.Instance.FunctionInAndOut(ClassName, BIInAndOut.Out, nameof(PreCleanUnSaveBIRecorderFiles));
            }
            catch (Exception ex)
            {
                BIEventSource.Instance.FunctionException(nameof(BITrackingManager), ex.Message, ex.ToString(), nameof(PreCleanUnSaveBIRecorderFiles));
            }
        }

        /// \~ english
        /// <summary>
        /// Caller application life cycle change with App UI
        /// </summary>
        public void AppLifeCycleDependency(Application appObj)
        {
            // A null application is ignored, so existing event hookups stay in place.
            if (null != appObj)
            {
                this.ApplicationLifeCycle(appObj);
            }
        }

        /// \~ english
        /// <summary>
        /// Bind Application Lifecycle Resume & Suspend with BIRecorder
        /// Giving a Application Object, detect Resume, then resume tracking & timer
        ///                              Suspend tracking & timer
        /// </summary>
        void ApplicationLifeCycle(Application appObj)
        {
            // Passing the same Application again does not register handlers twice. A different
            // Application gets new handlers, and those on the previous one are not removed.
            if (appObj != null && appObj != this._appObj)
            {
                this._appObj = appObj;
                // A WPF application is never suspended or resumed: the recorder closes on Exit,
                // and deactivation and activation stand for entering and leaving the background.
                this._appObj.Exit += (sender, e) => ForceBiRecorderClose();

                //Register from high level app propagated
                this._appObj.Deactivated += this.OnEnteredBackground;
                this._appObj.Activated += this.OnLeavingBackground;
            }
        }

        /// <summary>
        /// Keeps the control config on disk while the app is in the background, as Close does.
        /// </summary>
        void OnEnteredBackground(object sender, EventArgs e)
        {
            // Before a successful Init there is no loaded config to save, so nothing is written.
            if (!_isConfig) return;
            ConfigUtils.SaveConfig(Location);
        }

        void OnLeavingBackground(object sender, EventArgs e)
        {
            // Only traced; no recorder state changes when the app is activated again.
            BIEventSource.Instance.FunctionInner(ClassName, "Leaving background", nameof(OnLeavingBackground));
        }

        /// \~ english
        /// <summary>
        /// UI Language us_en, zh_tw, jp_jp ...
        /// </summary>
        public string CurrentUiLanguage
        {
            get
            {
                // The value is kept in the shared UserConfiguration.Context, not in this object,
                // so every reader of that context sees it. The following properties, except
                // IsConfig and IsAppExit, follow the same pattern.
                return UserConfiguration.Context.UILanguage;
            }
            set
            {
                UserConfiguration.Context.UILanguage = value;
            }
        }

        public string CallerAppVersion
        {
            get
            {
                return UserConfiguration.Context.CallerAppVersion;
            }
            set
            {
                UserConfiguration.Context.CallerAppVersion = value;
            }
        }

        public string CallerServiceVersion
        {
            get
            {
                return UserConfiguration.Context.CallerServiceVersion;
            }
            set
            {
                UserConfiguration.Context.CallerServiceVersion = value;
            }
        }

        public string DeviceID
        {
            get
            {
                return UserConfiguration.Context.DeviceID;
            }
            set
            {
                UserConfiguration.Context.DeviceID = value;
            }
        }

        public string RandomUUID
        {
            get
            {
                return UserConfiguration.Context.RandomUUID;
            }
            set
            {
                UserConfiguration.Context.RandomUUID = value;
            }
        }

        public string CallerOSVersion
        {
            get
            {
                // Read-only here; only the Win32 Init overload writes this value, straight into
                // the context.
                return UserConfiguration.Context.CallerOSVersion;
            }
        }

        public bool IsRpcServiceReady
        {
            get
            {
                // Backed by the context's InitRpcService flag, which BISendEventExtNoWait and Init
                // test before using RPC.
                return UserConfiguration.Context.InitRpcService;
            }
            set
            {
                UserConfiguration.Context.InitRpcService = value;
            }
        }

        public bool IsConfig
        {
            get
            {
                // True only after an Init has passed every check, or when setup ran earlier and
                // _forceConfig was not set.
                return _isConfig;
            }
        }

        public bool IsAppExit
        {
            get
            {
                // Backed by a field on this object, not the shared context.
                return _isAppExit;
            }
            set
            {
                _isAppExit = value;
            }
        }

        public string TrackID
        {
            get
            {
                return UserConfiguration.Context.TrackID;
            }
            set
            {
                UserConfiguration.Context.TrackID = value;
            }
        }

        public string TrackProtocolVer
        {
            get
            {
                // Init sets this only in debug mode; otherwise it keeps whatever the context
                // holds.
                return UserConfiguration.Context.TrackProtocolVer;
            }
            set
            {
                UserConfiguration.Context.TrackProtocolVer = value;
            }
        }

        public int BIServer
        {
            get
            {
                // Init writes this from its _BIServer argument, which defaults to 1.
                return UserConfiguration.Context.BIServer;
            }
            set
            {
                UserConfiguration.Context.BIServer = value;
            }
        }

        public string WWServerDomain
        {
            get
            {
                // GetBIConfig overwrites this and CNServerDomain when the config file exists.
                return UserConfiguration.Context.WWServerDomain;
            }
            set
            {
                UserConfiguration.Context.WWServerDomain = value;
            }
        }

        public string CNServerDomain
        {
            get
            {
                return UserConfiguration.Context.CNServerDomain;
            }
            set
            {
                UserConfiguration.Context.CNServerDomain = value;
            }
        }
    }
}
