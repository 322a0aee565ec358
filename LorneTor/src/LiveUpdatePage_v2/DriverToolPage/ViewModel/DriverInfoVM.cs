/*
 * Backs one driver row in a driver download list. It holds a DriverInfo, exposes the row's
 * download button as a bindable command, and decides whether the row is visible from a checkbox
 * state and a search keyword. A single-driver click checks the connection and asks for
 * confirmation on BIOS categories. It then either launches a store link or asks for a folder,
 * downloads through a WebClient into a .part file and renames that file to its final name. A
 * second command downloads to a path supplied as the command parameter and skips drivers already
 * registered with the shared download manager. After a success a history entry is written and the
 * driver's callback receives the target folder.
 */
using LorneTor.LiveUpdatePage_v2.DriverToolPage.Model;
using LorneTor.LiveUpdatePage_v2.Interface;
using LorneTor.LiveUpdatePage_v2.SubPage;
using LorneTor.Service;
using LiveUpdate.LiveUpdatePage_v2.Managers;
using System;
using System.ComponentModel;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using Windows.UI.Popups;

namespace LorneTor.LiveUpdatePage_v2.DriverToolPage.ViewModel
{
    /// <summary>
    /// Each instance owns its own WebClient and button commands. The download manager passed in
    /// keeps the list of drivers currently downloading: downloadDriverProgress fills that list and
    /// OneDownloadDriverCmd queries it.
    /// </summary>
    public class DriverInfoVM : IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Passed as the source name to the logger calls in this class.
        /// </summary>
        const string className = "DriverInfoVM";
        /// <summary>
        /// Set once in the constructor and read by nearly every method here, so it must not be null
        /// for any command to work.
        /// </summary>
        public DriverInfo Driver { get; set; }
        /// <summary>
        /// Backing field for DownloadDriverCmd. Replacing the command through the property raises
        /// PropertyChanged, so a bound button picks up the new action.
        /// </summary>
        ICommand downloadDriverCmd;
        public ICommand DownloadDriverCmd { get { return downloadDriverCmd; }
            set
            {
                downloadDriverCmd = value;
                OnPropertyChanged("DownloadDriverCmd");
            }
        }
        /// <summary>
        /// Assigned once in the constructor and has no change notification, so it must be set
        /// before the view binds to it.
        /// </summary>
        public ICommand OneDownloadDriverCmd { get; set; }
        /// <summary>
        /// Result of the last checkbox call. It is UnCheck when the filter is off, and CanShow or
        /// NotShow depending on whether this driver is the latest updatable one.
        /// </summary>
        LastDriverShowStatusEnum lastDriverVisibilityEnum;
        /// <summary>
        /// Result of the last search. It is combined with the checkbox state only in
        /// modifyVisibilityState.
        /// </summary>
        ContainKeywordStatusEnum keywordVisibilityEnum;
        public event EventHandler IconChangeEventHandler;
        /// <summary>
        /// Raised with a null sender and null arguments at the start of each single-driver download
        /// command, before the connection check.
        /// </summary>
        public event EventHandler GetFocusEventHandler;
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Visible only when the driver was flagged as the latest updatable one at construction.
        /// checkBoxHandler reads it to choose between CanShow and NotShow. It raises no change
        /// notification.
        /// </summary>
        public Visibility IsLastestUpdatableVersion { get; set; }
        /// <summary>
        /// One client per row, used by startDownload for the actual file transfer.
        /// </summary>
        System.Net.WebClient WebDownloader;
        string iconNarratorStr = "icon";
        /// <summary>
        /// Folder of the last successful download, set in downloadDriverProgress and handed to
        /// Driver.callEventCallback. It stays empty until a download returns OK.
        /// </summary>
        public string temp_fullPath = String.Empty;

