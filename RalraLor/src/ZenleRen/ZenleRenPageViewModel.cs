/*
 * Runs a registration step in a navigated flow. OnEnter looks up a software tag to build a
 * three-part promotion text, OnExecute registers the form data through ZenleRenAPI within a time
 * limit on confirm, and OnExit drops the install-status handler. Each VisualState change is
 * mirrored onto the page through VisualStateManager, reapplies the width layout for register
 * states, toggles the failure panel and rebuilds the form validation rules. ZenleRenPage also
 * writes VisualState back through CurrentNavigatable on resize.
 */
using RalraLor.CydaVia;
using System;
using System.Linq;
using RalraLor.Common;
using RalraLor.Common.Navigation;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using RalraLor.ZenleRen;
using System.Net.NetworkInformation;
using RalraLor.ViewModel;
using System.Windows.Media.Animation;
using GiftBox.Common;
using RalraLor.Common.LoopbackManager;
using Windows.System;
using System.ComponentModel.DataAnnotations.Schema;
using VelraLio.CustomControls;
using RalraLor.Common.BusinessIntelligence;
using System.Net.Http;

namespace RalraLor.ZenleRen
{
    internal class ZenleRenPageViewModel : FormNavigatableViewModel
    {
        public override string DisplayName => "ZenleRen";

        public override object PageType => _zenleRenPage;

        public override string IconSource => "ZenleRen";

        public override bool IsCompleted => VisualState == VisualStates.Completed;

        public string[] Promotion
        {
            get { return GetValue(() => Promotion); }
            set { SetValue(() => Promotion, value); }
        }

        public bool IsInitialized
        {
            get { return GetValue(() => IsInitialized); }
            private set { SetValue(() => IsInitialized, value); }
        }

        public ObservableCollection<string> Descriptions
        {
            get { return GetValue(() => Descriptions); }
            set { SetValue(() => Descriptions, value); }
        }
 
        public Visibility DownloadingVisibility
        {
            get { return GetValue(() => DownloadingVisibility); }
            set { SetValue(() => DownloadingVisibility, value); }
        }

        public bool DownloadButtonEnabled
        {
            get { return GetValue(() => DownloadButtonEnabled); }
            set { SetValue(() => DownloadButtonEnabled, value); }
        }

        public bool CancelButtonEnabled
        {
            get { return GetValue(() => CancelButtonEnabled); }
            set { SetValue(() => CancelButtonEnabled, value); }
        }

        public bool EnableRegister
        {
            get { return GetValue(() => EnableRegister); }
            set { SetValue(() => EnableRegister, value); }
        }

        public Visibility FailedVisibility
        {
            get { return GetValue(() => FailedVisibility); }
            set { SetValue(() => FailedVisibility, value); }
        }

        /// <summary>
        /// Added to LoopbackManager.EventInstallStatus in OnEnter when the register app is
        /// installed, and removed in OnExit when non-null.
        /// </summary>
        private RalraLor.Common.LoopbackManager.LoopbackManager.EventHandlerInstallStatus eventHandlerUnInstallStatus;

        /// <summary>
        /// Maps a software tag to the LocalizedStrings key of the middle promotion part; OnEnter
        /// falls back to "s_12_8_1" for any other tag.
        /// </summary>
        private static readonly Dictionary<string, string> _SoftwareTagToPromotionMapping = new Dictionary<string, string>()
        {
            { "DESKTOP", "s_12_8_1" },
            { "NOTEBOOK", "s_12_8_1" },
            { "NBLITE", "s_12_8_1" },
            { "NOTEBOOK1YR", "s_12_9_1" },
            { "NBLITE1YR", "s_12_9_1" },
            { "DESKTOP3YR", "s_12_10_1" },
            { "NOTEBOOK3YR", "s_12_10_1" },
            { "NBLITE3YR", "s_12_10_1" }
        };
        /// <summary>
        /// There is one page instance per view model: PageType returns it for navigation, and the
        /// VisualState handler drives its states.
        /// </summary>
        private ZenleRenPage _zenleRenPage = new ZenleRenPage();

        /// <summary>
        /// These names are assigned to VisualState and passed as state names to
        /// VisualStateManager.GoToState.
        /// </summary>
        public static class VisualStates
        {
            public static readonly string Failed = "Failed";
            public static readonly string Register = "Register";
            public static readonly string Completed = "Completed";
            public static readonly string Loading = "Loading";
            public static readonly string RegisterSmallWindow = "RegisterSmallWindow";
        }

