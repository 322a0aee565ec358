/*
 * Hosts an online support chat in a WebView2 control on a WPF page, under a row of breadcrumb
 * buttons filled from the shared service-flow state. The constructor fills the breadcrumb, wires
 * the WebView2 events and then sets Source, which starts core initialization and the first
 * navigation. A loading overlay stays up until a navigation or source URL ends with a chat-page
 * suffix. If initialization or navigation fails, the page goes back one step and opens the chat
 * URL in the default browser, at most once until the user declines to leave. Breadcrumb clicks ask
 * for confirmation before going back a set number of steps.
 */
using VelraLio.CustomControls.HyperlinkButton;
using CustomerSupport.NewServiceFlow;
using CustomerSupport.NewServiceFlow.Api;
using CustomerSupport.Resources.Strings;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using System;
using System.Windows;
using System.Windows.Controls;
using static CustomerSupport.CustomerSupportRoot;
using BaseUI.Dialog;
using System.Threading.Tasks;
using System.Windows.Automation;

namespace CustomerSupport.OnlineChat
{
    /// <summary>
    /// ChatFrame.xaml 的交互逻辑
    /// </summary>
    public partial class ChatFrame : Page
    {
        /// <summary>
        /// Address given to the constructor; assigning it to ChatView.Source starts both WebView2
        /// initialization and navigation.
        /// </summary>
        private readonly Uri EnterUri;
        FaqCategory Category;
        FaqSubItem CurrentSubItem;
        ProductLineItem ProductLine;
        string HashName;
        private CustomerSupportRoot Root;
        private NewServiceInfor NSFInfo;
        private readonly string ClassName = "ChatFrame";

        static readonly string OneOnOne = "OneOnOne";
        public static string GetHashNameFromUrl(string Url)
        {
            var Val = string.Empty;
            if (!string.IsNullOrEmpty(Url))
            {
                Val = Url.Substring(Url.LastIndexOf("/") + 1);
            }
            return Val;
        }

        /// <summary>
        /// Reads the shared service-flow singletons and writes into named XAML controls, so it must
        /// run after InitializeComponent.
        /// </summary>
        private void InitTitle()
        {
            this.Root = CustomerSupportRoot.Instance();
            this.FlowDirection = this.Root.FlowDirection;
            NSFInfo = NewServiceFlow.NewServiceInfor.Instance();
            CurrentSubItem = NSFInfo.SubItem;
            ProductLine = NSFInfo.CurrentProductLine;
            Category = NSFInfo.Category;
            // A selected sub-item takes priority over the category for both the question label and
            // HashName.
            if (CurrentSubItem == null) // Non one on one
            {
                if (Category != null)
                {
                    HashName = GetHashNameFromUrl(Category.Url);
                    QuestionHb.Content = Category.Name;
                }
                else
                {
                    HashName = string.Empty;
                    QuestionHb.Content = string.Empty;
                    // With no category and NoCategory false, the product line appears as plain
                    // text instead of a clickable button.
                    if (!(NewServiceFlow.NewServiceInfor.Instance().NoCategory))
                    {
                        ProductLineHb.Visibility = Visibility.Collapsed;
                        ProductLineTb.Visibility = Visibility.Visible;
                    }
                }
            }
            else
            {

                QuestionHb.Content = CurrentSubItem.Name;
                HashName = GetHashNameFromUrl(CurrentSubItem.Url);
            }
            TopPathHb.Content = Strings.SelectYourProduct_Text;
            OperationHb.Content = Strings.SelectProductSeriesProduct_Text;
            // A null product line leaves both product-line labels empty.
            ProductLineHb.Content = (ProductLine != null) ? ProductLine.Name : "";
            ProductLineTb.Text = (ProductLine != null) ? ProductLine.Name : "";
        }

        /// <summary>
        /// Remembers the last width bucket applied, so the margin is reassigned only when the
        /// bucket changes.
        /// </summary>
        private string SizeStatus = "None";
        /// <summary>
        /// Handlers are attached before Source is set so that no initialization or navigation event
        /// caused by that assignment is missed. new Uri throws UriFormatException on a relative or
        /// malformed string.
        /// </summary>
        public ChatFrame(string uri)
        {
            InitializeComponent();
            EnterUri = new Uri(uri);
            InitTitle();
            ChatView.NavigationStarting += this.WebView_NavigationStarting;
            ChatView.NavigationCompleted += this.WebView_NavigationCompletedAsync;
            ChatView.SourceChanged += this.WebView_SourceChanged;
            ChatView.WebMessageReceived += this.WebView_WebMessageReceived;
            ChatView.ContentLoading += this.WebView_ContentLoading;
            ChatView.CoreWebView2InitializationCompleted += webView_CoreWebView2InitializationCompleted;
            CustomerSupportRoot.LogS("goto " + uri);
            ChatView.Source = EnterUri;
            // Stays visible until NavigationStarting or SourceChanged sees a chat-page URL.
            this.PbLayout.Visibility = Visibility.Visible;
        }

