/*
 * Hosts the store frame and moves it among three child pages (main, detail and search result),
 * which are created once and reused. The constructor copies language, region and plugin settings
 * from the plugin singleton before building the XAML, and the Loaded handler then checks device
 * support, reads saved tags and shows the main page. Language and theme callbacks are stored on
 * the page and passed on to the children. Tagged app IDs live in TaggedApp and are stored one per
 * line in AppTag.Config under the app's local AppDeals folder. Closing the window with downloads
 * still queued asks the user first, then cancels those downloads over RPC.
 */
using LorneTor.ZalreRio;
using LorneTor.ZalreRio.Manager;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using GiftBox.Common;
using AppDeals.Resources;
using AppDeals.Utils;
using AppDeals.Utility;
using CommonLib;
using System.Threading;
using System.Threading.Tasks;
using AppDeals.EventLog;
using Windows.Storage;
using System.IO;
using System.Globalization;
using Promotion;
using Promotion.Themes;

namespace AppDeals.PageTemplate
{
    /// <summary>
    /// Interaction logic for StoreMainPage.xaml
    /// </summary>
    public sealed partial class StoreMainPage : Page
    {
        /// <summary>
        /// Raised from StoreMainPageSizeChanged after the visual state is updated. The raise
        /// happens on every size change, not only when the 640-pixel breakpoint is crossed, and it
        /// passes on the original sender and arguments.
        /// </summary>
        public event EventHandler<SizeChangedEventArgs> LayoutChanged;
        /// <summary>
        /// Raised last in LanguageChangeCallback with the normalized culture code. Resource.Culture
        /// and the thread UI culture are already switched at that point, so listeners read the new
        /// strings.
        /// </summary>
        public event EventHandler<string> LanguageChanged;

        /// <summary>
        /// Backing field for Instance. Each constructor call points it at the newest page,
        /// replacing any earlier one.
        /// </summary>
        static StoreMainPage _StoreMainPage;

        /// <summary>
        /// Each child page is built once in the constructor. Every SwitchUIto call applies
        /// _Style/_Theme to it again before navigating.
        /// </summary>
        public StoreAppMainPage _StoreAppMainPage;
        public StoreAppDetailPage _StoreAppDetailPage;
        public StoreSearchResultPage _SearchResultPage;
        /// <summary>
        /// Copied from the plugin singleton at construction, as is PluginCOMMPath.
        /// </summary>
        private int PluginID;
        private string PluginCOMMPath = "";
        public VelraLio.IASUSPlugin ChildPlugin;
        /// <summary>
        /// Holds the tagged app IDs. AddTagApp keeps duplicates out, LoadAppTag replaces the
        /// contents with the file's lines, and SaveAppTag writes them back one per line.
        /// </summary>
        public List<string> TaggedApp;
        /// <summary>
        /// Last values given to UIThemeChangeCallback, together with _Theme. They stay 0 until that
        /// first call and are applied again to whichever child page is navigated to.
        /// </summary>
        public int _Style;
        public int _Theme;
        public bool _GetFocused;
        /// <summary>
        /// Starts as the plugin's language and is overwritten by SetLanguageCodeForGiftBox with
        /// each normalized code.
        /// </summary>
        public string language;
        /// <summary>
        /// Re-entry guard for OnStoreMainPageLoaded. It is cleared in that method's finally block,
        /// so a failed load does not block the next one.
        /// </summary>
        private bool isLoading;
        private bool isNeedSaveTagFile;
        /// <summary>
        /// Set on Load from CheckAppDealsAvaliable. CheckRPCConnect reports a function failure to
        /// the plugin only while this is true.
        /// </summary>
        public bool bAppDealsAvaliable;
        public object loopbackManager;
        public BaseUI.ThemeDelegator m_ThemeDelegator;
        public bool IsPluginShowing;
        /// <summary>
        /// Cache for GetBitmapImage, matched on UriSource. Entries are only ever added.
        /// </summary>
        private List<BitmapImage> listBitmapImage = new List<BitmapImage>();
        public string CusID = "";
        /// <summary>
        /// Defaults to "CN" and is replaced in the constructor. ReplaceAppNameByWebAPIRegion uses
        /// it to decide whether the placeholder gets the localized name or a literal.
        /// </summary>
        public string webApiRegion = "CN";
        /// <summary>
        /// Last visual state applied. StoreMainPageSizeChanged calls GoToElementState only when the
        /// state actually changes.
        /// </summary>
        private VisualStates _visualStates = VisualStates.None;
        /// <summary>
        /// Path of the AppDeals local folder. The first load or save fills it, and later calls
        /// reuse it without creating the folder again.
        /// </summary>
        private string Log_location = string.Empty;
        /// <summary>
        /// Normalized code from the last LanguageChangeCallback. It is empty until then, so the
        /// bidi marks in ReplaceAppNameByWebAPIRegion apply only after a language callback.
        /// </summary>
        public string _languagecode = "";

