/*
 * Drives a page where the user registers for or signs in to Dropbox through DropboxAPI, then
 * reports whether the Dropbox client is installed and can launch it. On entry it starts a
 * background offer-impression call, shows Loading, and reads the stored finished status into a
 * visual state. OnExecute handles the switch, register, sign-in and confirm actions. Every
 * VisualState change moves the page to that state and rebuilds the form's validation rules. After
 * completion it may subscribe to LoopbackManager install events; OnExit removes that handler,
 * picks a back-to-home BI event from three flags, and clears them.
 */
using RalraLor.CydaVia;
using RalraLor.Common;
using RalraLor.Common.BusinessIntelligence.Collection;
using RalraLor.Common.LoopbackManager;
using RalraLor.Common.Navigation;
using RalraLor.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using Windows.Storage;
using static RalraLor.Common.LoopbackManager.LoopbackManager;

namespace RalraLor.Dropbox
{
    internal class DropboxPageViewModel : FormNavigatableViewModel
    {
        /// <summary>
        /// The string values equal the field names, and ResetValidationRules matches on
        /// nameof(VisualStates.Register) and nameof(VisualStates.SignIn), so renaming a field or
        /// changing its value breaks that switch unless both change together.
        /// </summary>
        public static class VisualStates
        {
            public static readonly string None = "None";
            public static readonly string Register = "Register";
            public static readonly string SignIn = "SignIn";
            public static readonly string Completed = "Completed";
            public static readonly string Loading = "Loading";
            public static readonly string Installing = "Installing";
            public static readonly string Failed = "Failed";
        }

        /// <summary>
        /// Every status has a visual state. CheckingFailed maps to Failed, but OnEnter still turns
        /// every non-Completed result into Register.
        /// </summary>
        static readonly Dictionary<DropboxAPI.Status, string> _isFinishedStatusToVisualStatesMapping
            = new Dictionary<DropboxAPI.Status, string>
            {
                { DropboxAPI.Status.Unknown,                    VisualStates.Register },
                { DropboxAPI.Status.NotPresent,                 VisualStates.Register },
                { DropboxAPI.Status.InitialOrNoNetworkConnection,VisualStates.Register },
                { DropboxAPI.Status.Completed,                  VisualStates.Completed },
                { DropboxAPI.Status.CheckingPassed,             VisualStates.Register },
                { DropboxAPI.Status.CheckingFailed,             VisualStates.Failed },
            };
        /// <summary>
        /// Holds the delegate most recently subscribed to LoopbackManager.EventInstallStatus;
        /// OnExit unsubscribes whatever is stored here.
        /// </summary>
        private EventHandlerInstallStatus eventHandlerInstallStatus;
        /// <summary>
        /// Set when registering succeeds, set by the SignIn action on success, and set by the
        /// sign-in switch respectively; OnExit reads all three to choose a BI event and then clears
        /// them.
        /// </summary>
        private bool Registry_ClickGetDropbox;
        private bool SignIn_ClickGetDropbox;
        private bool ChangeToSignInPage;

        public override string DisplayName
            => "Dropbox";

        public override object PageType
            => _dropboxPage;

        /// <summary>
        /// One page instance per view model; PageType returns it and the VisualState handler
        /// targets it with VisualStateManager.GoToState.
        /// </summary>
        private DropboxPage _dropboxPage = new DropboxPage();

        public override string IconSource
            => "Dropbox";

        /// <summary>
        /// Derived from VisualState, so the constructor's PropertyChanged handler raises
        /// "IsCompleted" by hand each time VisualState changes.
        /// </summary>
        public override bool IsCompleted
            => VisualState == VisualStates.Completed;

        public ObservableCollection<string> Descriptions
        {
            get => GetValue(() => Descriptions);
            set => SetValue(() => Descriptions, value);
        }

        public bool IsInitialized
        {
            get => GetValue(() => IsInitialized);
            private set => SetValue(() => IsInitialized, value);
        }

        public string[] AgreeDropboxTerms
        {
            get => GetValue(() => AgreeDropboxTerms);
            set => SetValue(() => AgreeDropboxTerms, value);
        }

        public string ErrorResult
        {
            get => GetValue(() => ErrorResult);
            set => SetValue(() => ErrorResult, value);
        }