        private bool CheckUri(Uri uri)
        {
          
            return false;
        }

        private void WebView_ContentLoading(object sender, CoreWebView2ContentLoadingEventArgs args)
        {
            CustomerSupportRoot.LogS("Online Chat ContentLoading IsErrorPage " + args.IsErrorPage.ToString());
            CustomerSupportRoot.LogS("Online Chat NavigationId " + args.NavigationId.ToString());
        }

        /// <summary>
        /// Raised when page script closes the window. Goes back one step and clears the plugin's
        /// running flag.
        /// </summary>
        private void WebView_WindowCloseRequested(object sender, object args)
        {
            CustomerSupportRoot.LogS("Online WebView_WindowCloseRequested " + args?.ToString());
            CustomerSupportRoot.Instance().NavigateBack(1, null);
            CustomerSupportPlugin.OnlineChatRunning = false;
        }

        private void WebView_WebMessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs args)
        {
            CustomerSupportRoot.LogS("Online Chat WebMessageReceived " + args.Source);
            CustomerSupportRoot.LogS("Online Chat WebMessageReceived " + args.WebMessageAsJson);
        }

        /// <summary>
        /// Unlike NavigationStarting, this hides the overlay at once, with no delay, when the new
        /// source ends with the policy path or the platform suffix.
        /// </summary>
        private void WebView_SourceChanged(object sender, CoreWebView2SourceChangedEventArgs args)
        {
            CustomerSupportRoot.LogS("Online Chat SourceChanged " + args.IsNewDocument.ToString());
            WebView2 wv = sender as WebView2;
            CustomerSupportRoot.LogS("Online Chat SourceChanged " + wv.CoreWebView2.Source);
            string webViewDes;
            // Errors from reading the source or changing visibility are logged and not rethrown.
            try
            {
                webViewDes = wv.CoreWebView2.Source;

                if (webViewDes.EndsWith("chat/#/policy") || webViewDes.EndsWith("platform=TALDENO_WIN"))
                {
                    if (this.PbLayout.Visibility == Visibility.Visible)
                    {
                        this.PbLayout.Visibility = Visibility.Collapsed;
                        CustomerSupportRoot.LogS("policy UI Close Loading");
                    }
                }
            }
            catch (Exception ex)
            {
                CustomerSupportRoot.LogSE(ex, "Online Chat SourceChanged for policy");
            }
        }