        public StoreMainPage()
        {
            try
            {
                language = AppDealsPlugin.Instance().language;
                webApiRegion = AppDealsPlugin.Instance().webApiRegion;
                PluginID = AppDealsPlugin.Instance().PluginID;
                PluginCOMMPath = AppDealsPlugin.Instance().PluginCOMMPath;
                // The culture is set before InitializeComponent, so localized resources loaded
                // with the XAML use the plugin's language.
                Resource.Culture = new System.Globalization.CultureInfo(language);
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(language);
                // Instance returns this page from here on, even if a later step throws and is only
                // logged.
                _StoreMainPage = this;
                InitializeComponent();
                m_ThemeDelegator = new BaseUI.ThemeDelegator(this);
                // StoreMainFrame exists only after InitializeComponent. It becomes the shared
                // frame that every navigation in this page goes through.
                ZalreRioAdapter.Context.AppMainFrame = StoreMainFrame;
                TaggedApp = new List<string>();
                _StoreAppMainPage = new StoreAppMainPage();
                _StoreAppDetailPage = new StoreAppDetailPage();
                _SearchResultPage = new StoreSearchResultPage();
                this.SizeChanged += new SizeChangedEventHandler(StoreMainPageSizeChanged);
                // Application.Current.MainWindow must already exist here. From now on, closing it
                // runs MainWindow_Closing.
                Application.Current.MainWindow.Closing += new CancelEventHandler(MainWindow_Closing);
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex);
            }
        }

        public static StoreMainPage Instance
        {
            get { return _StoreMainPage; }
            set { _StoreMainPage = value; }
        }

        /// <summary>
        /// Fills the &lt;%TaldeNo%&gt; placeholder. The localized name is used only when
        /// webApiRegion is "CN". Any other region gets the literal "TaldeNo".
        /// </summary>
        public string ReplaceAppNameByWebAPIRegion(string strwithappname)
        {
            // For example, in a region other than CN, "Open <%TaldeNo%>" becomes "Open TaldeNo"
            // whatever the language is.
            if (webApiRegion == "CN")
            {
                // For codes starting with ar or he, the resource name is wrapped in a Unicode
                // left-to-right mark before it and a right-to-left mark after it. These marks
                // control how the name is ordered inside right-to-left text.
                if (_languagecode.StartsWith("ar") || _languagecode.StartsWith("he"))
                {
                    return strwithappname.Replace("<%TaldeNo%>", "\u200E" + Resource.TaldeNoStr + "\u200F");
                }
                return strwithappname.Replace("<%TaldeNo%>", Resource.TaldeNoStr);
            }
            return strwithappname.Replace("<%TaldeNo%>", "TaldeNo");
        }

        /// <summary>
        /// Runs on the main window's Closing event. Tags are saved first, and then the close is
        /// either allowed or cancelled depending on the download queue and the user's answer.
        /// </summary>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Tags are written whether or not the close is later cancelled. SaveAppTag is
                // async void, so this call returns at its first await.
                SaveAppTag(false);
                Dictionary<string, DownloadItem> downloadQueue = DownloadQueueManager.Context.GetQueue();
                // An empty queue leaves e.Cancel untouched, so the window closes with no prompt.
                if (downloadQueue.Count > 0)
                {
                    // Only the first queued item's display name goes into the notice. The text is
                    // then passed through ReplaceAppNameByWebAPIRegion to fill the TaldeNo
                    // placeholder.
                    string noticeText = Resource.ExitWhenWorkingNoticeStr.Replace("<%app name%>", downloadQueue.First().Value.GetItemDisplayName());
                    string message = ReplaceAppNameByWebAPIRegion(noticeText);
                    BaseUI.Dialog.CustomizedAlertDialog400 dialog = MessageDialogCreator.Create2BtnDialog(m_ThemeDelegator, message, Resource.YesText, Resource.CancelText, Resource.DialogNarratorStr, null);
                    try
                    {
                        // The loading overlay is shown around the modal dialog. The finally block
                        // clears it even if ShowDialog throws.
                        EventAppLoadingPageShowForChild((int)LOADINGTYPE.PASSWIINDOW_LOADING, string.Empty);
                        dialog.ShowDialog();
                    }
                    catch (Exception ex)
                    {
                        MiscUtils.WriteExceptionLog(ex);
                    }
                    finally
                    {
                        EventAppLoadingPageShowForChild((int)LOADINGTYPE.CANCEL_LOADING, string.Empty);
                    }

                    // Only OK lets the window close. Any other result, including one left after a
                    // failed ShowDialog, sets e.Cancel and keeps the window open.
                    if (dialog.Result == MessageBoxResult.OK)
                    {
                        e.Cancel = false;
                        foreach (KeyValuePair<string, DownloadItem> item in downloadQueue)
                        {
                            // The cancel method is looked up by name on the runtime type of the
                            // RPC object. It is called once per queue key, and its return value is
                            // discarded.
                            ZalreRioAdapter.Context.RpcInstanceObj.GetType().GetMethod("DownloadAppCancelAsync").Invoke(ZalreRioAdapter.Context.RpcInstanceObj, new object[] { item.Key });
                        }
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure here is only logged. e.Cancel keeps whatever value it had when the
                // exception was thrown.
                MiscUtils.WriteExceptionLog(ex, "2");
            }
        }