        Visibility isVisibility;
        Visibility isShowSeperateLine;
        /// <summary>
        /// Shared manager passed in by the caller. It tracks the drivers in progress and receives
        /// the download history entries.
        /// </summary>
        IitemDownloadManager ItemDownloadManager { get; set; }
        /// <summary>
        /// Button captions built in the constructor. resetDownloadDriverCmd puts this one into
        /// Driver.DownloadBtnTxt, and setDwonloadDriverCmd puts OpenFolderStr there.
        /// </summary>
        string DownloadDriverStr = "";
        string OpenFolderStr = "";
        #region Sort button hierarchy logic 
        /// <summary>
        /// Row visibility. Outside the constructor only modifyVisibilityState writes it, and the
        /// setter raises PropertyChanged so the bound row collapses or reappears.
        /// </summary>
        public Visibility IsVisibility
        {
            get
            {
                return isVisibility;
            }
            set
            {
                isVisibility = value;
                OnPropertyChanged("IsVisibility");
            }
        }
        public Visibility IsShowSeperateLine
        {
            get
            {
                return isShowSeperateLine;
            }
            set
            {
                isShowSeperateLine = value;
                OnPropertyChanged("IsShowSeperateLine");
            }
        }
        /// <summary>
        /// Accessible text for the row's arrow icon. The constructor sets it from a localized
        /// resource.
        /// </summary>
        public String IconNarratorStr
        {
            get
            {
                return iconNarratorStr;
            }
            set
            {
                iconNarratorStr = value;
                OnPropertyChanged("IconNarratorStr");
            }
        }
        #endregion
        /// <summary>
        /// Leaves Driver, both commands, the manager and WebDownloader at null, so only the other
        /// constructor produces a usable row.
        /// </summary>
        public DriverInfoVM()
        {
        }