        public string CompletedPanelDisplayStr
        {
            get => GetValue(() => CompletedPanelDisplayStr);
            set => SetValue(() => CompletedPanelDisplayStr, value);
        }

        public string HaveAccountStrFull
        {
            get => GetValue(() => HaveAccountStrFull);
            set => SetValue(() => HaveAccountStrFull, value);
        }

        public string AgreeDropboxTermsStrFull
        {
            get => GetValue(() => AgreeDropboxTermsStrFull);
            set => SetValue(() => AgreeDropboxTermsStrFull, value);
        }

        public DropboxPageViewModel()
        {
            CalveVioApp.Instance.MainPageViewModel.ShowZenleRenPicture = Visibility.Collapsed;

            // The PropertyChanged handler is attached below, so this initial None is not seen by
            // it and triggers neither GoToState nor ResetValidationRules.
            VisualState = VisualStates.None;
            // While in Register, any change to the form marks the ComfirmPassword entry dirty once
            // both it and Password hold data; the loop over Entries only serves to find that key.
            FormDataSet.PropertyChanged += (s, e) =>
            {
                if (VisualState == VisualStates.Register)
                    foreach (var item in FormDataSet.Entries)
                        if (item.Key == "ComfirmPassword" && FormDataSet["ComfirmPassword"] != null
                            && FormDataSet["Password"] != null)
                        {
                            item.Value.IsDirty = true;
                        }
            };

            PropertyChanged += (s, e) =>
            {
                // Keeps the page's visual state, the IsCompleted binding and the validation rules
                // in step with VisualState; every assignment to VisualState elsewhere relies on
                // this.
                if (e.PropertyName == "VisualState")
                {
                    VisualStateManager.GoToState(_dropboxPage, VisualState, true);
                    OnPropertyChanged("IsCompleted");
                    ResetValidationRules();
                }
            };

            Descriptions = new ObservableCollection<string>();
            ErrorResult = "";
            // Default completed-panel text; CheckDropboxInstalledDisplay replaces it with s_13_1
            // once an installed Dropbox path is found.
            CompletedPanelDisplayStr = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_13_1_2"];
        }

