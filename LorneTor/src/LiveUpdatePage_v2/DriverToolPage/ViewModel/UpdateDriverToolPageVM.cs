/*
 * Builds the data behind a driver download page. init fetches the full driver list through
 * LiveUpdateManager and, when the service supports it, a filtered "latest" list, turns them into
 * DriverCategoryVM objects, and loads a download history kept as an AES-encrypted JSON file under
 * the roaming application-data folder. init must run first: the constructor is empty, and init
 * creates the collections, the commands and flowControlResetEvent that the other members use.
 * Search text is sent to each category through SearchTextChangedHandlers, and the bound
 * DriverCategoryList is then rebuilt from the categories left visible. Downloading all latest
 * drivers goes through one folder dialog, and showDialogForDownloadBIOS waits on
 * flowControlResetEvent for the user's answer to be stored in isContinueDownload.
 */
namespace LorneTor.LiveUpdatePage_v2.DriverToolPage.ViewModel
{
    using global::LiveUpdate.LiveUpdatePage_v2.Managers;
    using LorneTor.LiveUpdatePage_v2.DriverToolPage.Model;
    using LorneTor.LiveUpdatePage_v2.DriverToolPage.DriverToolEventArgs;
    using LorneTor.LiveUpdatePage_v2.Interface;
    using LorneTor.LiveUpdatePage_v2.Managers;
    using LorneTor.LiveUpdatePage_v2.SubPage;
    using LorneTor.LiveUpdatePage_v2.UpdatePage.LiveUpdateViewModel;
    using LorneTor.Service;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Input;
    using Windows.Data.Json;
    using Windows.Storage;
    using IJsonValue = Windows.Data.Json.IJsonValue;
    using JsonValueType = Windows.Data.Json.JsonValueType;

    /// <summary>
    /// Change notification goes through OnPropertyChanged with the property name written out in
    /// each setter, so renaming a property also means changing that string, or the bound view stops
    /// updating.
    /// </summary>
    public class UpdateDriverToolPageVM : System.ComponentModel.INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// LoadInitResource fills these title strings during init, and they raise no
        /// PropertyChanged, so a view that read them before init set them keeps showing the earlier
        /// value.
        /// </summary>
        public string NeedUpdateTitle { get; set; }
        public string LastCheckDateTitle { get; set; }
        public string LastCheckDate { get; set; }

        public string OnlyShowLastestDriverText { get; set; }

        public string DriverLogSectionText { get; set; }

        public string DriverCategoryAllText { get; set; }

        public string DriverCategorySectionTitle { get; set; }

        /// <summary>
        /// Tag passed to every MetroInOutLogger and MetroEventLogger call in this class.
        /// </summary>
        private string className = "UpdateDriverToolPageVM";
        /// <summary>
        /// Subfolder of the roaming application-data folder that holds both download-log files
        /// below.
        /// </summary>
        private readonly string appFolderName = "SoftwareUpdate";
        /// <summary>
        /// Plain JSON log; restorePrevVersionLogFile moves its content into the encrypted file and
        /// then deletes it.
        /// </summary>
        private readonly string prevLogFileName = "driverDownloadLogFile.json";
        /// <summary>
        /// Encrypted download log read by GetDriverDownloadLogAsync; it holds a JSON array of log
        /// entries encrypted with AESEncryptManager.
        /// </summary>
        private readonly string encLogFileName = "driverDownloadLogFileEnc.dat";
        /// <summary>
        /// LocalSettings key whose bool value sets IsShowLastestDriver in init; when the key is
        /// absent the checkbox starts checked.
        /// </summary>
        private readonly string isShowLatestDriverKey = "IsShowLastestDriver";


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// SetItemsVisibileBySearchBox calls this without a null check after each search, so it
        /// must be assigned before searching; otherwise that call throws, the catch logs it and the
        /// search-tip update is skipped.
        /// </summary>
        public EventHandler modifyCategoryHandler;

        public EventHandler<bool> controlLoadingHandler;


        /// <summary>
        /// Answer of the download dialog, read by showDialogForDownloadBIOS. init and each
        /// completed wait set it back to CANCEL_DOWNLOAD, so a wait ends in continue only if
        /// CONTINUE_DOWNLOAD was stored after the last reset.
        /// </summary>
        public Download_FLOW_CONTROL isContinueDownload;

        /// <summary>
        /// showDialogForDownloadBIOS resets this before requesting the dialog and blocks on WaitOne
        /// until it is signalled.
        /// </summary>
        public FlowControlResetEvent flowControlResetEvent;

        private Visibility _driverDownloadSectionVisibility = Visibility.Collapsed;
        public Visibility DriverDownloadSectionVisibility
        {
            get { return _driverDownloadSectionVisibility; }
            set
            {
                _driverDownloadSectionVisibility = value;
                OnPropertyChanged("DriverDownloadSectionVisibility");
            }
        }

        private Visibility _driverLogSectionVisibility = Visibility.Collapsed;
        public Visibility DriverLogSectionVisibility
        {
            get { return _driverLogSectionVisibility; }
            set
            {
                _driverLogSectionVisibility = value;
                OnPropertyChanged("DriverLogSectionVisibility");
            }
        }


        private Visibility _isShowCheckBox = Visibility.Collapsed;
        /// <summary>
        /// Backing field of IsShowLastestDriver; it is true until init reads the saved setting.
        /// </summary>
        private bool _isShowLastestDriver = true;
        public Visibility IsShowCheckBox
        {
            get { return _isShowCheckBox; }
            set
            {
                _isShowCheckBox = value;
                OnPropertyChanged("IsShowCheckBox");
            }
        }

        /// <summary>
        /// Resource loader for the page strings; init creates one only when this is null, so a
        /// loader assigned before init is kept.
        /// </summary>
        public LiveUpdateResourceManager _loader;
        /// <summary>
        /// Selects the branch in IsSetDebugModel that sends a fixed model name instead of
        /// "default".
        /// </summary>
        private bool _isSetDebug;

        /// <summary>
        /// Request parameters shared by every GetDriverDownloadListV2 call in this class;
        /// IsSetDebugModel fills them and must run before any request.
        /// </summary>
        private int oid = 0;
        private string currentLang;
        private string currentWebApiRegion;
        private string modelName;


        public ICommand OnlyShowLastDriversCmd { get; set; }

        private bool isEnableOneDownloadingBtn;
        public bool IsEnableOneDownloadingBtn
        {
            get
            {
                return isEnableOneDownloadingBtn;
            }
            set
            {
                isEnableOneDownloadingBtn = value;
                OnPropertyChanged("IsEnableOneDownloadingBtn");
            }
        }

        private Visibility isShowOneBtnDownload;
        public Visibility IsShowOneBtnDownload
        {
            get
            {
                return isShowOneBtnDownload;
            }
            set
            {
                isShowOneBtnDownload = value;
                OnPropertyChanged("IsShowOneBtnDownload");
            }
        }

        public ICommand OneBtnDownloadLatestDriverCmd { get; set; }

        public bool IsShowLastestDriver
        {
            get { return _isShowLastestDriver; }
            set
            {
                _isShowLastestDriver = value;
                OnPropertyChanged("IsShowLastestDriver");
            }
        }


        private const int c_preShowItems = 5;
        private SemaphoreSlim _updateSemaphore;
        private string suggestText = string.Empty;
        public string SuggestText
        {
            get
            {
                return suggestText;
            }
            set
            {
                suggestText = value;
                OnPropertyChanged("SuggestText");
            }
        }

