/*
 * Drives the login control's steps by hand: ShowStage hides all six page grids, shows the one for
 * the step and records it in NoLoginUtils._Step. RefreshSsoAccountsAsync, the back button and the
 * OOBE callback read that step to decide what to do next. Initialize must run before the other
 * members, because most handlers use m_Model and m_Root directly. Each sign-in path (SSO account,
 * password, phone code, third party, sign-up) sets m_Busy through SetBusy and awaits
 * BriveriaSsoLoginManager. It then ends in OnLoginSucceededAsync, whose JSON is raised through
 * LoginSuccessedHandler. The verification cookies, the pending third-party identity and the
 * countdown timers are shared state, cleared by resets and by edits to the fields.
 */
using BaseUI;
using BI.Event.Defines;
using CydaVia;
using CydaVia.Api.MemberCenter;
using CydaVia.Params.CountryParams;
using CydaVia.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NoLogin.Params;
using NoLogin.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;

namespace NoLogin.Dialogs
{
    /// <summary>
    /// Raised when the user has signed in; parameter is the JSON the caller gets in LoginSuccess.
    /// </summary>
    public delegate void LoginSuccessedEvent(string parameter);

    /// <summary>
    /// Raised when the user leaves the login control without signing in.
    /// </summary>
    public delegate void LoginCanceledEvent();

    /// <summary>
    /// Lets the hosting dialog lay itself out for a step: back button, left image, success size.
    /// </summary>
    public delegate void RegisterParentItems(bool backbtn_enabled, bool leftImg_enabled, bool badjust4SuccessDailog);

    /// <summary>
    /// Behaviour of the login control: SSO account list, sign-in (password, CN verification code,
    /// third party), sign-up, region switch. Every account call goes through BriveriaSsoLoginManager.
    /// </summary>
    public partial class SsoLoginUserControlV3
    {
        private const string ClassName = "SsoLoginUserControlV3";
        /// <summary>
        /// Seconds the send-code button stays disabled after a code is sent.
        /// StartVerifyCodeCountdown lowers the count once per second and enables the button again
        /// when it reaches zero.
        /// </summary>
        private const int VerifyCodeResendSeconds = 60;
        /// <summary>
        /// Applies to sign-up only: with 8, a password of 7 characters shows the too-short hint.
        /// The login page only checks that some password was typed.
        /// </summary>
        private const int MinPasswordLength = 8;
        /// <summary>
        /// Shown as fixed text in front of the CN phone field, on the login page in code mode and
        /// on the sign-up page in phone mode. It is never added to the number that is sent;
        /// RegularMobileByRegion works on the typed text alone.
        /// </summary>
        private const string CnPhonePrefix = "+86";

        /// <summary>
        /// Raised with m_PendingLoginParam, either straight from OnLoginSucceededAsync or later
        /// from the success page's OK button.
        /// </summary>
        public event LoginSuccessedEvent LoginSuccessedHandler;
        /// <summary>
        /// Raised only by the cancel button, after the countdowns are stopped and the SSO drop-down
        /// is closed.
        /// </summary>
        public event LoginCanceledEvent LoginCanceledHandler;

        /// <summary>
        /// Host of the control, used for BI events, the region switch request and the CRM events.
        /// Many handlers call it without a null check, so Initialize has to come first.
        /// </summary>
        private NoLoginV3 m_Root;
        private NoLoginModel m_Model;
        private ThemeDelegator m_ThemeDelegator;
        private bool m_PageMode;
        /// <summary>
        /// When set, the control starts at the login page. It never shows or refreshes the SSO
        /// account list, back from login goes nowhere, and the drop-down button in the name field
        /// stays hidden.
        /// </summary>
        private bool m_SkipSsoList;
        private RegisterParentItems m_ParentItemsHandler;
        /// <summary>
        /// When false, neither region toggle shows, whatever ResetBottomRegion is asked to do.
        /// </summary>
        private bool m_ShowWebApiSwitchButton = true;
        private bool m_ShowOuterBottomRegion;
        /// <summary>
        /// First taken from the model in Initialize. ResetWebApiRegion changes it, and
        /// GetTicketRegion, the third-party rows and the CN-only boxes all follow it.
        /// </summary>
        private bool m_IsCN;
        /// <summary>
        /// Stays false until the first ResetWebApiRegion. That first call therefore always applies
        /// the region, even when it equals the value Initialize already read from the model.
        /// </summary>
        private bool m_RegionApplied;
        private NoLoginModel.CustomTitles m_Titles = new NoLoginModel.CustomTitles();

        private bool _IsInSsoDropDownMenuUI;
        private List<Button> _SsoAccountDynamicUIList = new List<Button>();
        /// <summary>
        /// Request counter for the SSO list. Each RefreshSsoAccountsAsync call keeps its own number
        /// and drops its result when a later call has raised the counter in the meantime.
        /// </summary>
        private int m_SsoListRequest;

        /// <summary>
        /// CN verification-code sign-in with a number that has no account yet: the server signs it
        /// up, so the privacy policy and age boxes must be ticked.
        /// </summary>
        private bool AutoSignup;
        /// <summary>
        /// True while the login page is in phone-code mode. Only ShowLoginVerifyCodeRegion and
        /// HideLoginVerifyCodeRegion change it.
        /// </summary>
        private bool m_IsVerifyCodeLogin;
        /// <summary>
        /// Sign-up form mode, set only by ApplyRegisterMode. Phone mode swaps the confirm-password
        /// field for a code field and normalizes the account as a phone number.
        /// </summary>
        private bool m_IsPhoneRegister;
        /// <summary>
        /// Cookie returned by GetValidateCode for a login code, kept with the normalized number the
        /// code went to. Editing the name field to another number clears the cookie, so a code is
        /// only ever used with its own number.
        /// </summary>
        private JObject m_LoginVerifyCookie;
        private string m_LoginVerifyMobile;
        /// <summary>
        /// Same pairing for the sign-up code. RegisterIdTextBox_TextChanged clears the cookie when
        /// the phone number no longer matches, and the form then asks for a new code.
        /// </summary>
        private JObject m_RegisterVerifyCookie;
        private string m_RegisterVerifyMobile;
        /// <summary>
        /// Running send-code countdowns. StopVerifyCodeCountdowns stops all of them and enables
        /// both send buttons again.
        /// </summary>
        private readonly List<DispatcherTimer> m_CountdownTimers = new List<DispatcherTimer>();

        /// <summary>
        /// A third-party identity with no member yet; the sign-up that follows links it.
        /// </summary>
        private OpenIdIsNotExistException m_PendingOpenId;
        /// <summary>
        /// Result JSON kept between OnLoginSucceededAsync and the success page's OK button, which
        /// raises it later.
        /// </summary>
        private string m_PendingLoginParam;
        /// <summary>
        /// Where the sign-up form was opened from. Back returns to the choice page only when this
        /// is OtherRegister; from Login or Confirm it goes to the login page.
        /// </summary>
        private SsoStage m_StageBeforeRegister = SsoStage.Login;
        /// <summary>
        /// Guard against a second request while one runs. It is set only through SetBusy, which
        /// also disables the input areas and recomputes both buttons.
        /// </summary>
        private bool m_Busy;

        /// <summary>
        /// Both blocks are created in code by AddMessageTextBlocks. They stay null until
        /// Initialize, and ResetLanguage and OnLoginSucceededAsync write to them.
        /// </summary>
        private TextBlock m_ConfirmMessageTextBlock;
        private TextBlock m_SuccessTitleTextBlock;

        public SsoLoginUserControlV3()
        {
            InitializeComponent();
        }

        #region Set-up called by the page and the dialog

        /// <summary>
        /// Can be called again with another model. The old model's handlers are removed first, so
        /// its events no longer reach this control. The first-launch check runs on a worker task,
        /// so Initialize returns at once, and its end arrives through Model_OobeTaskFinnished.
        /// </summary>
        public void Initialize(NoLoginV3 root, NoLoginModel model, ThemeDelegator themeDelegator, bool pageMode, bool skipSsoList, RegisterParentItems parentItemsHandler, bool showWebApiSwitchButton)
        {
            m_Root = root;
            if (m_Model != null)
            {
                m_Model.PropertyChanged -= Model_PropertyChanged;
                m_Model.OobeTaskFinnishedEventHandler -= Model_OobeTaskFinnished;
            }
            m_Model = model;
            m_Model.PropertyChanged += Model_PropertyChanged;
            m_ThemeDelegator = themeDelegator;
            m_PageMode = pageMode;
            m_SkipSsoList = skipSsoList;
            m_ParentItemsHandler = parentItemsHandler;
            m_ShowWebApiSwitchButton = showWebApiSwitchButton;
            // Initial region only. Because m_RegionApplied is still false, the next
            // ResetWebApiRegion applies the region in full even when it is unchanged.
            m_IsCN = m_Model.WebApiRegion == "CN";

            // Must run before ResetLanguage or a success. Both write to the confirm and success
            // text blocks this creates.
            AddMessageTextBlocks();
            ApplyRegisterDeviceState();
            ApplyRegionList();

            // OOBE / first launch: check the e-mail (or CN phone) the user gave during set-up.
            if (m_Model.m_RequestOfFirstLaunch && NoLoginModel.m_bCheckOobeTaskWhenLoadedNoLogin)
            {
                // Subscribed before the task starts, so the finish the task raises always finds
                // the handler attached.
                m_Model.OobeTaskFinnishedEventHandler += Model_OobeTaskFinnished;
                Task.Run(async () =>
                {
                    try
                    {
                        await m_Model.SetFirstLaunchAsync(true);
                    }
                    catch (Exception ex)
                    {
                        // Failures are only logged. The form stays usable without any OOBE
                        // prefill.
                        MiscUtils.WriteUnhandleExceptionLog(ex, "Task");
                    }
                });
            }
            // Start at the first step; the page and dialog apply region and language next.
            ResetVisibility(true);
        }

        public void SetTitle(NoLoginModel.CustomTitles newTitles)
        {
            // A null argument means no custom titles. IsCustomerTitle becomes true when any of the
            // four titles is non-empty, and ApplyTitles then prefers these titles over the
            // language defaults.
            m_Titles = newTitles ?? new NoLoginModel.CustomTitles();
            if (m_Model != null)
            {
                m_Model.CustomTitles4Plugin = m_Titles;
                m_Model.IsCustomerTitle = !string.IsNullOrEmpty(m_Titles.Login) || !string.IsNullOrEmpty(m_Titles.LoginRegister)
                    || !string.IsNullOrEmpty(m_Titles.Register) || !string.IsNullOrEmpty(m_Titles.SSO);
            }
            ApplyTitles();
        }

        /// <summary>
        /// Without a cancel button (page mode) its column of the bottom row takes no width.
        /// </summary>
        public void AdjustCancelRegionLayout(bool showCancelButton)
        {
            Visibility visibility = showCancelButton ? Visibility.Visible : Visibility.Collapsed;
            LoginCancelButton.Visibility = visibility;
            RegisterCancelButton.Visibility = visibility;
            // Column 2 holds the cancel button. A width of 0 removes its space, and the star
            // columns share the whole row.
            LoginRegion_BottomButtons.ColumnDefinitions[2].Width = showCancelButton ? new GridLength(1, GridUnitType.Star) : new GridLength(0);
        }

        /// <summary>
        /// The region toggle sits either in the login page's bottom row or in the outer row below
        /// the whole control.
        /// </summary>
        public void ResetBottomRegion(bool showOuterRegion)
        {
            m_ShowOuterBottomRegion = showOuterRegion;
            // When the switch button is allowed, exactly one of the two toggles shows: the outer
            // one when showOuterRegion is set, the login page's one otherwise. When it is not
            // allowed, neither shows.
            RegisterRegisterGrid.Visibility = (showOuterRegion && m_ShowWebApiSwitchButton) ? Visibility.Visible : Visibility.Collapsed;
            ToggleRegionButton.Visibility = (!showOuterRegion && m_ShowWebApiSwitchButton) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Applies the WW or CN web API region: third-party choices, phone sign-in, sign-up mode and
        /// the region list. An unchanged region is skipped unless bforce is set.
        /// </summary>
        public async Task ResetWebApiRegion(bool isCN, bool bforce = false)
        {
            // Returns early without a model. It also returns when the same region was already
            // applied and bforce is false: after CN is applied, a second call with isCN true does
            // nothing.
            if (m_Model == null || (m_RegionApplied && m_IsCN == isCN && !bforce))
            {
                return;
            }
            // Compared before m_IsCN is overwritten. Only a real change of region reloads the SSO
            // list below.
            bool regionChanged = m_IsCN != isCN;
            m_IsCN = isCN;
            m_RegionApplied = true;

            ToggleRegionButton.Content = m_Model.ToggleRegionText;
            ToggleRegionButton_Out.Content = m_Model.ToggleRegionText;
            ResetBottomRegion(m_ShowOuterBottomRegion);
            // A failing third-party check is only logged, so the phone, sign-up and region-list
            // set-up below still runs.
            try
            {
                WithOrWithoutThirdUser();
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "Third party");
            }
            bool phoneLogin = IsPhoneLoginSupported();
            MobileVerifyOrAccountPwdHyperlinkButton.Visibility = phoneLogin ? Visibility.Visible : Visibility.Collapsed;
            // Code sign-in is left when the new region has no phone sign-in, because its switch
            // link has just been hidden.
            if (!phoneLogin && m_IsVerifyCodeLogin)
            {
                HideLoginVerifyCodeRegion();
            }
            // Sign-up is reset to phone mode in CN and to e-mail mode elsewhere, whatever mode the
            // user had picked before.
            ApplyRegisterMode(m_IsCN);
            RegisterAgeLimitAgreeCNCheckBox.Visibility = m_IsCN ? Visibility.Visible : Visibility.Collapsed;
            ApplyRegionList();
            ShowRegisterPrivacyPolicyAgreementCheckBox_CNVerifyCodeLogin();
            ResetLoginLabel();
            UpdateSignupButtonState();

            // The accounts of the other region's sign-in server differ.
            if (regionChanged && !m_SkipSsoList && NoLoginUtils._Step == SsoStage.SsoList)
            {
                // Runs only when the list page is showing. The refresh itself does not change the
                // page if the user has moved on by the time the answer comes.
                await RefreshSsoAccountsAsync();
            }
        }

