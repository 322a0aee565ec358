/*
 * Drives a page that checks whether the ZenleRen app is present, offers to download and install
 * it, shows progress, and moves on to the next page once it is installed. Navigation calls OnEnter
 * to pick the first visual state, button actions arrive in OnExecute, and install progress arrives
 * as ZenleRenAPI events in ZenleRenAPI_EventStatus. Each VisualState change is pushed to the owned
 * page and then re-run through the page's width check, which swaps a state for its SmallWindow
 * twin below 860 pixels and back above it. The ID-check result, the RPC state and the cancel flag
 * are static, so all instances share them, and OnExit must undo the subscriptions made in OnEnter.
 */
using VelraLio.CustomControls.LoadingView;
using RalraLor.CydaVia;
using RalraLor.Common;
using RalraLor.Common.Navigation;
using RalraLor.Common.UIComponents;
using RalraLor.ViewModel;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace RalraLor.ZenleRen
{
    /// <summary>
    /// ZenleRenDescriptionPage.xaml 的互動邏輯
    /// </summary>
    public partial class ZenleRenDescriptionPage : UserControl
    {
        /// <summary>
        /// The WindowSizeConverter thresholds are set through the type, so they change for every
        /// user of that converter, not only for this page.
        /// </summary>
        public ZenleRenDescriptionPage()
        {
            WindowSizeConverter.LargeState = 860;
            WindowSizeConverter.MediumState = 855;

            this.InitializeComponent();
            // By default the picture sits on the left. CornerRadius runs top-left, top-right,
            // bottom-right, bottom-left, so (16,0,0,16) rounds only the two outer left corners.
            CalveVioApp.Instance.MainPageViewModel.ShowZenleRenPicture =Visibility.Visible;
            CalveVioApp.Instance.MainPageViewModel.ZenleRenPicturePosition = HorizontalAlignment.Left;
            CalveVioApp.Instance.MainPageViewModel.ZenleRenPictureCornerRadius = new CornerRadius(16, 0, 0, 16);
            
            // Bindings resolve against the shared main page view model, not against
            // ZenleRenDescriptionPageViewModel, so the picture settings above reach the XAML
            // through it.
            this.DataContext = CalveVioApp.Instance.MainPageViewModel;
            // For these right-to-left cultures (Arabic and Hebrew) the picture moves to the right,
            // and (0,16,16,0) rounds the top-right and bottom-right corners instead.
            if (CultureResources.CurrentCulture == "ar-SA" || CultureResources.CurrentCulture == "he-IL" || CultureResources.CurrentCulture == "ar-EG" || CultureResources.CurrentCulture == "ar-AE")
            {
                CalveVioApp.Instance.MainPageViewModel.ZenleRenPicturePosition = HorizontalAlignment.Right;
                CalveVioApp.Instance.MainPageViewModel.ZenleRenPictureCornerRadius = new CornerRadius(0, 16, 16, 0);
            }
        }

        /// <summary>
        /// Public so the view model can call it with null arguments after every VisualState change;
        /// neither argument is read.
        /// </summary>
        public void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // 860 is the same value given to WindowSizeConverter.LargeState in the
                // constructor. Below it the picture is hidden and the content panel takes the full
                // width.
                if (this.ActualWidth < 860)
                {
                    CalveVioApp.Instance.MainPageViewModel.ShowZenleRenPicture = Visibility.Collapsed;
                    this.ContentPanel.Width = this.ActualWidth;


                    // Only the five wide-layout names are mapped; a state already in SmallWindow
                    // form or not listed is left alone, so repeated calls are harmless. Example:
                    // at width 700, "SwitchAppDownloading" becomes
                    // "SwitchAppDownloadingSmallWindow", and a second call at 700 matches no case.
                    switch (CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.VisualState)
                    {
                        case "SwitchAppGet":
                            {
                                CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.VisualState = ZenleRenDescriptionPageViewModel.VisualStates.SwitchAppGetSmallWindow;
                                break;
                            }
                        case "SwitchAppDownloading":
                            {
                                CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.VisualState = ZenleRenDescriptionPageViewModel.VisualStates.SwitchAppDownloadingSmallWindow;
                                break;
                            }
                        case "SwitchAppFailed":
                            {
                                CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.VisualState = ZenleRenDescriptionPageViewModel.VisualStates.SwitchAppFailedSmallWindow;
                                break;
                            }
                        case "SwitchAppFinished":
                            {
                                CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.VisualState = ZenleRenDescriptionPageViewModel.VisualStates.SwitchAppFinishedSmallWindow;
                                break;
                            }

                        case "SwitchCheckingZenleRenId":
                            {
                                CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.VisualState = ZenleRenDescriptionPageViewModel.VisualStates.SwitchCheckingZenleRenIdSmallWindow;
                                break;
                            }
                    }
                }
                else
                {
                    CalveVioApp.Instance.MainPageViewModel.ShowZenleRenPicture = Visibility.Visible;
                    // At 860 or wider the panel gets a fixed 530 pixels beside the picture, and
                    // each SmallWindow state is mapped back to its wide name.
                    this.ContentPanel.Width = 530;

                    switch (CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.VisualState)
                    {
                        case "SwitchAppGetSmallWindow":
                            {
                                CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.VisualState = ZenleRenDescriptionPageViewModel.VisualStates.SwitchAppGet;
                                break;
                            }
                        case "SwitchAppDownloadingSmallWindow":
                            {
                                CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.VisualState = ZenleRenDescriptionPageViewModel.VisualStates.SwitchAppDownloading;
                                break;
                            }
                        case "SwitchAppFailedSmallWindow":
                            {
                                CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.VisualState = ZenleRenDescriptionPageViewModel.VisualStates.SwitchAppFailed;
                                break;
                            }
                        case "SwitchAppFinishedSmallWindow":
                            {
                                CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.VisualState = ZenleRenDescriptionPageViewModel.VisualStates.SwitchAppFinished;
                                break;
                            }

                        case "SwitchCheckingZenleRenIdSmallWindow":
                            {
                                CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.VisualState = ZenleRenDescriptionPageViewModel.VisualStates.SwitchCheckingZenleRenId;
                                break;
                            }

                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception, such as a null CurrentNavigatable, is logged and swallowed, so a
                // resize or a state change never throws out of here.
                Logger.WriteLog("user control size change exception: ", ex.Message, 104);
            }
        }

      
    }

    /// <summary>
    /// Each instance owns one page, keeps its visual state in step with install progress, and tells
    /// the navigator to go on once the app is installed.
    /// </summary>
    class ZenleRenDescriptionPageViewModel : NavigatableViewModel
    {
        /// <summary>
        /// Built along with the view model, so the page constructor runs here and resets the
        /// picture settings on the shared main page view model at that moment.
        /// </summary>
        public ZenleRenDescriptionPage zenleRenDescriptionPage = new ZenleRenDescriptionPage();

        /// <summary>
        /// The cases in UserControl_SizeChanged are string literals equal to these values, so a
        /// value changed here must also be changed there. Each wide state has a SmallWindow twin.
        /// </summary>
        public static class VisualStates
        {
            public static readonly string SwitchAppGet = "SwitchAppGet";
            public static readonly string SwitchAppDownloading = "SwitchAppDownloading";
            public static readonly string SwitchAppFinished = "SwitchAppFinished";
            public static readonly string SwitchAppFailed = "SwitchAppFailed";

            public static readonly string SwitchCheckingZenleRenId = "SwitchCheckingZenleRenId";

            public static readonly string SwitchAppGetSmallWindow = "SwitchAppGetSmallWindow";
            public static readonly string SwitchAppDownloadingSmallWindow = "SwitchAppDownloadingSmallWindow";
            public static readonly string SwitchAppFailedSmallWindow = "SwitchAppFailedSmallWindow";
            public static readonly string SwitchAppFinishedSmallWindow = "SwitchAppFinishedSmallWindow";
            public static readonly string SwitchCheckingZenleRenIdSmallWindow = "SwitchCheckingZenleRenIdSmallWindow";
        }
        /// <summary>
        /// The navigation frame is given this page instance when the view model becomes current.
        /// </summary>
        public override object PageType => this.zenleRenDescriptionPage;

        public enum Description_Type
        {
            Description_Get,
            Description_Finish
        }

        /// <summary>
        /// Fixed by the constructor; it selects the Get or Finish path in OnEnter.
        /// </summary>
        public Description_Type DescriptionType { get; private set; }

        /// <summary>
        /// Created only for Description_Get. It stays null for Description_Finish, which is why
        /// OnExit checks it before removing it.
        /// </summary>
        private ZenleRenAPI.EventHandlerAppStatus eventHandlerAppStatus;

        /// <summary>
        /// Added to LoopbackManager.EventInstallStatus in OnEnter when HasRegisterAppInstalled is
        /// true, and removed in OnExit.
        /// </summary>
        private RalraLor.Common.LoopbackManager.LoopbackManager.EventHandlerInstallStatus eventHandlerInstallStatus;

        /// <summary>
        /// null means the ID check has not run yet. Being static, a result survives across
        /// instances and later visits until OnEnter decides to check again.
        /// </summary>
        private static bool? _bFindZenleRenId;

        /// <summary>
        /// Filled at most once per process: OnEnter queries it only while it is null.
        /// </summary>
        private static bool? _bLoopbackManagerRpcState;

        /// <summary>
        /// Set by the "Cancel" action so that the InstallFailed event that follows returns the page
        /// to the Get state instead of the failed state.
        /// </summary>
        private static bool UserCancelDownloading = false;


        /// <summary>
        /// The bound properties here are stored through the base class's GetValue/SetValue pair.
        /// </summary>
        public string DisplayDescription
        {
            get { return GetValue(() => DisplayDescription); }
            set { SetValue(() => DisplayDescription, value); }
        }
        public string ButtonDescription
        {
            get { return GetValue(() => ButtonDescription); }
            set { SetValue(() => ButtonDescription, value); }
        }
        public bool ButtonEnabled
        {
            get { return GetValue(() => ButtonEnabled); }
            set { SetValue(() => ButtonEnabled, value); }
        }

        public string DisplayContentViewString
        {
            get { return GetValue(() => DisplayContentViewString); }
            set { SetValue(() => DisplayContentViewString, value); }
        }

        public string ButtonCommandParameter
        {
            get { return GetValue(() => ButtonCommandParameter); }
            set { SetValue(() => ButtonCommandParameter, value); }
        }

        /// <summary>
        /// The cancel flag is cleared because it is static and may still hold a value from an
        /// earlier instance.
        /// </summary>
        public ZenleRenDescriptionPageViewModel(Description_Type type)
        {
            UserCancelDownloading = false;
            this.DescriptionType = type;
            // Every VisualState change is applied to the owned page, then passed through the width
            // check. If that check switches to a SmallWindow twin, the new assignment comes back
            // here, and the nested width check finds no matching case and stops.
            this.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "VisualState")
                {
                    VisualStateManager.GoToState(zenleRenDescriptionPage, this.VisualState, true);
                    zenleRenDescriptionPage.UserControl_SizeChanged(null, null);     
                }
            };

            switch (type)
            {
                case Description_Type.Description_Get:
                    {
                        // Builds the text by putting the s_12_8_1 string in place of the braced
                        // part of s_12_8_2. Example: "Get {X} now" becomes "Get $X$ now"; part_1
                        // is "Get ", the remainder after the first $ is "X$ now", and part_3 is "
                        // now" followed by s_12_8_4.
                        var stringTable = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_12_8_2"].Replace("\n", "");
                        stringTable = stringTable.Replace("{", "$");
                        stringTable = stringTable.Replace("}", "$");
                        // The s_12_8_2 text must hold a braced placeholder. With no $ present,
                        // IndexOf returns -1 and Substring throws, and the exception leaves the
                        // constructor.
                        var part_1 = stringTable.Substring(0, stringTable.IndexOf("$"));
                        stringTable = stringTable.Substring(stringTable.IndexOf("$") + 1);
                        var part_2 = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_12_8_1"];
                        var part_3 = stringTable.Substring(stringTable.IndexOf("$") + 1) + CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_12_8_4"];
                        this.DisplayDescription = part_1 + part_2 + part_3;
                        // Only the Get path watches install status; the Finish path just shows a
                        // fixed text.
                        eventHandlerAppStatus = new ZenleRenAPI.EventHandlerAppStatus(ZenleRenAPI_EventStatus);
                    }
                    break;
                case Description_Type.Description_Finish:
                    {
                        this.DisplayDescription = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_13_1"] + CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_13_1_1"];
                    }
                    break;
            }

        }

        /// <summary>
        /// async void, so the try block is the only thing that catches failures from the awaited
        /// calls; a failure is logged and the page keeps its current state.
        /// </summary>
        public async override void OnEnter(INavigator from, INavigatable to)
        {
            try
            {
                UserCancelDownloading = false;
                // Hides both buttons on the main page while this page is shown.
                VisualStateManager.GoToState(CalveVioApp.Instance.MainPageViewModel.Page, "HideBothButton", true);

                if (this.DescriptionType == Description_Type.Description_Get)
                {
                    // The checking state stays on screen while the awaits below run.
                    this.VisualState = ZenleRenDescriptionPageViewModel.VisualStates.SwitchCheckingZenleRenId;
                    if (CalveVioApp.LaunchLoopbackmanager)
                    {
                        // If the app is already installed, the page asks to move on and the frame
                        // is sent to the page of whichever navigatable is now current.
                        if (await ZenleRenAPI.IsZenleRenInstalled())
                        {
                            this.OnRequestGoNext(CalveVioApp.Instance.MainPageViewModel);
                            CalveVioApp.Instance.MainPageViewModel.Page.MainFrame.Navigate(CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.PageType);
                        }
                        else
                        {
                            // The RPC state is queried only the first time; later visits reuse the
                            // cached static value.
                            if (!(_bLoopbackManagerRpcState.HasValue))
                            {
                                _bLoopbackManagerRpcState = RalraLor.Common.LoopbackManager.LoopbackManager.GetLoopbackManagerRpcState();
                            }

                            
                            // The ID check runs on the first visit and again on every visit while
                            // the RPC state is false, so a false ID result is re-checked in that
                            // case.
                            if (!_bFindZenleRenId.HasValue || _bLoopbackManagerRpcState == false)
                            {
                                _bFindZenleRenId = await ZenleRenAPI.CheckZenleRenIdExist();
                            }

                            RalraLor.CydaVia.Logger.WriteLog($"_bLoopbackManagerRpcState{_bLoopbackManagerRpcState.ToString()}", "OnEnter");
                            RalraLor.CydaVia.Logger.WriteLog($"before visual state change, bPromotion_Window_Close:{CalveVioApp.Instance.bPromotion_Window_Close.ToString()}", "OnEnter");
                            // Nothing below runs once the promotion window is closed. The page
                            // then keeps the checking state unless LaunchLoopbackmanager is false.
                            if (!CalveVioApp.Instance.bPromotion_Window_Close)
                            {

                                if (RalraLor.Common.LoopbackManager.LoopbackManager.HasRegisterAppInstalled())
                                {
                                    RalraLor.Common.LoopbackManager.LoopbackManager.EventInstallStatus += eventHandlerInstallStatus;
                                }

                                // OnExit removes this subscription, so OnExit must run before the
                                // next OnEnter or the handler is attached twice.
                                ZenleRenAPI.EventStatus += eventHandlerAppStatus;

                                // A download already in progress is picked up again: the
                                // downloading state is shown, and the button is turned off while
                                // the install step runs.
                                if (ZenleRenAPI.IsZenleRenDownloading())
                                {
                                    ButtonDescription = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_7_14_1"];
                                    
                                    VisualState = ZenleRenDescriptionPageViewModel.VisualStates.SwitchAppDownloading;
                                    if (ZenleRenAPI.IsZenleRenInstalling())
                                    {
                                        DisplayContentViewString = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_13_3_1"].Replace("\r\n","");

                                        ButtonEnabled = false;
                                    }
                                    else
                                    {
                                        DisplayContentViewString = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_13_3_1"].Replace("\r\n", "");
                                        ButtonEnabled = true;
                                    }
                                }
                                else
                                {
                                    // Without a download in progress, a found ID offers the Get
                                    // button, while a missing or unknown ID shows the failed state
                                    // with its retry label.
                                    if (_bFindZenleRenId == true)
                                    {
                                        ButtonDescription = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_10_9_1"];
                                        ButtonEnabled = true;
                                        VisualState = ZenleRenDescriptionPageViewModel.VisualStates.SwitchAppGet;
                                    }
                                    else
                                    {
                                        ButtonDescription = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_15_26_27"];
                                        ButtonEnabled = true;
                                        VisualState = ZenleRenDescriptionPageViewModel.VisualStates.SwitchAppFailed;
                                        DisplayContentViewString = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_11_7"];
                                    }
                                }
                            }
                        }
                    }
                    // When the loopback manager is not launched, no checks are made and the Get
                    // state is shown straight away.
                    if (!CalveVioApp.LaunchLoopbackmanager)
                    {
                        ButtonDescription = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_10_9_1"];
                        ButtonEnabled = true;
                        VisualState = ZenleRenDescriptionPageViewModel.VisualStates.SwitchAppGet;
                    }
                    
                    
                }
                else
                {
                    // The Finish path only sets the finished state and its button, and only while
                    // the promotion window is open.
                    if (!CalveVioApp.Instance.bPromotion_Window_Close)
                    {
                        ButtonDescription = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_13_3"];
                        VisualState = ZenleRenDescriptionPageViewModel.VisualStates.SwitchAppFinished;
                        ButtonEnabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("OnEnter Excepton", ex.Message);
            }
        }



        /// <summary>
        /// The action strings are matched exactly, and an unknown action does nothing here.
        /// base.OnExecute always runs last, even after a logged exception.
        /// </summary>
        public async override Task<ExecutionResult> OnExecute(INavigator navigator, string action)
        {
            try
            {

                // Runs before every action, whatever its name.
                CalveVioApp.Instance.MainPageViewModel.SetIsHelloRegistry();

                switch (action)
                {
                    case "Get":
                        {
                            UserCancelDownloading = false;
                            if (this.VisualState == ZenleRenDescriptionPageViewModel.VisualStates.SwitchAppFailed)
                            {
                                Logger.WriteLog("Send install retry BI", "OnExecute");
                                HelloBI_API.SendBIEvent("MAIN_ZENLEREN_BTN_Install_Retry", RalraLor.Common.BusinessIntelligence.Collection.BI_BEHAVIOR.Click, RalraLor.Common.BusinessIntelligence.Collection.BI_PAGES.TALDENO_MAIN, RalraLor.Common.BusinessIntelligence.Collection.BI_SUBJECTS.TALDENO_MAIN);
                            }
                            
                            // Installs only when the last ID check found an ID. A false or
                            // never-run check takes the else branch.
                            if (_bFindZenleRenId == true)
                            {
                                // Switch to loading page
                                ButtonDescription = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_7_14_1"];
                                DisplayContentViewString = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_16_124"];
                                // In a narrow window the width check turns this into
                                // SwitchAppDownloadingSmallWindow right away.
                                VisualState = ZenleRenDescriptionPageViewModel.VisualStates.SwitchAppDownloading;
                                ButtonEnabled = false;
                                // Only network and RPC-disconnect errors are handled here. Other
                                // outcomes arrive through ZenleRenAPI_EventStatus.
                                var installStatus = await ZenleRenAPI.InstallZenleRenApp();

                                // Both handled errors lead to the same failed state and retry
                                // label; they differ only in the message shown and the error code
                                // logged.
                                if (installStatus == ZenleRenAPI.InstallStatus.Error_Network)
                                {
                                    VisualState = ZenleRenDescriptionPageViewModel.VisualStates.SwitchAppFailed;
                                    DisplayContentViewString = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_15_1"];
                                    ButtonDescription = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_15_26_27"];
                                    ButtonEnabled = true;
                                    Logger.WriteErrorCode(Error_Code_Type.Error_ZenleRen_RPC_Network_Failed, null);
                                }
                                else if (installStatus == ZenleRenAPI.InstallStatus.Error_RPC_Disconnect)
                                {
                                    VisualState = ZenleRenDescriptionPageViewModel.VisualStates.SwitchAppFailed;
                                    DisplayContentViewString = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_11_7"];
                                    ButtonDescription = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_15_26_27"];
                                    ButtonEnabled = true;
                                    Logger.WriteErrorCode(Error_Code_Type.Error_ZenleRen_RPC_Disconnect, null);
                                }
                            }
                            else
                            {

                                // With no ID, the downloading state is shown with no content text
                                // for three seconds, then replaced by the failed state; no install
                                // is attempted.
                                this.VisualState = ZenleRenDescriptionPageViewModel.VisualStates.SwitchAppDownloading;
                                DisplayContentViewString = null;
                                ButtonEnabled = false;

                                await Task.Delay(3000);

                                VisualState = ZenleRenDescriptionPageViewModel.VisualStates.SwitchAppFailed;
                                DisplayContentViewString = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_11_7"];
                                ButtonEnabled = true;
                                ButtonDescription = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_15_26_27"];
                                Logger.WriteLog("ZenleRen ID does not exit and download");
                            }
                        }
                        break;
                    // Sends a BI event and opens a campaign page with the shell, so the default
                    // handler for the address opens it.
                    case "Upgrade":
                        {
                            HelloBI_API.SendBIEvent("MAIN_ZENLEREN_BTN_Upgrade", RalraLor.Common.BusinessIntelligence.Collection.BI_BEHAVIOR.Click, RalraLor.Common.BusinessIntelligence.Collection.BI_PAGES.TALDENO_MAIN, RalraLor.Common.BusinessIntelligence.Collection.BI_SUBJECTS.TALDENO_MAIN);
                            Process.Start(new ProcessStartInfo("https://home.zenleren.com/root/campaign.aspx?cid=247829") { UseShellExecute = true });
                        }
                        break;
                    case "BackHome":
                        {
                            // Closes the promotion window. Later OnEnter calls then skip their
                            // state setup, since they check bPromotion_Window_Close.
                            CalveVioApp.Instance.ClosePromotionWindow();
                        }
                        break;
                    // The cancel request goes out first; setting the flag makes the InstallFailed
                    // event that follows show the Get state.
                    case "Cancel":
                        {
                            ZenleRenAPI.CancelInstallZenleRenApp();
                            UserCancelDownloading = true;
                        }
                        break;
                    case "ServerDownload":
                        {
                            // Sets the button text to the literal "Server".
                            ButtonDescription = "Server";
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog("execute zenleren processing", ex.Message);
            }
            return await base.OnExecute(navigator, action);
        }

        /// <summary>
        /// Removes the handlers that OnEnter added, skipping any that were never created.
        /// </summary>
        public override void OnExit(INavigator from, INavigatable to)
        {
            if (eventHandlerAppStatus != null)
            {
                ZenleRenAPI.EventStatus -= eventHandlerAppStatus;
            }

            if (eventHandlerInstallStatus != null)
            {
                RalraLor.Common.LoopbackManager.LoopbackManager.EventInstallStatus -= eventHandlerInstallStatus;
            }
        }

        /// <summary>
        /// Maps each app status event to visual state, content text and button state. Only the
        /// Installed case is passed to the dispatcher; the other cases set the properties directly.
        /// </summary>
        private void ZenleRenAPI_EventStatus(AppUtil.AppStatus status)
        {
            switch (status)
            {
                case AppUtil.AppStatus.Installing:
                    DisplayContentViewString = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_13_3_1"].Replace("\r\n", "");
                    ButtonEnabled = false;
                    break;
                // While downloading, the button stays on; during the install step, the case above
                // turns it off.
                case AppUtil.AppStatus.Downloading:
                    DisplayContentViewString = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_13_3_1"].Replace("\r\n", "");

                    ButtonEnabled = true;
                    break;
                case AppUtil.AppStatus.InstallFailed:
                    // A failure caused by the user's own cancel is shown as a return to the Get
                    // state, and the failed-state text is skipped.
                    if (UserCancelDownloading)
                    {
                        Logger.WriteLog("User cancel download, switch to Get page");
                        VisualState = ZenleRenDescriptionPageViewModel.VisualStates.SwitchAppGet;
                        ButtonDescription = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_10_9_1"];
                        break;
                    }
                    VisualState = ZenleRenDescriptionPageViewModel.VisualStates.SwitchAppFailed;
                    DisplayContentViewString = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_11_7"];
                    ButtonDescription = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_15_26_27"];
                    ButtonEnabled = true;
                    break;

                case AppUtil.AppStatus.Installed:
                    {
                        Logger.WriteLog("ZenleRen Install event, request go next");
                        // BeginInvoke puts the navigation in the application dispatcher's queue
                        // and returns at once.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // The event can arrive after the user has left this page. The go-next
                            // request is made only while a ZenleRenDescriptionPageViewModel is
                            // still current, and the frame then navigates to the newly current
                            // page.
                            if (CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable is ZenleRenDescriptionPageViewModel )
                            {
                                Logger.WriteLog("request start");
                                this.OnRequestGoNext(CalveVioApp.Instance.MainPageViewModel);

                                CalveVioApp.Instance.MainPageViewModel.Page.MainFrame.Navigate(CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.PageType);
                            }
                        }));
                        break;
                    }
                default:
                    break;
            }
        }
    }
}