        /// <summary>
        /// Entries of the category combo box: the all-categories text first, then each category
        /// name in the order allDriverDict enumerates them.
        /// </summary>
        public ObservableCollection<string> CategoryNameComboxList { get; set; }

        public ICommand CategroyChangedCmd { get; set; }


        /// <summary>
        /// Each DriverCategoryVM built in GetDriverDownloadListV2Async subscribes here.
        /// SetItemsVisibileBySearchBox raises it with a null sender and then reads each category's
        /// IsVisibility.
        /// </summary>
        public EventHandler<SearchTextChangedEventArgs> SearchTextChangedHandlers;


        private string downloadBtnTxt;

        private DownloadBarVM blackBarVM;
        public DownloadBarVM BlackBarVM
        {
            get
            {
                return blackBarVM;
            }
            set
            {
                blackBarVM = value;
                OnPropertyChanged("BlackBarVM");
            }
        }

        /// <summary>
        /// Every category built from allDriverDict; DriverCategoryList holds the subset currently
        /// shown, and the commands created in init get references to both.
        /// </summary>
        public List<DriverCategoryVM> allDriverCategoryList;
        private ObservableCollection<DriverCategoryVM> _driverCategoryList;
        public ObservableCollection<DriverCategoryVM> DriverCategoryList
        {
            get
            {
                return _driverCategoryList;
            }
            set
            {
                _driverCategoryList = value;
                OnPropertyChanged("DriverCategoryList");
            }
        }

        /// <summary>
        /// Full driver list keyed by category name, fetched with the update filter off; it is an
        /// empty dictionary when the request fails.
        /// </summary>
        private Dictionary<string, List<FileObjectData>> allDriverDict;
        /// <summary>
        /// Filtered list keyed by category name, used only to mark drivers as latest. It stays null
        /// when the device has no hardware ID or the service lacks the filtered list, and then no
        /// driver is marked.
        /// </summary>
        private Dictionary<string, List<FileObjectData>> lastestDriverDict;
        /// <summary>
        /// Items for the one-button download, added through addLatestDriverToList; its count
        /// decides whether that button starts enabled.
        /// </summary>
        public List<DriverInfoVM> lastestDriverVMList;

        private ObservableCollection<DriverDownloadLog> _driverDownloadLogList;
        public ObservableCollection<DriverDownloadLog> DriverDownloadLogList
        {
            get
            {
                return _driverDownloadLogList;
            }
            set
            {
                _driverDownloadLogList = value;
                OnPropertyChanged("DriverDownloadLogList");
            }
        }

        private Visibility isShowNoDriverItemPanel = Visibility.Collapsed;
        public Visibility IsShowNoDriverItemPanel
        {
            get
            {
                return isShowNoDriverItemPanel;
            }
            set
            {
                isShowNoDriverItemPanel = value;
                OnPropertyChanged("IsShowNoDriverItemPanel");
            }
        }


        /// <summary>
        /// Selected combo-box category, passed as the second argument of controlSearchResultTip.
        /// </summary>
        public string currentSelectedCategory { get; set; }

        private string currentSearchString = "";
        public string CurrentSearchString
        {
            get
            {
                return currentSearchString;
            }
            set
            {
                currentSearchString = value;
                OnPropertyChanged("CurrentSearchString");
            }
        }

        /// <summary>
        /// Composite format with one {0} slot; LoadInitResource replaces this default with the
        /// SearchResultStr resource.
        /// </summary>
        private string searchResultTipFormat = "「{0}」 of result";
        private string searchResultTip = "";
        public string SearchResultTip
        {
            get
            {
                return searchResultTip;
            }
            set
            {
                // The setter stores the formatted text, not the value given, so reading the
                // property back returns the wrapped string. With the default format, assigning
                // wifi yields 「wifi」 of result, and assigning an empty string still yields the
                // surrounding text.
                searchResultTip = string.Format(searchResultTipFormat, value);
                OnPropertyChanged("SearchResultTip");
            }
        }

        private Visibility isShowSearchResultStr = Visibility.Collapsed;
        public Visibility IsShowSearchResultStr
        {
            get
            {
                return isShowSearchResultStr;
            }
            set
            {
                isShowSearchResultStr = value;
                OnPropertyChanged("IsShowSearchResultStr");
            }
        }

        /// <summary>
        /// Set in init: false when there is no hardware ID, otherwise the result of
        /// isSupportGetLastestDrivers.
        /// </summary>
        public bool isSupportLastestDrivers = true;

        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Reads Count on three collections, so it throws if called before init has created them;
        /// init logs it at debug level once loading is done.
        /// </summary>
        public override string ToString()
        {
            return string.Format("UpdateDriverToolPageVM: {{\r\n" +
                                    "\tDriverDownloadSectionVisibility: {0},\r\n" +
                                    "\tDriverLogSectionVisibility: {1}\r\n" +
                                    "\tallDriverCategoryList count: {2}\r\n" +
                                    "\tDriverDownloadLogList: {3}\r\n" +
                                    "\tIsShowCheckBox: {4}\r\n" +
                                    "\tCategoryNameComboxList count: {5}\r\n" +
                                    "\tIsShowNoDriverItemPanel: {6}\r\n" +
                                    "\tcurrentSelectedCategory: {7}\r\n" +
                                    "\tCurrentSearchString: {8}\r\n" +
                                    "\tSearchResultTip: {9}\r\n" +
                                    "\tIsShowSearchResultStr: {10}\r\n" +
                                    "\tIsShowLastestDriver: {11}\r\n" +
                                    "\tIsEnableOneDownloadingBtn: {12}\r\n" +
                                    "\tisSupportLastestDrivers: {13}\r\n" +
                                    "}}",
                                    DriverDownloadSectionVisibility,
                                    DriverLogSectionVisibility,
                                    allDriverCategoryList.Count,
                                    DriverDownloadLogList.Count,
                                    IsShowCheckBox,
                                    CategoryNameComboxList.Count,
                                    IsShowNoDriverItemPanel,
                                    currentSelectedCategory,
                                    CurrentSearchString,
                                    SearchResultTip,
                                    IsShowSearchResultStr,
                                    IsShowLastestDriver,
                                    IsEnableOneDownloadingBtn,
                                    isSupportLastestDrivers
                                    );
        }

        /// <summary>
        /// Clears the bound collections before dropping them; there is no try/catch, so a second
        /// call throws on the null DriverCategoryList.
        /// </summary>
        public void freeViewModel()
        {
            LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, "freeViewModel");

            // Clearing first raises a Reset on the collection that a bound control still holds, so
            // the view empties before the property becomes null.
            DriverCategoryList.Clear();
            DriverCategoryList = null;

            DriverDownloadLogList.Clear();
            DriverCategoryList = null;

            // Dispose only suppresses finalization.
            this.Dispose();

            LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out, "freeViewModel");
        }


        /// <summary>
        /// Leaves every collection and command null; bind to this object or call its other members
        /// only after init has completed.
        /// </summary>
        public UpdateDriverToolPageVM()
        {
        }

        /// <summary>
        /// Loads in a fixed order: strings and request parameters, commands, the full driver list,
        /// the log migrations and the log itself, then the latest list and the category list. The
        /// log must be loaded before the categories are built, because each driver's downloaded
        /// flag is matched against it, and lastestDriverDict must exist before the build so latest
        /// drivers get marked. init also hands DriverDownloadManager this VM's log collection and
        /// controlLogSectionVisibility. Any exception is logged and every step after it is skipped.
        /// </summary>
        public async Task init()
        {
            try
            {
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, "init");

                // Created once, on the first init.
                if (_updateSemaphore == null)
                {
                    _updateSemaphore = new SemaphoreSlim(1);
                }

                if (_loader == null)
                {
                    _loader = new LiveUpdateResourceManager();
                }


                if (DriverCategoryList == null)
                {
                    DriverCategoryList = new ObservableCollection<DriverCategoryVM>();
                }

                if (DriverDownloadLogList == null)
                {
                    DriverDownloadLogList = new ObservableCollection<DriverDownloadLog>();
                }

                if (allDriverCategoryList == null)
                {
                    allDriverCategoryList = new List<DriverCategoryVM>();
                }

                if (CategoryNameComboxList == null)
                {
                    CategoryNameComboxList = new ObservableCollection<string>();
                }

                if (BlackBarVM == null)
                {
                    BlackBarVM = new DownloadBarVM();
                }

                if (lastestDriverVMList == null)
                {
                    lastestDriverVMList = new List<DriverInfoVM>();
                }


                // About download manager.
                DriverDownloadManager.Instance.setReference(DriverDownloadLogList, controlLogSectionVisibility);

                // Starting at CANCEL_DOWNLOAD means a dialog wait that finds no stored answer ends
                // in cancel.
                this.isContinueDownload = Download_FLOW_CONTROL.CANCEL_DOWNLOAD;
                this.flowControlResetEvent = new FlowControlResetEvent();

                // Must come before the list build: DriverCategoryAllText becomes the first combo
                // entry, and downloadBtnTxt is copied into each new DriverInfo.
                LoadInitResource();

                // Sets oid, language, model and region before the first request below uses them.
                IsSetDebugModel();

                // The commands keep the collection instances present now; if DriverCategoryList is
                // replaced later, as freeViewModel does, they still refer to the old one.
                OnlyShowLastDriversCmd = new CheckBoxCmd(this._driverCategoryList, this.allDriverCategoryList, this);
                CategroyChangedCmd = new CategoryComboBoxCmd(this._driverCategoryList, this.allDriverCategoryList, this);
                OneBtnDownloadLatestDriverCmd = new OneBtnDownloadCmd(this);


                // Unfiltered request; on any failure this is an empty dictionary, and the combo
                // box then holds only the all entry.
                allDriverDict = await getAllUpdatableDriverDict();

                // Migration comes first. The plain JSON file becomes the encrypted file only when
                // no encrypted file exists yet, then entries kept in LocalSettings are written
                // through DriverDownloadManager, and only after both is the encrypted file read.
                await restorePrevVersionLogFile();
                await restoreLogFileFromLocalSetting();

                // Fills DriverDownloadLogList, which checkIskDriverItemDownloaded searches during
                // the build below.
                await GetDriverDownloadLogAsync();


                // Without a hardware ID the latest list is never fetched, so lastestDriverDict
                // stays null, the checkbox and one-button download stay hidden, and only the full
                // list is shown.
                if (isNoHwID())
                {
                    isSupportLastestDrivers = false;
                    IsShowCheckBox = Visibility.Collapsed;
                    IsShowOneBtnDownload = Visibility.Collapsed;
                    await GetDriverDownloadListV2Async(oid, currentLang, modelName, currentWebApiRegion);
                }
                else
                {
                    // This sends a filtered request only to test support; getLastestDriverDict
                    // then sends the same request again to read its content.
                    isSupportLastestDrivers = await isSupportGetLastestDrivers();

                    if (isSupportLastestDrivers)
                    {
                        // Fetched before the build so GetDriverDownloadListV2Async can mark latest
                        // drivers and move them to the top of each category.
                        lastestDriverDict = await getLastestDriverDict();

                        IsShowCheckBox = Visibility.Visible;

                        await GetDriverDownloadListV2Async(oid, currentLang, modelName, currentWebApiRegion);

                        var applicationData = Windows.Storage.ApplicationData.Current;
                        var localSettings = applicationData.LocalSettings;
                        // The stored value is cast straight to bool; a value of another type
                        // throws, and init's catch then skips the remaining steps.
                        if (localSettings.Values.ContainsKey(isShowLatestDriverKey))
                        {
                            bool v = (bool)localSettings.Values[isShowLatestDriverKey];
                            IsShowLastestDriver = v;
                        }
                        else
                        {
                            IsShowLastestDriver = true;
                        }

                        // The one-button download is shown only while the checkbox is checked.
                        if (!IsShowLastestDriver)
                        {
                            IsShowOneBtnDownload = Visibility.Collapsed;
                        }
                        else
                        {
                            IsShowOneBtnDownload = Visibility.Visible;
                        }

                        // With no latest items the button is disabled; addLatestDriverToList
                        // enables it when an item arrives.
                        if (lastestDriverVMList.Count == 0)
                        {
                            IsEnableOneDownloadingBtn = false;
                        }
                    }
                    else
                    {
                        IsShowCheckBox = Visibility.Collapsed;
                        IsShowOneBtnDownload = Visibility.Collapsed;
                    }
                }


                // Runs after the build because it binds the combo box of the shared
                // LiveUpdateUserControl to the names just filled in.
                LiveUpdateUserControl.Instance.DriverCategoryComboBox.setCategoryItemSource();

                // Recomputed after the build, overriding any log-section visibility set while the
                // log was read.
                this.setDriverSectionVisible();


                LiveUpdateManager.Instance.MetroEventLogger(
                    LOG_LEVEL.DEBUG,
                    className,
                    this.ToString(),
                    "init");

                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out, "init");
            }
            catch (Exception e)
            {
                LiveUpdateManager.Instance.MetroEventLogger(
                    LOG_LEVEL.ERROR,
                    className,
                    e.Message,
                    "init",
                    e.StackTrace);
            }
        }

        /// <summary>
        /// Leaves the button as it is while any latest driver is still downloading, and enables it
        /// otherwise; an exception also ends with the button enabled. With three latest items where
        /// the second is still downloading, the loop returns at the second and the button keeps its
        /// disabled state.
        /// </summary>
        public void controlOneDownloadBtnEnable()
        {
            try
            {
                // Matching uses name, version and description, the same key
                // GetDriverDownloadListV2Async uses to reuse drivers that are downloading.
                foreach (var v in lastestDriverVMList)
                {
                    var di = DriverDownloadManager.Instance.getDownloadingDriver(v.Driver.DriverName, v.Driver.Version, v.Driver.Description);
                    if (di != null)
                        return;
                }

                IsEnableOneDownloadingBtn = true;
                return;
            }
            catch (Exception e)
            {
                LiveUpdateManager.Instance.MetroEventLogger(
                   LOG_LEVEL.ERROR,
                   className,
                   e.Message,
                   "controlOneDownloadBtnEnable",
                   e.StackTrace);
            }

            IsEnableOneDownloadingBtn = true;
        }

        /// <summary>
        /// Enables the one-button download as soon as one latest item exists; before init the list
        /// is null, so the call throws and is logged.
        /// </summary>
        public void addLatestDriverToList(DriverInfoVM di)
        {
            try
            {
                lastestDriverVMList.Add(di);
                IsEnableOneDownloadingBtn = true;
            }
            catch (Exception e)
            {
                LiveUpdateManager.Instance.MetroEventLogger(
                   LOG_LEVEL.ERROR,
                   className,
                   e.Message,
                   "addLatestDriverToList",
                   e.StackTrace);
            }
        }



        /// <summary>
        /// Shows a modal folder picker rooted at the desktop and returns the chosen path, or an
        /// empty string when the user cancels or the dialog throws.
        /// </summary>
        private string chooseFileFolder()
        {
            try
            {
                string destinationFolder = string.Empty;
                using (var fbd = new System.Windows.Forms.FolderBrowserDialog())
                {
                    fbd.RootFolder = Environment.SpecialFolder.Desktop;
                    // The dialog result is not checked; a new dialog that is cancelled leaves
                    // SelectedPath empty, which the check below treats as cancel.
                    fbd.ShowDialog();
                    destinationFolder = fbd.SelectedPath;
                }

                // Whitespace-only paths also count as cancel.
                if (string.IsNullOrWhiteSpace(destinationFolder))
                {
                    LiveUpdateManager.Instance.MetroEventLogger(
                    LOG_LEVEL.DEBUG,
                    className,
                    "User cancel to choose destination folder",
                    "chooseFileFolder");

                    return string.Empty;
                }
                else
                {
                    LiveUpdateManager.Instance.MetroEventLogger(
                    LOG_LEVEL.DEBUG,
                    className,
                    "User choose a folder path",
                    "chooseFileFolder");

                    return destinationFolder;
                }
            }
            catch (Exception e)
            {
                LiveUpdateManager.Instance.MetroEventLogger(
                LOG_LEVEL.ERROR,
                className,
                e.Message,
                "chooseFileFolder",
                e.StackTrace);
            }

            return string.Empty;
        }

        /// <summary>
        /// Switches every latest item between the downloading look (button hidden, progress shown,
        /// download disabled) and the idle look.
        /// </summary>
        private void controlLatestDriverAnimation(bool isDownloading)
        {
            try
            {
                if (isDownloading)
                {
                    foreach (var v in this.lastestDriverVMList)
                    {
                        v.Driver.IsShowButton = Visibility.Collapsed;
                        v.Driver.IsShowDownload = Visibility.Visible;
                        v.Driver.IsDownloadAvaliable = false;
                    }
                }
                else
                {
                    foreach (var v in this.lastestDriverVMList)
                    {
                        v.Driver.IsShowButton = Visibility.Visible;
                        v.Driver.IsShowDownload = Visibility.Collapsed;
                        v.Driver.IsDownloadAvaliable = true;
                    }
                }
            }
            catch (Exception e)
            {
                LiveUpdateManager.Instance.MetroEventLogger(
                        LOG_LEVEL.ERROR,
                        className,
                        e.Message,
                        "controlLatestDriverAnimation",
                        e.StackTrace);
            }
        }

        /// <summary>
        /// Disables the button and shows all latest items as downloading before the folder dialog
        /// opens; a cancelled dialog restores both. After a folder is chosen the button stays
        /// disabled here; controlOneDownloadBtnEnable enables it again once none of the items is
        /// downloading.
        /// </summary>
        public void downloadAllLatestDrivers()
        {
            try
            {
                IsEnableOneDownloadingBtn = false;

                controlLatestDriverAnimation(true);

                var chooseFolder = chooseFileFolder();
                if (!string.IsNullOrEmpty(chooseFolder))
                {
                    foreach (var v in this.lastestDriverVMList)
                    {
                        // Each item's command receives the chosen folder as its parameter; items
                        // without a command are skipped.
                        v.OneDownloadDriverCmd?.Execute(chooseFolder);
                    }
                }
                else
                {
                    controlLatestDriverAnimation(false);

                    IsEnableOneDownloadingBtn = true;
                }
            }
            catch (Exception e)
            {
                LiveUpdateManager.Instance.MetroEventLogger(
                        LOG_LEVEL.ERROR,
                        className,
                        e.Message,
                        "downloadAllLatestDrivers",
                        e.StackTrace);
            }
        }

        /// <summary>
        /// Chooses the search-result line from the search text (tip1) and the selected category
        /// (tip2), covering all four combinations of the two flags below.
        /// </summary>
        public void controlSearchResultTip(string tip1, string tip2)
        {
            // isEmpty1 is true when there is no search text.
            bool isEmpty1 = string.IsNullOrWhiteSpace(tip1);
            // isEmpty2 is true when tip2 is non-null and differs from the all-categories resource
            // string, that is, when one specific category is selected; a null tip2 counts like the
            // all entry.
            bool isEmpty2 = tip2 != null && (tip2 != LiveUpdateManager.Instance.resourceLoader.GetString("DriverCategoryAllStr"));
            // No search text and all categories: the line is hidden.
            if (isEmpty1 && !isEmpty2)
            {
                SearchResultTip = "";
                IsShowSearchResultStr = Visibility.Collapsed;
                return;
            }

            // Search text with all categories: only the search text is shown.
            if (!isEmpty1 && !isEmpty2)
            {
                SearchResultTip = tip1;
                IsShowSearchResultStr = Visibility.Visible;
                return;
            }

            // A specific category without search text: the category name is shown.
            if (isEmpty1)
            {
                if (isEmpty2)
                {
                    SearchResultTip = tip2;
                    IsShowSearchResultStr = Visibility.Visible;
                    return;
                }
            }

            // Both are set, so they are joined: searching audio in category Chipset gives audio,
            // Chipset inside the result format.
            if (!isEmpty1)
            {
                if (isEmpty2)
                {
                    SearchResultTip = tip1 + ", " + tip2;
                    IsShowSearchResultStr = Visibility.Visible;
                    return;
                }
            }
        }

        /// <summary>
        /// Lets each category apply the keyword, then rebuilds the visible list from the full list
        /// and refreshes the result tip.
        /// </summary>
        public void SetItemsVisibileBySearchBox(SearchTextChangedEventArgs args)
        {
            try
            {
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, "SetItemsVisibileBySearchBox");
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "Searching keyword: " + args.Keyword, "SetItemsVisibileBySearchBox");

                // Categories receive the args and set their own IsVisibility; the loop below
                // relies on that having happened first.
                SearchTextChangedHandlers?.Invoke(null, args);

                // Rebuilt from scratch so the visible list keeps the order of
                // allDriverCategoryList; categories whose IsVisibility is Collapsed are left out.
                DriverCategoryList.Clear();
                foreach (var vm in allDriverCategoryList)
                {
                    if (vm.IsVisibility == Visibility.Collapsed)
                    {
                        DriverCategoryList.Remove(vm);
                    }
                    else
                    {
                        DriverCategoryList.Add(vm);
                    }
                }

                // Runs after the rebuild, so whatever the handler reads from DriverCategoryList is
                // already updated.
                modifyCategoryHandler(null, null);

                // Uses the stored search string and category, not args.Keyword, so
                // CurrentSearchString must already hold the new text.
                controlSearchResultTip(this.CurrentSearchString, this.currentSelectedCategory);

                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, LiveUpdateManager.Instance.utm.ToString(), "SetItemsVisibileBySearchBox");
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out, "SetItemsVisibileBySearchBox");
            }
            catch (Exception e)
            {
                LiveUpdateManager.Instance.MetroEventLogger(
                    LOG_LEVEL.ERROR,
                    className,
                    e.Message,
                    "SetItemsVisibileBySearchBox",
                    e.StackTrace);
            }
        }

        /// <summary>
        /// Callback handed to DriverDownloadManager in init; exceptions from the setter are
        /// ignored.
        /// </summary>
        public void controlLogSectionVisibility(Visibility v)
        {
            try
            {
                DriverLogSectionVisibility = v;
            }
            catch (Exception)
            {

            }
        }



        /// <summary>
        /// Fills the page strings; if one lookup throws, the strings after it keep their earlier
        /// values, which are null except searchResultTipFormat, which keeps its built-in default.
        /// </summary>
        private void LoadInitResource()
        {
            try
            {
                NeedUpdateTitle = _loader.GetString("BiosCheckStatusTitle");
                LastCheckDateTitle = _loader.GetString("CheckUpdateStatusMesg");
                // Shows the current time as the last check time, formatted by the ALU service
                // helper.
                LastCheckDate = ALU_Service.Instance.g_ALUInfo.GenDateTimeString(DateTime.Now);

                OnlyShowLastestDriverText = _loader.GetString("DriverToolCheckLatestStr");
                DriverLogSectionText = _loader.GetString("DriverDownloadHistoryText");
                downloadBtnTxt = _loader.GetString("WerDownloadBtnStr");
                DriverCategoryAllText = _loader.GetString("DriverCategoryAllStr");
                DriverCategorySectionTitle = _loader.GetString("LatestStr");

                // The resource must contain one {0} slot, since the SearchResultTip setter formats
                // with it.
                searchResultTipFormat = _loader.GetString("SearchResultStr");
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Both branches read language and region from LiveUpdateManager and set oid to 0; only the
        /// model name differs.
        /// </summary>
        private void IsSetDebugModel()
        {
            try
            {
                if (_isSetDebug)
                {
                    this.oid = 0;
                    this.currentLang = LiveUpdateManager.Instance.currentRegion.CurrentLangTwo;
                    this.currentWebApiRegion = LiveUpdateManager.Instance.currentWebApiRegion;
                    this.modelName = "V222FA";
                }
                else
                {
                    this.oid = 0;
                    this.currentLang = LiveUpdateManager.Instance.currentRegion.CurrentLangTwo;
                    this.currentWebApiRegion = LiveUpdateManager.Instance.currentWebApiRegion;
                    this.modelName = "default";
                }

                // For the CN web API region the language is forced to cn, which also makes
                // GetDriverDownloadListV2Async pick the China download URLs.
                if (this.currentWebApiRegion == "CN")
                {
                    this.currentLang = "cn";
                }
            }
            catch (Exception e)
            {
                LiveUpdateManager.Instance.MetroEventLogger(
                    LOG_LEVEL.ERROR,
                    className,
                    e.Message,
                    "IsSetDebugModel",
                    e.StackTrace);

                // Values used when reading the region or language throws: English, region WW,
                // default model.
                this.oid = 0;
                this.currentLang = "en";
                this.currentWebApiRegion = "WW";
                this.modelName = "default";
            }
        }

        /// <summary>
        /// The download section is visible when at least one category is visible, and the log
        /// section when the log holds at least one entry.
        /// </summary>
        private void setDriverSectionVisible()
        {
            // Section visibility.
            this.DriverDownloadSectionVisibility = this.allDriverCategoryList.Where(d => d.IsVisibility == Visibility.Visible).Count() != 0 ? Visibility.Visible : Visibility.Collapsed;
            this.DriverLogSectionVisibility = this.DriverDownloadLogList.Count != 0 ? Visibility.Visible : Visibility.Collapsed;
            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "DriverDownloadSectionVisibility: " + this.DriverDownloadSectionVisibility.ToString(), "setDriverSectionVisible");
            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "DriverLogSectionVisibility: " + this.DriverLogSectionVisibility.ToString(), "setDriverSectionVisible");
        }

        /// <summary>
        /// Reads the flag kept by LiveUpdateManager; init branches on it.
        /// </summary>
        private bool isNoHwID()
        {
            return LiveUpdateManager.Instance.isNoHwId;
        }

        /// <summary>
        /// Returns true only when the RPC service version supports the V2 list and a filtered
        /// request returns a non-null response, whatever its status; exceptions are logged at debug
        /// level and give false.
        /// </summary>
        private async Task<bool> isSupportGetLastestDrivers()
        {
            try
            {
                if (!ALU_Service.Instance.CheckRPCServiceVersionSupportDriverListV2())
                {
                    return false;
                }

                var v = await LiveUpdateManager.Instance.GetDriverDownloadListV2(new GetDriverListRequest() { oid = oid, ln = currentLang, modelname = modelName, enable_update_fileter = true }, currentWebApiRegion);
                if (v != null)
                    return true;
            }
            catch (Exception e)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG,
                       className, e.Message,
                       "isSupportGetLastestDrivers",
                       e.StackTrace);
            }

            return false;
        }

        /// <summary>
        /// Rebuilds allDriverCategoryList and the combo names from allDriverDict, so allDriverDict,
        /// and lastestDriverDict for latest marking, must be loaded first. An exception is logged
        /// and leaves the categories built before it.
        /// </summary>
        private async Task GetDriverDownloadListV2Async(int oid, string lang, string modelName, string webApiRegion)
        {
            try
            {
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, "GetDriverDownloadListV2Async");

                // Cleared first so repeated calls do not duplicate categories; the all-categories
                // text is always at index 0.
                this.allDriverCategoryList.Clear();
                this.CategoryNameComboxList.Clear();
                this.CategoryNameComboxList.Add(this.DriverCategoryAllText);

                // Only the exact lowercase cn selects the China URLs.
                bool isChineseRegion = false;
                if (lang == "cn")
                {
                    isChineseRegion = true;
                }

                foreach (string categoryName in allDriverDict.Keys)
                {
                    DriverCateogory dc = new DriverCateogory();
                    dc.Category = categoryName;

                    this.CategoryNameComboxList.Add(categoryName);

                    foreach (var fobd in allDriverDict[categoryName])
                    {
                        // A driver that DriverDownloadManager is already downloading, matched by
                        // title, version and description, is reused from the manager with its
                        // current state and is never marked as latest.
                        var downloadingDriver = DriverDownloadManager.Instance.getDownloadingDriver(fobd.Title, fobd.Version, fobd.Description);
                        if (downloadingDriver != null)
                        {
                            dc.BriveriaDrivers.Add(downloadingDriver);
                        }
                        else
                        {
                            // Uri and UriFilterQueryString start out equal;
                            // checkIskDriverItemDownloaded takes the file name from the latter.
                            var driver = new DriverInfo()
                            {
                                Category = categoryName,
                                DriverName = fobd.Title,
                                Version = fobd.Version,
                                DriverSize = fobd.FileSize,
                                Uri = isChineseRegion ? fobd.DownloadUrl.China : fobd.DownloadUrl.Global,
                                UriFilterQueryString = isChineseRegion ? fobd.DownloadUrl.China : fobd.DownloadUrl.Global,
                                DriverReleaseDate = fobd.ReleaseDate,
                                Description = fobd.Description,
                                DescriptionRaw = fobd.Description,
                                DownloadBtnTxt = downloadBtnTxt,
                            };
                            // When the parsed description is empty, a single Run with the
                            // description is shown instead, or with the driver name when the
                            // description is blank too.
                            driver.DescriptionView = DriverToolManager.Instance.GetDriverDescription(fobd.Description);

                            if (driver.DescriptionView.Count == 0)
                            {
                                if (string.IsNullOrWhiteSpace(driver.Description))
                                {
                                    driver.Description = driver.DriverName;
                                }
                                driver.DescriptionView.Add(new Run(driver.Description));
                            }

                            // Marked downloaded when the log has an entry with the same file name.
                            if (checkIskDriverItemDownloaded(driver))
                            {
                                driver.isHaveDownloaded = true;
                            }
                            else
                            {
                                driver.isHaveDownloaded = false;
                            }

                            if (lastestDriverDict != null && lastestDriverDict.ContainsKey(categoryName))
                            {
                                // A driver is latest only when exactly one entry of the same
                                // category in the filtered list has its Id and Version; zero or
                                // two matches leave it unmarked.
                                if (lastestDriverDict[categoryName].Where(f => (f.Id == fobd.Id && f.Version == fobd.Version)).Count() == 1)
                                {
                                    driver.isLastestUpdatableDriver = true;
                                    // Latest drivers go to the front, so they end up in reverse
                                    // order: drivers A, B, C with A and C latest give C, A, B.
                                    dc.BriveriaDrivers.Insert(0, driver);

                                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "Red mark: " + driver.DriverName + ", ver: " + driver.Version, "GetDriverDownloadListV2Async");
                                }
                                else
                                {
                                    driver.isLastestUpdatableDriver = false;
                                    dc.BriveriaDrivers.Add(driver);
                                }
                            }
                            else
                            {
                                driver.isLastestUpdatableDriver = false;
                                dc.BriveriaDrivers.Add(driver);
                            }
                        }
                    }

                    // Wraps the category together with the download manager; this view model is
                    // what the lists and the search work with.
                    DriverCategoryVM driverCategory = new DriverCategoryVM(dc, DriverDownloadManager.Instance);
                    // Removing before adding keeps this instance subscribed only once even if the
                    // handler was already attached.
                    this.SearchTextChangedHandlers -= driverCategory.searchBox_text_changed_eventHandler;
                    this.SearchTextChangedHandlers += driverCategory.searchBox_text_changed_eventHandler;


                    allDriverCategoryList.Add(driverCategory);
                }

                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out, "GetDriverDownloadListV2Async");
            }
            catch (Exception e)
            {
                LiveUpdateManager.Instance.MetroEventLogger(
                    LOG_LEVEL.CRITICAL,
                    className,
                    e.Message,
                    "GetDriverDownloadListV2Async",
                    e.StackTrace);
            }
        }

        /// <summary>
        /// Requests the full list with enable_update_fileter false and copies each category's files
        /// into a new list under the category name.
        /// </summary>
        private async Task<Dictionary<string, List<FileObjectData>>> getAllUpdatableDriverDict()
        {
            var allDrivers = new Dictionary<string, List<FileObjectData>>();

            try
            {
                var driverDownloadListV2 = await LiveUpdateManager.Instance.GetDriverDownloadListV2(new GetDriverListRequest()
                {
                    oid = this.oid,
                    ln = this.currentLang,
                    modelname = this.modelName,
                    enable_update_fileter = false
                }, this.currentWebApiRegion);

                // A null response is logged here; reading Status next then throws, the catch logs
                // it and the empty dictionary is returned.
                if (driverDownloadListV2 == null)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(
                        LOG_LEVEL.DEBUG,
                        className,
                        "Get driver error: driverList is null",
                        "getAllUpdatableDriverDict");
                }
                else
                {
                    LiveUpdateManager.Instance.MetroEventLogger(
                        LOG_LEVEL.DEBUG,
                        className,
                        "driverDownloadListV2: " + driverDownloadListV2.Status,
                        "getAllUpdatableDriverDict");
                }

                if (driverDownloadListV2.Status == "SUCCESS")
                {
                    foreach (var fo in driverDownloadListV2.Result.Obj)
                    {
                        // Add throws on a repeated category name; the catch then returns the
                        // categories added before it.
                        allDrivers.Add(fo.Name, new List<FileObjectData>(fo.Files));
                    }
                }
                else
                {
                    LiveUpdateManager.Instance.MetroEventLogger(
                        LOG_LEVEL.CRITICAL,
                        className,
                        "Get driver error: " + driverDownloadListV2.Status,
                        "getAllUpdatableDriverDict");
                }
            }
            catch (Exception e)
            {
                LiveUpdateManager.Instance.MetroEventLogger(
                    LOG_LEVEL.CRITICAL,
                    className,
                    e.Message,
                    "getAllUpdatableDriverDict",
                    e.StackTrace);
            }

            return allDrivers;
        }

        /// <summary>
        /// Same request as getAllUpdatableDriverDict but with enable_update_fileter true; the
        /// result is used only to mark latest drivers.
        /// </summary>
        private async Task<Dictionary<string, List<FileObjectData>>> getLastestDriverDict()
        {
            var lastestDrivers = new Dictionary<string, List<FileObjectData>>();

            try
            {
                var driverDownloadListV2 = await LiveUpdateManager.Instance.GetDriverDownloadListV2(new GetDriverListRequest()
                {
                    oid = this.oid,
                    ln = this.currentLang,
                    modelname = this.modelName,
                    enable_update_fileter = true
                }, this.currentWebApiRegion);

                if (driverDownloadListV2 == null)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(
                        LOG_LEVEL.DEBUG,
                        className,
                        "Get driver error: driverList is null",
                        "getLastestDriverDict");
                }
                else
                {
                    LiveUpdateManager.Instance.MetroEventLogger(
                        LOG_LEVEL.DEBUG,
                        className,
                        "driverDownloadListV2: " + driverDownloadListV2.Status,
                        "getLastestDriverDict");
                }

                if (driverDownloadListV2.Status == "SUCCESS")
                {
                    foreach (var fo in driverDownloadListV2.Result.Obj)
                    {
                        lastestDrivers.Add(fo.Name, new List<FileObjectData>(fo.Files));
                    }

                    // Only on success is the tab count updated, with Result.Count from the service
                    // rather than the number of files read here.
                    LiveUpdateManager.Instance.lvm.setDriverToolPageCountAtTab(driverDownloadListV2.Result.Count);
                }
                else
                {
                    LiveUpdateManager.Instance.MetroEventLogger(
                        LOG_LEVEL.CRITICAL,
                        className,
                        "Get lastUpdatable driver error: " + driverDownloadListV2.Status,
                        "getLastestDriverDict");
                }
            }
            catch (Exception e)
            {
                LiveUpdateManager.Instance.MetroEventLogger(
                    LOG_LEVEL.CRITICAL,
                    className,
                    e.Message,
                    "getLastestDriverDict",
                    e.StackTrace);
            }

            return lastestDrivers;
        }

        /// <summary>
        /// Returns true when the download log holds an entry whose FileName equals the last segment
        /// of the driver URL, ignoring case; an entry with an empty FileName never counts.
        /// </summary>
        private bool checkIskDriverItemDownloaded(DriverInfo di)
        {
            try
            {
                // Path.GetFileName keeps what follows the last slash, so a URL whose last segment
                // is setup.exe gives setup.exe.
                var driverFileName = Path.GetFileName(di.UriFilterQueryString);

                // A log entry with a null FileName throws here, and the catch then returns false
                // for the whole check.
                DriverDownloadLog d =
                    _driverDownloadLogList.FirstOrDefault(l => l.FileName.ToLower() == (driverFileName.ToLower()));

                if (d == null)
                    return false;

                // Entries restored without a FileName key carry an empty name; a URL ending in a
                // slash also yields an empty name and would match them, and this check turns that
                // match into false.
                if (string.IsNullOrEmpty(d.FileName))
                    return false;

                return true;
            }
            catch (Exception e)
            {
                LiveUpdateManager.Instance.MetroEventLogger(
                    LOG_LEVEL.ERROR,
                    className,
                    e.Message,
                    "checkIskDriverItemDownloaded",
                    e.StackTrace);
            }

            return false;
        }

        /// <summary>
        /// Roaming application-data folder of the current user.
        /// </summary>
        private string GetApplicationDataPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        }

        /// <summary>
        /// Moves download-log entries stored as a JSON array string under the LocalSettings key
        /// driverDownloadLog into DriverDownloadManager, one WriteDriverDownloadLog call per
        /// object, then removes the key.
        /// </summary>
        private async Task restoreLogFileFromLocalSetting()
        {
            try
            {
                var localSettings = ApplicationData.Current.LocalSettings;
                JsonArray jsonArray = new JsonArray();

                // No key means there is nothing to move.
                if (!localSettings.Values.ContainsKey("driverDownloadLog"))
                {
                    LiveUpdateManager.Instance.MetroEventLogger(
                        LOG_LEVEL.INFO,
                        className,
                        "Driver download log is not exists at localsetting",
                        "restoreLogFileFromLocalSetting");
                    return;
                }
                else if (!JsonArray.TryParse(localSettings.Values["driverDownloadLog"].ToString(), out jsonArray))
                {
                    LiveUpdateManager.Instance.MetroEventLogger(
                        LOG_LEVEL.INFO,
                        className,
                        "Driver download log is empty at localsetting",
                        "restoreLogFileFromLocalSetting");

                    // A value that is not a JSON array is dropped, so it is not parsed again on
                    // the next start.
                    localSettings.Values.Remove("driverDownloadLog");
                    return;
                }

                // Convert old log file to new format.
                foreach (var v in jsonArray)
                {
                    // Elements that are not objects are skipped.
                    if (v.ValueType == JsonValueType.Object)
                    {
                        var objV = v.GetObject();

                        // These five fields must exist as strings; a missing or non-string field
                        // throws, the key is then kept, and the whole array is tried again on the
                        // next init. FileName is optional and defaults to empty.
                        string name = objV["Name"].GetString();
                        string version = objV["Version"].GetString();
                        string downloadTime = objV["DownloadTime"].GetString();
                        string size = objV["Size"].GetString();
                        string description = objV["Description"].GetString();
                        string fileName = string.Empty;
                        if (objV.ContainsKey("FileName"))
                        {
                            fileName = objV["FileName"].GetString();
                        }

                        // Each write is awaited before the next, keeping the array order.
                        await DriverDownloadManager.Instance.WriteDriverDownloadLog(new DriverDownloadLog()
                        {
                            Name = name,
                            Version = version,
                            DownloadTime = downloadTime,
                            Size = size,
                            Description = description,
                            DescriptionRaw = description,
                            FileName = fileName
                        });
                    }
                }


                // Remove driver download log in local setting after log is restored.
                localSettings.Values.Remove("driverDownloadLog");
            }
            catch (Exception e)
            {
                LiveUpdateManager.Instance.MetroEventLogger(
                        LOG_LEVEL.CRITICAL,
                        className,
                        e.Message,
                        "restoreLogFileFromLocalSetting",
                        e.StackTrace);
            }
        }

        /// <summary>
        /// Turns the plain JSON log into the encrypted log: the plain file is read, checked as a
        /// JSON array, encrypted with AESEncryptManager, written to the encrypted file, and then
        /// deleted.
        /// </summary>
        private async Task restorePrevVersionLogFile()
        {
            try
            {
                string appFolderPath = Path.Combine(GetApplicationDataPath(), appFolderName);
                var exists = Directory.Exists(appFolderPath);

                var prevLogFullPath = Path.Combine(appFolderPath, prevLogFileName);
                var encLogFullPath = Path.Combine(appFolderPath, encLogFileName);

                string content = string.Empty;
                // No plain file means there is nothing to do; this also covers a missing folder.
                if (!File.Exists(prevLogFullPath))
                {
                    LiveUpdateManager.Instance.MetroEventLogger(
                        LOG_LEVEL.INFO,
                        className,
                        prevLogFileName + " not exists",
                        "restorePrevVersionLogFile");

                    return;
                }
                else
                {
                    using (FileStream fs = File.Open(prevLogFullPath, FileMode.OpenOrCreate))
                    {
                        using (StreamReader sr = new StreamReader(fs, Encoding.UTF8, false))
                        {
                            content = await sr.ReadToEndAsync();
                        }
                    }
                }

                // An empty plain file is deleted without creating the encrypted file.
                if (string.IsNullOrEmpty(content))
                {
                    LiveUpdateManager.Instance.MetroEventLogger(
                        LOG_LEVEL.INFO,
                        className,
                        prevLogFileName + " is a empty file",
                        "restorePrevVersionLogFile");

                    File.Delete(prevLogFullPath);
                    return;
                }
                else
                {
                    JsonArray jsonArray = new JsonArray();
                    // Content that is not a JSON array is dropped along with the file.
                    if (!JsonArray.TryParse(content, out jsonArray))
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(
                        LOG_LEVEL.INFO,
                        className,
                        prevLogFileName + " has wrong data format",
                        "restorePrevVersionLogFile");

                        File.Delete(prevLogFullPath);
                        return;
                    }
                    else
                    {
                        // When an encrypted log already exists it is kept as it is; the plain file
                        // is deleted and its entries are not merged.
                        if (File.Exists(encLogFullPath))
                        {
                            LiveUpdateManager.Instance.MetroEventLogger(
                        LOG_LEVEL.INFO,
                        className,
                        encLogFileName + " has exists!",
                        "restorePrevVersionLogFile");

                            File.Delete(prevLogFullPath);
                            return;
                        }
                        else
                        {
                            using (FileStream fs = File.Open(encLogFullPath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
                            {
                                using (StreamWriter sw = new StreamWriter(fs))
                                {
                                    // The array is serialized again, so whitespace from the plain
                                    // file is not kept.
                                    var plainContent = jsonArray.ToString();
                                    var aesProvider = new AESEncryptManager();
                                    string encryptContent = aesProvider.Encrypt(plainContent);

                                    await sw.WriteAsync(encryptContent);
                                    sw.Close();
                                    sw.Dispose();
                                }
                            }

                            // Deleted only after the encrypted file is written; an exception
                            // before this point leaves the plain file for the next init.
                            File.Delete(prevLogFullPath);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LiveUpdateManager.Instance.MetroEventLogger(
                        LOG_LEVEL.CRITICAL,
                        className,
                        e.Message,
                        "restorePrevVersionLogFile",
                        e.StackTrace);
            }
        }

        /// <summary>
        /// Replaces DriverDownloadLogList with the entries decrypted from the encrypted log file
        /// and hides the separator under the last entry.
        /// </summary>
        private async Task GetDriverDownloadLogAsync()
        {
            string func = "GetDriverDownloadLogAsync";
            LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, func);

            try
            {
                // Get folder path.
                string appFolderPath = Path.Combine(GetApplicationDataPath(), appFolderName);
                var exists = Directory.Exists(appFolderPath);

                // Find file path for the encrypted log and read it.
                string fileFullPath = Path.Combine(appFolderPath, encLogFileName);
                string encContent = string.Empty;
                string plainContent = string.Empty;

                // A missing or empty file hides the log section and leaves the list unchanged;
                // these early returns skip the closing In/Out log line.
                if (!File.Exists(fileFullPath))
                {
                    this.DriverLogSectionVisibility = Visibility.Collapsed;

                    LiveUpdateManager.Instance.MetroEventLogger(
                        LOG_LEVEL.INFO,
                        className,
                        "Driver download log is empty",
                        func);

                    return;
                }
                else
                {
                    using (FileStream fs = File.Open(fileFullPath, FileMode.OpenOrCreate))
                    {
                        using (StreamReader sr = new StreamReader(fs, Encoding.UTF8, false))
                        {
                            encContent = await sr.ReadToEndAsync();
                        }
                    }
                }

                if (string.IsNullOrEmpty(encContent))
                {
                    this.DriverLogSectionVisibility = Visibility.Collapsed;

                    LiveUpdateManager.Instance.MetroEventLogger(
                        LOG_LEVEL.INFO,
                        className,
                        "Driver download log is empty",
                        func);

                    return;
                }
                else
                {
                    // Cleared before decrypting, so a failed decrypt leaves the list empty rather
                    // than holding earlier entries.
                    this._driverDownloadLogList.Clear();

                    var aesProvider = new AESEncryptManager();

                    plainContent = aesProvider.Decrypt(encContent);

                    // Decrypt reports failure with the string ERROR; the unreadable file is
                    // deleted, so the next start begins with an empty log.
                    if (plainContent == "ERROR")
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(
                        LOG_LEVEL.ERROR,
                        className,
                        "Driver download log decrypt failed",
                        func);

                        File.Delete(fileFullPath);

                        return;
                    }

                    // Parse throws on invalid JSON, and an entry missing a required string field
                    // throws inside the loop; either way the catch hides the log section and keeps
                    // whatever entries were added before.
                    foreach (var v in JsonArray.Parse(plainContent))
                    {
                        if (v.ValueType == JsonValueType.Object)
                        {
                            var objV = v.GetObject();

                            string name = objV["Name"].GetString();
                            string version = objV["Version"].GetString();
                            string downloadTime = objV["DownloadTime"].GetString();
                            string size = objV["Size"].GetString();
                            string description = objV["Description"].GetString();
                            string fileName = string.Empty;
                            if (objV.ContainsKey("FileName"))
                            {
                                fileName = objV["FileName"].GetString();
                            }

                            var newDriverDownloadLog = new DriverDownloadLog()
                                {
                                    Name = name,
                                    Version = version,
                                    DownloadTime = downloadTime,
                                    Size = size,
                                    Description = description,
                                    DescriptionRaw = description,
                                    FileName = fileName
                                };

                            // Same fallback as for drivers: the parsed view, else the raw
                            // description, else the name.
                            newDriverDownloadLog.DescriptionView = DriverToolManager.Instance.GetDriverDescription(description);
                            if (newDriverDownloadLog.DescriptionView.Count == 0)
                            {
                                if (string.IsNullOrWhiteSpace(newDriverDownloadLog.Description))
                                {
                                    newDriverDownloadLog.Description = newDriverDownloadLog.Name;
                                }
                                newDriverDownloadLog.DescriptionView.Add(new Run(newDriverDownloadLog.Description));
                            }

                            this._driverDownloadLogList.Add(newDriverDownloadLog);
                        }
                    }

                    // With three entries, only the third has IsShowSeperateLine collapsed.
                    if (this._driverDownloadLogList.LastOrDefault() != null)
                    {
                        this._driverDownloadLogList.Last().IsShowSeperateLine = Visibility.Collapsed;
                    }
                }
            }
            catch (Exception e)
            {
                this.DriverLogSectionVisibility = Visibility.Collapsed;

                LiveUpdateManager.Instance.MetroEventLogger(
                    LOG_LEVEL.CRITICAL,
                    className,
                    e.Message,
                    func,
                    e.StackTrace);
            }

            LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out, func);
            return;
        }

        /// <summary>
        /// Only suppresses finalization; it releases nothing and swallows any exception.
        /// </summary>
        public void Dispose()
        {
            try
            {
                GC.SuppressFinalize(this);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Shows the bar and puts the newest downloaded item first.
        /// </summary>
        public void showDownloadedItemBar(DriverInfoVM downloadedItem)
        {
            this.BlackBarVM.IsShowBlackBar = Visibility.Visible;
            this.BlackBarVM.DownloadedDriverList.Insert(0, downloadedItem);
        }

        /// <summary>
        /// Hides the bar; DownloadedDriverList keeps its items.
        /// </summary>
        public void closeDownloadedItemBar()
        {
            this.BlackBarVM.IsShowBlackBar = Visibility.Collapsed;
        }


        /// <summary>
        /// Returns whether a download that needs the dialog may go on: true at once on a mini PC,
        /// otherwise the answer stored after the dialog.
        /// </summary>
        public async Task<bool> showDialogForDownloadBIOS(LOWBATTERY_DIALOG_FORMAT dialogFormat)
        {
            string funcName = "showDialogForDownloadBIOS";

            if (DriverToolManager.Instance.IsMiniPC == true)
            {
                LiveUpdateManager.Instance.MetroEventLogger(
                    LOG_LEVEL.INFO,
                    className,
                    "IsMiniPC true. Ignore DOWNLOAD_BIOS dialog.",
                    funcName);

                return true;
            }

            // Reset before requesting the dialog, so a signal left over from an earlier dialog
            // cannot end this wait early.
            this.flowControlResetEvent.Reset();
            // Asks LiveUpdateManager to move to the DLG_LOWBATTERY dialog state with the given
            // format.
            LiveUpdateManager.Instance.directToNextState(DIALGENUM.DLG_LOWBATTERY, dialogFormat);


            // The blocking WaitOne runs on a thread-pool thread, so the caller awaits instead of
            // blocking its own thread while the dialog is open.
            return await Task.Run(() =>
            {
                // This local hides the field of the same name; it starts true, which is the result
                // when an exception is caught before either branch assigns it.
                bool isContinueDownload = true;

                try
                {
                    this.flowControlResetEvent.WaitOne();

                    // When the event reports that the flow may not continue, false is returned
                    // without reading or resetting the field.
                    if (!this.flowControlResetEvent.CheckCanContinue())
                    {
                        return false;
                    }

                    if (this.isContinueDownload == Download_FLOW_CONTROL.CONTINUE_DOWNLOAD)
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(
                                LOG_LEVEL.INFO,
                                className,
                                "Continue after DOWNLOAD_BIOS dialog",
                                funcName);
                        isContinueDownload = true;
                    }
                    else
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(
                                LOG_LEVEL.INFO,
                                className,
                                "Cancel after DOWNLOAD_BIOS dialog",
                                funcName);
                        isContinueDownload = false;
                    }

                    // Reset to cancel, so the next dialog has to store its own answer.
                    this.isContinueDownload = Download_FLOW_CONTROL.CANCEL_DOWNLOAD;
                }
                catch (Exception e)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(
                        LOG_LEVEL.CRITICAL,
                        className,
                        e.Message,
                        funcName,
                        e.StackTrace);
                }

                return isContinueDownload;
            });
        }
    }
}