        /// <summary>
        /// On success, hooks close requests, turns off the default context menu, flags the chat as
        /// running and registers this page with the root. On failure, it falls back to the external
        /// browser.
        /// </summary>
        private void webView_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs args)
        {
            CustomerSupportRoot.LogS("Online Chat CoreWebView2InitializationCompleted " + args.IsSuccess.ToString());
            if (args.IsSuccess)
            {
                this.ChatView.CoreWebView2.WindowCloseRequested += this.WebView_WindowCloseRequested;
                this.ChatView.CoreWebView2.Settings.AreDefaultContextMenusEnabled= false;
                CustomerSupportPlugin.OnlineChatRunning = true;
                this.Root.ChatPage = this;
            }
            else
            {
                CustomerSupportRoot.LogS("WebView_NavigationStarting ");
                // Shared with the navigation-failure path so only one back-navigation and browser
                // launch happen when both fail. OnNoBtnClicked resets it.
                if (!HasShowBack)
                {
                    HasShowBack = true;
                    this.Root.NavigateBack(1, null);
                    // The returned operation is discarded, so the launch is not awaited and its
                    // result is not checked.
                    _ = Windows.System.Launcher.LaunchUriAsync(new Uri(NewServiceFlow.NewServiceInfor.Instance().OnlineChatUrl));
                }
            }
        }

        /// <summary>
        /// Runs after every navigation. A successful one re-registers the close handler and the
        /// running state.
        /// </summary>
        private async void WebView_NavigationCompletedAsync(object sender, CoreWebView2NavigationCompletedEventArgs args)
        {
            CustomerSupportRoot.LogS("Online Chat NavigationCompleted");
            if (args.IsSuccess)
            {
                // Removing before adding keeps exactly one subscription across repeated successful
                // navigations. Removing a handler that is not attached does nothing.
                this.ChatView.CoreWebView2.WindowCloseRequested -= this.WebView_WindowCloseRequested;
                this.ChatView.CoreWebView2.WindowCloseRequested += this.WebView_WindowCloseRequested;
                CustomerSupportPlugin.OnlineChatRunning = true;
                this.Root.ChatPage = this;
            }
            else
            {
                CustomerSupportRoot.LogS("WebView_NavigationStarting ");
                if(!HasShowBack)
                {
                    HasShowBack = true;
                    this.Root.NavigateBack(1, null);
                    _ = Windows.System.Launcher.LaunchUriAsync(new Uri(NewServiceFlow.NewServiceInfor.Instance().OnlineChatUrl));
                }
            }
        }

       

        /// <summary>
        /// For the chat root or the platform suffix, hides the overlay after 3 seconds on a
        /// thread-pool task. Each matching navigation while the overlay is visible schedules its
        /// own task.
        /// </summary>
        private void WebView_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs args)
        {
            CustomerSupportRoot.LogS("WebView_NavigationStarting " + args.Uri);
            if (args.Uri.EndsWith("/chat/#/") || args.Uri.EndsWith("platform=TALDENO_WIN"))
            {
                if (this.PbLayout.Visibility == Visibility.Visible)
                {
                    CustomerSupportRoot.LogS("Task Start close Loading");

                    _ = Task.Run(async () =>
                    {
                        await Task.Delay(TimeSpan.FromSeconds(3));
                        // WPF elements may only be changed on their owning thread, so the hide is
                        // marshalled through the application dispatcher.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            this.PbLayout.Visibility = Visibility.Collapsed;
                            CustomerSupportRoot.LogS("Task Close Loading");
                        });
                    });
                }
            }
        }

        /// <summary>
        /// The view fills the page minus 192 in height and 144 (72 + 72 side margins) in width.
        /// Example: at 1000 × 800 the view becomes 856 × 608, in the Normal bucket. A width of 900
        /// or less is Small and 1220 or more is Large. Small and Normal use the same margins, and
        /// Large raises the top margin to 120.
        /// </summary>
        private void Page_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ChatView.Height = this.ActualHeight - 192;
            ChatView.Width = this.ActualWidth - 144;
            if (this.ActualWidth <= 900)
            {
                if (SizeStatus != "Small")
                {
                    ChatView.Margin = new Thickness(72, 115, 72, 72);
                    SizeStatus = "Small";
                }
            }
            else if (this.ActualWidth >= 1220)
            {
                if (SizeStatus != "Large")
                {
                    ChatView.Margin = new Thickness(72, 120, 72, 72);
                    SizeStatus = "Large";
                }

            }
            else
            {
                if (SizeStatus != "Normal")
                {
                    ChatView.Margin = new Thickness(72, 115, 72, 72);
                    SizeStatus = "Normal";
                }

            }

        }

        /// <summary>
        /// Breadcrumb back-step counts: Question 1, ProductLine 2, Operation 2 and TopPath 3.
        /// NoCategory adds one step to Operation and TopPath.
        /// </summary>
        private void OperationHb_Click(object sender, RoutedEventArgs e)
        {
            this.ShowChatQuickDialog(NSFInfo.NoCategory? 3:2);
        }

        private void ProductLineHb_Click(object sender, RoutedEventArgs e)
        {
            this.ShowChatQuickDialog(2);
        }

        private void TopPathHb_Click(object sender, RoutedEventArgs e)
        {
            this.ShowChatQuickDialog(NSFInfo.NoCategory ? 4 : 3);
        }

        private void QuestionHb_Click(object sender, RoutedEventArgs e)
        {
            ShowChatQuickDialog(1);
        }
        /// <summary>
        /// Stores the step count for OnYesBtnClicked, then shows a new modal dialog with fresh
        /// handlers. ShowDialog blocks until the dialog closes, so the second root call runs only
        /// after the user answers.
        /// </summary>
        public void ShowChatQuickDialog(int backcount = 1)
        {
            CustomizedAlertDialog400 msgDlg = MsgDialogCreator.Create2BtnDialog(Strings.LeaveOnlineChatDlgMsg1 + "\n" + Strings.LeaveOnlineChatDlgMsg2, Strings.ButtonYes, Strings.ButtonNo, Strings.LeaveOnlineChatDlgTitle);
            BackCount = backcount;
            msgDlg.ClickYesBtn += OnYesBtnClicked;
            msgDlg.ClickNoBtn += OnNoBtnClicked;
            Root.EventAppLoadingPageShowForChild(2, string.Empty);
            AutomationProperties.SetName(msgDlg, Strings.PopoutTitle);
            msgDlg.ShowDialog();
            Root.EventAppLoadingPageShowForChild(0, string.Empty);
        }
        /// <summary>
        /// Clears the running flag and goes back the number of steps saved by the last
        /// ShowChatQuickDialog call.
        /// </summary>
        public void OnYesBtnClicked(object sender, RoutedEventArgs e)
        {
            CustomerSupportRoot.LogS("quit chat!");
            CustomerSupportPlugin.OnlineChatRunning = false;
            Root.NavigateBack(BackCount, null);
        }
        /// <summary>
        /// Re-arms the failure fallback so a later initialization or navigation failure can
        /// navigate back again.
        /// </summary>
        public void OnNoBtnClicked(object sender, RoutedEventArgs e)
        {
            HasShowBack = false;
            CustomerSupportRoot.LogS("not quit chat!");
        }
        private bool HasShowBack = false;
        /// <summary>
        /// Written by ShowChatQuickDialog and read by OnYesBtnClicked. It stays 0 until a dialog
        /// has been shown.
        /// </summary>
        private int BackCount;

    }
    /// <summary>
    /// Each folder sits under the user base path, or under the app's local folder when BaseUserPath
    /// returns "" (no user path).
    /// </summary>
    class LiveChatFolder
    {
        /// <summary>
        /// Resolves the base folder, then opens the "livechatfolder" subfolder or creates it.
        /// OpenIfExists returns an existing folder instead of failing. Errors from
        /// GetFolderFromPathAsync reach the caller.
        /// </summary>
        public static async Task<Windows.Storage.StorageFolder> GetLiveChatFolder()
        {
            Windows.Storage.StorageFolder storageFolder;
            var BasePath = CustomerSupportRoot.Instance().BaseUserPath();
            if (!string.IsNullOrEmpty(BasePath))
            {
                storageFolder = await Windows.Storage.StorageFolder.GetFolderFromPathAsync(BasePath);
            }
            else
            {
                storageFolder = Windows.Storage.ApplicationData.Current.LocalFolder;
            }
             storageFolder = await storageFolder.CreateFolderAsync("livechatfolder",
           Windows.Storage.CreationCollisionOption.OpenIfExists);
            return storageFolder;
        }
        /// <summary>
        /// Same base-folder choice as GetLiveChatFolder, but opens or creates the media subfolder
        /// instead.
        /// </summary>
        public static async Task<Windows.Storage.StorageFolder> GetLiveMediaFolder()
        {
            Windows.Storage.StorageFolder storageFolder;
            var BasePath = CustomerSupportRoot.Instance().BaseUserPath();
            if (!string.IsNullOrEmpty(BasePath))
            {
                storageFolder = await Windows.Storage.StorageFolder.GetFolderFromPathAsync(BasePath);
            }
            else
            {
                storageFolder = Windows.Storage.ApplicationData.Current.LocalFolder;
            }
            storageFolder = await storageFolder.CreateFolderAsync("TaldeNo_Media",
           Windows.Storage.CreationCollisionOption.OpenIfExists);
            return storageFolder;
        }

        /// <summary>
        /// Returns the base folder itself and creates no subfolder.
        /// </summary>
        public static async Task<Windows.Storage.StorageFolder> GetBaseUserFolder()
        {
            Windows.Storage.StorageFolder storageFolder;
            var BasePath = CustomerSupportRoot.Instance().BaseUserPath();
            if (!string.IsNullOrEmpty(BasePath))
            {
                storageFolder = await Windows.Storage.StorageFolder.GetFolderFromPathAsync(BasePath);
            }
            else 
            {
                storageFolder = Windows.Storage.ApplicationData.Current.LocalFolder;
            }
            return storageFolder;
        }
        /// <summary>
        /// Returns the raw path string at once, with null mapped to "". Unlike the folder methods,
        /// it has no local-folder fallback.
        /// </summary>
        public static string GetDownloadPath()
        {
            var basePath = CustomerSupportRoot.Instance().BaseUserPath();
            return basePath != null ? basePath : "";
        }
    }
}