        /// <summary>
        /// async void, so callers cannot await it and exceptions after the first await are not
        /// returned to them.
        /// </summary>
        public override async void OnEnter(INavigator from, INavigatable to)
        {
            Logger.WriteLog("Isquicktip: " + CalveVioApp.Instance.IsQuicktip.ToString(), nameof(OnEnter));

            // Fire-and-forget: StartNew with an async lambda is not awaited, so OnEnter goes on at
            // once. The settings flag is written only after the call reports success, so a failed
            // or offline attempt is retried on a later entry. Errors are logged, not rethrown.
            Task.Factory.StartNew(async () =>
            {
                try
                {
                    if (CalveVioApp.UWPLocalSetting == null)
                        CalveVioApp.UWPLocalSetting = ApplicationData.Current.LocalSettings;

                    if (LoopbackManager.IsNetworkConnected())
                    {
                        if (CalveVioApp.UWPLocalSetting.Values["HelloHasSendOfferImpressionAPI"] == null || !Convert.ToBoolean(CalveVioApp.UWPLocalSetting.Values["HelloHasSendOfferImpressionAPI"]))
                        {
                            Logger.WriteLog("into check SendOfferImpressionAPI, start send OfferImpressionAPI", nameof(OnEnter));
                            if (await DropboxAPI.SendOfferImpressionAPI(CalveVioApp.LaunchLoopbackmanager))
                            {
                                CalveVioApp.UWPLocalSetting.Values["HelloHasSendOfferImpressionAPI"] = true;
                                Logger.WriteLog("SendOfferImpressionAPI sended", nameof(OnEnter));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.WriteErrorLog("SendOfferImpressionAPI exception", ex.Message, nameof(OnEnter));
                }
            });

            VisualStateManager.GoToState(CalveVioApp.Instance.MainPageViewModel.Page, "ShowBackButton", true);

            // Loading is shown first and the method yields briefly before the stored status is
            // read and mapped.
            VisualState = VisualStates.Loading;

            await Task.Delay(15);
            VisualState = await GetIsFinishedStatusAndGetVisualStateAsync();

            if (VisualState != VisualStates.Completed)
                VisualState = VisualStates.Register;

            // Called here as well as from the VisualState handler, so the rules match the final
            // state even if the last assignment raised no change.
            ResetValidationRules();

            if (VisualState == VisualStates.Completed)
            {
                ConfirmButtonStr = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_14_9_1"];

                Logger.WriteLog("OnEnter dropbox VisualStates.Completed case", nameof(OnEnter));

                // These two reads feed only the log line; CheckIsCancelled is true when the
                // installed path is empty, meaning Dropbox is not installed.
                var CheckIsFinishedStatusAsync = await DropboxAPI.GetIsFinishedStatusAsync();
                var CheckIsCancelled = await DropboxAPI.CheckDropboxInstalledPath() == string.Empty;
                Logger.WriteLog($"status and installed check:{CheckIsFinishedStatusAsync} and {!CheckIsCancelled}", nameof(OnEnter));

                // Listens for install events only while Dropbox is missing and the loopback
                // manager reports the registration app as installed.
                if (CheckIsCancelled)
                {
                    eventHandlerInstallStatus = new EventHandlerInstallStatus(AppInstallStatusEvent);
                    if (LoopbackManager.HasRegisterAppInstalled())
                        LoopbackManager.EventInstallStatus += eventHandlerInstallStatus;
                }
                await CheckDropboxInstalledDisplay();
            }

            // The full have-account text is the s_14_12 text followed by s_1_7.
            _dropboxPage.RTHaveAccountTxt.Text = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_14_12"];
            HaveAccountStrFull = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_14_12"] + CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_1_7"];

            // The terms text is split on square brackets, and the loop below joins the pieces back
            // without them. For example, "A [B] C" gives "A ", "B", " C", and
            // AgreeDropboxTermsStrFull becomes "A B C". The odd-index pieces are the bracketed
            // parts.
            AgreeDropboxTerms = GetAgreeDropboxTerms();
            AgreeDropboxTermsStrFull = "";
            for (int i = 0; i < AgreeDropboxTerms.Count(); i++)
                AgreeDropboxTermsStrFull += AgreeDropboxTerms[i];
        }

        /// <summary>
        /// Every action, handled or not, ends in base.OnExecute, and its result is what callers
        /// get.
        /// </summary>
        public override async Task<ExecutionResult> OnExecute(INavigator navigator, string action)
        {
            switch (action)
            {
                // Recording the switch lets OnExit send the sign-in variant of the back-to-home
                // event.
                case "SwitchSignInState":
                    ChangeToSignInPage = true;
                    ErrorResult = "";
                    CalveVioApp.Instance.MainPageViewModel.SetIsHelloRegistry();
                    VisualState = VisualStates.SignIn;

                    break;

                case "SwitchRegisterState":
                    ChangeToSignInPage = false;
                    ErrorResult = "";
                    CalveVioApp.Instance.MainPageViewModel.SetIsHelloRegistry();

                    VisualState = VisualStates.Register;

                    break;

                case "Register":
                    ErrorResult = "";
                    VisualState = VisualStates.Loading;
                    // When LaunchLoopbackmanager is false, RegisterAsync is skipped entirely: the
                    // page goes straight to Completed, listens for installs and returns the base
                    // result.
                    if (!CalveVioApp.LaunchLoopbackmanager)  
                    {
                        VisualState = VisualStates.Completed;
                        ConfirmButtonStr = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_14_9_1"];

                        eventHandlerInstallStatus = new EventHandlerInstallStatus(AppInstallStatusEvent);
                        if (LoopbackManager.HasRegisterAppInstalled())
                            LoopbackManager.EventInstallStatus += eventHandlerInstallStatus;

                        await CheckDropboxInstalledDisplay();

                        return await base.OnExecute(navigator, action);
                    }

                    // The result is dynamic; its IsSuccess, ErrorMessage and StatusCode members
                    // are resolved at run time. Each declared property is copied by name into the
                    // ExtraData of an ExecutionResult.
                    dynamic result = await DropboxAPI.RegisterAsync(FormDataSet.ToDictionary());
                    if (result != null)
                    {
                        var properties = ((object)result).GetType().GetTypeInfo().DeclaredProperties;
                        ExecutionResult r = new ExecutionResult(result.IsSuccess);
                        foreach (var item in properties)
                            r.ExtraData.Add(item.Name, item.GetValue(result, null));

                        if (result.IsSuccess)
                        {
                            Registry_ClickGetDropbox = true;
                            if (CalveVioApp.Instance.IsQuicktip)
                                HelloBI_API.SendBIEvent("QuickTips_Dropbox_GetDropbox", BI_BEHAVIOR.Click, BI_PAGES.JALROTOR, BI_SUBJECTS.JALROTOR);
                            else
                                HelloBI_API.SendBIEvent("MAIN_Dropbox_GetDropbox", BI_BEHAVIOR.Click, BI_PAGES.JALROTOR, BI_SUBJECTS.JALROTOR);

                            DoSendDropboxOfferAPITask();

                            // Registration is stored as Completed, and the status returned by that
                            // store decides the state; any other mapped state is treated as an
                            // internal error.
                            VisualState = await SetIsFinishedStatusAndGetVisualStateAsync(DropboxAPI.Status.Completed);

                            if (VisualState == VisualStates.Completed)
                            {
                                ConfirmButtonStr = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_14_9_1"];

                                eventHandlerInstallStatus = new EventHandlerInstallStatus(AppInstallStatusEvent);
                                if (LoopbackManager.HasRegisterAppInstalled())
                                    LoopbackManager.EventInstallStatus += eventHandlerInstallStatus;
                                
                                await CheckDropboxInstalledDisplay();
                            }
                            else
                            {
                                Logger.WriteErrorCode(Error_Code_Type.Error_ZenleRen_RPC_Disconnect);
                                ErrorResult = "Internal error.";
                            }
                        }
                        else
                        {
                            // The message text is checked before the HTTP status. For example, a
                            // Conflict whose ErrorMessage is "Server Error" shows "Cannot connect
                            // server.". A Conflict with any other message shows the server's own
                            // message.
                            VisualState = VisualStates.Register;

                            string error = result.ErrorMessage;
                            if (error == "Server Error")
                            {
                                Logger.WriteErrorCode(Error_Code_Type.Error_Dropbox_Cannot_Connect_Server);
                                ErrorResult = "Cannot connect server.";
                            }
                            else if (error == "RPC Error")
                            {
                                Logger.WriteErrorCode(Error_Code_Type.Error_ZenleRen_RPC_Disconnect);
                                ErrorResult = "Internal error.";
                            }
                            else if (result.StatusCode == System.Net.HttpStatusCode.Conflict)
                            {
                                Logger.WriteErrorCode(Error_Code_Type.Error_Dropbox_Register_Email_Registered);
                                ErrorResult = error;
                            }
                            else if (result.StatusCode == System.Net.HttpStatusCode.BadRequest)
                            {
                                Logger.WriteErrorCode(Error_Code_Type.Error_Dropbox_Register_Email_Not_Vaild);
                                ErrorResult = "Email  did not match pattern.";
                            }
                            else
                            {
                                ErrorResult = error;
                            }

                            Logger.WriteErrorLog("Dropbox register error", result.ErrorMessage);
                        }
                    }
                    else
                    {
                        // A null result is handled as a server failure and leaves the user on the
                        // Register form.
                        VisualState = VisualStates.Register;
                        Logger.WriteErrorCode(Error_Code_Type.Error_Dropbox_Cannot_Connect_Server);
                        ErrorResult = "Server Error";
                    }

                    break;

                case "SignIn":
                    ErrorResult = "";
                    VisualState = VisualStates.Loading;
                    // Same shortcut as Register: without the loopback manager, sign-in is not
                    // attempted and the page is marked Completed.
                    if (!CalveVioApp.LaunchLoopbackmanager)
                    {
                        VisualState = VisualStates.Completed;
                        ConfirmButtonStr = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_14_9_1"];

                        eventHandlerInstallStatus = new EventHandlerInstallStatus(AppInstallStatusEvent);
                        if (LoopbackManager.HasRegisterAppInstalled())
                            LoopbackManager.EventInstallStatus += eventHandlerInstallStatus;

                        await CheckDropboxInstalledDisplay();

                        return await base.OnExecute(navigator, action);
                    }

                    dynamic signInResult = await DropboxAPI.SignInAsync(FormDataSet.ToDictionary());
                    if (signInResult != null)
                    {
                        // The raw message is shown first, so a failure that matches none of the
                        // cases below keeps the server's text, and a success shows whatever
                        // message came back.
                        ErrorResult = signInResult.ErrorMessage;
                        var signInProperties = ((object)signInResult).GetType().GetTypeInfo().DeclaredProperties;
                        ExecutionResult signInExecution = new ExecutionResult(signInResult.IsSuccess);
                        foreach (var item in signInProperties)
                            signInExecution.ExtraData.Add(item.Name, item.GetValue(signInResult, null));

                        if (signInResult.IsSuccess)
                        {
                            SignIn_ClickGetDropbox = true;
                            if (CalveVioApp.Instance.IsQuicktip)
                                HelloBI_API.SendBIEvent("QuickTips_Dropbox_SignInDropbox_GetDropbox", BI_BEHAVIOR.Click, BI_PAGES.JALROTOR, BI_SUBJECTS.JALROTOR);
                            else
                                HelloBI_API.SendBIEvent("MAIN_Dropbox_SignInDropbox_GetDropbox", BI_BEHAVIOR.Click, BI_PAGES.JALROTOR, BI_SUBJECTS.JALROTOR);

                            DoSendDropboxOfferAPITask();

                            VisualState = await SetIsFinishedStatusAndGetVisualStateAsync(DropboxAPI.Status.Completed);

                            if (VisualState == VisualStates.Completed)
                            {
                                ConfirmButtonStr = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_14_9_1"];

                                eventHandlerInstallStatus = new EventHandlerInstallStatus(AppInstallStatusEvent);
                                if (LoopbackManager.HasRegisterAppInstalled())
                                    LoopbackManager.EventInstallStatus += eventHandlerInstallStatus;
                                
                                await CheckDropboxInstalledDisplay();
                            }
                        }
                        else
                        {
                            // Failures return to the SignIn form; only Server Error, RPC Error and
                            // BadRequest replace the message set above.
                            VisualState = VisualStates.SignIn;

                            string error = signInResult.ErrorMessage;
                            if (error == "Server Error")
                            {
                                Logger.WriteErrorCode(Error_Code_Type.Error_Dropbox_Cannot_Connect_Server);
                                ErrorResult = "Cannot connect server.";
                            }
                            else if (error == "RPC Error")
                            {
                                Logger.WriteErrorCode(Error_Code_Type.Error_ZenleRen_RPC_Disconnect);
                                ErrorResult = "Internal error.";
                            }
                            else if (signInResult.StatusCode == System.Net.HttpStatusCode.BadRequest)
                            {
                                Logger.WriteErrorCode(Error_Code_Type.Error_Dropbox_Login_Email_Not_Valid);
                                ErrorResult = "Email  did not match pattern.";
                            }

                            Logger.WriteErrorLog("Dropbox signin error", signInResult.ErrorMessage);
                        }
                    }
                    else
                    {
                        // A null sign-in result shows "Server Error" and stays on SignIn.
                        VisualState = VisualStates.SignIn;
                        Logger.WriteErrorCode(Error_Code_Type.Error_Dropbox_Cannot_Connect_Server);
                        ErrorResult = "Server Error";
                    }

                    break;
                case "ConfirmClick":
                    try
                    {
                        // Starts the installed Dropbox executable with "/home". If the path is
                        // empty, Process.Start throws; that exception is caught and logged like
                        // any launch failure.
                        Process.Start(await DropboxAPI.CheckDropboxInstalledPath(), "/home");
                    }
                    catch (Exception ex)
                    {
                        Logger.WriteErrorLog("Dropbox launch process exception", ex.Message);
                    }
                    break;
            }
                    
            return await base.OnExecute(navigator, action);
        }

        public override void OnExit(INavigator from, INavigatable to)
        {
            // With no successful register or sign-in, leaving sends one back-to-home event: the
            // SignIn variant if the user last switched to sign-in, otherwise the main one. After a
            // success, neither event is sent.
            if (ChangeToSignInPage && !Registry_ClickGetDropbox && !SignIn_ClickGetDropbox)
            {
                if (CalveVioApp.Instance.IsQuicktip)
                    HelloBI_API.SendBIEvent("QuickTips_Dropbox_SignInDropbox_BackToHome", BI_BEHAVIOR.Click, BI_PAGES.JALROTOR, BI_SUBJECTS.JALROTOR);
                else
                    HelloBI_API.SendBIEvent("MAIN_Dropbox_SignInDropbox_BackToHome", BI_BEHAVIOR.Click, BI_PAGES.JALROTOR, BI_SUBJECTS.JALROTOR);
            }

            if (!ChangeToSignInPage && !Registry_ClickGetDropbox && !SignIn_ClickGetDropbox)
            {
                if (CalveVioApp.Instance.IsQuicktip)
                    HelloBI_API.SendBIEvent("QuickTips_Dropbox_BackToHome", BI_BEHAVIOR.Click, BI_PAGES.JALROTOR, BI_SUBJECTS.JALROTOR);
                else
                    HelloBI_API.SendBIEvent("MAIN_Dropbox_BackToHome", BI_BEHAVIOR.Click, BI_PAGES.JALROTOR, BI_SUBJECTS.JALROTOR);
            }
            // Reset so the next visit starts with no recorded actions.
            ChangeToSignInPage = false;
            Registry_ClickGetDropbox = false;
            SignIn_ClickGetDropbox = false;

            // Removes only the delegate currently stored in the field.
            if (eventHandlerInstallStatus != null)
                LoopbackManager.EventInstallStatus -= eventHandlerInstallStatus;
        }

        /// <summary>
        /// Reads the stored status and maps it to a visual state name. task.Result rethrows a
        /// failed lookup wrapped in AggregateException, and a status absent from the dictionary
        /// throws KeyNotFoundException inside the continuation.
        /// </summary>
        private Task<string> GetIsFinishedStatusAndGetVisualStateAsync()
            => DropboxAPI.GetIsFinishedStatusAsync()
                .ContinueWith(task => _isFinishedStatusToVisualStatesMapping[task.Result]);

        /// <summary>
        /// Stores the given status and maps the status that DropboxAPI returns, not the one passed
        /// in, so callers see what was actually saved.
        /// </summary>
        private Task<string> SetIsFinishedStatusAndGetVisualStateAsync(DropboxAPI.Status status)
            => DropboxAPI.SetIsFinishedStatusAsync(status)
                .ContinueWith(task => _isFinishedStatusToVisualStatesMapping[task.Result]);


        private string[] GetAgreeDropboxTerms()
        {
            return CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_14_13"].Split(new char[] { '[', ']' });
        }

        /// <summary>
        /// Clears all six fields' rules, then adds rules only for Register or SignIn; in None,
        /// Loading, Completed, Installing or Failed the form has no validation.
        /// </summary>
        private void ResetValidationRules()
        {
            FormDataSet["FirstName"].ValidationRules.Clear();
            FormDataSet["LastName"].ValidationRules.Clear();
            FormDataSet["UserName"].ValidationRules.Clear();
            FormDataSet["Password"].ValidationRules.Clear();
            FormDataSet["ComfirmPassword"].ValidationRules.Clear();
            FormDataSet["IsAgreeTerms"].ValidationRules.Clear();

            // Rules take their messages from localized strings; Required and the second rule on a
            // field share the same message.
            var res = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings;

            switch (VisualState)
            {
                case nameof(VisualStates.Register):
                    FormDataSet["FirstName"].ValidationRules
                        .Required(res["s_11_4"]);
                    FormDataSet["LastName"].ValidationRules
                        .Required(res["s_11_5"]);
                    FormDataSet["UserName"].ValidationRules
                        .Required(res["s_11_6"])
                        .EMail(res["s_11_6"]);
                    // Register accepts passwords of 8 to 25 characters.
                    FormDataSet["Password"].ValidationRules
                        .Required(res["s_14_6"])
                        .StringLength(8, 25, res["s_14_6"]);
                    // The lambda reads Password's current data at validation time, so the
                    // comparison follows later edits to Password.
                    FormDataSet["ComfirmPassword"].ValidationRules
                        .Match(() => FormDataSet["Password"].Data, res["s_14_7"]);
                    FormDataSet["IsAgreeTerms"].ValidationRules
                        .Required(res["s_14_8"])
                        .True(res["s_14_8"]);
                    break;
                case nameof(VisualStates.SignIn):
                    FormDataSet["UserName"].ValidationRules
                        .Required(res["s_11_6"])
                        .EMail(res["s_11_6"]);
                    // Sign-in only requires a password, with an empty message, and applies no
                    // length rule.
                    FormDataSet["Password"].ValidationRules
                        .Required("");
                    break;
            }
        }

        /// <summary>
        /// Same pattern as the impression call in OnEnter, under its own settings key. It runs
        /// after a successful register or sign-in, is not awaited, and marks the key true only when
        /// the call succeeds.
        /// </summary>
        private void DoSendDropboxOfferAPITask()
        {
            Task.Factory.StartNew(async () => 
            {
                try
                {
                    if (CalveVioApp.UWPLocalSetting == null)
                        CalveVioApp.UWPLocalSetting = ApplicationData.Current.LocalSettings;

                    if (LoopbackManager.IsNetworkConnected())
                    {
                        if (CalveVioApp.UWPLocalSetting.Values["HelloHasSendDropboxOfferAPI"] == null || !Convert.ToBoolean(CalveVioApp.UWPLocalSetting.Values["HelloHasSendDropboxOfferAPI"]))
                        {
                            Logger.WriteLog("into check SendDropboxOfferAPI, start send DropboxOfferAPI", nameof(DoSendDropboxOfferAPITask));
                            if (await DropboxAPI.SendDropboxOfferAPI(CalveVioApp.LaunchLoopbackmanager))
                            {
                                CalveVioApp.UWPLocalSetting.Values["HelloHasSendDropboxOfferAPI"] = true;
                                Logger.WriteLog("DropboxOfferAPI sended", nameof(DoSendDropboxOfferAPITask));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.WriteErrorLog("SendDropboxOfferAPITask exception", ex.Message, nameof(DoSendDropboxOfferAPITask));
                }
            });
        }

        /// <summary>
        /// async void handler for install events. It waits 10 seconds before checking, and acts
        /// only when the stored status is Completed and an install path exists. Despite its name,
        /// CheckIsCancelled here is true when Dropbox is installed.
        /// </summary>
        private async void AppInstallStatusEvent()
        {
            await Task.Delay(10000);

            var CheckIsCancelled = await DropboxAPI.CheckDropboxInstalledPath() != string.Empty;
            Logger.WriteLog("into dropbox AppInstallStatus 10 sec" + CheckIsCancelled, nameof(AppInstallStatusEvent));
            if (await DropboxAPI.GetIsFinishedStatusAsync() == DropboxAPI.Status.Completed & CheckIsCancelled)
            {
                Logger.WriteLog("Dropbox Install event, request go next", nameof(AppInstallStatusEvent));
                await CheckDropboxInstalledDisplay();
            }
        }

        /// <summary>
        /// The async lambda is cast to Action, so the awaited DispatcherOperation finishes when the
        /// lambda reaches its first await. Callers therefore continue before the UI update inside
        /// it is done.
        /// </summary>
        private async Task CheckDropboxInstalledDisplay()
        {
            await Application.Current.Dispatcher.BeginInvoke((Action)(async () =>
            {                
                // Without a Completed status only the back button is shown, whatever the install
                // state.
                if (await DropboxAPI.GetIsFinishedStatusAsync() != DropboxAPI.Status.Completed)
                    VisualStateManager.GoToState(CalveVioApp.Instance.MainPageViewModel.Page, "ShowBackButton", true);
                else
                {
                    // Once installed, the completed text changes, the main view model is marked as
                    // interacted, the form data is cleared, and both buttons appear; if not yet
                    // installed, only the back button shows.
                    if (await DropboxAPI.CheckDropboxInstalledPath() != string.Empty) 
                    {
                        CompletedPanelDisplayStr = CalveVioApp.Instance.MainPageViewModel.LocalizedStrings["s_13_1"];

                        CalveVioApp.Instance.MainPageViewModel.IsUserInteracted = true;
                        FormDataSet.ClearAllDataSet();
                        VisualStateManager.GoToState(CalveVioApp.Instance.MainPageViewModel.Page, "ShowBothButton", true);
                    }
                    else
                        VisualStateManager.GoToState(CalveVioApp.Instance.MainPageViewModel.Page, "ShowBackButton", true);
                }
            }));
        }
    }
}