        /// <summary>
        /// Everything runs inside one try block. If any step throws, for example a null driver, the
        /// error is logged and the object keeps whatever was assigned before that step.
        /// </summary>
        public DriverInfoVM(DriverInfo driver, IitemDownloadManager itemDownloadManager)
        {
            try
            {
                Driver = driver;
                ItemDownloadManager = itemDownloadManager;
                IsLastestUpdatableVersion = System.Windows.Visibility.Collapsed;

                // The starting state is visible with both filters neutral (UnCheck and CanShow),
                // which is the same result modifyVisibilityState would give for those values.
                isVisibility = System.Windows.Visibility.Visible;
                lastDriverVisibilityEnum = LastDriverShowStatusEnum.UnCheck;
                keywordVisibilityEnum = ContainKeywordStatusEnum.CanShow;

                // Each caption is the driver name, a space, and a localized suffix. For example, a
                // driver named "HD Audio" gets "HD Audio " followed by the download text.
                DownloadDriverStr = this.Driver.DriverName + " " + LiveUpdateManager.Instance.resourceLoader.GetString("WerDownloadBtnStr");
                OpenFolderStr = this.Driver.DriverName + " " + LiveUpdateManager.Instance.resourceLoader.GetString("OpenFolderBtnStr");

                IconNarratorStr = LiveUpdateManager.Instance.resourceLoader.GetString("ArrowIconNarratorStr");

                if (Driver.isLastestUpdatableDriver)
                {
                    IsLastestUpdatableVersion = System.Windows.Visibility.Visible;
                }
                // Single-driver download. It is an async lambda passed as an Action, so
                // RelayCommand.Execute returns at the first await. The lambda's own try/catch is
                // what logs any failure.
                this.DownloadDriverCmd = new RelayCommand(async () =>
                {
                    try
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "[UI][Button] Latest - Download a driver: (" + this.Driver.DriverName + ", " + this.Driver.Version + ").", "Execute", null);
                        this.GetFocusEventHandler?.Invoke(null, null);



                        bool isDownloadSuccess = false;

                        // With no connection, the no-internet dialog state is entered and nothing
                        // else runs, so the button state is left untouched.
                        if (!LiveUpdateManager.Instance.CheckInternetStatusAsync())
                        {
                            LiveUpdateManager.Instance.directToNextState(DIALGENUM.DLG_NOOINTERNETCONTROL, null);
                            return;
                        }

                        // Defaults to true so non-BIOS drivers skip any confirmation. For a BIOS
                        // category the dialog's answer decides. "BIOS Update" categories get the
                        // installer confirmation, and any other BIOS category gets the other
                        // dialog format.
                        bool showDownloadBIOSDlg = true;
                        if (Driver.Category.Contains("BIOS")) // Check update
                        {

                            if (Driver.Category.Contains("BIOS Update")) // Check update
                            {
                                showDownloadBIOSDlg = await LiveUpdateManager.Instance.utm.showDialogForDownloadBIOS(LOWBATTERY_DIALOG_FORMAT.DOWNLOAD_BIOS_INSTALLER_CONFIRM);
                            }
                            else // Backup/Recover
                            {
                                showDownloadBIOSDlg = await LiveUpdateManager.Instance.utm.showDialogForDownloadBIOS(LOWBATTERY_DIALOG_FORMAT.DOWNLOAD_BIOS_AS_CONFIRM);
                            }
                        }
                        if (showDownloadBIOSDlg)
                        {
                            // A version containing "ms store" in any letter case is handled by
                            // launching Driver.Uri instead of downloading a file.
                            if (this.Driver.Version.ToLower().Contains("ms store"))
                            {
                                isDownloadSuccess = await this.openMsStoreDriver_Click();
                            }
                            else
                            {
                                // The row switches to its progress look before the folder dialog
                                // opens. It is restored afterwards whatever happens, including
                                // when the dialog is cancelled.
                                Driver.IsShowButton = System.Windows.Visibility.Collapsed;
                                Driver.IsShowDownload = System.Windows.Visibility.Visible;
                                Driver.IsDownloadAvaliable = false;
                                String destinationFolder = chooseFileFolder();
                                // An empty folder means the dialog was cancelled or failed. No
                                // download runs and isDownloadSuccess stays false.
                                if (!String.IsNullOrEmpty(destinationFolder))
                                {
                                    isDownloadSuccess = await this.DownloadDriverBtn_Click(destinationFolder);
                                }
                                Driver.IsShowButton = System.Windows.Visibility.Visible;
                                Driver.IsShowDownload = System.Windows.Visibility.Collapsed;
                                Driver.IsDownloadAvaliable = true;
                            }
                        }
                        else
                        {
                            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, Driver.DriverName + " cancel after DownloadBIOS dialog. Return", "DriverInfoVM:DownloadDriverCmd");
                            isDownloadSuccess = false;
                        }
                        // Only a successful download or store launch writes the history entry and
                        // passes temp_fullPath to the driver's callback. After a store launch,
                        // temp_fullPath still holds whatever an earlier download left, or empty.
                        if (isDownloadSuccess) {
                            procedueAfterDownloadSuccessifully();                       
                            Driver.callEventCallback(this.temp_fullPath);
                        }
                    }
                    catch (Exception exp)
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, exp.Message, "DriverInfoVM:DownloadDriverCmd", exp.StackTrace);
                    }
                });

                // Multi-driver download. The target folder arrives as the command parameter, and
                // there is no connection check, no BIOS confirmation, no store branch and no
                // folder dialog.
                this.OneDownloadDriverCmd = new OneBtnDownloadCommand(async (_path) => {
                    try
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "[UI][Button][Invoked] Latest - Download all latest drivers. Including (" + this.Driver.DriverName + ", " + this.Driver.Version + ").", "Execute");

                        // A driver already registered by downloadDriverProgress is skipped, so the
                        // same file is not fetched twice at once. The lookup key is the driver's
                        // name, version and description.
                        if (ItemDownloadManager.getDownloadingDriver(this.Driver.DriverName, this.Driver.Version, this.Driver.Description) != null)
                        {
                            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, this.Driver.DriverName + " has been downloading, don't join to oneButton download.", "DriverInfoVM:OneDownloadDriverCmd");
                            return;
                        }
                        bool isDownloadSuccess = false;
                        Driver.IsShowButton = System.Windows.Visibility.Collapsed;
                        Driver.IsShowDownload = System.Windows.Visibility.Visible;
                        Driver.IsDownloadAvaliable = false;
                        // A null or empty parameter leaves isDownloadSuccess false. The button
                        // passes through its progress state and back, and nothing is logged.
                        if (!String.IsNullOrEmpty(_path))
                        {
                            isDownloadSuccess = await this.DownloadDriverBtn_Click(_path);
                        }
                        Driver.IsShowButton = System.Windows.Visibility.Visible;
                        Driver.IsShowDownload = System.Windows.Visibility.Collapsed;
                        Driver.IsDownloadAvaliable = true;
                        if (isDownloadSuccess)
                        {   
                            procedueAfterDownloadSuccessifully();
                            Driver.callEventCallback(this.temp_fullPath);                       
                            // Only this command calls controlOneDownloadBtnEnable, and only after
                            // a success. utm is null-checked here, unlike in the single-driver
                            // command.
                            LiveUpdateManager.Instance.utm?.controlOneDownloadBtnEnable();
                        }
                    }
                    catch (Exception exp)
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, exp.Message, "DriverInfoVM:OneDownloadDriverCmd", exp.StackTrace);
                    }
                });

                // Removing the handler before adding it keeps at most one subscription on this
                // client.
                this.WebDownloader = new System.Net.WebClient();
                this.WebDownloader.DownloadFileCompleted -= WebDownloader_DownloadFileCompleted;
                this.WebDownloader.DownloadFileCompleted += WebDownloader_DownloadFileCompleted;
            }
            catch (Exception exp)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, exp.Message, className, exp.StackTrace);
            }

        }
        /// <summary>
        /// Turns the button into an "open folder" button. The caption becomes OpenFolderStr, and
        /// the new command opens fullPath in Explorer. Assigning through DownloadDriverCmd raises
        /// PropertyChanged, so a bound button switches commands.
        /// </summary>
        public void setDwonloadDriverCmd(string fullPath)
        {
            Driver.DownloadBtnTxt = this.OpenFolderStr;
            this.DownloadDriverCmd = new RelayCommand(() =>
            {
                try
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "[UI][Button] Latest - Launch explorer.", "Execute");
                    OpenDriverLocation_Click(fullPath);
                }
                catch (Exception exp)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, exp.Message, "setDwonloadDriverCmd:DownloadDriverCmd", exp.StackTrace);
                }
            });
        }
        /// <summary>
        /// Restores the download caption and a download command that matches the constructor's one
        /// except for the BIOS test. Here any BIOS category containing "Update" gets the installer
        /// confirmation, so both "BIOS Update" and "BIOS Firmware Update" do.
        /// </summary>
        public void resetDownloadDriverCmd()
        {
            Driver.DownloadBtnTxt = this.DownloadDriverStr;
            this.DownloadDriverCmd = new RelayCommand(async () =>
            {
                try
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "[UI][Button] Latest - Download a driver: (" + this.Driver.DriverName + ", " + this.Driver.Version + ").", "Execute");
                    this.GetFocusEventHandler?.Invoke(null, null);

                    bool isDownloadSuccess = false;
                   
                    if (!LiveUpdateManager.Instance.CheckInternetStatusAsync())
                    {
                        LiveUpdateManager.Instance.directToNextState(DIALGENUM.DLG_NOOINTERNETCONTROL, null);
                        return;
                    }

                    bool showDownloadBIOSDlg = true;
                    if (Driver.Category.Contains("BIOS")) // Check update
                    {

                        if (Driver.Category.Contains("Update")) // Check update
                        {
                            showDownloadBIOSDlg = await LiveUpdateManager.Instance.utm.showDialogForDownloadBIOS(LOWBATTERY_DIALOG_FORMAT.DOWNLOAD_BIOS_INSTALLER_CONFIRM);
                        }
                        else // Backup/Recover
                        {
                            showDownloadBIOSDlg = await LiveUpdateManager.Instance.utm.showDialogForDownloadBIOS(LOWBATTERY_DIALOG_FORMAT.DOWNLOAD_BIOS_AS_CONFIRM);
                        }
                    }
                    if (showDownloadBIOSDlg)
                    {
                        if (this.Driver.Version.ToLower().Contains("ms store"))
                        {
                            isDownloadSuccess = await this.openMsStoreDriver_Click();
                        }
                        else
                        {
                            Driver.IsShowButton = System.Windows.Visibility.Collapsed;
                            Driver.IsShowDownload = System.Windows.Visibility.Visible;
                            Driver.IsDownloadAvaliable = false;
                            String destinationFolder = chooseFileFolder();
                            if (!String.IsNullOrEmpty(destinationFolder))
                            {
                                isDownloadSuccess = await this.DownloadDriverBtn_Click(destinationFolder);
                            }
                            Driver.IsShowButton = System.Windows.Visibility.Visible;
                            Driver.IsShowDownload = System.Windows.Visibility.Collapsed;
                            Driver.IsDownloadAvaliable = true;
                        }
                    }
                    else
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, Driver.DriverName + " cancel after DownloadBIOS dialog. Return", "resetDownloadDriverCmd:DownloadDriverCmd");
                        isDownloadSuccess = false;
                    }

                    if (isDownloadSuccess)
                    {
                        procedueAfterDownloadSuccessifully();
                        Driver.callEventCallback(this.temp_fullPath);
                    }
                }
                catch (Exception exp)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, exp.Message, "resetDownloadDriverCmd:DownloadDriverCmd", exp.StackTrace);
                }
            });
        }
        /// <summary>
        /// Unchecked gives UnCheck. Checked gives CanShow for the latest updatable driver and
        /// NotShow for any other, then the combined visibility is recomputed. Example: checked on a
        /// row whose IsLastestUpdatableVersion is Collapsed gives NotShow, so the row collapses
        /// even if it matches the search.
        /// </summary>
        public void checkBoxHandler(bool isShowLastDriver)
        {
            String funcName = "checkBoxHandler";
            try
            {
                if(isShowLastDriver == false) lastDriverVisibilityEnum = LastDriverShowStatusEnum.UnCheck;
                if (isShowLastDriver == true)
                {
                    if (IsLastestUpdatableVersion == Visibility.Visible) lastDriverVisibilityEnum = LastDriverShowStatusEnum.CanShow;
                    else lastDriverVisibilityEnum = LastDriverShowStatusEnum.NotShow;
                }
                this.modifyVisibilityState();
            }
            catch (Exception exp)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, exp.Message, funcName, exp.StackTrace);
            }
        }

        /// <summary>
        /// Case-insensitive substring match on the driver name or version, using ToLower on both
        /// sides. An empty keyword also matches, because every string contains the empty string.
        /// Example: "audio" matches "HD Audio Driver", while "wlan" does not and gives NotShow.
        /// </summary>
        public void searchBoxHandler(String keyword)
        {
            String funcName = "searchBoxHandler";
            try
            {
                // Search box has not contain character
                if (String.IsNullOrEmpty(keyword))
                {
                    keywordVisibilityEnum = ContainKeywordStatusEnum.CanShow;

                }


                // Driver has containing keyword
                if (this.Driver.DriverName.ToLower().Contains(keyword.ToLower()) || this.Driver.Version.ToLower().Contains(keyword.ToLower()))
                {
                    keywordVisibilityEnum = ContainKeywordStatusEnum.CanShow;
                }
                // Driver has not containing keyword
                else
                {
                    keywordVisibilityEnum = ContainKeywordStatusEnum.NotShow;
                }
                // Each filter only updates its own field, so the row's final state always reflects
                // both the latest search and the latest checkbox call.
                this.modifyVisibilityState();
            }
            catch (Exception exp)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, exp.Message, funcName, exp.StackTrace);
            }
        }
        /// <summary>
        /// Combines both filters. A keyword miss, or NotShow from the checkbox, collapses the row.
        /// Otherwise the row shows when the keyword state is CanShow and the checkbox state is
        /// CanShow or UnCheck. Any other combination falls through to Collapsed.
        /// </summary>
        private void modifyVisibilityState()
        {
            String funcName = "modifyVisibilityState";
            try
            {
                if(keywordVisibilityEnum == ContainKeywordStatusEnum.NotShow)
                {
                    IsVisibility = System.Windows.Visibility.Collapsed;
                    return;
                }
                else 
                {
                    if(this.lastDriverVisibilityEnum == LastDriverShowStatusEnum.NotShow)
                    {
                        IsVisibility = System.Windows.Visibility.Collapsed;
                        return;
                    }
                }
                if (lastDriverVisibilityEnum == LastDriverShowStatusEnum.CanShow && keywordVisibilityEnum == ContainKeywordStatusEnum.CanShow)
                {
                    IsVisibility = System.Windows.Visibility.Visible;
                    return;
                }
                if(lastDriverVisibilityEnum == LastDriverShowStatusEnum.UnCheck && keywordVisibilityEnum == ContainKeywordStatusEnum.CanShow)
                {
                    IsVisibility = System.Windows.Visibility.Visible;
                    return;
                }
                IsVisibility = System.Windows.Visibility.Collapsed;
            }
            catch (Exception exp)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, exp.Message, funcName, exp.StackTrace);
            }
        }
        #region Function
        /// <summary>
        /// Starts explorer.exe with the path wrapped in double quotes, so a folder with spaces
        /// reaches it as one argument. Failures are only logged.
        /// </summary>
        private void OpenDriverLocation_Click(String path)
        {
            String fmtFuncName = "OpenDriverLocation_Click";
            try
            {
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, fmtFuncName);
               
                // Example: the path C:\My Drivers becomes "C:\My Drivers" with the quotes
                // included.
                string param = String.Format("\"{0}\"", path);
                System.Diagnostics.Process.Start("explorer.exe", param);
                
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out, fmtFuncName);

            }
            catch (Exception exp)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, exp.Message, fmtFuncName, exp.StackTrace);
            }
        }
        /// <summary>
        /// Builds the download history entry from the driver's current fields, sends it to the
        /// download manager and marks the driver as downloaded. FileName is the last segment of
        /// UriFilterQueryString. That is the original name, not a numbered name such as
        /// setup(1).exe that downloadDriverProgress may have chosen.
        /// </summary>
        private void procedueAfterDownloadSuccessifully()
        {
            DriverDownloadLog driverLog = new DriverDownloadLog();
            driverLog.Name = Driver.DriverName;
            driverLog.Version = Driver.Version;
            driverLog.DownloadTime = ALU_Service.Instance.g_ALUInfo.GenDateTimeString(DateTime.Now);
            driverLog.Size = Driver.DriverSize;
            driverLog.Description = Driver.Description;
            driverLog.DescriptionRaw = Driver.DescriptionRaw;
            driverLog.FileName = System.IO.Path.GetFileName(Driver.UriFilterQueryString);

            driverLog.DescriptionView = DriverToolManager.Instance.GetDriverDescription(driverLog.DescriptionRaw);
            // When the raw description yields no formatted runs, a single plain Run is added
            // instead. It uses Description, or the driver name if Description is blank or
            // whitespace.
            if (driverLog.DescriptionView.Count == 0)
            {
                if (string.IsNullOrWhiteSpace(driverLog.Description)) driverLog.Description = driverLog.Name;
                driverLog.DescriptionView.Add(new Run(driverLog.Description));
            }
            this.ItemDownloadManager.UpdateDriverLogAsync(driverLog);
            Driver.isHaveDownloaded = true;
        }
        /// <summary>
        /// Checks the connection again, then opens Driver.Uri with the system launcher while the
        /// row shows its progress state. Success means the launch call completed without an
        /// exception. A null Driver, no connection, or any exception gives false.
        /// </summary>
        private async Task<bool> openMsStoreDriver_Click()
        {
            var result = false;
            try
            {
                string funcName = "openMsStoreDriver_Click";
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, funcName);
                if (LiveUpdateManager.Instance.CheckInternetStatusAsync() == false)
                {
                    LiveUpdateManager.Instance.directToNextState(DIALGENUM.DLG_NOOINTERNETCONTROL, null);
                    return result;
                }
                result = false;

                if (this.Driver != null)
                {
                    //<BI Start> 
                    LiveUpdatePlugin.Instance.SendBI(BI.Event.Defines.BI_SUBJECTS.TALDENO_ALU, this.Driver.DriverName + "_" + this.Driver.Version, BI.Event.Defines.BI_PAGES.TALDENO_ALU_DRIVER_AVAILABLE_AREA, BI.Event.Defines.BI_BEHAVIOR.Download, 1);
                    //</BI End> 

                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "Click download button: " + this.Driver.DriverName, funcName);

                    Driver.IsShowButton = System.Windows.Visibility.Collapsed;
                    Driver.IsShowDownload = System.Windows.Visibility.Visible;
                    Driver.IsDownloadAvaliable = false;
                    
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "Launch ms store: " + this.Driver.DriverName, funcName);

                    await Windows.System.Launcher.LaunchUriAsync(new Uri(this.Driver.Uri));

                    Driver.IsShowButton = System.Windows.Visibility.Visible;
                    Driver.IsShowDownload = System.Windows.Visibility.Collapsed;
                    Driver.IsDownloadAvaliable = true;

                    result = true;

                }
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out, funcName);
            }
            catch (Exception exp)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, exp.Message, "openMsStoreDriver_Click", exp.StackTrace);
            }
            return result;
        }
        #endregion
        #region UI Controller
        /// <summary>
        /// Builds the temporary target. The file name from UriFilterQueryString has its last
        /// extension replaced by "part" and is placed in the chosen folder. Returns
        /// downloadDriverProgress's result, or false when Driver is null or anything throws.
        /// </summary>
        private async Task<bool> DownloadDriverBtn_Click(String destinationFolder)
        {
            string funcName = "DownloadDriverBtn_Click";
            try
            {
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, funcName);
                bool isDownloadSuccess = false;
                if (Driver != null)
                {
                    //<BI Start> 
                    LiveUpdatePlugin.Instance.SendBI(BI.Event.Defines.BI_SUBJECTS.TALDENO_ALU, this.Driver.DriverName + "_" + this.Driver.Version, BI.Event.Defines.BI_PAGES.TALDENO_ALU_DRIVER_AVAILABLE_AREA, BI.Event.Defines.BI_BEHAVIOR.Download, 1);
                    //</BI End> 

                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "Click download button: " + this.Driver.DriverName, funcName);
                    String fileName = System.IO.Path.GetFileName(Driver.UriFilterQueryString);
                    String fullPath = String.Empty;

                    fileName = renameToPartFile(fileName);
                    // Example: the folder C:\Drivers and the file setup.exe give
                    // C:\Drivers\setup.part, which downloadDriverProgress later renames.
                    destinationFolder = System.IO.Path.Combine(destinationFolder, fileName);
                    isDownloadSuccess = await this.downloadDriverProgress(destinationFolder);
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, this.Driver.DriverName + " download result: " + isDownloadSuccess.ToString(), funcName);
                }
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out, funcName);
                return isDownloadSuccess;
            }
            catch (Exception exp)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, exp.Message, funcName, exp.StackTrace);
            }
            return false;
        }
        /// <summary>
        /// Registers the driver as downloading for the duration of startDownload. On OK it renames
        /// the .part file to the name from UriFilterQueryString, adding (1), (2) and so on before
        /// the extension until the name is free. Returns true only when the status is OK and the
        /// .part file exists. temp_fullPath is set to the folder whenever the status is OK.
        /// </summary>
        public async Task<Boolean> downloadDriverProgress(String fileFullPathWithPart)
        {
            string funcName = "downloadDriverProgress";
            try
            {
                // This registration is what OneDownloadDriverCmd checks. startDownload catches its
                // own exceptions, so the removal after it runs on both success and failure.
                ItemDownloadManager.addDownloadingDriver(this.Driver);
                HttpStatusCode result = await this.startDownload(fileFullPathWithPart);
                ItemDownloadManager.removeDownloadingDriver(this.Driver);

                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "HttpStatusCode: " + result.ToString(), funcName);

                if (result == HttpStatusCode.OK)
                {
                    // Holds the final file name, for example setup.exe, which the next lines split
                    // into "setup" and ".exe".
                    String destinationFolder = System.IO.Path.GetFileName(Driver.UriFilterQueryString);
                    string directory = System.IO.Path.GetDirectoryName(fileFullPathWithPart);
                    string tempFilename = System.IO.Path.GetFileNameWithoutExtension(destinationFolder);
                    string extension = System.IO.Path.GetExtension(destinationFolder);
                    this.temp_fullPath = directory;
                    if (System.IO.File.Exists(fileFullPathWithPart))
                    {
                        var newPath = System.IO.Path.Combine(directory, destinationFolder);
                        int number = 1;
                        // Example: if setup.exe and setup(1).exe already exist, the loop tries
                        // setup(1).exe, then setup(2).exe, and the .part file is moved to
                        // setup(2).exe.
                        while (System.IO.File.Exists(newPath))
                        {
                            string tempFileName = string.Format("{0}({1}){2}", tempFilename, number, extension);
                            newPath = System.IO.Path.Combine(directory, tempFileName);
                            number++;
                        }
                        System.IO.File.Move(fileFullPathWithPart, newPath);
                        return true;
                    }
                }
                else
                {
                    // Any status other than OK, including the Forbidden and InternalServerError
                    // codes from startDownload, is logged with the driver name and returns false.
                    string s = ((this.Driver == null) ? string.Empty : this.Driver.DriverName);
                    LiveUpdateManager.Instance.MetroErrorCodeLogger(LOG_LEVEL.ERROR, TaldeNoErrorCode.liveupdate_lastest_01, className, "[" + s + "] statusCode: [" + result.ToString() + "]", funcName);
                    return false;
                }
            }
            catch (Exception exp)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, exp.Message, funcName, exp.StackTrace);
            }
            return false;
        }
        /// <summary>
        /// Replaces the text after the last dot with "part", so "driver.v2.zip" becomes
        /// "driver.v2.part". A name with no dot has its whole text replaced, so "readme" becomes
        /// "part". A null name ends in the catch and returns empty.
        /// </summary>
        private String renameToPartFile(String fileName)
        {
            string funcName = "renameToPartFile";
            try
            {
                string[] roots = fileName.Split('.');
                roots[roots.Length - 1] = "part";
                return string.Join(".", roots);
            }
            catch (Exception exp)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, exp.Message, funcName, exp.StackTrace);
            }
            return String.Empty;
        }
        /// <summary>
        /// Shows a modal folder picker rooted at the desktop. The selected path alone decides the
        /// result: a blank path counts as a cancel and is returned as empty, which callers test
        /// before downloading.
        /// </summary>
        private String chooseFileFolder()
        {
            String funcName = "chooseFileFolder";
            try
            {
                String destinationFolder = String.Empty;
                using (System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog())
                {
                    folderBrowserDialog.RootFolder = System.Environment.SpecialFolder.Desktop;
                    folderBrowserDialog.ShowDialog();
                    destinationFolder = folderBrowserDialog.SelectedPath;
                }
                if (string.IsNullOrWhiteSpace(destinationFolder))
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "User cancel to choose destination folder", funcName);
                    return String.Empty;
                }
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "User choose a folder path", funcName);
                return destinationFolder;
            }
            catch (Exception exp)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, exp.Message, funcName, exp.StackTrace);
            }
            return String.Empty;
        }
        /// <summary>
        /// Uses HTTP status values only as result codes. It returns Forbidden for a blank path, OK
        /// when DownloadFileTaskAsync finishes, and InternalServerError for any exception, such as
        /// a malformed Driver.Uri or a network error. No server status is read.
        /// </summary>
        private async Task<HttpStatusCode> startDownload(String fileFullPath)
        {
            var funcName = "startDownload";
            try
            {
                if (String.IsNullOrWhiteSpace(fileFullPath))
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "Invalid folder path", funcName);
                    return System.Net.HttpStatusCode.Forbidden;
                }
                Uri downloadUrl = new Uri(Driver.Uri);
                await WebDownloader.DownloadFileTaskAsync(downloadUrl, fileFullPath);
                return System.Net.HttpStatusCode.OK;
            }
            catch (Exception exp)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, exp.Message, funcName, exp.StackTrace);
            }
            return System.Net.HttpStatusCode.InternalServerError;
        }

        private void WebDownloader_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Returns the driver name as the row's text form.
        /// </summary>
        public override string ToString()
        {
            return this.Driver.DriverName;
        }

        /// <summary>
        /// Detaches the completion handler attached in the constructor. Exceptions are swallowed,
        /// for example the one raised when WebDownloader is null after the parameterless
        /// constructor.
        /// </summary>
        public void Dispose()
        {
            try
            {
                this.WebDownloader.DownloadFileCompleted -= WebDownloader_DownloadFileCompleted;
                GC.SuppressFinalize(this);
            }
            catch(Exception)
            {

            }
        }

    }
    /// <summary>
    /// Parameterless ICommand. Execute ignores its argument and calls the stored action, and with
    /// no predicate CanExecute is always true. CanExecuteChanged fires only when
    /// RaiseCanExecuteChanged is called.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;
        public event EventHandler CanExecuteChanged;

        public RelayCommand(Action execute) : this(execute, null) { }
        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            // A null action is rejected at construction, so Execute never needs to check.
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null ? true : _canExecute();
        }

        public void Execute(object parameter)
        {
            _execute();
        }

        public void RaiseCanExecuteChanged()
        {
            // Copying the delegate to a local first means that a handler removed between the null
            // check and the call cannot cause a NullReferenceException.
            var handler = this.CanExecuteChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
    /// <summary>
    /// Command for one button download; the action receives the target path as a string.
    /// </summary>
    public class OneBtnDownloadCommand : ICommand
    {
        /// <summary>
        /// Action that receives the command parameter as a string, for example the target folder of
        /// the multi-driver download.
        /// </summary>
        private readonly Action<String> _execute;
        private readonly Func<bool> _canExecute;
        public event EventHandler CanExecuteChanged;

        public OneBtnDownloadCommand(Action<String> execute) : this(execute, null) { }
        public OneBtnDownloadCommand(Action<String> execute, Func<bool> canExecute)
        {
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null ? true : _canExecute();
        }

        public void Execute(object parameter)
        {
            // The parameter is cast, not converted. A null passes through as null, which the
            // multi-driver lambda treats as no path, and a non-string value throws
            // InvalidCastException here.
            String path = (String)parameter;
            _execute(path);
        }

        public void RaiseCanExecuteChanged()
        {
            var handler = this.CanExecuteChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