        /// <summary>
        /// Puts every text of the control in the model's current language (first code of "A,B").
        /// </summary>
        public void ResetLanguage(string languageCode)
        {
            // The texts come from T, which reads the model, so languageCode is only logged here.
            // The model must already hold the new language before this runs.
            if (m_Model == null)
            {
                return;
            }
            MiscUtils.WriteNoLoginLog("ResetLanguage: " + NoLoginUtils.GetFirstLanguageCode(languageCode));
            try
            {
                ApplyTitles();
                AddNewSsoButton.Content = T(NoLoginModel.TEXT_ADD_NEW_SSO_ACCOUNT);

                ResetLoginLabel();
                LoginPTextBox.PlaceholderText = T(NoLoginModel.TEXT_LOGIN_PASSWORD);
                MobileValidateCodeTextBox.PlaceholderText = T(NoLoginModel.TEXT_OTP_PlaceholderString);
                // The send button is relabelled only when enabled, so a running countdown keeps
                // its number text.
                if (VerifyCodeSendButton.IsEnabled)
                {
                    VerifyCodeSendButton.Content = T(NoLoginModel.TEXT_OTP_BtnSendString);
                }
                VerifyMobileMsgForCNSignUp.Text = T(NoLoginModel.TEXT_LOGINWITHREGISTERBYPHONE_NAME);
                LoginRemberMeCheckBox.Content = m_Model.LoginRememberMe;
                RegisterPrivacyPolicyAgreementCheckBox_CNVerifyCodeLogin.Content = T(NoLoginModel.TEXT_REGISTER_PRIVACY_POLICY_AGREEMENT);
                LoginAgeLimitAgreeCNCheckBox.Content = m_Model.LoginAgeLimitAgreeCN;
                LoginForgetPasswordHyperlinkButton.Content = T(NoLoginModel.TEXT_LOGIN_FORGET_PASSWORD);
                LoginRegisterSnAlert.Text = T(NoLoginModel.TEXT_REGISTER_PRODUCT_ALSO_ALERT);
                ResetCnOtpAgreementText();
                LoginProgressButton.Content = T(NoLoginModel.TEXT_LOADING);
                ResetSignUpHint();
                LoginByThirdPartyHintTextBlock.Text = m_Model.LoginByThirdPartyHintText;
                LoginFacebookButton.Content = T(NoLoginModel.TEXT_OTHER_REGISTER_Facebook);
                LoginGoogleButton.Content = T(NoLoginModel.TEXT_OTHER_REGISTER_Google);
                LoginLineButton.Content = T(NoLoginModel.TEXT_OTHER_REGISTER_Line);
                LoginAppleIDButton.Content = T(NoLoginModel.TEXT_OTHER_REGISTER_AppleID);
                LoginQQButton.Content = T(NoLoginModel.TEXT_LOGIN_QQ);
                LoginWeiboButton.Content = T(NoLoginModel.TEXT_LOGIN_WEIBO);
                LoginWechatButton.Content = T(NoLoginModel.TEXT_LOGIN_WECHAT);
                ToggleRegionButton.Content = m_Model.ToggleRegionText;
                ToggleRegionButton_Out.Content = m_Model.ToggleRegionText;
                LoginRegisterButton.Content = T(NoLoginModel.TEXT_LOGIN_REGISTER);
                LoginCancelButton.Content = T(NoLoginModel.TEXT_NEGATIVE_BUTTON_CONTENT);

                m_ConfirmMessageTextBlock.Text = T(NoLoginModel.TEXT_LOGIN_ERROR_OPENID_NOT_EXIST);
                ConfirmCancelButton.Content = T(NoLoginModel.TEXT_LOGIN_REGISTER_CANCEL);
                ConfirmLoginButton.Content = T(NoLoginModel.TEXT_LOGIN_PROCEED_TO_REGISTER);

                SSODisabledHintStar.Text = "*";
                SSODisabledHint.Text = T(NoLoginModel.TEXT_SSODISABLEDHINT_NAME);
                LoginSuccessOkButton.Content = T(NoLoginModel.TEXT_POSITIVE_BUTTON_CONTENT);

                RegisterBackButton.ToolTip = T(NoLoginModel.TEXT_BACKBUTTON_NAME);
                RegisterIdStarTextBlock.Text = "*";
                RegisterPStarTextBlock.Text = "*";
                RegisterCPStarTextBlock.Text = "*";
                RegisterVerifyCodeStarTextBlock.Text = "*";
                RegisterBirthdayStarTextBlock.Text = "*";
                // Reapplies the current sign-up mode so the ID placeholder follows the new
                // language too.
                ApplyRegisterMode(m_IsPhoneRegister);
                RegisterPTextBox.PlaceholderText = T(NoLoginModel.TEXT_REGISTER_PASSWORD);
                RegisterCPTextBox.PlaceholderText = T(NoLoginModel.TEXT_REGISTER_PASSWORD_CONFIRM);
                MobileValidateCodeTextBox_Register.PlaceholderText = T(NoLoginModel.TEXT_OTP_PlaceholderString);
                if (VerifyCodeSendButton_Register.IsEnabled)
                {
                    VerifyCodeSendButton_Register.Content = T(NoLoginModel.TEXT_OTP_BtnSendString);
                }
                RegisterBirthdayHeaderTextBlock.Text = T(NoLoginModel.TEXT_REGISTER_BIRTHDAY);
                RegisterBirthdayInvalid.Text = T(NoLoginModel.TEXT_REGISTER_BIRTHDAY_INVALID);
                RegisterRegionBox.ToolTip = T(NoLoginModel.TEXT_REGISTER_COUNTRY);
                RegisterRememberMeCheckBox.Content = m_Model.LoginRememberMe;
                RegisterRegisterSnAlert.Text = T(NoLoginModel.TEXT_REGISTER_PRODUCT_ALSO_ALERT);
                RegisterPrivacyPolicyAgreementCheckBox.Content = T(NoLoginModel.TEXT_REGISTER_PRIVACY_POLICY_AGREEMENT);
                RegisterCloudPrivacyPolicyAgreementCheckBox.Content = T(NoLoginModel.TEXT_REGISTER_CLOUD_PRIVACY_POLICY_AGREEMENT);
                RegistereDMAgreementCheckBox.Content = T(NoLoginModel.TEXT_REGISTER_eDMA_AGREEMENT);
                RegisterCloudeDMAgreementCheckBox.Content = T(NoLoginModel.TEXT_REGISTER_CLOUD_eDM_AGREEMENT);
                RegisterAgeLimitAgreeCNCheckBox.Content = m_Model.LoginAgeLimitAgreeCN;
                AttentTextBlock.Text = T(NoLoginModel.TEXT_REGISTER_ATTENTION);
                AttentTextBlock1.Text = T(NoLoginModel.TEXT_REGISTER_ATTENTION1);
                RegisterSignupButton.Content = T(NoLoginModel.TEXT_REGISTER_SIGNUP);
                RegisterLoginButton.Content = T(NoLoginModel.TEXT_HAVE_BRIVERIA_ID);
                RegisterOtherLoginButton.Content = T(NoLoginModel.TEXT_OTHER_REGISTER);
                RegisterCancelButton.Content = T(NoLoginModel.TEXT_NEGATIVE_BUTTON_CONTENT);

                OtherRegisterPageTitle.Text = T(NoLoginModel.TEXT_OTHER_REGISTER_PAGE_TITLE);
                OtherRegisterGoogleButton_Txt.Text = T(NoLoginModel.TEXT_OTHER_REGISTER_Google);
                OtherRegisterFacebookButton_Txt.Text = T(NoLoginModel.TEXT_OTHER_REGISTER_Facebook);
                OtherRegisterLineButton_Txt.Text = T(NoLoginModel.TEXT_OTHER_REGISTER_Line);
                OtherRegisterAppleIDButton_Txt.Text = T(NoLoginModel.TEXT_OTHER_REGISTER_AppleID);
                OtherRegisterEmailButton_Txt.Text = T(NoLoginModel.TEXT_OTHER_REGISTER_Email);
                OtherRegisterPhoneButton_Txt.Text = T(NoLoginModel.TEXT_OTHER_REGISTER_Phone);
                OtherRegisterQQButton_Padding.Text = T(NoLoginModel.TEXT_OTHER_REGISTER_QQ);
                OtherRegisterWechatButton_Padding.Text = T(NoLoginModel.TEXT_OTHER_REGISTER_Wechat);
                OtherRegisterWeiboButton_Padding.Text = T(NoLoginModel.TEXT_OTHER_REGISTER_Weibo);
                OtherRegisterLoginButton.Content = T(NoLoginModel.TEXT_HAVE_BRIVERIA_ID);
                // Also refreshes the register-device box text, which comes from the model's
                // RegisterLocalSn.
                ApplyRegisterDeviceState();
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "ResetLanguage");
            }
        }