        /// <summary>
        /// Normalizes the incoming code to a full culture name. Bare codes and three zh forms are
        /// mapped directly; otherwise the first ",xx-YY" culture found in the string wins, in the
        /// order listed. A code that matches nothing passes through unchanged. For example, "fr"
        /// becomes "fr-FR", "x,de-DE" becomes "de-DE", and "pt" stays "pt" because only the comma
        /// forms of Portuguese are mapped.
        /// </summary>
        public void LanguageChangeCallback(Object sender, string languageCode)
        {
            try
            {
                // Both zh-Hant and zh-Hant-HK map to zh-TW, and zh-Hans-CN maps to zh-CN.
                if (languageCode == "ar")
                {
                    languageCode = "ar-SA";
                }
                else if (languageCode == "en")
                {
                    languageCode = "en-US";
                }
                else if (languageCode == "cs")
                {
                    languageCode = "cs-CZ";
                }
                else if (languageCode == "da")
                {
                    languageCode = "da-DK";
                }
                else if (languageCode == "nl")
                {
                    languageCode = "nl-NL";
                }
                else if (languageCode == "fi")
                {
                    languageCode = "fi-FI";
                }
                else if (languageCode == "fr")
                {
                    languageCode = "fr-FR";
                }
                else if (languageCode == "de")
                {
                    languageCode = "de-DE";
                }
                else if (languageCode == "he")
                {
                    languageCode = "he-IL";
                }
                else if (languageCode == "hu")
                {
                    languageCode = "hu-HU";
                }
                else if (languageCode == "id")
                {
                    languageCode = "id-ID";
                }
                else if (languageCode == "it")
                {
                    languageCode = "it-IT";
                }
                else if (languageCode == "ja")
                {
                    languageCode = "ja-JP";
                }
                else if (languageCode == "ko")
                {
                    languageCode = "ko-KR";
                }
                else if (languageCode == "nb")
                {
                    languageCode = "nb-NO";
                }
                else if (languageCode == "pl")
                {
                    languageCode = "pl-PL";
                }
                else if (languageCode == "ro")
                {
                    languageCode = "ro-RO";
                }
                else if (languageCode == "ru")
                {
                    languageCode = "ru-RU";
                }
                else if (languageCode == "sk")
                {
                    languageCode = "sk-SK";
                }
                else if (languageCode == "es")
                {
                    languageCode = "es-ES";
                }
                else if (languageCode == "sv")
                {
                    languageCode = "sv-SE";
                }
                else if (languageCode == "th")
                {
                    languageCode = "th-TH";
                }
                else if (languageCode == "tr")
                {
                    languageCode = "tr-TR";
                }
                else if (languageCode == "uk")
                {
                    languageCode = "uk-UA";
                }
                else if (languageCode == "vi")
                {
                    languageCode = "vi-VN";
                }
                else if (languageCode == "el")
                {
                    languageCode = "el-GR";
                }
                else if (languageCode == "zh-Hant")
                {
                    languageCode = "zh-TW";
                }
                else if (languageCode == "zh-Hant-HK")
                {
                    languageCode = "zh-TW";
                }
                else if (languageCode == "zh-Hans-CN")
                {
                    languageCode = "zh-CN";
                }
                else if (languageCode.Contains(",ar-SA")) { languageCode = "ar-SA"; }
                else if (languageCode.Contains(",en-US")) { languageCode = "en-US"; }
                else if (languageCode.Contains(",cs-CZ")) { languageCode = "cs-CZ"; }
                else if (languageCode.Contains(",da-DK")) { languageCode = "da-DK"; }
                else if (languageCode.Contains(",nl-NL")) { languageCode = "nl-NL"; }
                else if (languageCode.Contains(",fi-FI")) { languageCode = "fi-FI"; }
                else if (languageCode.Contains(",fr-FR")) { languageCode = "fr-FR"; }
                else if (languageCode.Contains(",de-DE")) { languageCode = "de-DE"; }
                else if (languageCode.Contains(",he-IL")) { languageCode = "he-IL"; }
                else if (languageCode.Contains(",hu-HU")) { languageCode = "hu-HU"; }
                else if (languageCode.Contains(",id-ID")) { languageCode = "id-ID"; }
                else if (languageCode.Contains(",it-IT")) { languageCode = "it-IT"; }
                else if (languageCode.Contains(",ja-JP")) { languageCode = "ja-JP"; }
                else if (languageCode.Contains(",ko-KR")) { languageCode = "ko-KR"; }
                else if (languageCode.Contains(",nb-NO")) { languageCode = "nb-NO"; }
                else if (languageCode.Contains(",pl-PL")) { languageCode = "pl-PL"; }
                else if (languageCode.Contains(",pt-BR")) { languageCode = "pt-BR"; }
                else if (languageCode.Contains(",pt-PT")) { languageCode = "pt-PT"; }
                else if (languageCode.Contains(",ro-RO")) { languageCode = "ro-RO"; }
                else if (languageCode.Contains(",ru-RU")) { languageCode = "ru-RU"; }
                else if (languageCode.Contains(",sk-SK")) { languageCode = "sk-SK"; }
                else if (languageCode.Contains(",es-ES")) { languageCode = "es-ES"; }
                else if (languageCode.Contains(",sv-SE")) { languageCode = "sv-SE"; }
                else if (languageCode.Contains(",th-TH")) { languageCode = "th-TH"; }
                else if (languageCode.Contains(",tr-TR")) { languageCode = "tr-TR"; }
                else if (languageCode.Contains(",uk-UA")) { languageCode = "uk-UA"; }
                else if (languageCode.Contains(",vi-VN")) { languageCode = "vi-VN"; }
                else if (languageCode.Contains(",el-GR")) { languageCode = "el-GR"; }
                else if (languageCode.Contains(",zh-TW")) { languageCode = "zh-TW"; }
                else if (languageCode.Contains(",zh-CN")) { languageCode = "zh-CN"; }

                // The code is stored before the culture objects are built. If CultureInfo then
                // rejects it, _languagecode, language, the delegator and FlowDirection are already
                // updated, but the event is not raised.
                _languagecode = languageCode;
                SetLanguageCodeForGiftBox(languageCode);

                this.m_ThemeDelegator.LanguageChangeCallback(languageCode);

                // The "ar" input becomes ar-SA after normalization. ar-EG and ar-AE reach this
                // check only when they were passed in as they are.
                if ((languageCode == "ar-EG") || (languageCode == "ar-AE") || (languageCode == "ar-SA") || (languageCode == "he-IL"))
                {
                    this.FlowDirection = FlowDirection.RightToLeft;
                }
                else
                {
                    this.FlowDirection = FlowDirection.LeftToRight;
                }

                // Resource lookups and the thread UI culture switch together, so later Resource
                // reads on this thread use the new language.
                Resource.Culture = new System.Globalization.CultureInfo(languageCode);
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(languageCode);

                //Trigger the event as any attached listeners to update any objects that are bound to this static variable.
                LanguageChanged?.Invoke(sender, languageCode);
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex);
            }
        }
        /// <summary>
        /// Only updates the language field. Nothing in this page reads it again after this point.
        /// </summary>
        private void SetLanguageCodeForGiftBox(string code)
        {
            language = code;
        }

        /// <summary>
        /// Stores the style and theme, tells the delegator, swaps MainGrid's theme dictionary and
        /// then forwards the values to all three child pages. LIGHT selects the light style; every
        /// other theme value selects the dark style.
        /// </summary>
        public void UIThemeChangeCallback(int style, int theme)
        {
            System.Console.WriteLine("Style = {0}, theme = {1}", style, theme);
            try
            {
                _Style = style;
                _Theme = theme;
                this.m_ThemeDelegator.UIThemeChangeCallback(style, theme);

                // Light
                if (theme == (int)UI_THEME.LIGHT)
                {
                    // Dispatcher.Invoke is synchronous, so the dictionary swap finishes on the UI
                    // thread before the child pages are updated. This also lets the callback
                    // arrive from another thread.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {

                            MkThemeSelector.SetCurrentThemeDictionary(MainGrid,
                                new Uri("pack://application:,,,/BriveriaAPPDeals;component/Styles/ZalreRioLightStyle.xaml"));

                        }
                        catch (Exception ex)
                        {
                            MiscUtils.WriteUnhandleExceptionLog(ex, "Dispatcher light");
                        }
                    }));
                }
                // Dark
                else
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                           MkThemeSelector.SetCurrentThemeDictionary(MainGrid,
                                new Uri("pack://application:,,,/BriveriaAPPDeals;component/Styles/ZalreRioDarkStyle.xaml"));
                        }
                        catch (Exception ex)
                        {
                            MiscUtils.WriteUnhandleExceptionLog(ex, "Dispatcher dark");
                        }
                    }));
                }

                // Children not currently shown get the values now and get them again from
                // _Style/_Theme when they are next navigated to.
                _StoreAppMainPage.UIThemeChangeCallback(style, theme);
                _StoreAppDetailPage.UIThemeChangeCallback(style, theme);
                _SearchResultPage.UIThemeChangeCallback(style, theme);
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// Passes the request to the plugin. The style argument is a LOADINGTYPE value cast to int,
        /// as in MainWindow_Closing.
        /// </summary>
        public void EventAppLoadingPageShowForChild(int style, string loadingText = "")
        {
            AppDealsPlugin.Instance().EventAppLoadingPageShowForChild(style, loadingText);
        }       

        /// <summary>
        /// Runs on a thread-pool thread and returns false if reflection or the RPC call fails.
        /// </summary>
        public async Task<bool> CheckRPCConnect(string ClassName, string FunctionName)//asynchronous task
        {

            return await Task.Run(() =>
            {
                bool isConnected = false;
                try
                {
                    // The RPC method is found by name on the runtime type of the RPC object and is
                    // expected to return a Task.
                    Task task = (Task)ZalreRioAdapter.Context.RpcInstanceObj.GetType().GetMethod("GetBriveriaSwManagerRpcState").Invoke(ZalreRioAdapter.Context.RpcInstanceObj, new object[] { });
                    // The Task's Result is read through reflection because its generic type is not
                    // known here. Reading it blocks the pool thread until the RPC state is known.
                    isConnected = (bool)task.GetType().GetProperty("Result").GetValue(task);
                    // The plugin is only told about a failure (or recovery) when the device check
                    // on Load passed.
                    if (bAppDealsAvaliable)
                    {
                        AppDealsPlugin.Instance().SendFunctionFail(!isConnected);
                    }
                    if (!isConnected)
                    {
                        MiscUtils.WriteErrorCode(ERRORCODE.ErrorCode(ERRORCODE.MODULE_CODE, ERRORCODE.FUNC_RPCSERVICE, ERRORCODE.FAIL_RPCCONNECTSTATUS_ERROR), "RpcConnectState false");
                        MiscUtils.WriteAppDealsLog("RpcConnectState false");
                    }
                }
                catch (Exception ex)
                {
                    MiscUtils.WriteUnhandleExceptionLog(ex, "Task");
                }
                return isConnected;
            });

        }
        /// <summary>
        /// Only BRIVERIA1000 devices are gated. Driver versions with a second part of 0 and a third
        /// part below 35 are rejected. For example, "1.0.34" is rejected, while "1.0.35" and
        /// "1.1.0" are accepted. A version with fewer than three parts (no driver key found) is not
        /// gated.
        /// </summary>
        public Boolean CheckAppDealsAvaliable()
        {
            if (AppDealsPlugin.Instance().configDeviceStatus == TaldeNoDeviceStatus.BRIVERIA1000)
            {
                string[] OSVersion = GetASCIVersion().Split(new Char[] { '.' });
                // Int32.Parse throws on a non-numeric part. The exception goes to the caller,
                // which on Load skips the rest of the start-up steps and leaves bAppDealsAvaliable
                // unchanged.
                if (OSVersion.Length > 2 && (Int32.Parse(OSVersion[1]) == 0) && (Int32.Parse(OSVersion[2]) < 35))
                {
                    MiscUtils.WriteErrorCode(ERRORCODE.ErrorCode(ERRORCODE.MODULE_CODE, ERRORCODE.FUNC_RPCSERVICE, ERRORCODE.FAIL_APPDEALSNOTAVALILE4BRIVERIA1000), "AppDeals not avalibel for BRIVERIA1000 old version");
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Scans the device class subkeys and returns the DriverVersion of the first subkey whose
        /// MatchingDeviceId equals ACPI\BRIVERIA1000, compared without regard to case. It returns an
        /// empty string when no subkey matches.
        /// </summary>
        private static String GetASCIVersion()
        {
            string briveriaACPI_1000 = "ACPI\\BRIVERIA1000";
            string asciVersion = "";
            try
            {
                Microsoft.Win32.RegistryKey key;
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Class\\{4d36e97d-e325-11ce-bfc1-08002be10318}");
                foreach (String s in key.GetSubKeyNames())
                {
                    try
                    {
                        Microsoft.Win32.RegistryKey key2;
                        key2 = key.OpenSubKey(s);
                        if (key2 != null)
                        {
                            // The value is uppercased so the comparison ignores case. The
                            // null-conditional makes a subkey without MatchingDeviceId count as a
                            // non-match.
                            if (((string)key2.GetValue("MatchingDeviceId"))?.ToUpper() == briveriaACPI_1000)
                            {
                                asciVersion = (string)key2.GetValue("DriverVersion");
                                break;
                            }
                        }
                    }
                    catch
                    {
                        // A failure while reading any one subkey ends the scan and returns the
                        // version found so far, which is empty unless a match was already made.
                        return asciVersion;
                    }
                }
                return asciVersion;
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex);
                // A failure opening or listing the class key is logged and gives back an empty
                // version. CheckAppDealsAvaliable treats that as not gated.
                return asciVersion;
            }
        }

        /// <summary>
        /// Returns the cached image when its UriSource equals uri, ignoring the requested size.
        /// Otherwise it builds, caches and returns a new one. A width or height of 0 leaves that
        /// decode dimension unset.
        /// </summary>
        public BitmapImage GetBitmapImage(Uri uri, int width = 0, int height = 0)
        {
            for (int i = 0; i < listBitmapImage.Count; i++)
            {
                if (listBitmapImage[i].UriSource == uri)
                {
                    return listBitmapImage[i];
                }
            }

            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            // CacheOption None leaves loading of the bitmap to WPF's default timing.
            bitmapImage.CacheOption = BitmapCacheOption.None;
            bitmapImage.UriSource = uri;
            if (width != 0)
            {
                bitmapImage.DecodePixelWidth = width;
            }
            if (height != 0)
            {
                bitmapImage.DecodePixelHeight = height;
            }
            bitmapImage.EndInit();
            listBitmapImage.Add(bitmapImage);
            return bitmapImage;
        }

        /// <summary>
        /// Loaded can fire more than once. Each time, it checks device support, reads tags, applies
        /// the stored theme to the main page, wires its navigation handler, navigates to it and
        /// then adjusts the font language.
        /// </summary>
        public void OnStoreMainPageLoaded(object sender, RoutedEventArgs e)
        {
            if (isLoading == false)
            {
                isLoading = true;
                try
                {
                    bAppDealsAvaliable = CheckAppDealsAvaliable();
                    // LoadAppTag is async void and not awaited, so the main page can be shown
                    // before TaggedApp is filled from the file.
                    LoadAppTag();
                    _StoreAppMainPage.UIThemeChangeCallback(_Style, _Theme);
                    _StoreAppMainPage.SetUpNavigationHandler(ZalreRioAdapter.Context.AppMainFrame.NavigationService);
                    ZalreRioAdapter.Context.AppMainFrame.Navigate(_StoreAppMainPage);
                    AdjustFont4LangugeForSomeUnicode();
                }
                catch (Exception ex)
                {
                    MiscUtils.WriteExceptionLog(ex);
                }
                finally
                {
                    isLoading = false;
                }
            }
        }

        /// <summary>
        /// Saves the tags without closing the window.
        /// </summary>
        public void OnStoreMainPageUnloaded(object sender, RoutedEventArgs e)
        {
            SaveAppTag(false);
        }

        /// <summary>
        /// The width is truncated to int before the 640 breakpoint check. For example, 639.9
        /// becomes 639, which gives NarrowStates, while 640.0 gives MiddleStates.
        /// </summary>
        void StoreMainPageSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if ((int)e.NewSize.Width < 640)
            {
                if (_visualStates != VisualStates.NarrowStates)
                {
                    _visualStates = VisualStates.NarrowStates;
                    VisualStateManager.GoToElementState(MainGrid, "NarrowStates", true);
                }
            }
            else
            {
                if (_visualStates != VisualStates.MiddleStates)
                {
                    _visualStates = VisualStates.MiddleStates;
                    VisualStateManager.GoToElementState(MainGrid, "MiddleStates", true);
                }
            }

            if (LayoutChanged != null)
            {
                //Trigger the event as any attached listeners to update any objects that are bound to this static variable.
                LayoutChanged(sender, e);
            }
        }

        /// <summary>
        /// The connection state is always reported to the plugin. Only a lost connection sends the
        /// frame back to the main page.
        /// </summary>
        private void SwitchUIByRPCConnectState(bool bConnected)
        {
            AppDealsPlugin.Instance().SendFunctionFail(!bConnected);
            if (!bConnected)
            {
                _StoreAppMainPage.UIThemeChangeCallback(_Style, _Theme);
                _StoreAppMainPage.SetUpNavigationHandler(ZalreRioAdapter.Context.AppMainFrame.NavigationService);
                ZalreRioAdapter.Context.AppMainFrame.Navigate(_StoreAppMainPage);
            }
        }

        /// <summary>
        /// Each SwitchUIto method uses the same order: apply the stored theme to the target page,
        /// give it the frame's NavigationService, then navigate.
        /// </summary>
        public void SwitchUItoMainPage()
        {
            _StoreAppMainPage.UIThemeChangeCallback(_Style, _Theme);
            _StoreAppMainPage.SetUpNavigationHandler(ZalreRioAdapter.Context.AppMainFrame.NavigationService);
            ZalreRioAdapter.Context.AppMainFrame.Navigate(_StoreAppMainPage);
        }

        public void SwitchUItoResultPage(string target)
        {
            _SearchResultPage.UIThemeChangeCallback(_Style, _Theme);
            _SearchResultPage.SetUpNavigationHandler(ZalreRioAdapter.Context.AppMainFrame.NavigationService);
            // The search runs synchronously before navigating. If it fails, null is passed as the
            // navigation extra data.
            ZalreRioAdapter.Context.AppMainFrame.Navigate(_SearchResultPage, SearchCategoryAndAppName(target));
        }

        public void SwitchUItoDetailPage(string target)
        {
            _StoreAppDetailPage.UIThemeChangeCallback(_Style, _Theme);
            _StoreAppDetailPage.SetUpNavigationHandler(ZalreRioAdapter.Context.AppMainFrame.NavigationService);
            // The extra data is the app item that the app list returns for target.
            ZalreRioAdapter.Context.AppMainFrame.Navigate(_StoreAppDetailPage, ZalreRioAdapter.Context.StorexAppList.FindAppItemInList(target));
        }

        /// <summary>
        /// Ignores an ID that is already tagged, so the main page UI is refreshed only on a real
        /// change. The change is written to disk only by a later save.
        /// </summary>
        public void AddTagApp(string AppID)
        {
            try
            {
                if (!TaggedApp.Contains(AppID))
                {
                    TaggedApp.Add(AppID);
                    _StoreAppMainPage.UpdateTagAppUI();
                }
            }
            catch (Exception ex)
            {
                MiscUtils.WriteErrorCode(ERRORCODE.ErrorCode(ERRORCODE.MODULE_CODE, ERRORCODE.FUNC_SOFTWAREINFO, ERRORCODE.FAIL_ADDTAG_ERROR), "Add App Tag error");
                MiscUtils.WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// Does nothing when the ID is not tagged. List.Remove removes just one occurrence, which
        /// is enough because AddTagApp never adds duplicates.
        /// </summary>
        public void RemoveTagApp(string AppID)
        {
            try
            {
                if (TaggedApp.Contains(AppID))
                {
                    TaggedApp.Remove(AppID);
                    _StoreAppMainPage.UpdateTagAppUI();
                }
            }
            catch (Exception ex)
            {
                MiscUtils.WriteErrorCode(ERRORCODE.ErrorCode(ERRORCODE.MODULE_CODE, ERRORCODE.FUNC_SOFTWAREINFO, ERRORCODE.FAIL_REMOVETAG_ERROR), "Remove App Tag error");
                MiscUtils.WriteExceptionLog(ex);
            }
        }

        public bool CheckTagApp(string AppID)
        {
            return TaggedApp.Contains(AppID);
        }

        /// <summary>
        /// Reads AppTag.Config from the app's local AppDeals folder into TaggedApp. Each line,
        /// empty ones included, becomes one entry, in file order. If the file is missing, the list
        /// is left as it is.
        /// </summary>
        private async void LoadAppTag()
        {
            MetroEventSource.Log.FunctionInAndOut("StoreMainPage", InAndOut.In, "LoadAppTag");
            try
            {
                isNeedSaveTagFile = true;
                if ((string.IsNullOrEmpty(Log_location)))
                {
                    // OpenIfExists reuses the folder if it already exists. The path is cached in
                    // Log_location and shared with both save methods.
                    StorageFolder folder = await Windows.Storage.ApplicationData.Current.LocalFolder.CreateFolderAsync("AppDeals", CreationCollisionOption.OpenIfExists);
                    Log_location = folder.Path;
                    MetroEventSource.Log.FunctionInner("StoreMainPage", "IsNullOrEmpty after", "LoadAppTag");
                }
                MetroEventSource.Log.FunctionInner("StoreMainPage", "CreateFolderAsync after", "LoadAppTag");
                if (File.Exists(Log_location + Path.DirectorySeparatorChar + "AppTag.Config"))
                {
                    FileStream stream = new FileStream(Log_location + Path.DirectorySeparatorChar + "AppTag.Config", FileMode.Open);
                    using (StreamReader streamReader = new StreamReader(stream))
                    {
                        // The list is cleared only after the file has opened, so a failed open
                        // keeps the existing tags.
                        TaggedApp.Clear();
                        while (streamReader.Peek() >= 0)
                        {
                            TaggedApp.Add(streamReader.ReadLine());
                        }
                    }
                    stream.Dispose();
                    MetroEventSource.Log.FunctionInAndOut("StoreMainPage", InAndOut.Out, "LoadAppTag");
                }
                else
                {
                    MetroEventSource.Log.FunctionInner("StoreMainPage", "log file not exist", "LoadAppTag");
                }
            }
            catch (Exception ex)
            {
                MiscUtils.WriteErrorCode(ERRORCODE.ErrorCode(ERRORCODE.MODULE_CODE, ERRORCODE.FUNC_SOFTWAREINFO, ERRORCODE.FAIL_LOADTAG_ERROR), "Load App Tag error");
                MiscUtils.WriteExceptionLog(ex);
            }
        }
        /// <summary>
        /// Writes TaggedApp exactly as SaveAppTag does, but does not clear isNeedSaveTagFile or
        /// close the window.
        /// </summary>
        private async void SaveAppTagWhenChange()
        {
            MetroEventSource.Log.FunctionInAndOut("StoreMainPage", InAndOut.In, "SaveAppTagWhenChange");
            try
            {
                if ((string.IsNullOrEmpty(Log_location)))
                {
                    StorageFolder folder = await Windows.Storage.ApplicationData.Current.LocalFolder.CreateFolderAsync("AppDeals", CreationCollisionOption.OpenIfExists);
                    Log_location = folder.Path;
                    MetroEventSource.Log.FunctionInner("StoreMainPage", "CreateFolderAsync", "SaveAppTagWhenChange");
                }
                // FileMode.Create replaces any existing file, so the file always holds exactly the
                // current list.
                FileStream stream = new FileStream(Log_location + Path.DirectorySeparatorChar + "AppTag.Config", FileMode.Create);
                using (StreamWriter streamWriter = new StreamWriter(stream))
                {
                    foreach (string a in TaggedApp)
                        streamWriter.WriteLine(a);
                }
                stream.Dispose();
                MetroEventSource.Log.FunctionInAndOut("StoreMainPage", InAndOut.Out, "SaveAppTagWhenChange");
            }
            catch (Exception ex)
            {
                MiscUtils.WriteErrorCode(ERRORCODE.ErrorCode(ERRORCODE.MODULE_CODE, ERRORCODE.FUNC_SOFTWAREINFO, ERRORCODE.FAIL_SAVETAG_ERROR), "save App Tag error");
                MiscUtils.WriteExceptionLog(ex);
            }
        }


        /// <summary>
        /// Overwrites AppTag.Config with the current tags, one per line, and then closes the main
        /// window if asked to. Closing raises MainWindow_Closing, which calls this method again
        /// with false.
        /// </summary>
        private async void SaveAppTag(bool bNeedCloseWindow)
        {
            MetroEventSource.Log.FunctionInAndOut("StoreMainPage", InAndOut.In, "SaveAppTag");
            try
            {
                if ((string.IsNullOrEmpty(Log_location)))
                {
                    StorageFolder folder = await Windows.Storage.ApplicationData.Current.LocalFolder.CreateFolderAsync("AppDeals", CreationCollisionOption.OpenIfExists);
                    Log_location = folder.Path;
                    MetroEventSource.Log.FunctionInner("StoreMainPage", "CreateFolderAsync", "SaveAppTag");
                }
                FileStream stream = new FileStream(Log_location + Path.DirectorySeparatorChar + "AppTag.Config", FileMode.Create);
                using (StreamWriter streamWriter = new StreamWriter(stream))
                {
                    foreach (string a in TaggedApp)
                        streamWriter.WriteLine(a);
                }
                // The flag is cleared only after the write has finished. A failure leaves it set
                // and is logged by the catch.
                isNeedSaveTagFile = false;
                stream.Dispose();
                if (bNeedCloseWindow)
                {
                    Application.Current.MainWindow.Close();
                }
                MetroEventSource.Log.FunctionInAndOut("StoreMainPage", InAndOut.Out, "SaveAppTag");
            }
            catch (Exception ex)
            {
                MiscUtils.WriteErrorCode(ERRORCODE.ErrorCode(ERRORCODE.MODULE_CODE, ERRORCODE.FUNC_SOFTWAREINFO, ERRORCODE.FAIL_SAVETAG_ERROR), "save App Tag error");
                MiscUtils.WriteExceptionLog(ex);
            }
        }

        #region search feature
        /// <summary>
        /// Builds the result list in this order: apps in a category whose mapping key equals the
        /// query, ignoring case; then apps whose name, description, summary or exclusive text
        /// contains the query, ignoring case. Display-condition filtering and removal of duplicate
        /// names follow. For example, [A, B, A2] where A2 has A's display name becomes [A, B]. It
        /// returns null if anything throws.
        /// </summary>
        CommonLib.SearchResultData SearchCategoryAndAppName(string queryText)
        {
            try
            {
                // When Enter a empty string, it's a simple case, return immediately.
                if (string.IsNullOrEmpty(queryText))
                {
                    return new CommonLib.SearchResultData("");
                }

                CommonLib.SearchResultData searchData = new CommonLib.SearchResultData(queryText);
                // we have some categories to search.
                List<AppItem> CategoryAppItem = new List<AppItem>();
                // Keys are matched by full equality, not by substring. Each matching key's value
                // is the feed name whose apps are added.
                var CategoryList = ZalreRioAdapter.Context.StorexAppList.CategoryMapping;
                if (CategoryList != null)
                {
                    // A candidate list to judge whether is a category.
                    List<string> tmpLanguageCode_CategoryList = CategoryList.Keys.Where(item => !string.IsNullOrEmpty(item) && item.ToUpper().Equals(queryText.ToUpper())).Select(item => CategoryList[item]).ToList();
                    foreach (string category in tmpLanguageCode_CategoryList)
                    {
                        foreach (AppFeedItem feed in ZalreRioAdapter.Context.StorexAppList.ProductFeed.AppFeeds)
                        {
                            if (feed.Name.Equals(category))
                            {
                                CategoryAppItem.AddRange(feed.AppList);
                            }
                        }
                    }
                }
                // Search name / description / summary
                List<AppItem> AppNameAppItem = ZalreRioAdapter.Context.StorexAppList.ProductFeed.AppItemList.Values.Where(item =>
                    ((item.DisplayName != null) && (item.DisplayName.ToUpper().Contains(queryText.ToUpper()))) ||
                    ((item.CurrentMuiData != null) && (item.CurrentMuiData.Description != null) && (item.CurrentMuiData.Description.ToUpper().Contains(queryText.ToUpper()))) ||
                    ((item.CurrentMuiData != null) && (item.CurrentMuiData.Summary != null) && (item.CurrentMuiData.Summary.ToUpper().Contains(queryText.ToUpper()))) ||
                    ((item.CurrentMuiData != null) && (item.CurrentMuiData.ExclusiveText != null) && (item.CurrentMuiData.ExclusiveText.ToUpper().Contains(queryText.ToUpper())))
                ).ToList();
                if (AppNameAppItem.Count != 0)
                {
                    CategoryAppItem.AddRange(AppNameAppItem);
                }
                // Filter with display condition
                for (int i = CategoryAppItem.Count - 1; i >= 0; i--)
                {
                    // An item shown on the Uninstall condition is kept only when it is installed
                    // locally. An item shown on the Install condition is kept only when it is not.
                    if ((CategoryAppItem[i].DisplayCondition == GiftBox.Backend.ProtoBufSerializer.Launch_Type.Uninstall && CategoryAppItem[i].Status != AppStatus.LocalInstalled) ||
                        (CategoryAppItem[i].DisplayCondition == GiftBox.Backend.ProtoBufSerializer.Launch_Type.Install && CategoryAppItem[i].Status == AppStatus.LocalInstalled))
                    {
                        CategoryAppItem.RemoveAt(i);
                    }
                }
                // Filter with same name
                for (int i = 0; i < CategoryAppItem.Count; i++)
                {
                    // Keeps the first item with each display name. Decrementing j after RemoveAt
                    // makes sure the item that moves into slot j is also checked.
                    for (int j = i + 1; j < CategoryAppItem.Count; j++)
                    {
                        if (CategoryAppItem[i].DisplayName.Equals(CategoryAppItem[j].DisplayName))
                        {
                            CategoryAppItem.RemoveAt(j);
                            j--;
                        }
                    }
                }
                // Put it's data back to searchData
                searchData.AppList =new System.Collections.ObjectModel.ObservableCollection<GiftBox.Common.AppItem>();
                foreach (AppItem target in CategoryAppItem)
                {
                    // Each result is replaced by the app list's own item for it before it goes
                    // into the observable collection.
                    searchData.AppList.Add(ZalreRioAdapter.Context.StorexAppList.FindAppItemInList(target));
                }
                return searchData;
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex);
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Sets the page's XmlLanguage from the current region code. WPF uses this to pick glyphs
        /// for CJK text from composite fonts. Regions other than the four listed leave Language
        /// unchanged.
        /// </summary>
        private void AdjustFont4LangugeForSomeUnicode()
        {
            try
            {
                if (CydaVia.Params.CountryParams.RegionCode.Current == "zh-Hans-CN")
                {
                    this.Language = System.Windows.Markup.XmlLanguage.GetLanguage("zh-Hans");
                }
                else if (CydaVia.Params.CountryParams.RegionCode.Current == "zh-Hant-TW" || CydaVia.Params.CountryParams.RegionCode.Current == "zh-Hant-HK")
                {
                    this.Language = System.Windows.Markup.XmlLanguage.GetLanguage("zh-Hant");
                }
                else if (CydaVia.Params.CountryParams.RegionCode.Current == "ja")
                {
                    this.Language = System.Windows.Markup.XmlLanguage.GetLanguage("ja-JP");
                }
                else if (CydaVia.Params.CountryParams.RegionCode.Current == "ko")
                {
                    this.Language = System.Windows.Markup.XmlLanguage.GetLanguage("ko-KR");
                }
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex);
            }
        }

    }
}
