/*
 * Shows an "update required" prompt and lets the user download a driver installer into a folder
 * they pick, then turns the same button into one that opens that folder. Each time the control
 * loads, it creates a fresh nested downloader and sets the texts and the click handler. A click
 * first checks connectivity through the wininet call and goes to the main page when offline;
 * otherwise it runs the download with a spinner shown and the button disabled. The downloader
 * saves the file under a name ending in .part and then moves it to the real name, adding a counter
 * if that name is taken. Unloading puts the texts, image and handler back to the prompt state.
 */
using AppDeals.EventLog;
using AppDeals.PageTemplate;
using AppDeals.Resources;
using AppDeals.Utils;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace AppDeals.Control
{
    /// <summary>
    /// InvalidServiceVersionControl.xaml 的互動邏輯
    /// </summary>
    public partial class InvalidServiceVersionControl : UserControl
    {
        /// <summary>
        /// Holds the fixed installer address and the folder of the latest download. One instance is
        /// created on every Loaded event, so the remembered folder does not survive a reload of the
        /// control.
        /// </summary>
        class AsciDownloader
        {
            private const string className = nameof(AsciDownloader);

            /// <summary>
            /// Set by startDownload before the transfer begins and empty until then; opening the
            /// folder before any download passes explorer nothing but a pair of quotes.
            /// </summary>
            string currentDownloadPath = string.Empty; 

            string currentAsciDriverUri = "https://downloads.vendor.example/pub/BRIVERIA/nb/Image/CustomComponent/BRIVERIASystemControlInterface/BRIVERIASystemControlInterfaceV1.exe";

            public AsciDownloader()
            {
            }

            public async void openDownloadFolder()
            {
                try
                {
                    // The quotes let a folder path with spaces reach explorer as a single
                    // argument.
                    var userInputPath = string.Format("\"{0}\"", currentDownloadPath);
                    Process.Start("explorer.exe", userInputPath);
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// Replaces the text after the last dot with part, so Setup.exe becomes Setup.part and
            /// A.B.exe becomes A.B.part. A name with no dot is replaced whole, so Setup becomes
            /// part.
            /// </summary>
            private string renameToPartFile(string fileName)
            {
                try
                {
                    var splits = fileName.Split('.');
                    splits[splits.Length - 1] = "part";
                    var retValue = string.Join(".", splits);

                    return retValue;
                }
                catch (Exception)
                {
                }
                // Reached only when splitting throws, for example on a null name.
                return string.Empty;
            }

            /// <summary>
            /// Returns the chosen folder joined with the .part name, or an empty string when no
            /// folder was chosen or anything throws. startDownload treats that empty string as a
            /// refusal.
            /// </summary>
            private string chooseFileFolder(string uri)
            {
                try
                {
                    var userInputPath = string.Empty;
                    var fileName = Path.GetFileName(uri);
                    var fileFullPathWithPart = string.Empty;
                    fileName = renameToPartFile(fileName);

                    using (var dialog = new System.Windows.Forms.FolderBrowserDialog())
                    {
                        dialog.RootFolder = Environment.SpecialFolder.Desktop;
                        // The dialog result is not read; whether a folder was picked is judged
                        // only from SelectedPath below.
                        dialog.ShowDialog();
                        userInputPath = dialog.SelectedPath;
                        fileFullPathWithPart = System.IO.Path.Combine(userInputPath, fileName);
                    }

                    if (string.IsNullOrWhiteSpace(userInputPath))
                    {
                        return string.Empty;
                    }

                    return fileFullPathWithPart;
                }
                catch(Exception)
                {
                }
                return string.Empty;
            }

            /// <summary>
            /// Returns Forbidden for an empty target path and OK once WebClient has written the
            /// file. Any exception, such as a bad URI or a failed transfer, gives
            /// InternalServerError. These codes only serve as a local result signal; no server
            /// status is read.
            /// </summary>
            private async Task<HttpStatusCode> startDownload(string uri, string fileFullPath)
            {
                try
                {
                    if (string.IsNullOrWhiteSpace(fileFullPath))
                    {
                        return HttpStatusCode.Forbidden;
                    }

                    // Recorded before the transfer starts, so the folder is remembered even if the
                    // download then fails.
                    this.currentDownloadPath = Path.GetDirectoryName(fileFullPath);

                    var url = new Uri(uri);
                    var webClient = new WebClient();

                    await webClient.DownloadFileTaskAsync(url, fileFullPath);
                    return HttpStatusCode.OK;
                }
                catch (Exception)
                {
                }
                return HttpStatusCode.InternalServerError;
            }

            /// <summary>
            /// Runs the whole flow: pick a folder, download to the .part path, then rename the file
            /// to its original name. Returns true only when the download succeeds, the .part file
            /// exists and the move completes. A refused or failed download, a missing .part file or
            /// any exception gives false.
            /// </summary>
            public async Task<bool> downloadDriverProgress()
            {
                try
                {
                    var uri = currentAsciDriverUri;
                    var fileFullPathWithPart = chooseFileFolder(uri);

                    // The original name from the URI, with its real extension, is the target of
                    // the final rename.
                    var fileName = Path.GetFileName(uri);

                    if (await startDownload(uri, fileFullPathWithPart) == HttpStatusCode.OK)
                    {
                        var dir = Path.GetDirectoryName(fileFullPathWithPart);

                        var plainPartFileName = Path.GetFileNameWithoutExtension(fileName);
                        var suffix = Path.GetExtension(fileName);

                        if (File.Exists(fileFullPathWithPart))
                        {
                            var plainFile = Path.Combine(dir, fileName);
                            var i = 1;
                            // Appends a counter before the extension until the name is free. If
                            // Setup.exe and Setup(1).exe both exist, the loop tries Setup(1).exe,
                            // then Setup(2).exe, and stops there if that name is free.
                            while (File.Exists(plainFile))
                            {
                                fileName = string.Format("{0}({1}){2}", plainPartFileName, i, suffix);
                                plainFile = Path.Combine(dir, fileName);
                                ++i;
                            }

                            File.Move(fileFullPathWithPart, plainFile);

                            return true;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (Exception)
                {
                }
                return false;
            }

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
        }

        /// <summary>
        /// Win32 call that reports whether the machine has an Internet connection; callers here
        /// ignore the flags written to Description.
        /// </summary>
        [DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(out int Description, int ReservedValue);

        /// <summary>
        /// Null until the first Loaded event and replaced on each one; both click handlers use it.
        /// </summary>
        AsciDownloader asciDownloader;

        public InvalidServiceVersionControl()
        {
            InitializeComponent();
            this.Loaded += InvalidServiceVersionControl_Loaded;
            this.Unloaded += InvalidServiceVersionControl_Unloaded;
        }

        private void InvalidServiceVersionControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.asciDownloader = new AsciDownloader();
                this.titleText.Text = Resource.UpdateRequiredStr;
                this.MessageText.Text = Resource.PleasUpdateASCITipStr;
                // The padded text is for display only; the accessible name set below uses the
                // unpadded string.
                this.DownloadDriverBtn.Content = $"        {Resource.ProceedDownloadBtnStr}        ";

                AutomationProperties.SetName(DownloadDriverBtn, Resource.ProceedDownloadBtnStr);

                // Removing the handler before adding it leaves exactly one subscription when
                // Loaded fires more than once.
                DownloadDriverBtn.Click -= DownloadDriverBtn_Click;
                DownloadDriverBtn.Click += DownloadDriverBtn_Click;
            }
            catch(Exception)
            {
            }
        }

        private void InvalidServiceVersionControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Resets the control to the prompt state, so the next load offers the download
                // action and not the open-folder action.
                this.restoreUIAfterDownloadSuccess();
                this.restoreBtnCallback();
            }
            catch(Exception)
            {
            }
        }

        private async void OpenDriverBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                asciDownloader.openDownloadFolder();
            }
            catch (Exception)
            {
            }
        }

        private async void DownloadDriverBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no connection, the user is sent back to the main page instead of starting a
                // download.
                if(!NeedCheckInternetStatusAsync())
                {
                    this.NavigateToAppMainPage();
                    return;
                }

                // The button stays disabled while the download runs, so repeated clicks cannot
                // start a second download.
                this.downloadBtnLoadingIcon.Visibility = Visibility.Visible;
                this.DownloadDriverBtn.IsEnabled = false;
                var result = await asciDownloader.downloadDriverProgress();
                if (result)
                {
                    this.modifyUIAfterDownloadSuccess();
                    this.modifyBtnCallback();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs after success, failure and the offline early return alike, so the spinner
                // always hides and the button is re-enabled.
                this.downloadBtnLoadingIcon.Visibility = Visibility.Collapsed;
                this.DownloadDriverBtn.IsEnabled = true;
                this.DownloadDriverBtn.Focus();
            }

        }

        /// <summary>
        /// Switches the title, message, button text, accessible name and image to the success
        /// state. The message first passes through ReplaceAppNameByWebAPIRegion.
        /// </summary>
        private void modifyUIAfterDownloadSuccess()
        {
            try
            {
                this.titleText.Text = Resource.DialogNarratorStr;
                this.MessageText.Text = StoreMainPage.Instance.ReplaceAppNameByWebAPIRegion(Resource.DownloadASCISuccTipStr);
                this.DownloadDriverBtn.Content = $"        {Resource.ConformBtnStr}        ";
                AutomationProperties.SetName(DownloadDriverBtn, Resource.ConformBtnStr);

                this.appImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/BriveriaAPPDeals;component/Assets/ICON/taldeno_img_success.png"));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Detaches both handlers before attaching OpenDriverBtn_Click, so the button ends with
        /// that one handler whichever was attached before.
        /// </summary>
        private void modifyBtnCallback()
        {
            try
            {
                this.DownloadDriverBtn.Click -= OpenDriverBtn_Click;
                this.DownloadDriverBtn.Click -= DownloadDriverBtn_Click;
                this.DownloadDriverBtn.Click += OpenDriverBtn_Click;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Mirror of modifyBtnCallback; it leaves DownloadDriverBtn_Click as the button's only
        /// handler.
        /// </summary>
        private void restoreBtnCallback()
        {
            try
            {
                this.DownloadDriverBtn.Click -= OpenDriverBtn_Click;
                this.DownloadDriverBtn.Click -= DownloadDriverBtn_Click;
                this.DownloadDriverBtn.Click += DownloadDriverBtn_Click;
            }
            catch (Exception)
            {
            }
        }

        private void restoreUIAfterDownloadSuccess()
        {
            try
            {
                this.titleText.Text = Resource.UpdateRequiredStr;
                this.MessageText.Text = Resource.PleasUpdateASCITipStr;
                this.DownloadDriverBtn.Content = $"        {Resource.ProceedDownloadBtnStr}        ";
                AutomationProperties.SetName(DownloadDriverBtn, Resource.ProceedDownloadBtnStr);

                this.appImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/BriveriaLiveUpdate;component/LiveUpdatePage_v2/LiveUpdateIcons/ico/taldeno_exception_alert.png"));
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// True only when both the wininet check and CheckRPCConnect report available.
        /// </summary>
        private async Task<bool> CheckFunctionAvailable()
        {
            var netAvailable = NeedCheckInternetStatusAsync();
            var rpcAvailable = await StoreMainPage.Instance.CheckRPCConnect(nameof(StoreAppDetailPage), nameof(CheckFunctionAvailable));

            return netAvailable && rpcAvailable;
        }

        /// <summary>
        /// Wraps CheckInternetStatusAsync so that any exception counts as offline.
        /// </summary>
        private bool NeedCheckInternetStatusAsync()
        {
            bool retValue = false;
            try
            {
                retValue = CheckInternetStatusAsync();
            }
            catch(Exception)
            {

            }
            return retValue;
        }

        /// <summary>
        /// Returns the wininet result directly; a failure to load or call the DLL is caught and
        /// returned as false.
        /// </summary>
        public bool CheckInternetStatusAsync()
        {
            try
            {
                int i;
                return InternetGetConnectedState(out i, 0);
            }
            catch(Exception)
            {
                
            }
            return false;
        }

        /// <summary>
        /// Reapplies the current style and theme to the shared main page and attaches its
        /// navigation handler to the frame's navigation service before navigating, then asks the
        /// plugin to reset the back button.
        /// </summary>
        private void NavigateToAppMainPage()
        {
            StoreMainPage.Instance._StoreAppMainPage.UIThemeChangeCallback(StoreMainPage.Instance._Style, StoreMainPage.Instance._Theme);
            StoreMainPage.Instance._StoreAppMainPage.SetUpNavigationHandler(LorneTor.ZalreRio.ZalreRioAdapter.Context.AppMainFrame.NavigationService);
            LorneTor.ZalreRio.ZalreRioAdapter.Context.AppMainFrame.Navigate(StoreMainPage.Instance._StoreAppMainPage);
            AppDealsPlugin.Instance().SendResetBackwardButton();
        }

        private void DownloadDriverBtn_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Shifts the spinner left by the button width less 40, so it follows the button's
            // size. For example, a button 200 wide gives a left margin of -160.
            this.downloadBtnLoadingIcon.Margin = new Thickness(-1 * this.DownloadDriverBtn.ActualWidth + 40, 0, 0, 0);
        }
    }
}