        public ZenleRenPageViewModel()
        {
            PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "VisualState")
                {
                    // Re-applies the width-dependent layout after a change to a register layout.
                    if (VisualState == VisualStates.Register || VisualState == VisualStates.RegisterSmallWindow)
                    {
                        _zenleRenPage.ZenleRenWindow_SizeChanged(null,null);
                    }
                    if (VisualState == VisualStates.Failed)
                    {
                        // A failure keeps the page in its register layout and only shows the
                        // failure panel on top.
                        FailedVisibility = Visibility.Visible;
                        VisualStateManager.GoToState(_zenleRenPage, VisualStates.Register, true);
                    }
                    else
                    {
                        FailedVisibility = Visibility.Collapsed;
                        VisualStateManager.GoToState(_zenleRenPage, VisualState, true);
                    }
                    // Runs on every VisualState change; clearing the rules first keeps each field
                    // at one set of rules.
                    ResetValidationRules();
                }
            };
            this.Descriptions = new ObservableCollection<string>();
            this.FailedVisibility = Visibility.Collapsed;
        }

        public override async void OnEnter(INavigator from, INavigatable to)
        {
            // Setting Register first shows the form immediately while the async tag lookup is
            // pending.
            VisualState = VisualStates.Register;
            
            if (IsInitialized == false)
            {
                // Set before the first await, so a second entry during the lookup does not start
                // another one. After a failure, later entries do not retry the lookup and just
                // show Register.
                IsInitialized = true;
                try
                {
                    string softwareTag = await ZenleRenAPI.GetSoftwaretagAsync();
                    // A null tag makes ContainsKey throw, and the catch turns that into the Failed
                    // state.
                    string promotionKey = _SoftwareTagToPromotionMapping.ContainsKey(softwareTag) ? _SoftwareTagToPromotionMapping[softwareTag] : "s_12_8_1";
                    
                    // Parsing example: "Get {0} now" becomes "Get $0$ now", so promotion1 is "Get
                    // ", the remainder is "0$ now" and promotion3 is " now", with promotion2
                    // taking the placeholder's place. With no brace, IndexOf returns -1, Substring
                    // throws, and the result is Failed.
                    string stringPromotions = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_12_8_2"].Replace("\n", "");
                    stringPromotions = stringPromotions.Replace("{", "$");
                    stringPromotions = stringPromotions.Replace("}", "$");

                    string promotion1 = stringPromotions.Substring(0, stringPromotions.IndexOf("$"));
                    stringPromotions = stringPromotions.Substring(stringPromotions.IndexOf("$") + 1);
                    string promotion2 = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings[promotionKey];
                    string promotion3 = stringPromotions.Substring(stringPromotions.IndexOf("$") + 1);
                    Promotion = new string[]{ promotion1, promotion2, promotion3 };

                    VisualState = VisualStates.Register;
                }
                catch (Exception e)
                {
                    VisualState = VisualStates.Failed;
                    Logger.WriteErrorLog("get softwareTag exception", e.Message);
                }
            }
            else
            {
                VisualState = VisualStates.Register;
            }
            
            if (LoopbackManager.HasRegisterAppInstalled())  //Installed ZenleRen RegisterApp
            {
                LoopbackManager.EventInstallStatus += eventHandlerUnInstallStatus;
            }

            // Runs only after the tag lookup has finished or failed, because the awaits above come
            // first.
            this.ConfirmButtonStr = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_5_27"];
            VisualStateManager.GoToState(CalveVioApp.Instance.MainPageViewModel.Page, "ShowBothButton", true);
        }

        public override async Task<ExecutionResult> OnExecute(INavigator navigator, string action)
        {
            MetroEventSource.Log.FunctionInAndOut(this.GetType().Name, InAndOut.In, nameof(OnExecute));
            MetroEventSource.Log.FunctionInner(this.GetType().Name, "Zenleren OnExecute" + action, nameof(OnExecute));
            if (action == "ConfirmClick")
            {
                // Loading shows progress during registration; every outcome below either navigates
                // on or sets Failed.
                VisualState = VisualStates.Loading;

                // When the loopback manager is not launched, registration is skipped and the flow
                // moves straight on.
                if (!CalveVioApp.LaunchLoopbackmanager)
                {
                    this.OnRequestGoNext(CalveVioApp.Instance.MainPageViewModel);
                    // The frame navigates to whatever CurrentNavigatable is after OnRequestGoNext
                    // has run.
                    CalveVioApp.Instance.MainPageViewModel.Page.MainFrame.Navigate(CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.PageType);
                }
                else
                {
                    // Written by the background task and read only after that task has won the
                    // race below.
                    bool bRegisterSuccess = false;
                    // Each failed call is logged. A failed registration stops before the completed
                    // status is saved, and the flag decides whether to move on.
                    var pageActionTask = Task.Run(async () =>
                    {
                        bRegisterSuccess = await ZenleRenAPI.RegisterAsync(FormDataSet.ToDictionary());
                        if (!bRegisterSuccess){ Logger.WriteErrorLog("ZenleRen RegisterAsync error",""); return; }

                        bRegisterSuccess = await ZenleRenAPI.SetIsFinishedStatusAsync(ZenleRenAPI.PageStatus.Completed);
                        if (!bRegisterSuccess) { Logger.WriteErrorLog("ZenleRen SetIsFinishedStatusAsync error", ""); }

                    });

                    // Registration gets 10 seconds. Task.WhenAny does not cancel the losing task,
                    // so on timeout the API calls keep running in the background while the page
                    // shows Failed.
                    var timeout = Task.Delay(10000);
                    var firstTask = await Task.WhenAny(timeout, pageActionTask);
                    // A task that threw also counts as completed here; with the flag still false
                    // it ends in Failed.
                    if (firstTask == pageActionTask)
                    {
                        if(bRegisterSuccess)
                        {
                            // BI events are sent only after both API calls have returned true.
                            HelloBI_API.SendBIEvent("MAIN_ZENLEREN_BTN_Register", Common.BusinessIntelligence.Collection.BI_BEHAVIOR.Click, Common.BusinessIntelligence.Collection.BI_PAGES.TALDENO_MAIN, Common.BusinessIntelligence.Collection.BI_SUBJECTS.TALDENO_MAIN);
                            HelloBI_API.SendBIEvent("HELLO_NEXT_" + DisplayName, Common.BusinessIntelligence.Collection.BI_BEHAVIOR.Click, Common.BusinessIntelligence.Collection.BI_PAGES.RALRALOR, Common.BusinessIntelligence.Collection.BI_SUBJECTS.RALRALOR);
                            this.OnRequestGoNext(CalveVioApp.Instance.MainPageViewModel);
                            CalveVioApp.Instance.MainPageViewModel.Page.MainFrame.Navigate(CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.PageType);
                        }
                        else
                        {
                            // Either API call returning false is logged with the same disconnect
                            // code as a timeout.
                            Logger.WriteErrorCode(Error_Code_Type.Error_ZenleRen_RPC_Disconnect);
                            VisualState = VisualStates.Failed;
                        }
                    }
                    else
                    {
                        Logger.WriteErrorCode(Error_Code_Type.Error_ZenleRen_RPC_Disconnect);
                        VisualState = VisualStates.Failed;
                    }

                }
                
            }
            MetroEventSource.Log.FunctionInAndOut(this.GetType().Name, InAndOut.Out, nameof(OnExecute));
            // The base handler runs for every action, including after a ConfirmClick that
            // navigated or failed.
            return await base.OnExecute(navigator, action);
        }

        public override void OnExit(INavigator from, INavigatable to)
        {
            // Unsubscribes only when a handler is set; removing a delegate that was never added
            // leaves the event unchanged.
            if (eventHandlerUnInstallStatus != null)
            {
                LoopbackManager.EventInstallStatus -= eventHandlerUnInstallStatus;
            }
        }

        private void ResetValidationRules()
        {
            this.ClearValidationRules();
            this.DefineRegisterValidationRules();
        }

        private void ClearValidationRules()
        {
            this.FormDataSet["FirstName"].ValidationRules.Clear();
            this.FormDataSet["LastName"].ValidationRules.Clear();
            this.FormDataSet["EMail"].ValidationRules.Clear();
        }

        private void DefineRegisterValidationRules()
        {
            var str = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings;
            // FirstName, LastName and EMail are required, and EMail also gets a format rule; both
            // EMail rules use the "s_11_6" message.
            this.FormDataSet["FirstName"].ValidationRules.Required(str["s_11_4"]);
            this.FormDataSet["LastName"].ValidationRules.Required(str["s_11_5"]);
            this.FormDataSet["EMail"].ValidationRules.Required(str["s_11_6"]).EMail(str["s_11_6"]);
        }
    }
}
