/*
 * Drives one page that walks the user through getting, installing and registering the ZenleRen
 * app. It picks which view state to show and reacts to the page's button actions. OnEnter asks
 * ZenleRenAPI for the saved page status and picks a starting state. It then fills the title,
 * description and button text for that state and subscribes to install and app-status events,
 * which OnExit removes again. OnExecute handles the Get, Upgrade, BackHome, Cancel and Register
 * actions, then always passes the action on to the base class. A PropertyChanged handler set up in
 * the constructor pushes each VisualState change to the page, and several static fields keep
 * cached checks and a cancel flag across instances and visits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using RalraLor.CydaVia;
using RalraLor.Common;
using RalraLor.Common.BusinessIntelligence.Collection;
using RalraLor.Common.LoopbackManager;
using RalraLor.Common.Navigation;
using RalraLor.ZenleRen;
using RalraLor.ViewModel;

namespace RalraLor.ZenleRen
{
    /// <summary>
    /// View model tied to the single ZenleRenTotalPage it creates and returns as PageType. The
    /// VisualStates names are both the values it stores in VisualState and the view state names it
    /// sends to that page.
    /// </summary>
    class ZenleRenTotalPageViewModel : FormNavigatableViewModel
    {
        #region register to LoopbackManager's event.
        /// <summary>
        /// Delegate fields kept so the same instance added to an event can later be removed. OnExit
        /// removes eventHandlerAppStatus and eventHandlerInstallStatus when they are not null.
        /// </summary>
        LoopbackManager.EventHandlerInstallStatus eventHandlerInstallStatus;
        LoopbackManager.EventHandlerInstallStatus eventHandlerUnInstallStatus;
        /// <summary>
        /// Created anew in the Get branch of OnEnter around ZenleRenAPI_EventStatus, and added to
        /// ZenleRenAPI.EventStatus only while the promotion window is still open.
        /// </summary>
        ZenleRenAPI.EventHandlerAppStatus eventHandlerAppStatus;
        #endregion

        /// <summary>
        /// Tri-state cache of whether the user's ZenleRen ID was found, where null means not
        /// checked yet. Because it is static, one result is shared by every instance and every
        /// later visit. OnEnter runs the ID check only while it is null, and forces it to false
        /// when the RPC state is false or the loopback manager is not launched. The Get action
        /// branches on it.
        /// </summary>
        private static Nullable<bool> _bFindZenleRenId = null;
        /// <summary>
        /// Cached result of LoopbackManager.GetLoopbackManagerRpcState. It is read on the first
        /// Get-state entry and then reused for the life of the process, so a later change in that
        /// state is not seen.
        /// </summary>
        private static Nullable<bool> _bLoopbackManagerRpcState = null;
        /// <summary>
        /// Set to true by SetIsHelloRegistry; nothing in this class clears or reads it.
        /// </summary>
        public bool IsUserInteracted { get; set; }
        /// <summary>
        /// Each name here is used both as a VisualState value and as a view state name passed to
        /// VisualStateManager.GoToState, so it must match a state defined on the page. OnEnter's
        /// switch matches the same texts as string literals, so renaming one here means renaming
        /// the matching case too.
        /// </summary>
        public static  class VisualStates
        {
            public static readonly string SwitchRegister = "SwitchRegister";
            public static readonly string SwitchGet = "SwitchGet";
            public static readonly string SwitchDownloading = "SwitchDownloading";
            public static readonly string SwitchFailed = "SwitchFailed";
            public static readonly string SwitchFinished = "SwitchFinished";
            public static readonly string SwitchCheckingZenleRenId = "SwitchCheckingZenleRenId";
            public static readonly string SwitchRegisterSmallWindow = "SwitchRegisterSmallWindow";
            public static readonly string SwitchGetSmallWindow = "SwitchGetSmallWindow";
            public static readonly string SwitchFinishedSmallWindow = "SwitchFinishedSmallWindow";
            public static readonly string SwitchDownloadingSmallWindow = "SwitchDownloadingSmallWindow";
            public static readonly string SwitchFailedSmallWindow = "SwitchFailedSmallWindow";
            public static readonly string SwitchCheckingZenleRenIdSmallWindow = "SwitchCheckingZenleRenIdSmallWindow";
        }

        /// <summary>
        /// Static flag set by the Cancel action and read when an InstallFailed status arrives. It
        /// lets a cancelled download return to the Get state instead of showing the Failed state.
        /// It is cleared in the constructor, on each OnEnter and on each Get action, so an old
        /// cancel can't turn a later real failure into a return to Get.
        /// </summary>
        private static bool UserCancelDownloading = false;

        /// <summary>
        /// Returns the page instance created with this view model, so navigation shows the same
        /// view that the VisualState handler drives.
        /// </summary>
        public override object PageType
        {
            get
            {
                return zenleRenTotalPage;
            }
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

        public string TitleString
        {
            get { return GetValue(() => TitleString); }
            set { SetValue(() => TitleString, value); }
        }

        public string Description
        {
            get { return GetValue(() => Description); }
            set { SetValue(() => Description, value); }
        }

        public string BackPage
        {
            get { return GetValue(() => BackPage); }
            set { SetValue(() => BackPage, value); }
        }

        /// <summary>
        /// Three parts of the register-state promotion text: the template text before its
        /// placeholder, the offer text, and the template text after the placeholder. Filled by
        /// SetSwitchRegisterDescriptionString.
        /// </summary>
        public string[] Promotion
        {
            get { return GetValue(() => Promotion); }
            set { SetValue(() => Promotion, value); }
        }

        /// <summary>
        /// Maps the software tag returned by ZenleRenAPI.GetSoftwaretagAsync to the localized
        /// string key of the offer text; for example "NOTEBOOK1YR" gives "s_12_9_1". Tags not
        /// listed fall back to "s_12_8_1" in SetSwitchRegisterDescriptionString, the same key the
        /// plain desktop and notebook tags map to.
        /// </summary>
        private static readonly Dictionary<string, string> _SoftwareTagToPromotionMapping = new Dictionary<string, string>
        {
            { "DESKTOP", "s_12_8_1" },
            { "NOTEBOOK", "s_12_8_1" },
            { "NBLITE", "s_12_8_1" },
            { "NOTEBOOK1YR", "s_12_9_1" },
            { "NBLITE1YR", "s_12_9_1" },
            { "DESKTOP3YR", "s_12_10_1" },
            { "NOTEBOOK3YR", "s_12_10_1" },
            { "NBLITE3YR", "s_12_10_1" },
        };

        public override string DisplayName
        {
            get
            {
                return "ZenleRen";
            }
        }
        /// <summary>
        /// Created once along with the view model. The constructor's VisualState handler calls
        /// GoToState on this exact instance, so it must be the page actually shown.
        /// </summary>
        public ZenleRenTotalPage zenleRenTotalPage = new ZenleRenTotalPage();

        public ZenleRenTotalPageViewModel()
        {
            // Uses the first back-page label only in quick-tip mode when _canAddDropbox is
            // anything other than None; if either condition fails, the other label is used.
            if (CalveVioApp.Instance.IsQuicktip && CalveVioApp.Instance._canAddDropbox != (int)Dropbox.DropboxAPI.CheckAvaliableResult.None)
            {
                BackPage = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_7_14_1"];
            }
            else
            {
                BackPage = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_14_16"];
            }

            // Resets the static cancel flag so a cancel made under an earlier instance doesn't
            // affect this one.
            UserCancelDownloading = false;

            // ResetValidationRules clears the rules before defining them, so the required and
            // email rules are present exactly once even if they were set before.
            ResetValidationRules();
            // Keeps ButtonEnabled equal to FormDataSet.NoErrors, but only while a register state
            // is shown. In every other state the button is set by the install and status code, and
            // form edits must not change it.
            FormDataSet.PropertyChanged += (s, e) =>
            {
                if (VisualState == VisualStates.SwitchRegister || VisualState == VisualStates.SwitchRegisterSmallWindow)
                {
                    if (e.PropertyName == "NoErrors")
                    {
                        if (FormDataSet.NoErrors)
                        {
                            ButtonEnabled = true;
                        }
                        else
                        {
                            ButtonEnabled = false;
                        }
                    }
                }
            };

            // Each change of VisualState is pushed to the page here, which is why the rest of the
            // class only assigns VisualState and never calls GoToState itself.
            this.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "VisualState")
                {
                    //In ARM, if it's small size the register page, the input boxs will miss focus.
                    //So I change the visual state in the C# code instead of in Mapping file.
                    if ((System.Windows.Application.Current.MainWindow.ActualWidth) < 850)
                    {
                        // Runs only when the main window is narrower than 850 at the moment the
                        // state changes, and always before the GoToState call below.
                        zenleRenTotalPage.ChangeBigOrSmallVisualState();
                    }

                    // Passes the new VisualState string unchanged as the state name, using
                    // transitions.
                    VisualStateManager.GoToState(this.zenleRenTotalPage, VisualState, true);
                }
            };
        }

        /// <summary>
        /// Sets IsUserInteracted to true; nothing here ever sets it back to false.
        /// </summary>
        public void SetIsHelloRegistry()
        {
            IsUserInteracted = true;
        }

        /// <summary>
        /// Because this is async void, the navigator does not wait for it to finish. The page can
        /// appear before the status queries complete, and any exception is only logged by the catch
        /// below.
        /// </summary>
        public override async void OnEnter(INavigator from, INavigatable to)
        {
            try
            {
                UserCancelDownloading = false;
                // Hides the main page's buttons before the first await, so they stay hidden while
                // the status checks run.
                VisualStateManager.GoToState(CalveVioApp.Instance.MainPageViewModel.Page, "HideBothButton", true);

                //1. First check the zenleren registered and installed status
                ZenleRenAPI.PageStatus currentPageStatus = await ZenleRenAPI.GetCurrentPageStatus();
                // ARM builds only tell Completed apart from every other status. Other builds map
                // three statuses, and any other status leaves VisualState at whatever it held
                // before, which then selects the branch below.
                if (CalveVioApp.ArmVersion)
                {
                    if (currentPageStatus == ZenleRenAPI.PageStatus.Completed)
                    {
                        VisualState = VisualStates.SwitchFinished;
                    }
                    else
                    {
                        VisualState = VisualStates.SwitchRegister;
                    }
                }
                else
                {
                    if (currentPageStatus == ZenleRenAPI.PageStatus.Uploaded)
                    {
                        VisualState = VisualStates.SwitchRegister;
                    }
                    else if (currentPageStatus == ZenleRenAPI.PageStatus.Completed)
                    {
                        VisualState = VisualStates.SwitchFinished;
                    }
                    else if(currentPageStatus == ZenleRenAPI.PageStatus.NotInstalled)
                    {
                        VisualState = VisualStates.SwitchGet;
                    }
                }

                //2. Second, according to visual state, create corresponding view.
                switch (VisualState)
                {
                    // The branch is chosen once from the VisualState set above, even though
                    // branches change VisualState again. Small-window names share each branch with
                    // their large names.
                    case "SwitchGet":
                    case "SwitchGetSmallWindow":
                        {
                            // Fills Description from the template with the default offer text; the
                            // title uses that same offer key.
                            SetSwitchGetDescriptionString();
                            TitleString = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_12_8_1"];

                            // Get page, need to detect the user's shopping id. If the shopping id is exit then show install button, otherwise hide.
                            eventHandlerAppStatus = new ZenleRenAPI.EventHandlerAppStatus(ZenleRenAPI_EventStatus);

                            // Shows the checking state while the install, RPC and ID checks run.
                            // If the promotion window has already been closed, the page stays in
                            // this state, because no later line on that path changes it.
                            VisualState = VisualStates.SwitchCheckingZenleRenId;
                            if (CalveVioApp.LaunchLoopbackmanager)
                            {
                                // An already installed app skips the download flow and goes
                                // straight to registration.
                                bool isZenleRenInstalled = await ZenleRenAPI.IsZenleRenInstalled();
                                if (isZenleRenInstalled)
                                {
                                    // Breaking here skips the Register-state setup in the switch.
                                    // No uninstall subscription is set on this path.
                                    VisualState = VisualStates.SwitchRegister;
                                    SetSwitchRegisterDescriptionString();
                                    TitleString = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_12_10_2"];
                                    ButtonDescription = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_5_27"];
                                    break;
                                }

                                // The RPC state is fetched only once per process; later entries
                                // reuse the cached value.
                                if (!_bLoopbackManagerRpcState.HasValue)
                                {
                                    _bLoopbackManagerRpcState = LoopbackManager.GetLoopbackManagerRpcState();
                                }
                                Logger.WriteLog("_bLoopbackManagerRpcState" + _bLoopbackManagerRpcState.ToString());

                                // An unavailable RPC forces the ID result to false on every entry,
                                // overriding any cached true. With RPC available, the ID check
                                // runs only while no result is cached. Example: a first entry with
                                // RPC true and an existing ID caches true, and later entries skip
                                // CheckZenleRenIdExist.
                                if (_bLoopbackManagerRpcState == false)
                                {
                                    _bFindZenleRenId = false;
                                }
                                else
                                {
                                    if (_bFindZenleRenId == null)
                                    {
                                        if (_bLoopbackManagerRpcState == true)
                                        {
                                            _bFindZenleRenId = await ZenleRenAPI.CheckZenleRenIdExist();
                                        }
                                    }
                                }
                                
                                Logger.WriteLog("before visual state change, bPromotion_Window_Close:" + CalveVioApp.Instance.bPromotion_Window_Close);
                                // When the promotion window is closed, none of the subscriptions
                                // or state changes below happen.
                                if (!CalveVioApp.Instance.bPromotion_Window_Close)
                                {
                                    //Check when zenleren installing or downloading, but user open the page again.
                                    if (LoopbackManager.HasRegisterAppInstalled())
                                    {
                                        // Added to LoopbackManager.EventInstallStatus only when
                                        // the register app is installed; OnExit removes it again
                                        // when it is not null.
                                        LoopbackManager.EventInstallStatus += eventHandlerInstallStatus;
                                    }
                                    // Routes install progress, completion and failure to
                                    // ZenleRenAPI_EventStatus, which changes the state. OnExit
                                    // removes this subscription.
                                    ZenleRenAPI.EventStatus += eventHandlerAppStatus;
                                    // Handles a reopened page while a download is already running:
                                    // the page resumes in the downloading state instead of
                                    // offering Get again. The button stays enabled while only
                                    // downloading and is disabled once installing starts.
                                    // ZenleRenAPI_EventStatus applies the same rule to later
                                    // status events.
                                    if (ZenleRenAPI.IsZenleRenDownloading())
                                    {
                                        VisualState = VisualStates.SwitchDownloading;
                                        ButtonDescription = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_7_14_1"];
                                        if (ZenleRenAPI.IsZenleRenInstalling())
                                        {
                                            DisplayContentViewString = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_13_3_1"].Replace("\r\n", "");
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
                                        //OnEneter need to detect whether the user's zenleren id is exist or not
                                        if (_bFindZenleRenId == true)
                                        {
                                            // ID found, so the Get button is offered. Any other
                                            // value, including false from a missing ID or an
                                            // unavailable RPC, shows the failed state with a retry
                                            // button.
                                            ButtonDescription = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_10_9_1"];
                                            ButtonEnabled = true;
                                            VisualState = VisualStates.SwitchGet;
                                            
                                        }
                                        else
                                        {
                                            VisualState = VisualStates.SwitchFailed;
                                            SetFailedTotalString();
                                            ButtonEnabled = true;
                                        }
                                    }
                                }
                            }

                            // Without the loopback manager no checks run. The page always offers
                            // Get and caches false, so a later Get action shows the timed
                            // downloading state and then failure.
                            if (!CalveVioApp.LaunchLoopbackmanager)
                            {
                                ButtonDescription = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_10_9_1"];
                                ButtonEnabled = true;
                                VisualState = VisualStates.SwitchGet;
                                _bFindZenleRenId = false;
                            }

                            break;
                        }
                    case "SwitchRegister":
                    case "SwitchRegisterSmallWindow":
                        {
                            // SetSwitchRegisterDescriptionString returns at its first await, so
                            // the lines below run before the software tag is known and Promotion
                            // is filled in afterwards.
                            SetSwitchRegisterDescriptionString();
                            TitleString = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_12_10_2"];
                            ButtonDescription = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_5_27"];
                            // The uninstall handler is added only when the register app is
                            // installed.
                            if (LoopbackManager.HasRegisterAppInstalled())
                            {
                                LoopbackManager.EventInstallStatus += eventHandlerUnInstallStatus;
                            }
                            break;
                        }
                    case "SwitchDownloading":
                    case "SwitchDownloadingSmallWindow":
                        {
                            // Downloading and failed states only set the title here; their text
                            // and button come from the status events or the Get action.
                            TitleString = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_12_8_1"];
                            break;
                        }
                    case "SwitchFailed":
                    case "SwitchFailedSmallWindow":
                        {
                            TitleString = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_12_8_1"];
                            break;
                        }
                    case "SwitchFinished":
                    case "SwitchFinishedSmallWindow":
                        {
                            //Last step, activate the ZenleRen
                            SetSwitchFinishedDescriptionString();
                            // Assigned again so a small-window finished state is stored under the
                            // large name SwitchFinished.
                            VisualState = VisualStates.SwitchFinished;
                            ButtonDescription = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_13_3"];
                            ButtonEnabled = true;
                            break;
                        }
                    default:
                        break;

                }

            }
            catch (Exception e)
            {
                // Any failure during entry, including one from the status queries, is logged, and
                // the page stays in whatever state it had reached.
                Logger.WriteLog("OnEneter exception: " + e.Message);
            }
        }

        /// <summary>
        /// Runs for each ZenleRenAPI.EventStatus notification once OnEnter has subscribed it.
        /// Installing disables the button while Downloading enables it, so the button can be used
        /// during the download but not during the install. Installed moves to the register state
        /// with its title, description and button text.
        /// </summary>
        private void ZenleRenAPI_EventStatus(AppUtil.AppStatus status)
        {
            switch (status)
            {
                case AppUtil.AppStatus.Installing:
                    {
                        DisplayContentViewString = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_13_3_1"].Replace("\r\n", "");
                        ButtonEnabled = false;
                        break;
                    }
                case AppUtil.AppStatus.Downloading:
                    {
                        DisplayContentViewString = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_13_3_1"].Replace("\r\n", "");
                        ButtonEnabled = true;
                        break;
                    }
                case AppUtil.AppStatus.Installed:
                    {
                        Logger.WriteLog("ZenleRen Install event, request go next");
                        VisualState = VisualStates.SwitchRegister;
                        SetSwitchRegisterDescriptionString();
                        TitleString = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_12_10_2"];
                        ButtonDescription = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_5_27"];
                        break;
                    }
                case AppUtil.AppStatus.InstallFailed:
                    {
                        // A user cancel also ends as InstallFailed, so the flag set by the Cancel
                        // action is what tells the two apart. Cancelled returns to Get; anything
                        // else shows the failed state with a retry button.
                        if (UserCancelDownloading == true)
                        {
                            Logger.WriteLog("User cancel download, switch to Get page");
                            VisualState = VisualStates.SwitchGet;
                            ButtonDescription = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_10_9_1"];
                        }
                        else
                        {
                            Logger.WriteLog("Install ZenleRen failed");
                            VisualState = VisualStates.SwitchFailed;
                            SetFailedTotalString();
                            ButtonEnabled = true;
                        }
                        break;
                    }
                // Downloaded and DownloadFailed leave the page as it is.
                case AppUtil.AppStatus.Downloaded:
                case AppUtil.AppStatus.DownloadFailed:
                    {
                        break;
                    }
                    
            }
            
        }

        /// <summary>
        /// Builds Description from the template under key s_12_8_2 by cutting out its
        /// brace-enclosed placeholder, putting the default offer text in its place and appending
        /// the text under s_12_8_4. Example: a template "Get A{0}B" becomes "Get A$0$B"; firstLine
        /// is "Get A", the rest is "0$B", and lastLine is "B" plus the s_12_8_4 text. The template
        /// must contain a brace, because with none IndexOf returns -1 and Substring(0, -1) throws.
        /// </summary>
        private void SetSwitchGetDescriptionString()
        {
            // Only "\n" is removed, so any "\r" stays in the text.
            string template = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_12_8_2"].Replace("\n", "");
            // Both braces become the same marker, so the first marker ends firstLine and the next
            // marker ends the placeholder, whichever brace each came from.
            template = template.Replace("{", "$");
            template = template.Replace("}", "$");
            string firstLine = template.Substring(0, template.IndexOf("$"));
            template = template.Substring(template.IndexOf("$") + 1);
            string description = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_12_8_1"];
            string lastLine = template.Substring(template.IndexOf("$") + 1) + CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_12_8_4"];

            this.Description = firstLine + description + lastLine;
        }

        /// <summary>
        /// Joins two localized strings into Description with no separator between them.
        /// </summary>
        private void SetSwitchFinishedDescriptionString()
        {
            this.Description = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_13_1"] + CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_13_1_1"];
        }

        /// <summary>
        /// Uses the same template split as SetSwitchGetDescriptionString, but keeps the three parts
        /// separate in Promotion. It picks the offer text from the software tag and appends nothing
        /// after the last part. Being async void, it returns to its caller at the await, so
        /// Promotion is set later and the caller cannot observe when that happens.
        /// </summary>
        async private void SetSwitchRegisterDescriptionString()
        {
            string productCode = await ZenleRenAPI.GetSoftwaretagAsync();
            // Example: tag "DESKTOP3YR" selects "s_12_10_1", and a tag not in the map selects
            // "s_12_8_1".
            string promotionSelecter = _SoftwareTagToPromotionMapping.ContainsKey(productCode) ? _SoftwareTagToPromotionMapping[productCode] : "s_12_8_1";

            string template = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_12_8_2"].Replace("\n", "");
            template = template.Replace("{", "$");
            template = template.Replace("}", "$");
            string firstLine = template.Substring(0, template.IndexOf("$"));
            template = template.Substring(template.IndexOf("$") +1);
            string description = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings[promotionSelecter];
            string lastLine = template.Substring(template.IndexOf("$")+1);

            Promotion = new string[] { firstLine, description, lastLine };            
        }

        /// <summary>
        /// Sets only the failed-state button and content text; each caller sets VisualState and
        /// ButtonEnabled itself.
        /// </summary>
        private void SetFailedTotalString()
        {
            ButtonDescription = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_15_26_27"];
            DisplayContentViewString = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_11_7"];
        }

        /// <summary>
        /// Removes every rule from the three register fields so DefineRegisterValidationRules
        /// starts from none.
        /// </summary>
        private void ClearValidationRules()
        {
            FormDataSet["FirstName"].ValidationRules.Clear();
            FormDataSet["LastName"].ValidationRules.Clear();
            FormDataSet["EMail"].ValidationRules.Clear();
        }
        /// <summary>
        /// First and last names are required. EMail is required and must also pass the EMail rule,
        /// and both of its rules report the s_11_6 message. The messages are looked up from the
        /// localized strings when the rules are added.
        /// </summary>
        private void DefineRegisterValidationRules()
        {
            ObservableResourceMap observableResourceMap = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings;
            FormDataSet["FirstName"].ValidationRules.Required(observableResourceMap["s_11_4"]);
            FormDataSet["LastName"].ValidationRules.Required(observableResourceMap["s_11_5"]);
            FormDataSet["EMail"].ValidationRules.Required(observableResourceMap["s_11_6"]).EMail(observableResourceMap["s_11_6"]);
        }

        /// <summary>
        /// Clears and then defines, so calling this more than once still leaves a single set of
        /// rules.
        /// </summary>
        public void ResetValidationRules()
        {
            ClearValidationRules();
            DefineRegisterValidationRules();
        }

        /// <summary>
        /// Handles one page action, then always awaits base.OnExecute with the same action and
        /// returns its result, including after an exception has been caught and logged. Actions not
        /// listed go straight to the base call.
        /// </summary>
        async public override Task<ExecutionResult> OnExecute(INavigator navigator, string action)
        {
            try
            {
                // Runs for every action, before that action's own handling.
                CalveVioApp.Instance.MainPageViewModel.SetIsHelloRegistry();
                switch (action)
                {
                    case "Get":
                        {
                            // A new Get clears any earlier cancel, so a later install failure is
                            // shown as a failure.
                            UserCancelDownloading = false;
                            //failed event when click retry button
                            if (VisualState == VisualStates.SwitchFailed)
                            {
                                // Retry from the failed state. Only the large SwitchFailed name is
                                // checked, and a retry BI event is sent in addition to the install
                                // event sent below.
                                SetFailedTotalString();
                                if (CalveVioApp.Instance.IsQuicktip)
                                {
                                    Logger.WriteLog("Send QuickTips_ZENLEREN_Install_Retry BI");
                                    HelloBI_API.SendBIEvent("QuickTips_ZENLEREN_Install_Retry", BI_BEHAVIOR.Click, BI_PAGES.TALDENO_MAIN, BI_SUBJECTS.TALDENO_MAIN);
                                }
                                else
                                {
                                    Logger.WriteLog("Send MAIN_ZENLEREN_Install_Retry BI");
                                    HelloBI_API.SendBIEvent("MAIN_ZENLEREN_Install_Retry", BI_BEHAVIOR.Click, BI_PAGES.TALDENO_MAIN, BI_SUBJECTS.TALDENO_MAIN);
                                }
                            }

                            // If _bFindZenleRenId is still null, which is possible when the checks
                            // never ran, no branch runs and the click has no effect.
                            if (_bFindZenleRenId == true)
                            {
                                // Install path: the page switches to downloading with the button
                                // disabled before InstallZenleRenApp is awaited. Progress and
                                // completion after this point come from ZenleRenAPI_EventStatus.
                                if (CalveVioApp.Instance.IsQuicktip)
                                {
                                    HelloBI_API.SendBIEvent("QuickTips_ZENLEREN_Install", BI_BEHAVIOR.Click, BI_PAGES.TALDENO_MAIN, BI_SUBJECTS.TALDENO_MAIN);
                                }
                                else
                                {
                                    HelloBI_API.SendBIEvent("MAIN_ZENLEREN_Install", BI_BEHAVIOR.Click, BI_PAGES.TALDENO_MAIN, BI_SUBJECTS.TALDENO_MAIN);
                                }

                                VisualState = VisualStates.SwitchDownloading;
                                ButtonEnabled = false;
                                ButtonDescription = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_7_14_1"];
                                DisplayContentViewString = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_13_3_1"];
                                ZenleRenAPI.InstallStatus installStatus = await ZenleRenAPI.InstallZenleRenApp();

                                // Only network and product-code errors are handled here. Any other
                                // result leaves the downloading state for the status events to
                                // change.
                                if (ZenleRenAPI.InstallStatus.Error_Network == installStatus)
                                {
                                    VisualState = VisualStates.SwitchFailed;
                                    DisplayContentViewString = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_15_1"];
                                    ButtonDescription = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_15_26_27"];
                                    ButtonEnabled = true;
                                    Logger.WriteErrorCode(CydaVia.Error_Code_Type.Error_ZenleRen_RPC_Network_Failed);
                                }
                                else if(ZenleRenAPI.InstallStatus.Error_ProductCode == installStatus)
                                {
                                    VisualState = VisualStates.SwitchFailed;
                                    SetFailedTotalString();
                                    ButtonEnabled = true;
                                    Logger.WriteErrorCode(CydaVia.Error_Code_Type.Error_ZenleRen_RPC_Disconnect);
                                }
                            }
                            else if(_bFindZenleRenId == false)
                            {
                                // ID not found, so no install starts. The install BI event is
                                // still sent, the downloading state is shown for 3000 ms, and then
                                // the failed state appears with a retry button.
                                if (CalveVioApp.Instance.IsQuicktip)
                                {
                                    HelloBI_API.SendBIEvent("QuickTips_ZENLEREN_Install", BI_BEHAVIOR.Click, BI_PAGES.TALDENO_MAIN, BI_SUBJECTS.TALDENO_MAIN);
                                }
                                else
                                {
                                    HelloBI_API.SendBIEvent("MAIN_ZENLEREN_Install", BI_BEHAVIOR.Click, BI_PAGES.TALDENO_MAIN, BI_SUBJECTS.TALDENO_MAIN);
                                }
                                VisualState = VisualStates.SwitchDownloading;
                                DisplayContentViewString = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_13_3_1"];
                                ButtonDescription = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_7_14_1"];
                                ButtonEnabled = false;
                                await System.Threading.Tasks.Task.Delay(3000);
                                VisualState = VisualStates.SwitchFailed;
                                ButtonEnabled = true;
                                SetFailedTotalString();
                                Logger.WriteLog("ZenleRen ID does not exit and download");
                            }

                            break;
                        }
                    case "Upgrade":
                        {
                            // Sends the upgrade BI event, named for quick-tip or main mode, before
                            // opening the campaign page through the shell.
                            if (CalveVioApp.Instance.IsQuicktip)
                            {
                                HelloBI_API.SendBIEvent("QuickTips_ZENLEREN_Upgrade", BI_BEHAVIOR.Click, BI_PAGES.TALDENO_MAIN, BI_SUBJECTS.TALDENO_MAIN);
                            }
                            else
                            {
                                HelloBI_API.SendBIEvent("MAIN_ZENLEREN_Upgrade", BI_BEHAVIOR.Click, BI_PAGES.TALDENO_MAIN, BI_SUBJECTS.TALDENO_MAIN);
                            }

                            if (CalveVioApp.ArmVersion)
                            {
                                // The link is opened through the shell on both paths.
                                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://home.zenleren.com/root/campaign.aspx?cid=247829") { UseShellExecute = true });
                            }
                            else
                            {
                                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://home.zenleren.com/root/campaign.aspx?cid=247829") { UseShellExecute = true });
                            }
                            break;
                        }
                    case "BackHome":
                        {
                            // Closes the promotion window without changing this page's own state.
                            CalveVioApp.Instance.ClosePromotionWindow();
                            break;
                        }
                    case "Cancel":
                        {
                            if (CalveVioApp.Instance.IsQuicktip)
                            {
                                HelloBI_API.SendBIEvent("QuickTips_ZENLEREN_Install_Cancel", BI_BEHAVIOR.Click, BI_PAGES.TALDENO_MAIN, BI_SUBJECTS.TALDENO_MAIN);
                            }
                            else
                            {
                                HelloBI_API.SendBIEvent("MAIN_ZENLEREN_Install_Cancel", BI_BEHAVIOR.Click, BI_PAGES.TALDENO_MAIN, BI_SUBJECTS.TALDENO_MAIN);
                            }

                            // Asks ZenleRenAPI to stop the install and records the cancel, so an
                            // InstallFailed status handled afterwards returns to Get instead of
                            // Failed.
                            ZenleRenAPI.CancelInstallZenleRenApp();
                            UserCancelDownloading = true;
                            break;
                        }
                    case "Register":
                        {
                            // With the loopback manager, the form is registered and the completed
                            // status saved, within a 10000 ms limit. Without it, the page moves
                            // straight to the finished state and nothing is sent.
                            if (CalveVioApp.LaunchLoopbackmanager)
                            {
                                bool bRegisterSuccess = false;
                                Task registerTask;
                                Task timeout = Task.Delay(10000);
                                Task firstTask;

                                // Task.Run starts the registration off the calling context. The
                                // lambda captures and writes bRegisterSuccess, which is read below
                                // only when this task finishes first. It ends true only when both
                                // RegisterAsync and SetIsFinishedStatusAsync succeed. Example:
                                // registration succeeds but saving the status fails, so it ends
                                // false and the failed state is shown.
                                registerTask = Task.Run(async () =>
                                {
                                    // A failed registration stops here, so the completed status is
                                    // saved only after a successful registration.
                                    bRegisterSuccess = await ZenleRenAPI.RegisterAsync(this.FormDataSet.ToDictionary());
                                    if (!bRegisterSuccess)
                                    {
                                        Logger.WriteErrorLog("ZenleRen RegisterAsync error");
                                        return;
                                    }
                                    bRegisterSuccess = await ZenleRenAPI.SetIsFinishedStatusAsync(ZenleRenAPI.PageStatus.Completed);
                                    if (!bRegisterSuccess)
                                    {
                                        Logger.WriteErrorLog("ZenleRen SetIsFinishedStatusAsync error");
                                    }
                                    return;
                                });
                                // Whichever task finishes first decides the result. If the timeout
                                // wins, the registration task is not stopped and keeps running,
                                // but its result is not used. A registration that throws still
                                // counts as finishing first, with bRegisterSuccess false, so it
                                // also shows the failed state.
                                firstTask = await Task.WhenAny(timeout, registerTask);

                                if (firstTask == registerTask)
                                {
                                    // The register BI event is sent only after a successful
                                    // registration and status save.
                                    if (bRegisterSuccess)
                                    {
                                        if (CalveVioApp.Instance.IsQuicktip)
                                        {
                                            HelloBI_API.SendBIEvent("QuickTips_ZENLEREN_Register", BI_BEHAVIOR.Click, BI_PAGES.TALDENO_MAIN, BI_SUBJECTS.TALDENO_MAIN);
                                        }
                                        else
                                        {
                                            HelloBI_API.SendBIEvent("MAIN_ZENLEREN_Register", BI_BEHAVIOR.Click, BI_PAGES.TALDENO_MAIN, BI_SUBJECTS.TALDENO_MAIN);
                                        }
                                        VisualState = VisualStates.SwitchFinished;
                                        ButtonDescription = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_13_3"];
                                        SetSwitchFinishedDescriptionString();
                                    }
                                    else
                                    {                                        
                                        Logger.WriteErrorCode(CydaVia.Error_Code_Type.Error_ZenleRen_RPC_Disconnect);
                                        VisualState = VisualStates.SwitchFailed;
                                        SetFailedTotalString();
                                    }
                                }
                                else
                                {
                                    // The timeout won the race, so the page shows the failed state
                                    // without waiting for the registration.
                                    Logger.WriteErrorCode(CydaVia.Error_Code_Type.Error_ZenleRen_RPC_Disconnect);
                                    VisualState = VisualStates.SwitchFailed;
                                    SetFailedTotalString();
                                }
                            }
                            else
                            {
                                // No registration is sent on this path; the finished state is
                                // shown at once.
                                VisualState = VisualStates.SwitchFinished;
                                ButtonDescription = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_13_3"];
                                SetSwitchFinishedDescriptionString();
                            }
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                // Only the exception message is logged, and the base call below still runs.
                Logger.WriteErrorLog("execute zenleren processing", e.Message);
            }

            return await base.OnExecute(navigator, action);
        }

        /// <summary>
        /// Removes the app-status and install handlers added in OnEnter so a page that has been
        /// left stops reacting to ZenleRenAPI and LoopbackManager events. The null checks skip
        /// handlers that were never created.
        /// </summary>
        public override void OnExit(INavigator from, INavigatable to)
        {
            if (eventHandlerAppStatus != null)
            {
                ZenleRenAPI.EventStatus -= eventHandlerAppStatus;
            }
            if(eventHandlerInstallStatus != null)
            {
                LoopbackManager.EventInstallStatus -= eventHandlerInstallStatus;
            }
        }
    }
}
