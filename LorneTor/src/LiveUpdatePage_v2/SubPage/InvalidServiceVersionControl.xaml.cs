/*
 * Shows an "update required" page whose button, after an internet check, launches an elevated
 * self-update tool chosen by the nested AsciDownloader. That choice rests on the service's version
 * string: a VER1 service, or a version in the outer class's range [V1InvalidVersion,
 * V1MinimumVersion), selects the V1 variant. AsciDownloader also has a download path that picks an
 * installer URL by version and region, asks the user for a folder, downloads to a ".part" name and
 * then renames the file to a free final name. Loaded must run before a click, since it creates the
 * downloader and attaches the click handler.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;


namespace LorneTor.LiveUpdatePage_v2.SubPage
{
    /// <summary>
    /// Interaction logic for InvalidServiceVersionControl.xaml
    /// </summary>
    public partial class InvalidServiceVersionControl : UserControl
    {
        
        /// <summary>
        /// Groups the version test, tool launch and download steps, and reads the outer class's
        /// private version constants. Most of its methods log their own exceptions and return a
        /// neutral value instead: an empty string, false or an error status.
        /// </summary>
        private class AsciDownloader
        {
            private const string className = nameof(AsciDownloader);
            private const string V3asciDriverUri = "https://downloads.vendor.example/pub/BRIVERIA/nb/Image/CustomComponent/BRIVERIASystemControlInterfaceV3/BRIVERIASystemControlInterfaceV3.exe";
            private const string V1asciDriverUri = "https://downloads.vendor.example/pub/BRIVERIA/nb/Image/CustomComponent/BRIVERIASystemControlInterface/BRIVERIASystemControlInterfaceV1.exe";

            private const string V3asciDriverCNUri = "https://downloads-cn.vendor.example/pub/BRIVERIA/nb/Image/CustomComponent/BRIVERIASystemControlInterfaceV3/BRIVERIASystemControlInterfaceV3.exe";
            private const string V1asciDriverCNUri = "https://downloads-cn.vendor.example/pub/BRIVERIA/nb/Image/CustomComponent/BRIVERIASystemControlInterface/BRIVERIASystemControlInterfaceV1.exe";

            /// <summary>
            /// Set by downloadDriverProgress to one of the four URLs above before each download.
            /// </summary>
            private string currentAsciDriverUri;


            /// <summary>
            /// It will assign with user-decided file path
            /// </summary>
            private string currentDownloadPath = string.Empty;

            public AsciDownloader()
            {
            }

            /// <summary>
            /// File should be rename for avoiding add-in driver that will invoke by host.
            /// </summary>
            private string renameToPartFile(String fileName)
            {
                try
                {
                    // Replaces only the last dot-separated part, so "Tool.exe" becomes "Tool.part"
                    // and "a.b.exe" becomes "a.b.part". A name with no dot is replaced whole by
                    // "part". A null name throws, and the method then returns an empty string.
                    String[] namePart = fileName.Split('.');
                    namePart[namePart.Length - 1] = "part";
                    return String.Join(".", namePart);
                }
                catch (Exception ex)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, nameof(renameToPartFile), ex.StackTrace);
                }
                return String.Empty;
            }

            /// <summary>
            /// Choose file destination
            /// </summary>
            private string chooseFileFolder(String uri)
            {
                try
                {
                    string location = string.Empty;
                    string path = Path.GetFileName(uri);
                    string fileFullpath = String.Empty;
                    // The target name is the URL's last segment with its extension swapped to
                    // "part", so the download never lands under the final ".exe" name.
                    String newFileName = renameToPartFile(path);

                    using (System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog())
                    {
                        folderBrowserDialog.RootFolder = Environment.SpecialFolder.Desktop;
                        // The dialog result is ignored. A cancel leaves SelectedPath empty, and
                        // the check below turns that into an empty return, which startDownload
                        // treats as an invalid path.
                        folderBrowserDialog.ShowDialog();
                        location = folderBrowserDialog.SelectedPath;
                        fileFullpath = Path.Combine(location, newFileName);
                    }
                    if (string.IsNullOrWhiteSpace(location))
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, $"User cancel to choose destination folder", nameof(chooseFileFolder));
                        return string.Empty;
                    }
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, $"User choose a folder path", nameof(chooseFileFolder));
                    return fileFullpath;
                }
                catch (Exception ex)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, nameof(chooseFileFolder), ex.StackTrace);
                }
                return string.Empty;
            }

            private async Task<HttpStatusCode> startDownload(string uri, string fileFullPath)
            {
                try
                {
                    // These status codes are local signals, not server responses. Forbidden means
                    // no destination, OK means the file was written, and InternalServerError means
                    // any exception, such as a network or write failure.
                    if (string.IsNullOrWhiteSpace(fileFullPath))
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "Invalid folder path", nameof(startDownload));
                        return HttpStatusCode.Forbidden;
                    }

                    // Stores the chosen folder, not the full file path.
                    currentDownloadPath = Path.GetDirectoryName(fileFullPath);
                    Uri downloadDriverUri = new Uri(uri);
                    WebClient webClient = new WebClient();
                    await webClient.DownloadFileTaskAsync(downloadDriverUri, fileFullPath);
                    return HttpStatusCode.OK;
                }
                catch (Exception ex)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, ex.Message, nameof(startDownload), ex.StackTrace);
                }
                return HttpStatusCode.InternalServerError;
            }

            public void InstallAsciPackage()
            {
                try
                {
                    String ServiceVersionStr = LorneTor.Service.ALU_Service.Instance.GetVersionStr();
                    string PROCESSLOCATION = Process.GetCurrentProcess().MainModule.FileName;
                    // Keeps the process path up to and including its last backslash, then appends
                    // a relative folder: "C:\App\bin\X.exe" gives "C:\App\bin\..\ModuleDll\SCI\".
                    // A path with no backslash gives index -1 + 1 = 0 and an empty prefix.
                    string EXE_PATH = System.IO.Path.Combine(PROCESSLOCATION.Substring(0, PROCESSLOCATION.LastIndexOf("\\") + 1), "..\\ModuleDll\\SCI\\");
                    string EXE_NAME = "SelfUpdate.exe";
                    // Service version might be V1 or V3
                    if (LiveUpdateManager.Instance.currentServiceVer == SERVICE_VER.VER1 ||
                        isVersionInRange(ServiceVersionStr, V1InvalidVersion, V1MinimumVersion))
                    {
                        // V1 is used for a VER1 service or when its version lies in
                        // [V1InvalidVersion, V1MinimumVersion), e.g. 3.1000.5.0. A version below
                        // or at/above that range, or one that fails to parse, takes
                        // SelfUpdate.exe. downloadDriverProgress picks its URL by the same test,
                        // so keep the two in step.
                        EXE_NAME = "SelfUpdateV1.exe";
                    }
                    else
                    {
                        EXE_NAME = "SelfUpdate.exe";
                    }
                    // The tool is named relative to the working directory, requested with the
                    // "runas" verb for elevation, and passed "/SKIPSTORE=1".
                    var proc = new Process
                    {
                        StartInfo =
                        {
                            WorkingDirectory = EXE_PATH,
                            FileName = EXE_NAME,
                            Verb = "runas",
                            Arguments = "/SKIPSTORE=1"
                        }
                    };
                    // An exception from Start, for example when elevation is declined, skips both
                    // log lines and is logged at DEBUG by the catch below.
                    if (proc.Start())
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, $"Launch {EXE_NAME} success", nameof(InstallAsciPackage));
                    }
                    else
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, $"Launch {EXE_NAME} fail", nameof(InstallAsciPackage));
                    }
                }
                catch (Exception ex)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, ex.Message, nameof(InstallAsciPackage), ex.StackTrace);
                }
            }

            /// <summary>
            /// Returns true only when the download succeeded and the ".part" file was then moved. A
            /// cancelled folder choice, a failed download or a missing ".part" file all end in
            /// false.
            /// </summary>
            public async Task<Boolean> downloadDriverProgress()
            {
                try
                {
                    String ServiceVersionStr = LorneTor.Service.ALU_Service.Instance.GetVersionStr();
                    // Service version might be V1 or V3
                    if (LiveUpdateManager.Instance.currentServiceVer == SERVICE_VER.VER1 ||
                        isVersionInRange(ServiceVersionStr,V1InvalidVersion,V1MinimumVersion))
                    {
                        // Service version: V1 => download v1 auto-install tool
                        if (LiveUpdateManager.Instance.currentWebApiRegion == "WW")
                        {
                            currentAsciDriverUri = V1asciDriverUri;
                        }
                        else
                        {
                            currentAsciDriverUri = V1asciDriverCNUri;
                        }
                    }
                    else
                    {
                        // Service version: V3 => download v3 auto-install tool
                        if (LiveUpdateManager.Instance.currentWebApiRegion == "WW")
                        {
                            currentAsciDriverUri = V3asciDriverUri;
                        }
                        else
                        {
                            currentAsciDriverUri = V3asciDriverCNUri;
                        }
                    }

                    var uri = currentAsciDriverUri;
                    string fileFullPathWithPart = chooseFileFolder(uri);
                    // An empty path from a cancelled dialog comes back as Forbidden without any
                    // request being made.
                    HttpStatusCode status = await startDownload(uri, fileFullPathWithPart).ConfigureAwait(true);
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, $@"HttpStatusCode: {status}", nameof(downloadDriverProgress));

                    if (status == HttpStatusCode.OK)
                    {
                        string fileName = Path.GetFileName(uri);
                        string directoryPath = Path.GetDirectoryName(fileFullPathWithPart);
                        // Handle duplicate files detection
                        string baseName = Path.GetFileNameWithoutExtension(fileName);
                        string extension = Path.GetExtension(fileName);

                        /*
                         * Check file exists or not
                         */
                        if (File.Exists(fileFullPathWithPart))
                        {
                            // The final name starts as the URL's own file name, and a counter is
                            // inserted before the extension while that name is taken. If
                            // "Tool.exe" exists the file becomes "Tool(1).exe"; if that exists too
                            // it becomes "Tool(2).exe".
                            string destFilePath = Path.Combine(directoryPath, fileName);
                            int index = 1;
                            while (File.Exists(destFilePath))
                            {
                                string newFileName = string.Format("{0}({1}){2}", baseName, index, extension);
                                destFilePath = Path.Combine(directoryPath, newFileName);
                                index++;
                            }
                            // Renames the ".part" file to the free name. If no ".part" file exists
                            // after an OK status, the method falls through to the final return
                            // false.
                            File.Move(fileFullPathWithPart, destFilePath);
                            return true;
                        }
                    }
                    else return false;
                }
                catch (Exception ex)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, nameof(downloadDriverProgress), ex.StackTrace);
                }
                return false;
            }

            /// <summary>
            /// Check whether version is between rangeFrom (inclusive) and rangeTo (exclusive)
            /// </summary>
            private bool isVersionInRange(String target,String rangeFrom,string rangeTo)
            {
                // Starts true; only a parse failure or an out-of-range comparison clears it. With
                // the constants, "3.1000.5.0" is in range, "3.1001.4.0" is not because the upper
                // bound is exclusive, and "2.0" is below. Version.Parse needs two to four numeric
                // parts, so "3", empty or null throws and yields false. "3.1000" compares below
                // "3.1000.0.0" because its undefined parts rank lower.
                Boolean retVal = true;
                try
                {
                    Version targetVer = Version.Parse(target);
                    Version rangeFromVer = Version.Parse(rangeFrom);
                    Version rangeToVer = Version.Parse(rangeTo);
                    if (targetVer.CompareTo(rangeFromVer) < 0)
                    {
                        retVal = false;
                    }
                    else if (targetVer.CompareTo(rangeToVer) >= 0)
                    {
                        retVal = false;
                    }
                }
                catch (Exception ex)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, nameof(isVersionInRange), ex.StackTrace);
                    retVal = false;//If Exception is occured, retVal will be set as false..
                }
                // Logged on every call, with the result in brackets, whether the version is in
                // range or not.
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO,className,$@"target version [{target}] is in range. [{retVal}]",nameof(isVersionInRange));
                return retVal;
            }

            /// <summary>
            /// Only suppresses finalization; nothing else is released.
            /// </summary>
            public void Dispose()
            {
                try
                {
                    GC.SuppressFinalize(this);
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Created in the Loaded handler, so it is null until the control has loaded.
        /// </summary>
        private AsciDownloader asciDownloader;

        /// <summary>
        /// Source name passed to every log call from the outer class.
        /// </summary>
        string className = "InvalidServiceVersionControl";

        /// <summary>
        /// Exclusive upper bound of the service-version range that selects V1 tooling.
        /// V1InvalidVersion below is the inclusive lower bound, and AsciDownloader reads both.
        /// </summary>
        const String V1MinimumVersion = "3.1001.4.0";
        const String V1InvalidVersion = "3.1000.0.0";

        #region "Constructor and Initial"
        /// <summary>
        /// Only Loaded and Unloaded are wired here; the click handler is attached in Loaded.
        /// </summary>
        public InvalidServiceVersionControl()
        {
            InitializeComponent();
            this.Loaded += InvalidServiceVersionControl_Loaded;
            this.Unloaded += InvalidServiceVersionControl_Unloaded;
        }

        #region "Event - Unloaded / Loaded"

        private void InvalidServiceVersionControl_Unloaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Loaded can fire again when the control re-enters the visual tree. Each run builds a new
        /// AsciDownloader and reloads the localized text.
        /// </summary>
        private void InvalidServiceVersionControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.FlowDirection = LiveUpdateManager.Instance.currentFlowDirection;

                asciDownloader = new AsciDownloader();
                titleText.Text = LiveUpdateManager.Instance.resourceLoader.GetString("UpdateRequiredStr");
                String updateNowStr = LiveUpdateManager.Instance.resourceLoader.GetString("UpdateNowBtnStr");
                // The spaces pad the text to widen the button. The automation name set below uses
                // the unpadded string.
                DownloadDriverBtn.Content = $@"        {updateNowStr}        ";
                MessageText.Text = LiveUpdateManager.Instance.resourceLoader.GetString("PleasUpdateASCITipStr");
                DownloadDriverBtn.SetValue(AutomationProperties.NameProperty, updateNowStr);
                /*
                 * For SciExe to trigger auto-click behavior
                 */
                DownloadDriverBtn.Click -= DownloadDriverBtn_Click;
                // Together with the removal just above, this keeps a single handler however many
                // times Loaded runs.
                DownloadDriverBtn.Click += DownloadDriverBtn_Click;
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, ex.Message, nameof(InvalidServiceVersionControl_Loaded), ex.StackTrace);
            }
        }

        #endregion
        #endregion


        #region "Event"
        /// <summary>
        /// Contains no await, so the whole handler runs synchronously on the UI thread.
        /// </summary>
        private async void DownloadDriverBtn_Click(object sender, RoutedEventArgs e)
        {
            string methodName = nameof(DownloadDriverBtn_Click);
            try
            {
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, methodName);
                // A false result routes to the no-internet dialog. The finally block still runs
                // and restores the button.
                if (LiveUpdateManager.Instance.CheckInternetStatusAsync() == false)
                {
                    LiveUpdateManager.Instance.directToNextState(DIALGENUM.DLG_NOOINTERNETCONTROL);
                    return;
                }
                // InstallAsciPackage returns as soon as the tool is started or fails to start. The
                // finally block then hides the spinner and re-enables the button almost at once,
                // so the disabled state does not last for the tool's run.
                downloadBtnLoadingIcon.Visibility = Visibility.Visible;
                DownloadDriverBtn.IsEnabled = false;

                /*
                 * prevent race condition issue due to click continuously during downloading
                 */
                asciDownloader.InstallAsciPackage();
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out, methodName);
                return;
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, methodName, ex.StackTrace);
                return;
            }
            finally
            {
                // Runs on every exit path, including the early no-internet return and exceptions.
                downloadBtnLoadingIcon.Visibility = Visibility.Collapsed;
                DownloadDriverBtn.IsEnabled = true;
                DownloadDriverBtn.Focus();
            }
        }
        #endregion


        /// <summary>
        /// Only suppresses finalization; nothing else is released here.
        /// </summary>
        public void Dispose()
        {
            try
            {
                GC.SuppressFinalize(this);

            }
            catch (Exception) { }
        }

        #region "Called by xaml"
        private void DownloadDriverBtn_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The left margin is 40 minus the button's width, so a 200-wide button gives -160,
            // pulling the icon left. It is recomputed on every size change.
            downloadBtnLoadingIcon.Margin = new Thickness(DownloadDriverBtn.ActualWidth * -1 + 40, 0, 0, 0);
        }
        #endregion
    }
}