        /// <summary>
        /// Back to the first step (SSO account list, or the login page when the list is skipped).
        /// clearInputs also empties every field and box.
        /// </summary>
        public void ResetVisibility(bool clearInputs)
        {
            // Flow state (countdowns, pending identity, pending result, auto sign-up, drop-down)
            // is cleared on every call. Fields, cookies and agreement boxes are cleared only when
            // clearInputs is true, so ResetVisibility(false) keeps what the user typed.
            StopVerifyCodeCountdowns();
            m_PendingOpenId = null;
            m_PendingLoginParam = null;
            AutoSignup = false;
            SsoDropDownPopup.IsOpen = false;
            if (clearInputs)
            {
                // Prefill comes from GetPrefilledLoginId: the OOBE id in CRM mode, else the last
                // successful login, else empty.
                LoginIdTextBox.Text = GetPrefilledLoginId();
                LoginPTextBox.Password = string.Empty;
                MobileValidateCodeTextBox.Text = string.Empty;
                RegisterIdTextBox.Text = string.Empty;
                RegisterPTextBox.Password = string.Empty;
                RegisterCPTextBox.Password = string.Empty;
                MobileValidateCodeTextBox_Register.Text = string.Empty;
                RegisterBirthdayPicker.SelectedDate = null;
                // With both cookies dropped, a code that was already sent must be requested again
                // before code sign-in or phone sign-up.
                m_LoginVerifyCookie = null;
                m_RegisterVerifyCookie = null;
                CnOtpLoginCheckBox.IsChecked = false;
                RegisterPrivacyPolicyAgreementCheckBox.IsChecked = false;
                RegisterCloudPrivacyPolicyAgreementCheckBox.IsChecked = false;
                RegistereDMAgreementCheckBox.IsChecked = false;
                RegisterCloudeDMAgreementCheckBox.IsChecked = false;
                RegisterAgeLimitAgreeCNCheckBox.IsChecked = false;
            }
            ClearLoginHints();
            ClearRegisterHints();
            // The login page always starts in password mode, which also ends any auto sign-up.
            HideLoginVerifyCodeRegion();
            HideWhileWaitForDisplay();
            try
            {
                WithOrWithoutThirdUser();
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "Third party");
            }
            ApplyRegisterDeviceState();
            // SetBusy(false) also recomputes both button states for the cleared fields.
            SetBusy(false);
            if (m_SkipSsoList)
            {
                ShowLogin();
            }
            else
            {
                ShowStage(SsoStage.SsoList);
                // Not awaited, so the loading view shows until the list arrives. With no accounts
                // the login page follows instead.
                _ = RefreshSsoAccountsAsync();
            }
        }

        /// <summary>
        /// One step back: sign-up to where it was opened from, the other pages to the login page,
        /// and the login page to the SSO account list when there is one.
        /// </summary>
        public void BackButton_Action(object sender, RoutedEventArgs e)
        {
            // From login there is a step back only to a non-empty SSO list when the list is used.
            // The list and success pages ignore the button.
            switch (NoLoginUtils._Step)
            {
                case SsoStage.Register:
                    if (m_StageBeforeRegister == SsoStage.OtherRegister)
                    {
                        ShowStage(SsoStage.OtherRegister);
                    }
                    else
                    {
                        ShowLogin();
                    }
                    break;
                case SsoStage.OtherRegister:
                case SsoStage.Confirm:
                    // Leaving confirm or the choice page drops the third-party identity, so a
                    // later sign-up is not linked to it.
                    m_PendingOpenId = null;
                    ShowLogin();
                    break;
                case SsoStage.Login:
                    if (!m_SkipSsoList && SsoCacheDatas.Count > 0)
                    {
                        ShowSsoList();
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region Steps

        private void ShowStage(SsoStage stage)
        {
            // _Step is written first. RefreshSsoAccountsAsync, BackButton_Action and
            // Model_OobeTaskFinnished all branch on it.
            NoLoginUtils._Step = stage;
            LoginAndRegisterAllContentHide();
            switch (stage)
            {
                case SsoStage.SsoList:
                    SsoListGrid.Visibility = Visibility.Visible;
                    break;
                case SsoStage.Login:
                    LoginGrid.Visibility = Visibility.Visible;
                    break;
                case SsoStage.Register:
                    RegisterGrid.Visibility = Visibility.Visible;
                    break;
                case SsoStage.OtherRegister:
                    OtherRegisterGrid.Visibility = Visibility.Visible;
                    break;
                case SsoStage.Confirm:
                    ConfirmGrid.Visibility = Visibility.Visible;
                    break;
                case SsoStage.LoginSuccess:
                    LoginSuccessGrid.Visibility = Visibility.Visible;
                    break;
            }
            // Parent layout per step: the back button on the two sign-up steps, the left image on
            // every step but success, and the success sizing only on success.
            m_ParentItemsHandler?.Invoke(stage == SsoStage.Register || stage == SsoStage.OtherRegister,
                stage != SsoStage.LoginSuccess, stage == SsoStage.LoginSuccess);
        }

        private void ShowLogin()
        {
            // Also hides an earlier login error and recomputes the titles and the login button.
            ShowStage(SsoStage.Login);
            LoginErrorHints.Visibility = Visibility.Collapsed;
            ApplyTitles();
            UpdateLoginButtonState();
        }

        private void ShowSsoList()
        {
            _IsInSsoDropDownMenuUI = false;
            // Assigning through the property moves the click handler from the old buttons to the
            // new set.
            SsoAccountDynamicUIList = SsoCacheDatas.GetAllSsoUI();
            ShowStage(SsoStage.SsoList);
        }

        private void ShowRegister(bool phone, SsoStage from)
        {
            // Remembered for BackButton_Action. ClearRegisterHints runs before the form shows, so
            // no hint from an earlier visit remains.
            m_StageBeforeRegister = from;
            ApplyRegisterMode(phone);
            ClearRegisterHints();
            ShowStage(SsoStage.Register);
            UpdateSignupButtonState();
        }

        private void LoginAndRegisterAllContentHide()
        {
            SsoListGrid.Visibility = Visibility.Collapsed;
            LoginGrid.Visibility = Visibility.Collapsed;
            ConfirmGrid.Visibility = Visibility.Collapsed;
            LoginSuccessGrid.Visibility = Visibility.Collapsed;
            RegisterGrid.Visibility = Visibility.Collapsed;
            OtherRegisterGrid.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Hides what waits for an answer (busy button, hints, third-party row) until it is known.
        /// </summary>
        private void HideWhileWaitForDisplay()
        {
            LoginProgressButton.Visibility = Visibility.Collapsed;
            LoginLoginButton.Visibility = Visibility.Visible;
            LoginRegisterSnAlert.Visibility = Visibility.Collapsed;
            VerifyMobileMsg.Visibility = Visibility.Collapsed;
            VerifyMobileMsgForCNSignUp.Visibility = Visibility.Collapsed;
            ThirdPartyHintBlock.Visibility = Visibility.Collapsed;
            ThirdPartyGrid.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the third-party sign-in and sign-up choices the sign-in service supports in the
        /// current region; with none, the whole third-party row is hidden.
        /// </summary>
        private void WithOrWithoutThirdUser()
        {
            // Each platform is asked separately. The WW row needs one of the four WW platforms and
            // never shows in CN; the CN row needs QQ, Weibo or WeChat and shows only in CN. For
            // example, CN with only WeChat supported gives cn true and ww false, so the hint and
            // the grid show one button.
            BriveriaSsoLoginManager manager = BriveriaSsoLoginManager.GetInstance();
            bool fb = manager.CheckThirdParyLoginCanbeSupport(BriveriaSsoLoginManager.Platform_Facebook);
            bool google = manager.CheckThirdParyLoginCanbeSupport(BriveriaSsoLoginManager.Platform_Google);
            bool line = manager.CheckThirdParyLoginCanbeSupport(BriveriaSsoLoginManager.Platform_Line);
            bool apple = manager.CheckThirdParyLoginCanbeSupport(BriveriaSsoLoginManager.Platform_AppleID);
            bool qq = manager.CheckThirdParyLoginCanbeSupport(BriveriaSsoLoginManager.Platform_QQ);
            bool weibo = manager.CheckThirdParyLoginCanbeSupport(BriveriaSsoLoginManager.Platform_Weibo);
            bool wechat = manager.CheckThirdParyLoginCanbeSupport(BriveriaSsoLoginManager.Platform_Weixin);
            bool ww = !m_IsCN && (fb || google || line || apple);
            bool cn = m_IsCN && (qq || weibo || wechat);

            Ww3rdGrid.Visibility = ww ? Visibility.Visible : Visibility.Collapsed;
            Cn3rdGrid.Visibility = cn ? Visibility.Visible : Visibility.Collapsed;
            LoginFacebookButton.Visibility = fb ? Visibility.Visible : Visibility.Collapsed;
            LoginGoogleButton.Visibility = google ? Visibility.Visible : Visibility.Collapsed;
            LoginLineButton.Visibility = line ? Visibility.Visible : Visibility.Collapsed;
            LoginAppleIDButton.Visibility = apple ? Visibility.Visible : Visibility.Collapsed;
            // The Line and Apple ID columns and their spacers collapse to 0 when hidden, so the
            // remaining buttons share the row.
            LoginLineGridColumnSpace.Width = line ? new GridLength(1, GridUnitType.Star) : new GridLength(0);
            LoginLineGridColumn.Width = line ? new GridLength(1, GridUnitType.Star) : new GridLength(0);
            LoginAppleIDGridColumnSpace.Width = apple ? new GridLength(1, GridUnitType.Star) : new GridLength(0);
            LoginAppleIDGridColumn.Width = apple ? new GridLength(1, GridUnitType.Star) : new GridLength(0);
            LoginQQButton.Visibility = qq ? Visibility.Visible : Visibility.Collapsed;
            LoginWeiboButton.Visibility = weibo ? Visibility.Visible : Visibility.Collapsed;
            LoginWechatButton.Visibility = wechat ? Visibility.Visible : Visibility.Collapsed;
            ThirdPartyHintBlock.Visibility = (ww || cn) ? Visibility.Visible : Visibility.Collapsed;
            ThirdPartyGrid.Visibility = (ww || cn) ? Visibility.Visible : Visibility.Collapsed;

            OtherRegisterWwGrid.Visibility = m_IsCN ? Visibility.Collapsed : Visibility.Visible;
            OtherRegisterCnGrid.Visibility = m_IsCN ? Visibility.Visible : Visibility.Collapsed;
            OtherRegisterGoogleButton.Visibility = google ? Visibility.Visible : Visibility.Collapsed;
            OtherRegisterFacebookButton.Visibility = fb ? Visibility.Visible : Visibility.Collapsed;
            OtherRegisterLineButton.Visibility = line ? Visibility.Visible : Visibility.Collapsed;
            OtherRegisterAppleIDButton.Visibility = apple ? Visibility.Visible : Visibility.Collapsed;
            // Phone sign-up follows the region's phone support, not the third-party checks.
            OtherRegisterPhoneButton.Visibility = IsPhoneLoginSupported() ? Visibility.Visible : Visibility.Collapsed;
            OtherRegisterQQButton.Visibility = qq ? Visibility.Visible : Visibility.Collapsed;
            OtherRegisterWechatButton.Visibility = wechat ? Visibility.Visible : Visibility.Collapsed;
            OtherRegisterWeiboButton.Visibility = weibo ? Visibility.Visible : Visibility.Collapsed;

            // Kept on the model. LoginRegisterButton_Click reads these flags to choose between the
            // choice page and the form.
            m_Model.RegisterWwThirdPartyVisible = ww;
            m_Model.RegisterCnThirdPartyVisible = cn;
            RegisterOtherLoginButton.Visibility = (ww || cn) ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion

        #region SSO account list

        /// <summary>
        /// The setter moves the click handler from the old buttons to the new ones, so an old
        /// button no longer signs in. A null value becomes an empty list.
        /// </summary>
        private List<Button> SsoAccountDynamicUIList
        {
            get { return _SsoAccountDynamicUIList; }
            set
            {
                foreach (Button button in _SsoAccountDynamicUIList)
                {
                    button.Click -= SsoAccountButton_Click;
                }
                _SsoAccountDynamicUIList = value ?? new List<Button>();
                foreach (Button button in _SsoAccountDynamicUIList)
                {
                    button.Click += SsoAccountButton_Click;
                }
                SsoAccountItemsControl.ItemsSource = _SsoAccountDynamicUIList;
            }
        }

        /// <summary>
        /// Asks the sign-in service for the SSO accounts of this device. With none (or no answer)
        /// the login page is shown instead of the list.
        /// </summary>
        private async Task RefreshSsoAccountsAsync()
        {
            // Each call takes a new number, and a call whose number is no longer current drops its
            // result. If requests 3 and 4 overlap and 3 answers last, 3 sees the counter at 4 and
            // returns, so only 4 changes the page.
            int request = ++m_SsoListRequest;
            SsoListLoading.Visibility = Visibility.Visible;
            SsoListGridContent.Visibility = Visibility.Collapsed;
            int count = 0;
            try
            {
                // The answer is stored on the model and loaded into SsoCacheDatas, whose Refresh
                // returns the account count used below.
                JObject accounts = await BriveriaSsoLoginManager.GetInstance().GetSsoAccountList(GetTicketRegion());
                m_Model.m_SsoListObject = accounts;
                count = SsoCacheDatas.Refresh(accounts);
            }
            catch (Exception ex)
            {
                // On failure the cache is emptied and count stays 0, so the add-account path
                // follows as for an empty list.
                SsoCacheDatas.Clear();
                MiscUtils.WriteExceptionLog(ex, "Sso account list");
            }
            // A newer request replaced this one.
            if (request != m_SsoListRequest)
            {
                return;
            }
            SsoListLoading.Visibility = Visibility.Collapsed;
            SsoListGridContent.Visibility = Visibility.Visible;
            // The user may have moved to another step while waiting. The accounts are then cached,
            // but the page is not changed.
            if (NoLoginUtils._Step != SsoStage.SsoList)
            {
                return;
            }
            if (count > 0)
            {
                ShowSsoList();
                m_Root?.BISendSSOEvent("SsoList", BI_BEHAVIOR.View);
            }
            else
            {
                // With no accounts, the add-account handler runs as if its button had been
                // clicked.
                AddNewSsoButton_Click(AddNewSsoButton, null);
            }
        }

        private async void SsoAccountButton_Click(object sender, RoutedEventArgs e)
        {
            // Each account button carries its account JSON in Tag. Any other sender is ignored,
            // and so is a click while busy.
            JObject account = (sender as FrameworkElement)?.Tag as JObject;
            if (account == null || m_Busy)
            {
                return;
            }
            SsoDropDownPopup.IsOpen = false;
            m_Root.BISendSSOEvent("SsoLogin", BI_BEHAVIOR.Click);
            SetBusy(true);
            try
            {
                // The provider flag follows Remember me; see IsProviderLogin.
                await BriveriaSsoLoginManager.GetInstance().BriveriaSSOLogin(account, GetTicketRegion(), IsProviderLogin());
                await OnLoginSucceededAsync("SSO");
            }
            catch (Exception ex)
            {
                MiscUtils.WriteErrorCode(ERRORCODE.ErrorCode(ERRORCODE.MODULE_CODE, ERRORCODE.FUNC_SSOLOGIN, ERRORCODE.FAIL_SSO_TICKETINVALIDED_ERROR), ex.Message);
                // Busy is cleared before the dialog so the control works once the dialog closes.
                // The finally block clears it again.
                SetBusy(false);
                // The stored ticket no longer works: sign in again.
                await MessageDialogCreator.ShowMessageDialog(m_ThemeDelegator, T(NoLoginModel.TEXT_RELGOIN4TICKETINVALID), T(NoLoginModel.TEXT_RELOGIN), T(NoLoginModel.TEXT_NOTICE));
                AddNewSsoButton_Click(AddNewSsoButton, null);
            }
            finally
            {
                SetBusy(false);
            }
        }

        /// <summary>
        /// Offers the cached SSO accounts in the drop-down of the login name field.
        /// </summary>
        private void OpenDropDownButton_Click(object sender, RoutedEventArgs e)
        {
            // Nothing opens without cached accounts. A new set of buttons is built for each
            // opening, each wired to the account sign-in handler. The popup takes MainGrid's width
            // and closes on an outside click, because StaysOpen is false.
            if (SsoCacheDatas.Count == 0)
            {
                return;
            }
            _IsInSsoDropDownMenuUI = true;
            StackPanel accounts = new StackPanel();
            foreach (Button button in SsoCacheDatas.GetAllSsoUI())
            {
                button.Click += SsoAccountButton_Click;
                accounts.Children.Add(button);
            }
            SsoManagerDropDown.Content = accounts;
            SsoManagerDropDown.Width = MainGrid.ActualWidth;
            SsoDropDownPopup.PlacementTarget = MainGrid;
            SsoDropDownPopup.Placement = PlacementMode.Center;
            SsoDropDownPopup.StaysOpen = false;
            SsoDropDownPopup.IsOpen = true;
        }

        #endregion

        #region Login page

        private async void LoginLoginButton_Click(object sender, RoutedEventArgs e)
        {
            if (m_Busy)
            {
                return;
            }
            // Code mode goes to LoginByVerifyCodeAsync. Password mode checks both fields,
            // normalizes the account and signs in.
            LoginErrorHints.Visibility = Visibility.Collapsed;
            string account = GetNoSideSpacesStr(LoginIdTextBox.Text);
            if (m_IsVerifyCodeLogin)
            {
                await LoginByVerifyCodeAsync(account);
                return;
            }
            string password = LoginPTextBox.Password;
            if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(password))
            {
                ShowHint(LoginErrorHints, T(NoLoginModel.TEXT_LOGIN_ERROR_ACCOUNT_PASSWORD_EMPTY));
                return;
            }
            // An account with @ must be a valid e-mail. Anything else must be a phone number of
            // the ticket region, where phone sign-in is supported. An empty result shows the
            // format hint.
            string loginAccount = NormalizeLoginAccount(account);
            if (string.IsNullOrEmpty(loginAccount))
            {
                ShowHint(LoginErrorHints, T(NoLoginModel.TEXT_ERROR_ACCOUNTFORMAT));
                return;
            }
            m_Root.BISendSSOEvent("Login_Normal", BI_BEHAVIOR.Click);
            SetBusy(true);
            try
            {
                await BriveriaSsoLoginManager.GetInstance().NormalLogin(loginAccount, password, GetTicketRegion(), IsProviderLogin());
                // The trimmed text as typed, not the normalized form, is saved as the last login
                // for the next prefill.
                m_Model.SetLastSuccessedLogin(account);
                await OnLoginSucceededAsync("NORMAL");
            }
            catch (Exception ex)
            {
                HandleLoginException(ex, ERRORCODE.FUNC_NOMALLOGIN, LoginErrorHints);
            }
            finally
            {
                SetBusy(false);
            }
        }

        private async Task LoginByVerifyCodeAsync(string account)
        {
            // Normalized for the ticket region. Empty means the text is not a valid number there,
            // and the hint shows under the number.
            string mobile = NoLoginUtils.RegularMobileByRegion(GetTicketRegion(), account);
            if (string.IsNullOrEmpty(mobile))
            {
                ShowHint(VerifyMobileMsg, T(NoLoginModel.TEXT_OTP_ErrorFormatString));
                return;
            }
            string code = GetNoSideSpacesStr(MobileValidateCodeTextBox.Text);
            // A code without a cookie means no code was sent for this number, or the number
            // changed since. The sign-in is refused before any request.
            if (string.IsNullOrEmpty(code) || m_LoginVerifyCookie == null)
            {
                ShowHint(LoginErrorHints, GetNoSideSpacesStr(NoLoginResourcesWrapper.GetString("NoLoginErrorOTP1Code")));
                return;
            }
            m_Root.BISendSSOEvent(AutoSignup ? "Login_PhoneSignUp" : "Login_Phone", BI_BEHAVIOR.Click);
            SetBusy(true);
            try
            {
                await BriveriaSsoLoginManager.GetInstance().LoginByPhoneVerificationCode(mobile, code, m_LoginVerifyCookie, GetTicketRegion(), IsProviderLogin());
                m_Model.SetLastSuccessedLogin(account);
                // AutoSignup is passed as signedUp, so a number that had no account gets the
                // sign-up success page.
                await OnLoginSucceededAsync(BriveriaSsoLoginManager.Platform_Phone, AutoSignup);
            }
            catch (Exception ex)
            {
                HandleLoginException(ex, ERRORCODE.FUNC_PHONEVERIFYLOGIN, LoginErrorHints);
            }
            finally
            {
                SetBusy(false);
            }
        }

        private void LoginCancelButton_Click(object sender, RoutedEventArgs e)
        {
            m_Root?.BISendSSOEvent("Cancel", BI_BEHAVIOR.Click);
            StopVerifyCodeCountdowns();
            SsoDropDownPopup.IsOpen = false;
            LoginCanceledHandler?.Invoke();
        }

        private async void LoginForgetPasswordHyperlinkButton_Click(object sender, RoutedEventArgs e)
        {
            m_Root.BISendSSOEvent("ForgetPassword", BI_BEHAVIOR.Click);
            // The model's URL is the fallback when the service returns a blank URL or fails.
            string url = m_Model.ForgetPasswordUrl;
            try
            {
                string serviceUrl = await BriveriaSsoLoginManager.GetInstance().GetForgotPasswordURL(RegionCode.Current, GetTicketRegion());
                if (!string.IsNullOrWhiteSpace(serviceUrl))
                {
                    url = serviceUrl;
                }
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "Forgot password url");
            }
            OpenUrl(url);
        }

        /// <summary>
        /// Switches the login page between password and (CN) verification-code sign-in.
        /// </summary>
        private void MobileVerifyOrAccountPwdHyperlinkButton_Click(object sender, RoutedEventArgs e)
        {
            // Each switch also refreshes the titles, because the login title differs for code
            // sign-in.
            if (m_IsVerifyCodeLogin)
            {
                HideLoginVerifyCodeRegion();
            }
            else
            {
                ShowLoginVerifyCodeRegion();
            }
            ApplyTitles();
            LoginErrorHints.Visibility = Visibility.Collapsed;
        }

        private async void VerifyCodeSendButton_Click(object sender, RoutedEventArgs e)
        {
            // The button is disabled before the request, so a double click sends one code. On
            // success the cookie and the number are kept together and the countdown starts. The
            // account check then decides AutoSignup.
            string mobile = NoLoginUtils.RegularMobileByRegion(GetTicketRegion(), GetNoSideSpacesStr(LoginIdTextBox.Text));
            if (string.IsNullOrEmpty(mobile))
            {
                ShowHint(VerifyMobileMsg, T(NoLoginModel.TEXT_OTP_ErrorFormatString));
                return;
            }
            m_Root.BISendSSOEvent("SendVerifyCode", BI_BEHAVIOR.Click);
            VerifyCodeSendButton.IsEnabled = false;
            VerifyCodeSendButton.Content = T(NoLoginModel.TEXT_OTP_BtnSendingString);
            try
            {
                m_LoginVerifyCookie = await BriveriaSsoLoginManager.GetInstance().GetValidateCode(mobile, GetTicketRegion(), 1, string.Empty);
                m_LoginVerifyMobile = mobile;
                ShowHint(VerifyMobileMsg, T(NoLoginModel.TEXT_INPUTVERIFYCODETIP));
                StartVerifyCodeCountdown(VerifyCodeSendButton);
                bool? registered = await IsAccountRegisteredAsync(mobile);
                // Only CN and only an explicit 'not registered' answer turn auto sign-up on. A
                // null answer from a failed check leaves it false, so the sign-up boxes stay
                // hidden.
                AutoSignup = m_IsCN && registered == false;
                ShowRegisterPrivacyPolicyAgreementCheckBox_CNVerifyCodeLogin();
                MobileValidateCodeTextBox.Focus();
            }
            catch (Exception ex)
            {
                // A failed send clears the cookie and enables the button again at once, without a
                // countdown.
                m_LoginVerifyCookie = null;
                ShowHint(VerifyMobileMsg, GetVerifyCodeErrorText(ex));
                VerifyCodeSendButton.IsEnabled = true;
                VerifyCodeSendButton.Content = T(NoLoginModel.TEXT_OTP_BtnSendString);
            }
            UpdateLoginButtonState();
        }

        private void LoginIdTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            LoginErrorHints.Visibility = Visibility.Collapsed;
            if (m_IsVerifyCodeLogin)
            {
                VerifyMobileMsg.Visibility = Visibility.Collapsed;
                // A code sent to another number does not sign this one in.
                string mobile = NoLoginUtils.RegularMobileByRegion(GetTicketRegion(), GetNoSideSpacesStr(LoginIdTextBox.Text));
                // The cookie, auto sign-up and its boxes reset together. Retyping the same number
                // gives an equal normalized value and keeps them.
                if (m_LoginVerifyCookie != null && mobile != m_LoginVerifyMobile)
                {
                    m_LoginVerifyCookie = null;
                    AutoSignup = false;
                    ShowRegisterPrivacyPolicyAgreementCheckBox_CNVerifyCodeLogin();
                }
            }
            UpdateLoginButtonState();
        }

        private void LoginIdTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the name field moves focus to the field that comes next in the current
            // mode, and does not sign in.
            if (e.Key == Key.Enter)
            {
                if (m_IsVerifyCodeLogin)
                {
                    MobileValidateCodeTextBox.Focus();
                }
                else
                {
                    LoginPTextBox.Focus();
                }
                e.Handled = true;
            }
        }

        private void LoginPTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            LoginOnEnter(e);
        }

        private void MobileValidateCodeTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            LoginOnEnter(e);
        }

        private void LoginOnEnter(KeyEventArgs e)
        {
            // Enter signs in only when the button is enabled, so the checks of
            // UpdateLoginButtonState hold for the keyboard too.
            if (e.Key == Key.Enter && LoginLoginButton.IsEnabled)
            {
                e.Handled = true;
                LoginLoginButton_Click(LoginLoginButton, new RoutedEventArgs());
            }
        }

        private void LoginPTextBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            LoginErrorHints.Visibility = Visibility.Collapsed;
            UpdateLoginButtonState();
        }

        private void MobileValidateCodeTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            LoginErrorHints.Visibility = Visibility.Collapsed;
            UpdateLoginButtonState();
        }

        /// <summary>
        /// Keeps the drop-down button (and the CN phone prefix) inside the login name field.
        /// </summary>
        private void LoginIdTextBox_LayoutUpdated(object sender, EventArgs e)
        {
            // Runs on every layout pass, so each property is written only when its value differs.
            // The drop-down shows only with cached accounts, the list in use and password mode.
            Visibility dropDown = (SsoCacheDatas.Count > 0 && !m_SkipSsoList && !m_IsVerifyCodeLogin) ? Visibility.Visible : Visibility.Collapsed;
            if (OpenDropDownButton.Visibility != dropDown)
            {
                OpenDropDownButton.Visibility = dropDown;
            }
            if (OpenDropDownButton.HorizontalAlignment != HorizontalAlignment.Right)
            {
                OpenDropDownButton.HorizontalAlignment = HorizontalAlignment.Right;
            }
            // The text is padded by the drop-down's width on the right and the prefix's width on
            // the left, so typing does not run under them. A 24-wide button and a visible 30-wide
            // prefix give padding 30 left and 24 right.
            double right = dropDown == Visibility.Visible ? OpenDropDownButton.ActualWidth : 0;
            double left = CnOtpPhonePrefixTextBlock.Visibility == Visibility.Visible ? CnOtpPhonePrefixTextBlock.ActualWidth : 0;
            Thickness padding = LoginIdTextBox.Padding;
            if (padding.Right != right || padding.Left != left)
            {
                LoginIdTextBox.Padding = new Thickness(left, padding.Top, right, padding.Bottom);
            }
        }

        /// <summary>
        /// Keeps the send-code button inside the code field.
        /// </summary>
        private void MobileValidateCodeTextBox_LayoutUpdated(object sender, EventArgs e)
        {
            if (VerifyCodeSendButton.HorizontalAlignment != HorizontalAlignment.Right)
            {
                VerifyCodeSendButton.HorizontalAlignment = HorizontalAlignment.Right;
            }
            Thickness padding = MobileValidateCodeTextBox.Padding;
            // Same padding rule for the code field, so typed digits stop before the send button.
            if (padding.Right != VerifyCodeSendButton.ActualWidth)
            {
                MobileValidateCodeTextBox.Padding = new Thickness(padding.Left, padding.Top, VerifyCodeSendButton.ActualWidth, padding.Bottom);
            }
        }

        /// <summary>
        /// Remember me: the account is kept on the device for every app (the sign-in service's SSO
        /// provider) when the service allows it. The login and sign-up boxes stay in step.
        /// </summary>
        private void LoginRemberMeCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Setting the other box raises its own handler, which sets this box to the value it
            // already has, so the pair settles after one round.
            RegisterRememberMeCheckBox.IsChecked = true;
        }

        private void LoginRemberMeCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            RegisterRememberMeCheckBox.IsChecked = false;
        }

        private void RegisterRememberMeCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            LoginRemberMeCheckBox.IsChecked = true;
        }

        private void RegisterRememberMeCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            LoginRemberMeCheckBox.IsChecked = false;
        }

        private void LoginRegisterSnCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Shows the device-registration notice and mirrors the choice to the sign-up page's
            // box. OnLoginSucceededAsync reads whichever box belongs to the path used.
            LoginRegisterSnAlert.Visibility = Visibility.Visible;
            RegisterRegisterSnCheckBox.IsChecked = true;
        }

        private void LoginRegisterSnCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            LoginRegisterSnAlert.Visibility = Visibility.Collapsed;
            RegisterRegisterSnCheckBox.IsChecked = false;
        }

        private void CnOtpLoginCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // The CN agreement box and the auto-sign-up boxes only gate the login button; the
            // handlers below do the same.
            UpdateLoginButtonState();
        }

        private void CnOtpLoginCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            UpdateLoginButtonState();
        }

        private void RegisterPrivacyPolicyAgreementCheckBox_CNVerifyCodeLogin_Checked(object sender, RoutedEventArgs e)
        {
            UpdateLoginButtonState();
        }

        private void RegisterPrivacyPolicyAgreementCheckBox_CNVerifyCodeLogin_Unchecked(object sender, RoutedEventArgs e)
        {
            UpdateLoginButtonState();
        }

        private void LoginAgeLimitAgreeCN_Checked(object sender, RoutedEventArgs e)
        {
            UpdateLoginButtonState();
        }

        private void LoginAgeLimitAgreeCN_Unchecked(object sender, RoutedEventArgs e)
        {
            UpdateLoginButtonState();
        }

        private void CnOtpPPHyperlinkButton_Click(object sender, RoutedEventArgs e)
        {
            // Both policy links open through OpenUrl, which does nothing on a blank URL and logs
            // failures.
            OpenUrl(URLGetter.GetURL("URL_BriveriaPrivacyPolicyURL"));
        }

        private void CnOtpCloudPPHyperlinkButton_Click(object sender, RoutedEventArgs e)
        {
            OpenUrl(URLGetter.GetURL("URL_BriveriaWebStoragePrivacyPolicyURL"));
        }

        /// <summary>
        /// Sign-up: the choice page when the region offers third-party or phone sign-up, else the
        /// e-mail form.
        /// </summary>
        private void LoginRegisterButton_Click(object sender, RoutedEventArgs e)
        {
            // The flags come from the last WithOrWithoutThirdUser call. With none of them and no
            // phone sign-in, the form opens directly: phone mode in CN, e-mail elsewhere. Back
            // from it returns to login.
            m_Root.BISendSSOEvent("SignUp", BI_BEHAVIOR.Click);
            m_PendingOpenId = null;
            OtherRegisterError.Visibility = Visibility.Collapsed;
            if (m_Model.RegisterWwThirdPartyVisible || m_Model.RegisterCnThirdPartyVisible || IsPhoneLoginSupported())
            {
                ShowStage(SsoStage.OtherRegister);
            }
            else
            {
                ShowRegister(m_IsCN, SsoStage.Login);
            }
        }

        /// <summary>
        /// Switches the web API region after the user confirms; the host answers with
        /// SwitchWebApiRegion, which resets this control. Going to WW asks for the WW region.
        /// </summary>
        private async void ToggleRegionButton_Click(object sender, RoutedEventArgs e)
        {
            // Nothing changes here until the host calls back, and a cancelled dialog returns with
            // no effect.
            try
            {
                if (m_IsCN)
                {
                    var dialog = MessageDialogCreator.Create2BtnWithComboBoxDialog(m_ThemeDelegator,
                        T(NoLoginModel.TEXT_SWITCH2WWSTRING1_NAME), T(NoLoginModel.TEXT_SWITCH2WWSTRING2_NAME), T(NoLoginModel.TEXT_SWITCH2WWSTRING3_NAME),
                        T(NoLoginModel.TEXT_TOGGLEREGIONSWITCHNOWTEXT_NAME), T(NoLoginModel.TEXT_NEGATIVE_BUTTON_CONTENT), T(NoLoginModel.TEXT_WEBAPIREGION_TOWW_TITLE), null);
                    if (await dialog.ShowAsync() != MessageBoxResult.OK)
                    {
                        return;
                    }
                    // The WW region picked in the dialog is read through SelectedRegionIndex and
                    // range-checked. A valid code is remembered as LastWWRegion; an out-of-range
                    // index sends an empty code.
                    List<RegionItem> regions = RegionManager.FindDialogSortedWWRegionList();
                    int index = RegionManager.SelectedRegionIndex;
                    string regionCode = (index >= 0 && index < regions.Count) ? regions[index].Bcp47Code : string.Empty;
                    if (!string.IsNullOrEmpty(regionCode))
                    {
                        Win32Utils.MiscUtils.SetLocalSettingValue("LastWWRegion", regionCode);
                    }
                    m_Root.BISendSSOEvent("SwitchWebApiRegion_WW", BI_BEHAVIOR.Click);
                    m_Root.NotifySettingWebApiRegionForChild("WW", regionCode);
                }
                else
                {
                    // The extension text is added on its own line, and only when it is present.
                    string message = T(NoLoginModel.TEXT_TOGGLEREGIONTOCNMSGV2_NAME);
                    string extend = T(NoLoginModel.TEXT_TOGGLEREGIONTOCNMSGV2_EXTEND_NAME);
                    if (!string.IsNullOrWhiteSpace(extend))
                    {
                        message += "\n" + extend;
                    }
                    var dialog = MessageDialogCreator.Create2BtnDialog(m_ThemeDelegator, message,
                        T(NoLoginModel.TEXT_TOGGLEREGIONSWITCHNOWTEXT_NAME), T(NoLoginModel.TEXT_NEGATIVE_BUTTON_CONTENT), T(NoLoginModel.TEXT_WEBAPIREGION_TOCN_TITLE), null);
                    if (await dialog.ShowAsync() != MessageBoxResult.OK)
                    {
                        return;
                    }
                    m_Root.BISendSSOEvent("SwitchWebApiRegion_CN", BI_BEHAVIOR.Click);
                    m_Root.NotifySettingWebApiRegionForChild("CN", RegionCode.CN);
                }
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "Toggle region");
            }
        }

        #endregion

        #region Third-party sign-in

        private async void LoginFacebookButton_Click(object sender, RoutedEventArgs e)
        {
            // Login buttons pass false and sign-up choice buttons pass true. The flag only picks
            // the error block, the BI event prefix and the error code.
            await ThirdPartyLoginAsync(BriveriaSsoLoginManager.Platform_Facebook, false);
        }

        private async void LoginGoogleButton_Click(object sender, RoutedEventArgs e)
        {
            await ThirdPartyLoginAsync(BriveriaSsoLoginManager.Platform_Google, false);
        }

        private async void LoginLineButton_Click(object sender, RoutedEventArgs e)
        {
            await ThirdPartyLoginAsync(BriveriaSsoLoginManager.Platform_Line, false);
        }

        private async void LoginAppleIDButton_Click(object sender, RoutedEventArgs e)
        {
            await ThirdPartyLoginAsync(BriveriaSsoLoginManager.Platform_AppleID, false);
        }

        private async void LoginQQButton_Click(object sender, RoutedEventArgs e)
        {
            await ThirdPartyLoginAsync(BriveriaSsoLoginManager.Platform_QQ, false);
        }

        private async void LoginWeiboButton_Click(object sender, RoutedEventArgs e)
        {
            await ThirdPartyLoginAsync(BriveriaSsoLoginManager.Platform_Weibo, false);
        }

        private async void LoginWechatButton_Click(object sender, RoutedEventArgs e)
        {
            await ThirdPartyLoginAsync(BriveriaSsoLoginManager.Platform_Weixin, false);
        }

        private async void OtherRegisterGoogleButton_Click(object sender, RoutedEventArgs e)
        {
            await ThirdPartyLoginAsync(BriveriaSsoLoginManager.Platform_Google, true);
        }

        private async void OtherRegisterFacebookButton_Click(object sender, RoutedEventArgs e)
        {
            await ThirdPartyLoginAsync(BriveriaSsoLoginManager.Platform_Facebook, true);
        }

        private async void OtherRegisterLineButton_Click(object sender, RoutedEventArgs e)
        {
            await ThirdPartyLoginAsync(BriveriaSsoLoginManager.Platform_Line, true);
        }

        private async void OtherRegisterAppleIDButton_Click(object sender, RoutedEventArgs e)
        {
            await ThirdPartyLoginAsync(BriveriaSsoLoginManager.Platform_AppleID, true);
        }

        private async void OtherRegisterQQButton_Click(object sender, RoutedEventArgs e)
        {
            await ThirdPartyLoginAsync(BriveriaSsoLoginManager.Platform_QQ, true);
        }

        private async void OtherRegisterWechatButton_Click(object sender, RoutedEventArgs e)
        {
            await ThirdPartyLoginAsync(BriveriaSsoLoginManager.Platform_Weixin, true);
        }

        private async void OtherRegisterWeiboButton_Click(object sender, RoutedEventArgs e)
        {
            await ThirdPartyLoginAsync(BriveriaSsoLoginManager.Platform_Weibo, true);
        }

        /// <summary>
        /// Signs in through the third party's page. An identity with no member yet leads to the
        /// confirm page, from where the user signs up with it linked.
        /// </summary>
        private async Task ThirdPartyLoginAsync(string platform, bool fromSignUp)
        {
            if (m_Busy)
            {
                return;
            }
            // Errors show where the user clicked: on the choice page for sign-up, on the login
            // page otherwise.
            TextBlock errorBlock = fromSignUp ? OtherRegisterError : LoginErrorHints;
            errorBlock.Visibility = Visibility.Collapsed;
            BriveriaSsoLoginManager manager = BriveriaSsoLoginManager.GetInstance();
            string ticketRegion = GetTicketRegion();
            bool isProvider = IsProviderLogin();
            // Handed to the platform calls. When the platform's page is done it is invoked, and
            // the owner window comes back to the front.
            BriveriaSsoLoginManager.ThirdPartyLoginFinnishedCallBack callback = BringOwnerWindowToFront;
            m_Root.BISendSSOEvent((fromSignUp ? "SignUp_" : "Login_") + platform, BI_BEHAVIOR.Click);
            SetBusy(true);
            try
            {
                switch (platform)
                {
                    case BriveriaSsoLoginManager.Platform_Facebook:
                        await manager.FbLogin(ticketRegion, isProvider, callback);
                        break;
                    case BriveriaSsoLoginManager.Platform_Google:
                        string backString = T(NoLoginModel.TEXT_GOOGLE_BACK_STRING);
                        await manager.GoogleLogin(ticketRegion, isProvider, m_Model.GoogleBackImagePath,
                            MiscUtils.GetPredefinedHtmlString(m_Model.GoogleBackImagePath, backString), callback);
                        break;
                    case BriveriaSsoLoginManager.Platform_Line:
                        await manager.LineLogin(ticketRegion, isProvider, callback);
                        break;
                    case BriveriaSsoLoginManager.Platform_AppleID:
                        await manager.AppleIDLogin(ticketRegion, isProvider, callback);
                        break;
                    case BriveriaSsoLoginManager.Platform_QQ:
                        await manager.QQLogin(ticketRegion, isProvider, callback);
                        break;
                    case BriveriaSsoLoginManager.Platform_Weibo:
                        await manager.WeiBoLogin(ticketRegion, isProvider, callback);
                        break;
                    case BriveriaSsoLoginManager.Platform_Weixin:
                        await manager.WechatLogin(ticketRegion, isProvider, callback);
                        break;
                    default:
                        // An unknown platform returns without signing in. The finally block still
                        // clears busy.
                        return;
                }
                // Reached only when the platform call returned without throwing.
                await OnLoginSucceededAsync(platform);
            }
            catch (OpenIdIsNotExistException ex)
            {
                // Busy is cleared before the dialog so the control responds after it. The
                // exception is kept as the pending identity, and the confirm page offers sign-up
                // linked to it.
                SetBusy(false);
                if (string.IsNullOrWhiteSpace(ex.OpenidEmail) && (platform == BriveriaSsoLoginManager.Platform_Line || platform == BriveriaSsoLoginManager.Platform_Facebook))
                {
                    // No e-mail comes with this identity: the user types one on the sign-up page.
                    string message = platform == BriveriaSsoLoginManager.Platform_Line
                        ? T(NoLoginModel.TEXT_LINEWITOUTEMAILBINDING_MESSAGE) : T(NoLoginModel.TEXT_FACEBOOKWITOUTEMAILBINDING_MESSAGE);
                    await MessageDialogCreator.ShowMessageDialog(m_ThemeDelegator, message, T(NoLoginModel.TEXT_POSITIVE_BUTTON_CONTENT), T(NoLoginModel.TEXT_LINEWITOUTEMAILBINDING_TITLE));
                }
                m_PendingOpenId = ex;
                ShowStage(SsoStage.Confirm);
            }
            catch (Exception ex)
            {
                // Apple ID has its own function codes. The others are mapped by platform, with the
                // first argument true for sign-in.
                int func = platform == BriveriaSsoLoginManager.Platform_AppleID
                    ? (fromSignUp ? ERRORCODE.FUNC_APPLEIDREGISTER : ERRORCODE.FUNC_APPLEIDLOGIN)
                    : ERRORCODE.Platform2FuncCode(!fromSignUp, platform);
                HandleLoginException(ex, func, errorBlock);
            }
            finally
            {
                SetBusy(false);
            }
        }

        /// <summary>
        /// The third party's page is done: bring the window with this control back to the front.
        /// </summary>
        private void BringOwnerWindowToFront()
        {
            // Queued on the control's dispatcher, so the window is touched on its own thread
            // whatever thread calls back. Failures are only logged.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    Window window = Window.GetWindow(this);
                    window?.Activate();
                }
                catch (Exception ex)
                {
                    MiscUtils.WriteExceptionLog(ex);
                }
            }));
        }

        private void ConfirmLoginButton_Click(object sender, RoutedEventArgs e)
        {
            // Without a pending identity there is nothing to link, so the login page shows.
            // Otherwise the identity's e-mail, or empty, prefills the e-mail form, and back from
            // that form goes to login.
            if (m_PendingOpenId == null)
            {
                ShowLogin();
                return;
            }
            RegisterIdTextBox.Text = m_PendingOpenId.OpenidEmail ?? string.Empty;
            ShowRegister(false, SsoStage.Confirm);
        }

        private void ConfirmCancelButton_Click(object sender, RoutedEventArgs e)
        {
            m_PendingOpenId = null;
            ShowLogin();
        }

        #endregion

        #region Sign-up pages

        private void OtherRegisterEmailButton_Click(object sender, RoutedEventArgs e)
        {
            // The e-mail and phone choices drop any pending identity, so the new account is not
            // linked to a third party.
            m_PendingOpenId = null;
            ShowRegister(false, SsoStage.OtherRegister);
        }

        private void OtherRegisterPhoneButton_Click(object sender, RoutedEventArgs e)
        {
            m_PendingOpenId = null;
            ShowRegister(true, SsoStage.OtherRegister);
        }

        private void OtherRegisterLoginButton_Click(object sender, RoutedEventArgs e)
        {
            ShowLogin();
        }

        private void RegisterLoginButton_Click(object sender, RoutedEventArgs e)
        {
            m_PendingOpenId = null;
            ShowLogin();
        }

        private void RegisterOtherLoginButton_Click(object sender, RoutedEventArgs e)
        {
            m_PendingOpenId = null;
            ShowStage(SsoStage.OtherRegister);
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            BackButton_Action(sender, e);
        }

        /// <summary>
        /// Gives the sign-up choices the same width.
        /// </summary>
        private void OtherRegisterWwGrid_LayoutUpdated(object sender, EventArgs e)
        {
            // The widest visible content sets MinWidth for every visible button: contents 80, 120
            // and 95 wide give all three MinWidth 120. It is written only when it differs, and
            // nothing happens with no visible button.
            List<Button> buttons = OtherRegisterWwGrid.Children.OfType<Button>().Where(button => button.Visibility == Visibility.Visible).ToList();
            if (buttons.Count == 0)
            {
                return;
            }
            double width = buttons.Max(button => (button.Content as FrameworkElement)?.DesiredSize.Width ?? 0);
            foreach (Button button in buttons)
            {
                if (button.MinWidth != width)
                {
                    button.MinWidth = width;
                }
            }
        }

        private void RegisterIdTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            RegisterIDError.Visibility = Visibility.Collapsed;
            // In phone mode a changed number drops the sign-up cookie, as on the login page.
            if (m_IsPhoneRegister && m_RegisterVerifyCookie != null
                && NoLoginUtils.RegularMobileByRegion(GetTicketRegion(), GetNoSideSpacesStr(RegisterIdTextBox.Text)) != m_RegisterVerifyMobile)
            {
                m_RegisterVerifyCookie = null;
            }
            UpdateSignupButtonState();
        }

        private void RegisterPTextBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            RegisterPError.Visibility = Visibility.Collapsed;
            UpdateSignupButtonState();
        }

        private void RegisterCPTextBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            RegisterCPError.Visibility = Visibility.Collapsed;
            UpdateSignupButtonState();
        }

        private void MobileValidateCodeTextBox_Register_TextChanged(object sender, TextChangedEventArgs e)
        {
            VerifyMobileMsg_Register.Visibility = Visibility.Collapsed;
            UpdateSignupButtonState();
        }

        private async void VerifyCodeSendButton_Register_Click(object sender, RoutedEventArgs e)
        {
            // Before a code is sent, the number is checked against existing accounts. A registered
            // number shows the exists error and sends nothing. An unanswered check (null) still
            // sends the code.
            string mobile = NoLoginUtils.RegularMobileByRegion(GetTicketRegion(), GetNoSideSpacesStr(RegisterIdTextBox.Text));
            if (string.IsNullOrEmpty(mobile))
            {
                ShowHint(VerifyMobileMsg_Register, T(NoLoginModel.TEXT_OTP_ErrorFormatString));
                return;
            }
            VerifyCodeSendButton_Register.IsEnabled = false;
            VerifyCodeSendButton_Register.Content = T(NoLoginModel.TEXT_OTP_BtnSendingString);
            try
            {
                if (await IsAccountRegisteredAsync(mobile) == true)
                {
                    ShowHint(RegisterIDError, T(NoLoginModel.TEXT_REGISTER_ERROR_EXISTED));
                    VerifyCodeSendButton_Register.IsEnabled = true;
                    VerifyCodeSendButton_Register.Content = T(NoLoginModel.TEXT_OTP_BtnSendString);
                    return;
                }
                m_RegisterVerifyCookie = await BriveriaSsoLoginManager.GetInstance().GetValidateCode(mobile, GetTicketRegion(), 1, string.Empty);
                m_RegisterVerifyMobile = mobile;
                ShowHint(VerifyMobileMsg_Register, T(NoLoginModel.TEXT_INPUTVERIFYCODETIP));
                StartVerifyCodeCountdown(VerifyCodeSendButton_Register);
            }
            catch (Exception ex)
            {
                m_RegisterVerifyCookie = null;
                ShowHint(VerifyMobileMsg_Register, GetVerifyCodeErrorText(ex));
                VerifyCodeSendButton_Register.IsEnabled = true;
                VerifyCodeSendButton_Register.Content = T(NoLoginModel.TEXT_OTP_BtnSendString);
            }
            UpdateSignupButtonState();
        }

        private void RegisterBirthdayPicker_Loaded(object sender, RoutedEventArgs e)
        {
            // Dates after today cannot be picked, and an empty picker opens 20 years back.
            RegisterBirthdayPicker.DisplayDateEnd = DateTime.Today;
            if (RegisterBirthdayPicker.SelectedDate == null)
            {
                RegisterBirthdayPicker.DisplayDate = DateTime.Today.AddYears(-20);
            }
        }

        private void RegisterBirthdayPicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            DateTime? date = RegisterBirthdayPicker.SelectedDate;
            // When the picker is cleared, the model gets a fixed fallback date. The sign-up itself
            // reads the picker and refuses an empty date.
            m_Model.RegisterBirthday = date ?? DateTime.Parse("1900-01-01", CultureInfo.CreateSpecificCulture("en-US"));
            RegisterBirthdayInvalid.Visibility = Visibility.Collapsed;
            UpdateSignupButtonState();
        }

        private void RegisterBirthdayPicker_DateValidationError(object sender, DatePickerDateValidationErrorEventArgs e)
        {
            // An invalid typed date shows a hint instead of throwing.
            e.ThrowException = false;
            ShowHint(RegisterBirthdayInvalid, T(NoLoginModel.TEXT_SELECTADATE_NAME));
        }

        private void RegisterPrivacyPolicyAgreementCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // The policy choices are kept on the model. UpdateSignupButtonState then reads the
            // model's SignupEnabled.
            m_Model.PPChecked = true;
            UpdateSignupButtonState();
        }

        private void RegisterPrivacyPolicyAgreementCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            m_Model.PPChecked = false;
            UpdateSignupButtonState();
        }

        private void RegisterCloudPrivacyPolicyAgreementCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            m_Model.CloudPPChecked = true;
            UpdateSignupButtonState();
        }

        private void RegisterCloudPrivacyPolicyAgreementCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            m_Model.CloudPPChecked = false;
            UpdateSignupButtonState();
        }

        private void RegisterAgeLimitAgreeCN_Checked(object sender, RoutedEventArgs e)
        {
            UpdateSignupButtonState();
        }

        private void RegisterAgeLimitAgreeCN_Unchecked(object sender, RoutedEventArgs e)
        {
            UpdateSignupButtonState();
        }

        /// <summary>
        /// Checks the form (account format, password, birthday against the region's age limit,
        /// phone code), signs up, then signs in with the new account.
        /// </summary>
        private async void RegisterSignupButton_Click(object sender, RoutedEventArgs e)
        {
            if (m_Busy)
            {
                return;
            }
            ClearRegisterHints();
            string account = GetNoSideSpacesStr(RegisterIdTextBox.Text);
            string password = RegisterPTextBox.Password ?? string.Empty;
            // login is the value sent to the service: the trimmed e-mail, or in phone mode the
            // normalized number.
            string login = account;
            string ticketRegion = GetTicketRegion();
            // Every local check runs and shows its own hint before the method returns, so all
            // errors of the form appear at once.
            bool valid = true;
            if (string.IsNullOrEmpty(account))
            {
                ShowHint(RegisterIDError, T(NoLoginModel.TEXT_REGISTER_RRROR_EMPTY_ACCOUNT));
                valid = false;
            }
            else if (m_IsPhoneRegister)
            {
                login = NoLoginUtils.RegularMobileByRegion(ticketRegion, account);
                if (string.IsNullOrEmpty(login))
                {
                    ShowHint(RegisterIDError, T(NoLoginModel.TEXT_OTP_ErrorFormatString));
                    valid = false;
                }
            }
            else if (!NoLoginUtils.ValidateEmailFormat(account))
            {
                ShowHint(RegisterIDError, T(NoLoginModel.TEXT_REGISTER_ERROR_WRONG_FORMAT));
                valid = false;
            }
            // Applies in both modes. A 7-character password fails with MinPasswordLength 8.
            if (password.Length < MinPasswordLength)
            {
                ShowHint(RegisterPError, T(NoLoginModel.TEXT_REGISTER_ERROR_PASSWORD_TOO_SHORT));
                valid = false;
            }
            // Phone sign-up has no confirm field, so only e-mail sign-up compares the two
            // passwords.
            if (!m_IsPhoneRegister && password != (RegisterCPTextBox.Password ?? string.Empty))
            {
                ShowHint(RegisterCPError, T(NoLoginModel.TEXT_CONFIRMPWDNOTMATCHPWD_NAME));
                valid = false;
            }
            string code = GetNoSideSpacesStr(MobileValidateCodeTextBox_Register.Text);
            if (m_IsPhoneRegister && (m_RegisterVerifyCookie == null || string.IsNullOrEmpty(code)))
            {
                ShowHint(VerifyMobileMsg_Register, T(NoLoginModel.TEXT_INPUTVERIFYCODETIP));
                valid = false;
            }
            DateTime? birthday = RegisterBirthdayPicker.SelectedDate;
            if (birthday == null)
            {
                ShowHint(RegisterBirthdayInvalid, T(NoLoginModel.TEXT_SELECTADATE_NAME));
                valid = false;
            }
            if (!valid)
            {
                return;
            }

            // The picked region's three-letter code, else the ticket region. It is sent as country
            // and selects the age limit.
            string country = (RegisterRegionBox.SelectedItem as CountryCodeItemInternal)?.LangThree;
            if (string.IsNullOrWhiteSpace(country))
            {
                country = ticketRegion;
            }
            BriveriaSsoLoginManager manager = BriveriaSsoLoginManager.GetInstance();
            m_Root.BISendSSOEvent("SignUp_Submit", BI_BEHAVIOR.Click);
            SetBusy(true);
            try
            {
                Dictionary<string, int> ageLimits = await manager.GetAgeLimit(ticketRegion);
                int ageLimit;
                // A null table, or a country without an entry, has no limit. GetAge counts whole
                // years: 17 years and 364 days old is 17, which is below a limit of 18.
                if (ageLimits != null && ageLimits.TryGetValue(country, out ageLimit) && GetAge(birthday.Value, DateTime.Today) < ageLimit)
                {
                    ShowHint(RegisterBirthdayInvalid, T(NoLoginModel.TEXT_REGISTER_BIRTHDAY_INVALID));
                    MiscUtils.WriteErrorCode(ERRORCODE.ErrorCode(ERRORCODE.MODULE_CODE, ERRORCODE.FUNC_SIGNUP, ERRORCODE.FAIL_SG_AGELIMIT_ERROR));
                    return;
                }
                // The code is checked with the server before the account check and the sign-up
                // request. A wrong code stops here.
                if (m_IsPhoneRegister && !await manager.VerifyMobileCode(login, ticketRegion, code, m_RegisterVerifyCookie))
                {
                    ShowHint(VerifyMobileMsg_Register, T(NoLoginModel.TEXT_OTP_ErrorVerifyFailString));
                    return;
                }
                // Checked again right before sign-up. A null answer does not block it.
                if (await IsAccountRegisteredAsync(login) == true)
                {
                    ShowHint(RegisterIDError, T(NoLoginModel.TEXT_REGISTER_ERROR_EXISTED));
                    MiscUtils.WriteErrorCode(ERRORCODE.ErrorCode(ERRORCODE.MODULE_CODE, ERRORCODE.FUNC_SIGNUP, ERRORCODE.FAIL_SG_ACCOUNTALREADEXIST_ERROR));
                    return;
                }
                // The birth date is written as yyyy-MM-dd with a fixed culture, so the format does
                // not follow the user's locale. The two marketing boxes become "1" or "0".
                JObject signUp = new JObject
                {
                    { "login", login },
                    { "passwd", password },
                    { "birthdate", birthday.Value.ToString("yyyy-MM-dd", CultureInfo.CreateSpecificCulture("en-US")) },
                    { "c_01", RegistereDMAgreementCheckBox.IsChecked == true ? "1" : "0" },
                    { "Cloud_edm", RegisterCloudeDMAgreementCheckBox.IsChecked == true ? "1" : "0" },
                    { "country", country }
                };
                OpenIdIsNotExistException openId = m_PendingOpenId;
                if (openId != null)
                {
                    // A pending third-party identity is linked at sign-up through its uid and
                    // type.
                    signUp["openid_uid"] = openId.OpenidUid;
                    signUp["openid_type"] = openId.OpenidType;
                }
                await manager.SignUp(signUp, ticketRegion);
                m_Root.BISendSSOEvent("SignUp", BI_BEHAVIOR.APISuccess);

                // Sign in with the new account.
                if (openId != null)
                {
                    // The new account signs in the way it was created: with the identity, or with
                    // login and password.
                    await manager.OpenIdLogin(openId.OpenidUid, openId.OpenidEmail, openId.OpenidType, ticketRegion, IsProviderLogin());
                }
                else
                {
                    await manager.NormalLogin(login, password, ticketRegion, IsProviderLogin());
                }
                // The pending identity is cleared only after both sign-up and sign-in succeed.
                // After a failure the user can retry with it still linked.
                m_PendingOpenId = null;
                m_Model.SetLastSuccessedLogin(account);
                // The login type is the identity's type, Phone or NORMAL. signedUp true leads to
                // the success page.
                await OnLoginSucceededAsync(openId != null ? openId.OpenidType : (m_IsPhoneRegister ? BriveriaSsoLoginManager.Platform_Phone : "NORMAL"), true);
            }
            catch (Exception ex)
            {
                int func = m_IsPhoneRegister ? ERRORCODE.FUNC_PHONEREGISTER : ERRORCODE.FUNC_SIGNUP;
                // Server errors and other errors show the sign-up failure text instead of the
                // login one. Network and no-response errors keep their own texts.
                HandleLoginException(ex, func, RegisterOtherError, T(NoLoginModel.TEXT_REGISTER_ERROR_FAIL));
            }
            finally
            {
                SetBusy(false);
            }
        }

        #endregion

        #region Success

        /// <summary>
        /// Builds the LoginSuccess parameter (sign-in kind, device registration with the serial,
        /// Adobe offer answer) and hands it to the page/dialog, after the success page when there
        /// is something to tell (new account, SSO switched off).
        /// </summary>
        private async Task OnLoginSucceededAsync(string loginType, bool signedUp = false)
        {
            // Stops the countdowns first, since the form is done with codes.
            StopVerifyCodeCountdowns();
            JObject parameter = new JObject
            {
                { "LoginType", loginType },
                { "SignUp", signedUp }
            };
            // Device registration needs the box of the page used (sign-up or login), the model's
            // permission and a known serial. If any is missing, RegisterDevice is false and no SN
            // is sent.
            bool registerDevice = (signedUp ? RegisterRegisterSnCheckBox.IsChecked : LoginRegisterSnCheckBox.IsChecked) == true
                && m_Model.RegisterDeviceEnabled && !string.IsNullOrWhiteSpace(m_Model.LocalSn);
            parameter["RegisterDevice"] = registerDevice;
            if (registerDevice)
            {
                string sn = m_Model.LocalSn;
                // When the model reports a board serial, the device serial is looked up. A failed
                // lookup keeps the board serial.
                if (m_Model.IsMB())
                {
                    // A board serial: ask the product service for the device's serial.
                    try
                    {
                        sn = await MiscUtils.GetDeviceSnById("MB", sn);
                    }
                    catch (Exception ex)
                    {
                        MiscUtils.WriteExceptionLog(ex, "Device SN by MB");
                    }
                }
                parameter["SN"] = sn;
                m_Root.BISendProductEvent("RegisterDevice", BI_BEHAVIOR.Click);
                // The redeem dialog shows only when the device is registered and the model has a
                // qualification. OK sets AdobeRedeem true and any other answer false; without the
                // dialog the key is absent.
                if (!string.IsNullOrWhiteSpace(m_Model.AdobeQualification))
                {
                    var dialog = MessageDialogCreator.Create2BtnDialog(m_ThemeDelegator, T(NoLoginModel.TEXT_ADOBE_REDEMPTION_MESSAGE),
                        T(NoLoginModel.TEXT_ADOBE_REDEMPT_NOW), T(NoLoginModel.TEXT_ADOBE_SKIP), T(NoLoginModel.TEXT_ADOBE_REDEMPT_CODE), null);
                    parameter["AdobeRedeem"] = await dialog.ShowAsync() == MessageBoxResult.OK;
                }
            }
            if (m_Model.m_CrmMode)
            {
                m_Root.BISendCrmToastEvent(signedUp ? "SignUp" : "Login", BI_BEHAVIOR.Login);
            }
            m_Root.BISendSSOEvent("Login_" + loginType, BI_BEHAVIOR.Login);
            // Stored because the success page raises the event later, from its OK button.
            m_PendingLoginParam = parameter.ToString(Formatting.None);

            // The hint needs Remember me ticked while the service reports SSO disabled.
            bool ssoDisabledHint = LoginRemberMeCheckBox.IsChecked == true && BriveriaSsoLoginManager.GetInstance().CheckSSODisabledStatus();
            // The success page shows for a new account or for the SSO hint; otherwise the result
            // is raised at once. A password sign-in with Remember me off raises
            // LoginSuccessedHandler immediately.
            if (signedUp || ssoDisabledHint)
            {
                m_SuccessTitleTextBlock.Text = signedUp ? T(NoLoginModel.TEXT_SIGNUPSUCESSFULL_NAME) : T(NoLoginModel.TEXT_LOGIN_SUCCESS);
                Visibility hint = ssoDisabledHint ? Visibility.Visible : Visibility.Collapsed;
                SSODisabledHintStar.Visibility = hint;
                SSODisabledHint.Visibility = hint;
                ShowStage(SsoStage.LoginSuccess);
            }
            else
            {
                LoginSuccessedHandler?.Invoke(m_PendingLoginParam);
            }
        }

        private void LoginSuccessOkButton_Click(object sender, RoutedEventArgs e)
        {
            LoginSuccessedHandler?.Invoke(m_PendingLoginParam);
        }

        #endregion

        #region Helpers

        private string T(string key)
        {
            // Looks a text up on the model by key. A null model or a missing value gives an empty
            // string.
            return (string)m_Model?.GetDynamicMember(key) ?? string.Empty;
        }

        private static string GetNoSideSpacesStr(string text)
        {
            return (text ?? string.Empty).Trim();
        }

        private static void ShowHint(TextBlock block, string text)
        {
            block.Text = text;
            block.Visibility = string.IsNullOrEmpty(text) ? Visibility.Collapsed : Visibility.Visible;
        }

        private static int GetAge(DateTime birthday, DateTime today)
        {
            // The year difference, lowered by one when the birthday has not yet come this year. If
            // the difference is 18 but today.AddYears(-18) falls a day before the birth date, the
            // age is 17.
            int age = today.Year - birthday.Year;
            if (birthday.Date > today.AddYears(-age))
            {
                age--;
            }
            return age;
        }

        /// <summary>
        /// Ticket region of the sign-in service: CN's for the CN web API region, else the current
        /// (or, from a CN region, the matching WW) region's ISO3 code.
        /// </summary>
        private string GetTicketRegion()
        {
            // CN web API uses the CN language-region of the current region. WW while the current
            // region is CN first maps it to its WW region code. Every other case uses the current
            // region. All three return ISO3 country codes.
            if (m_IsCN)
            {
                return RegionCode.GetLangRegionForCn(RegionCode.Current).ISO3CountryCode;
            }
            if (RegionCode.Current == RegionCode.CN)
            {
                return RegionCode.GetRegionFromCode(RegionCode.GetRegionCodeForWw(RegionCode.Current)).ISO3CountryCode;
            }
            return RegionCode.CurrentRegion.ISO3CountryCode;
        }

        private bool IsPhoneLoginSupported()
        {
            try
            {
                // An error counts as unsupported, so the phone choices hide.
                return BriveriaSsoLoginManager.GetInstance().IsPhoneLoginSupported(GetTicketRegion());
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex);
                return false;
            }
        }

        /// <summary>
        /// Remember me makes this app the SSO provider of the account, when the service allows it.
        /// </summary>
        private bool IsProviderLogin()
        {
            // All three must hold: the box is ticked, the model allows a provider, and the service
            // does not report SSO disabled.
            return LoginRemberMeCheckBox.IsChecked == true && m_Model.CanBeProvider && !BriveriaSsoLoginManager.GetInstance().CheckSSODisabledStatus();
        }

        /// <summary>
        /// An e-mail address as typed, or a phone number in the region's form; "" when neither.
        /// </summary>
        private string NormalizeLoginAccount(string account)
        {
            // An @ decides between e-mail and phone. An invalid address returns empty and is not
            // tried as a number.
            if (account.Contains("@"))
            {
                return NoLoginUtils.ValidateEmailFormat(account) ? account : string.Empty;
            }
            return IsPhoneLoginSupported() ? NoLoginUtils.RegularMobileByRegion(GetTicketRegion(), account) : string.Empty;
        }

        /// <summary>
        /// true/false from the account check of the sign-in service; null when it gave no answer.
        /// </summary>
        private async Task<bool?> IsAccountRegisteredAsync(string account)
        {
            try
            {
                // Any non-blank answer means registered, and a blank answer means not registered.
                string pattern = await BriveriaSsoLoginManager.GetInstance().CkBriveriaAccount(account, GetTicketRegion());
                return !string.IsNullOrWhiteSpace(pattern);
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "Account check");
                // null lets callers tell 'no answer' apart from 'not registered'.
                return null;
            }
        }

        private string GetPrefilledLoginId()
        {
            if (m_Model.m_CrmMode)
            {
                // In CRM mode the OOBE phone (CN) or e-mail is preferred over the last login.
                string oobeId = m_Model.OobeRegion == "CN" ? m_Model.OobePhone : m_Model.OobeEmailAddress;
                if (!string.IsNullOrWhiteSpace(oobeId))
                {
                    return oobeId;
                }
            }
            return m_Model.GetLastSuccessedLogin() ?? string.Empty;
        }

        private void HandleLoginException(Exception ex, int func, TextBlock target, string failText = null)
        {
            int detail;
            string text;
            // Network exceptions give the no-internet text and HttpResponseException the
            // no-response text. A bad status or any other exception gives failText when passed,
            // else the login failure text.
            if (ex is HttpRequestException || ex is System.Net.WebException)
            {
                detail = ERRORCODE.FAIL_NOINTERNET_ERROR;
                text = T(NoLoginModel.TEXT_NO_INTERNET);
            }
            else if (ex is HttpResponseException)
            {
                detail = ERRORCODE.FAIL_SERVERNORESPONSE_ERROR;
                text = T(NoLoginModel.TEXT_SERVER_NO_RESPONSE);
            }
            else if (ex is IncorrectResponseStatusException)
            {
                detail = ERRORCODE.FAIL_SERVERRESPONSE_ERROR;
                text = failText ?? T(NoLoginModel.TEXT_LOGIN_FAIL);
            }
            else
            {
                detail = ERRORCODE.FAIL_EXCEPTION_ERROR;
                text = failText ?? T(NoLoginModel.TEXT_LOGIN_FAIL);
            }
            // The error code, the hint and the failed-API event are written for every exception.
            MiscUtils.WriteErrorCode(ERRORCODE.ErrorCode(ERRORCODE.MODULE_CODE, func, detail), ex.Message);
            ShowHint(target, text);
            // Compared by reference: only errors shown in the login page's block bring up the
            // sign-up hint.
            if (target == LoginErrorHints)
            {
                // Invite to sign up after a failed sign-in.
                SignUpHintTextBlock.Visibility = Visibility.Visible;
            }
            m_Root?.BISendSSOEvent("Login", BI_BEHAVIOR.APIFail);
        }

        private string GetVerifyCodeErrorText(Exception ex)
        {
            // The send failure is always logged. Network errors get the no-internet text, and all
            // others the send-failed text.
            MiscUtils.WriteErrorCode(ERRORCODE.ErrorCode(ERRORCODE.MODULE_CODE, ERRORCODE.FUNC_VERIFYMOBILECODE, ERRORCODE.FAIL_MC_SENDFAIL_ERROR), ex.Message);
            if (ex is HttpRequestException || ex is System.Net.WebException)
            {
                return T(NoLoginModel.TEXT_NO_INTERNET);
            }
            return T(NoLoginModel.TEXT_OTP_ErrorSendFailString);
        }

        private void OpenUrl(string url)
        {
            // A blank URL does nothing. Otherwise the shell opens the URL with its default
            // handler, and failures are logged.
            if (string.IsNullOrWhiteSpace(url))
            {
                return;
            }
            try
            {
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "Open url");
            }
        }

        private void SetBusy(bool busy)
        {
            // Swaps the login button for the progress button and disables the input areas; the
            // progress button itself is never enabled. Both button states are recomputed, because
            // they include !m_Busy.
            m_Busy = busy;
            LoginLoginButton.Visibility = busy ? Visibility.Collapsed : Visibility.Visible;
            LoginProgressButton.Visibility = busy ? Visibility.Visible : Visibility.Collapsed;
            LoginProgressButton.IsEnabled = false;
            LoginGridScorllViewer.IsEnabled = !busy;
            RegisterScrollViewer.IsEnabled = !busy;
            OtherRegisterWwGrid.IsEnabled = !busy;
            OtherRegisterCnGrid.IsEnabled = !busy;
            SsoAccountItemsControl.IsEnabled = !busy;
            ConfirmLoginButton.IsEnabled = !busy;
            Cursor = busy ? Cursors.Wait : null;
            UpdateLoginButtonState();
            UpdateSignupButtonState();
        }

        /// <summary>
        /// Password sign-in needs name and password; code sign-in needs number, code and a sent
        /// code, in CN the agreement box, and for a number without account also the sign-up boxes.
        /// </summary>
        private void UpdateLoginButtonState()
        {
            // In CN code mode with number, code and cookie present but the agreement box unticked,
            // ok is false and the button stays off.
            bool idOk = !string.IsNullOrWhiteSpace(LoginIdTextBox.Text);
            bool ok;
            if (m_IsVerifyCodeLogin)
            {
                ok = idOk && !string.IsNullOrWhiteSpace(MobileValidateCodeTextBox.Text) && m_LoginVerifyCookie != null;
                if (m_IsCN)
                {
                    ok = ok && CnOtpLoginCheckBox.IsChecked == true;
                }
                if (AutoSignup)
                {
                    ok = ok && RegisterPrivacyPolicyAgreementCheckBox_CNVerifyCodeLogin.IsChecked == true && LoginAgeLimitAgreeCNCheckBox.IsChecked == true;
                }
            }
            else
            {
                ok = idOk && !string.IsNullOrEmpty(LoginPTextBox.Password);
            }
            LoginLoginButton.IsEnabled = ok && !m_Busy;
        }

        private void UpdateSignupButtonState()
        {
            if (m_Model == null)
            {
                return;
            }
            // Phone sign-up needs the code field filled, and e-mail sign-up needs the confirm
            // field filled.
            bool notEmpty = !string.IsNullOrWhiteSpace(RegisterIdTextBox.Text) && !string.IsNullOrEmpty(RegisterPTextBox.Password)
                && (m_IsPhoneRegister ? !string.IsNullOrWhiteSpace(MobileValidateCodeTextBox_Register.Text) : !string.IsNullOrEmpty(RegisterCPTextBox.Password));
            if (m_Model.RegisterInputNotEmpty != notEmpty)
            {
                m_Model.RegisterInputNotEmpty = notEmpty;
            }
            // In CN the age box is required as well; outside CN it is ignored.
            bool ageOk = !m_IsCN || RegisterAgeLimitAgreeCNCheckBox.IsChecked == true;
            RegisterSignupButton.IsEnabled = m_Model.SignupEnabled && ageOk && !m_Busy;
        }

        private void ShowRegisterPrivacyPolicyAgreementCheckBox_CNVerifyCodeLogin()
        {
            // The login page's sign-up boxes show only for CN code sign-in of a number without an
            // account. When hidden they are unticked, so the next auto sign-up starts unticked.
            bool show = m_IsCN && m_IsVerifyCodeLogin && AutoSignup;
            Visibility visibility = show ? Visibility.Visible : Visibility.Collapsed;
            RegisterPrivacyPolicyAgreementCheckBox_CNVerifyCodeLogin.Visibility = visibility;
            LoginAgeLimitAgreeCNCheckBox.Visibility = visibility;
            VerifyMobileMsgForCNSignUp.Visibility = visibility;
            if (!show)
            {
                RegisterPrivacyPolicyAgreementCheckBox_CNVerifyCodeLogin.IsChecked = false;
                LoginAgeLimitAgreeCNCheckBox.IsChecked = false;
            }
            UpdateLoginButtonState();
        }

        /// <summary>
        /// Placeholders and the switch link of the login page for password or code sign-in.
        /// </summary>
        private void ResetLoginLabel()
        {
            LoginIdTextBox.PlaceholderText = m_IsVerifyCodeLogin ? T(NoLoginModel.TEXT_LOGIN_PHONE) : T(NoLoginModel.TEXT_LOGIN_EMAIL_PHONE);
            MobileVerifyOrAccountPwdHyperlinkButton.Content = m_IsVerifyCodeLogin ? T(NoLoginModel.TEXT_LOGINBYACCOUNTPWD) : T(NoLoginModel.TEXT_LOGINBYVERIFYCODE);
            CnOtpPhonePrefixTextBlock.Text = CnPhonePrefix;
            CnOtpPhonePrefixTextBlock.Visibility = (m_IsCN && m_IsVerifyCodeLogin) ? Visibility.Visible : Visibility.Collapsed;
            LoginLoginButton.Content = T(NoLoginModel.TEXT_LOGIN_LOGIN);
        }

        private void HideLoginVerifyCodeRegion()
        {
            // Leaving code mode ends auto sign-up and brings back the password field and the
            // forgot-password link. The cookie stays, but entering code mode again clears it.
            m_IsVerifyCodeLogin = false;
            AutoSignup = false;
            VerifyCodeRegion.Visibility = Visibility.Collapsed;
            LoginPTextBox.Visibility = Visibility.Visible;
            VerifyMobileMsg.Visibility = Visibility.Collapsed;
            OtpLogin_stp.Visibility = Visibility.Collapsed;
            LoginForgetPasswordHyperlinkButton.Visibility = Visibility.Visible;
            ShowRegisterPrivacyPolicyAgreementCheckBox_CNVerifyCodeLogin();
            ResetLoginLabel();
            UpdateLoginButtonState();
        }

        private void ShowLoginVerifyCodeRegion()
        {
            // Entering code mode starts fresh, with no cookie and an empty code, so a new code
            // must be sent.
            m_IsVerifyCodeLogin = true;
            AutoSignup = false;
            m_LoginVerifyCookie = null;
            MobileValidateCodeTextBox.Text = string.Empty;
            VerifyCodeRegion.Visibility = Visibility.Visible;
            LoginPTextBox.Visibility = Visibility.Collapsed;
            OtpLogin_stp.Visibility = m_IsCN ? Visibility.Visible : Visibility.Collapsed;
            LoginForgetPasswordHyperlinkButton.Visibility = Visibility.Collapsed;
            ShowRegisterPrivacyPolicyAgreementCheckBox_CNVerifyCodeLogin();
            ResetLoginLabel();
            UpdateLoginButtonState();
        }

        /// <summary>
        /// Sign-up by phone (with a code instead of the repeated password) or by e-mail.
        /// </summary>
        private void ApplyRegisterMode(bool phone)
        {
            // The prefix shows only for CN phone sign-up. The placeholder needs the model, so it
            // is skipped before Initialize.
            m_IsPhoneRegister = phone;
            RegisterIdPrefixTextBlock.Text = CnPhonePrefix;
            RegisterIdPrefixTextBlock.Visibility = (phone && m_IsCN) ? Visibility.Visible : Visibility.Collapsed;
            if (m_Model != null)
            {
                RegisterIdTextBox.PlaceholderText = phone ? T(NoLoginModel.TEXT_REGISTER_PHONE) : T(NoLoginModel.TEXT_REGISTER_EMAIL);
            }
            VerifyCodeRegion_Register.Visibility = phone ? Visibility.Visible : Visibility.Collapsed;
            Visibility confirm = phone ? Visibility.Collapsed : Visibility.Visible;
            RegisterCPStarTextBlock.Visibility = confirm;
            RegisterCPTextBox.Visibility = confirm;
            if (phone)
            {
                RegisterCPError.Visibility = Visibility.Collapsed;
            }
            UpdateSignupButtonState();
        }

        private void ApplyTitles()
        {
            if (m_Model == null)
            {
                return;
            }
            // Custom titles win over the defaults. Login uses Login, then LoginRegister, then the
            // default for the current mode. With only LoginRegister set, login and sign-up both
            // show it.
            string loginDefault = m_IsVerifyCodeLogin ? T(NoLoginModel.TEXT_LOGIN_PAGE_BYPHONE_TITLE) : T(NoLoginModel.TEXT_LOGIN_PAGE_TITLE);
            LoginTitleTextBlock.Text = FirstNotEmpty(m_Titles.Login, m_Titles.LoginRegister, loginDefault);
            RegisterTitleTextBlock.Text = FirstNotEmpty(m_Titles.Register, m_Titles.LoginRegister, T(NoLoginModel.TEXT_REGISTER_PAGE_TITLE));
            SsoListTitleTextBlock.Text = FirstNotEmpty(m_Titles.SSO, T(NoLoginModel.TEXT_SELECT_SSO_ACCOUNT));
        }

        private static string FirstNotEmpty(params string[] texts)
        {
            return texts.FirstOrDefault(text => !string.IsNullOrEmpty(text)) ?? string.Empty;
        }

        /// <summary>
        /// The CN code sign-in agreement: text runs around the two policy links, split by the
        /// model from its "MemberLoginCnPhoneRegisterAlert" text.
        /// </summary>
        private void ResetCnOtpAgreementText()
        {
            // Every old Run is removed, then the texts are rebuilt around the first two link
            // containers: text 1 before link 1, text 2 after link 1, text 3 after link 2. With
            // fewer than two links the old runs are still removed and nothing is added.
            Paragraph paragraph = CnOtpLoginRichTextBox.Document.Blocks.FirstBlock as Paragraph;
            if (paragraph == null)
            {
                return;
            }
            foreach (Run run in paragraph.Inlines.OfType<Run>().ToList())
            {
                paragraph.Inlines.Remove(run);
            }
            List<InlineUIContainer> links = paragraph.Inlines.OfType<InlineUIContainer>().ToList();
            if (links.Count < 2)
            {
                return;
            }
            paragraph.Inlines.InsertBefore(links[0], new Run(m_Model.MemberLoginCnPhoneRegisterAlertRun1));
            paragraph.Inlines.InsertAfter(links[0], new Run(m_Model.MemberLoginCnPhoneRegisterAlertRun2));
            paragraph.Inlines.InsertAfter(links[1], new Run(m_Model.MemberLoginCnPhoneRegisterAlertRun3));
            CnOtpPPHyperlinkButton.Content = m_Model.MemberLoginCnPhoneRegisterAlertHyperlink1;
            CnOtpCloudPPHyperlinkButton.Content = m_Model.MemberLoginCnPhoneRegisterAlertHyperlink2;
        }

        /// <summary>
        /// "No account yet? Sign up": the sentence and its link text from the model.
        /// </summary>
        private void ResetSignUpHint()
        {
            // The hyperlink element is reused: it is emptied, given the new link text and added
            // again after the sentence, so repeated calls do not stack text.
            SignUpHintTextBlock.Inlines.Clear();
            PPSettingHyperlink.Inlines.Clear();
            PPSettingHyperlink.Inlines.Add(new Run(m_Model.SignUplinkText));
            SignUpHintTextBlock.Inlines.Add(new Run(m_Model.SignUpHintTextPre));
            SignUpHintTextBlock.Inlines.Add(PPSettingHyperlink);
        }

        /// <summary>
        /// The message lines of the confirm and success pages (rows the layout leaves free).
        /// </summary>
        private void AddMessageTextBlocks()
        {
            // Each block is created only once. A repeated Initialize reuses the blocks already
            // placed in row 1 of each grid.
            if (m_ConfirmMessageTextBlock == null)
            {
                m_ConfirmMessageTextBlock = new TextBlock { TextWrapping = TextWrapping.Wrap };
                PlaceInGrid(ConfirmGrid, m_ConfirmMessageTextBlock, 1);
            }
            if (m_SuccessTitleTextBlock == null)
            {
                m_SuccessTitleTextBlock = new TextBlock { TextWrapping = TextWrapping.Wrap };
                PlaceInGrid(LoginSuccessGrid, m_SuccessTitleTextBlock, 1);
            }
        }

        /// <summary>
        /// The "register this device too" boxes show once the serial is known (read in the
        /// background by GetPluginUI / SetFirstLaunch).
        /// </summary>
        private void ApplyRegisterDeviceState()
        {
            if (m_Model == null)
            {
                return;
            }
            // The boxes show only with the model's permission and a known serial. When they are
            // hidden, the login box is unticked, and the sign-up notice follows its own box.
            bool enabled = m_Model.RegisterDeviceEnabled && !string.IsNullOrWhiteSpace(m_Model.LocalSn);
            Visibility visibility = enabled ? Visibility.Visible : Visibility.Collapsed;
            LoginRegisterSnCheckBox.Content = m_Model.RegisterLocalSn;
            RegisterRegisterSnCheckBox.Content = m_Model.RegisterLocalSn;
            LoginRegisterSnCheckBox.Visibility = visibility;
            RegisterRegisterSnCheckBox.Visibility = visibility;
            if (!enabled)
            {
                LoginRegisterSnCheckBox.IsChecked = false;
            }
            RegisterRegisterSnAlert.Visibility = (enabled && RegisterRegisterSnCheckBox.IsChecked == true) ? Visibility.Visible : Visibility.Collapsed;
        }

        private void ApplyRegionList()
        {
            if (m_Model == null)
            {
                return;
            }
            // Items show by LocalName. A selection is made only when none exists, picking the item
            // whose LangThree equals the ticket region, or none when nothing matches.
            RegisterRegionBox.DisplayMemberPath = "LocalName";
            RegisterRegionBox.ItemsSource = m_Model.RegisterRegionInfoList;
            if (RegisterRegionBox.SelectedItem == null && m_Model.RegisterRegionInfoList != null)
            {
                string region = GetTicketRegion();
                RegisterRegionBox.SelectedItem = m_Model.RegisterRegionInfoList.FirstOrDefault(item => item.LangThree == region);
            }
        }

        private void ClearLoginHints()
        {
            LoginErrorHints.Visibility = Visibility.Collapsed;
            SignUpHintTextBlock.Visibility = Visibility.Collapsed;
            VerifyMobileMsg.Visibility = Visibility.Collapsed;
        }

        private void ClearRegisterHints()
        {
            RegisterIDError.Visibility = Visibility.Collapsed;
            RegisterPError.Visibility = Visibility.Collapsed;
            RegisterCPError.Visibility = Visibility.Collapsed;
            VerifyMobileMsg_Register.Visibility = Visibility.Collapsed;
            RegisterBirthdayInvalid.Visibility = Visibility.Collapsed;
            RegisterOtherError.Visibility = Visibility.Collapsed;
            OtherRegisterError.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The send-code button stays off for a minute, counting down.
        /// </summary>
        private void StartVerifyCodeCountdown(Button button)
        {
            // Each tick lowers the count. With 60 the label reads 60, then 59 after one second,
            // and at the 60th tick the timer stops, leaves the list and the button is enabled
            // again.
            int seconds = VerifyCodeResendSeconds;
            button.IsEnabled = false;
            button.Content = T(NoLoginModel.TEXT_OTP_BtnReSendString) + " (" + seconds + ")";
            DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            timer.Tick += (s, e) =>
            {
                seconds--;
                if (seconds <= 0)
                {
                    timer.Stop();
                    m_CountdownTimers.Remove(timer);
                    button.IsEnabled = true;
                    button.Content = T(NoLoginModel.TEXT_OTP_BtnReSendString);
                }
                else
                {
                    button.Content = T(NoLoginModel.TEXT_OTP_BtnReSendString) + " (" + seconds + ")";
                }
            };
            m_CountdownTimers.Add(timer);
            timer.Start();
        }

        private void StopVerifyCodeCountdowns()
        {
            // Stops all timers and enables both buttons at once. The labels are reset only once a
            // model exists, because T needs it.
            foreach (DispatcherTimer timer in m_CountdownTimers)
            {
                timer.Stop();
            }
            m_CountdownTimers.Clear();
            VerifyCodeSendButton.IsEnabled = true;
            VerifyCodeSendButton_Register.IsEnabled = true;
            if (m_Model != null)
            {
                VerifyCodeSendButton.Content = T(NoLoginModel.TEXT_OTP_BtnSendString);
                VerifyCodeSendButton_Register.Content = T(NoLoginModel.TEXT_OTP_BtnSendString);
            }
        }

        /// <summary>
        /// Serial, region list and toggle text change on other threads; the control follows.
        /// </summary>
        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each update is queued with BeginInvoke, so the handler returns at once and the
            // control is touched only on its own thread. Other properties are ignored.
            switch (e.PropertyName)
            {
                case "RegisterDeviceEnabled":
                case "RegisterLocalSn":
                    Dispatcher.BeginInvoke(new Action(ApplyRegisterDeviceState));
                    break;
                case "RegisterRegionInfoList":
                    Dispatcher.BeginInvoke(new Action(ApplyRegionList));
                    break;
                case "ToggleRegionText":
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ToggleRegionButton.Content = m_Model.ToggleRegionText;
                        ToggleRegionButton_Out.Content = m_Model.ToggleRegionText;
                    }));
                    break;
            }
        }

        /// <summary>
        /// OOBE check done: a known account is prefilled for sign-in, an unknown one is offered
        /// the sign-up form.
        /// </summary>
        private void Model_OobeTaskFinnished()
        {
            // Does nothing without an id or while a request runs. A registered id only fills the
            // login name. An unregistered one opens sign-up, in phone mode for CN, and only while
            // the user is still at the list or login.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                bool phone = m_Model.OobeRegion == "CN";
                string oobeId = phone ? m_Model.OobePhone : m_Model.OobeEmailAddress;
                if (string.IsNullOrWhiteSpace(oobeId) || m_Busy)
                {
                    return;
                }
                if (m_Model.OobeEmailAddressRegistered)
                {
                    LoginIdTextBox.Text = oobeId;
                }
                else if (NoLoginUtils._Step == SsoStage.Login || NoLoginUtils._Step == SsoStage.SsoList)
                {
                    RegisterIdTextBox.Text = oobeId;
                    ShowRegister(phone, SsoStage.Login);
                    m_Root.BISendCrmOobeEvent("Oobe_SignUp", BI_BEHAVIOR.View);
                }
            }));
        }

        #endregion
    }
}
