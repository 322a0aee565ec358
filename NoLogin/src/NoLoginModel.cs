/*
 * View model for a login and sign-up plugin: it names the localized texts it needs, exposes
 * bindable state that raises NotifyPropertyChanged, and runs the first-launch checks. The
 * constructor starts NoLoginDataInternal.Init in the background, listens for its region lists and
 * registers ModifyAppName as a string preprocessor; ChangeLanguage then rebuilds the derived
 * captions, the forget-password link and the split phone alert. SetFirstLaunch and
 * SetFirstLaunchAsync read OobeCheckBox1, OobeWin10, OobeRegion, the contact fields, DeviceStatus
 * and AdobeQualification, so those must be set first. Both report completion by setting
 * OobeMailChecked, which invokes OobeTaskFinnishedEventHandler. The region list, the CRM check and
 * the last successful login live on the shared NoLoginDataInternal instance.
 */
using CydaVia;
using CydaVia.Params.CountryParams;
using Newtonsoft.Json.Linq;
using NoLogin.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Markup;
using Win32Utils;

namespace NoLogin
{
    /// <summary>
    /// Derives from ModelBase, which supplies NotifyPropertyChanged, GetDynamicMember and the
    /// language switch; the two overrides below tell it which keys to load and from which resource
    /// set. Most bindable properties follow one pattern: store the backing field, then raise a
    /// change under the property's own name.
    /// </summary>
    public class NoLoginModel : ModelBase
    {
        private const string ClassName = "NoLoginModel";

        /// <summary>
        /// Resource keys handed to the base through GetTextMemberNames. Many TEXT_ constants below
        /// name these same keys for GetDynamicMember calls, so a new text normally needs both an
        /// entry here and a constant, and each key must match the resource file letter for letter.
        /// </summary>
        private List<string> m_TextNames = new List<string>
        {
            "PluginName","NegativeButtonContent",
            "PostiveButtonContent","ServerNoResponse",
            "GeneralNoInternet","GeneralCheckInternet",
            "GeneralTryAgain","StringNotice","LoadingText",
            "LoginPageTitle","LoginPageByPhoneTitle","MemberLoginCustomerEmailPhone",
            "MemberLoginCustomerPassword","MemberLoginCustomerPhone",
            "MemberLoginByEmailPhone_Hint","MemberLoginByPhone_Hint",
            "MemberLoginForgetPassword","MemberLogin",
            "MemberLoginQq","MemberLoginWeibo",
            "MemberLoginWechat","MemberLoginRegister",
            "MemberLoginCnPhoneRegisterAlert","CnRegisterLoginErrorNoRegisteredString","CnRegisterLoginErrorExistedString","CnRegisterLoginErrorFormatString",
            "CSM_PasswordError","Error_EmptyAccountPassword",
            "CSM_BlockedAccount","LoginFailure",
            "MemberLoginSuccessWording",
            "CnRegisterAgree","CnRegisterCancel",
            "Error_OpenIdNotExisted","ProceedToRegister","ProceedToLogin",

            "RegisterDeviceErrorEmptySn","RegisterDeviceErrorGeneral",
            "RegisterDeviceErrorInvalidSn","RegisterDeviceErrorRegisted",
            "RegisterDeviceErrorSuccess","RegisterDeviceErrorSuccessAdp",

            "RememberMeInApp","RememberMeInDevice",
            "StringAddNewSsoAccount","StringSelectSsoAccount",
            "RegisterSignUpSuccessTitle","RegisterSignUpSuccessMessage","RegisterSignUpLoginSuccessMessage",
            "GoogleBackString","StringLogoutThisAccountMessage",
            "RegisterPageTitle","RegisterCustomerBirthday","BRIVERIASignUp_Age_Limit","RegisterCustomerCountry","RegisterAccountEmail",
            "SignUpError_AccountAlreadyRegistered",
            "Error_WrongEmailFormat","Error_EmptyAccountName","ChangePwd_PWLength_TooShort",
            "RegisterCustomerPasswordConfirm","RegisterPrivacyPolicyAgreement",
             "RegisterCloudPrivacyPolicyAgreement","RegisterASUSeDMAgreement",
            "RegisterBriveriaCloudeDMAgreement","RegisterSignup","RegisterBriveriaPrivacyPolicyTag","RegisterAttentionText","RegisterAttentionText1",
            "Error_SignupFail","CALVEVIO_Age_Limit",

            "OtherRegisterPageTitle","OtherRegisterGoogle","OtherRegisterFacebook",
            "OtherRegisterLine","OtherRegisterAppleID","OtherRegisterEmail",
            "OtherRegisterPhone","OtherRegisterQQ","OtherRegisterWechat","OtherRegisterWeibo"
            ,"LineWithoutEmailBindingDialog_Tile","LineWithoutEmailBindingDialog_Content"
            ,"OtherRegister","HaveBriveriaID",
            "RegsiterDeviceAlso","RegisterDeviceAlsoAlert",

            "RegisterSuccess",
            "LoginAdobeRedemption","AdobeRedemptionMessage",
            "AdobeSkip","AdobeRedemptNow","AdobeRedemptCode",

            "ToggleRegionToCnReason","ToggleRegionToWwReason",

            //4CN OTP
            "CN_Verify_Mobile_TitleString",
            "CN_Verify_Mobile_ReSendString",
            "CN_Verify_Mobile_NoQuotoString",
            "CN_Verify_Mobile_InitialString",
            "CN_Verify_Mobile_BtnSendString",
            "CN_Verify_Mobile_BtnReSendString",
            "CN_Verify_Mobile_BtnSendingString",
            "CN_Verify_Mobile_BtnOkString",
            "CN_Verify_Mobile_BtnCancelString",
            "CN_Verify_Mobile_PlaceHolderString",
            "CN_Verify_Mobile_ErrorNoQuotoString",
            "CN_Verify_Mobile_ErrorFormatString",
            "CN_Verify_Mobile_ErrorHasSentString",
            "CN_Verify_Mobile_ErrorSendFailString",
            "CN_Verify_Mobile_ErrorVerifyFailString", "QuickTipLogin",

            "ToggleRegionToCnTitle","ToggleRegionToWwTitle",
            "ToggleRegionToCnMessage","ToggleRegionToWwMessage",

			// New TaldeNo UI Implement
			"StringWelcomeTo","StringAppName","StringWelcomToTaldeNo",
            "StringLoginSignUp","LoginByMobileVerify","LoginByAccountPwd",
			"StringSendVerfiyCodeReachedMaxTime",
			"StringInputVerifyCodeTip","ReLogin4TicketInvalid_Content",
			"StringReLogin","FacebookWithoutEmailBindingDialog_Content",
			"SendVerifyCodeTooFast","StringBackButton",
			"DateTimeClearBtnStr","SelectADateStr",
			"LoginWithRegisterByPhoneStr",
			"SignUpSucessFullStr","LoginAfterSignUpSuccessStr","SignUpLinkString",
            "GoToThirdPartyNotifyString",
            "SignUpNotifyString",
            "ToggleRegionToCnMsgV2","ToggleRegionToCnMsgV2_Extend","ToggleRegionSwitchNowText",
            "ConfirmPWDNotMatchPWD",
            "Already14AgeString",
            "StringSSODisabled",
            "Switch2WWString1","Switch2WWString2","Switch2WWString3",
            //signup edit
            "Error_WrongAccountFormat",
            "AdvisingBoardTitle","AdvisingBoardString01","AdvisingBoardString02","AdvisingBoardString03","AdvisingBoardString04"
        };
        /// <summary>
        /// Get values of all members in TextNames from localized resources.
        /// </summary>
        protected override List<string> GetTextMemberNames()
        {
            // Returns the same list instance on every call, so anything that edits the returned
            // list edits m_TextNames itself.
            return m_TextNames;
        }

        /// <summary>
        /// Localization resources name of current class.
        /// </summary>
        protected override string GetTextResourceBaseName()
        {
            // Must match the manifest name of the embedded resource set; moving or renaming the
            // resource file changes that name and the lookups with it.
            return "NoLogin.Strings.Strings";
        }
        /// <summary>
        /// Plain public fields with no change notification, so writing them updates nothing on
        /// screen by itself. m_CommPath is used in this class only as the prefix of the trace
        /// source name in the logging calls.
        /// </summary>
        public string m_CurlanguageCode = "";
        public string m_CallerCommPath = "";
        public string m_CommPath = string.Empty;
        public string m_OwnerCommPath = string.Empty;
        public bool m_IsTutorial = false;
        public bool m_CrmMode = false;
        public bool m_SkipSsoList = false;
        public JObject m_SsoListObject = null;
        public int m_style = 0;
        public int m_theme = 0;
        public bool m_pageMode = false;
        public bool m_RequestOfFirstLaunch = false;
        public int m_PluginId = 0;

        /// <summary>
        /// Each of these constants holds a resource key and is passed to GetDynamicMember or used
        /// as a notification name. Spellings such as "PostiveButtonContent" belong to the key
        /// itself, so change neither the constant value nor the resource entry alone.
        /// </summary>
        public const string TEXT_PLUGIN_NAME = "PluginName";
        public const string TEXT_NEGATIVE_BUTTON_CONTENT = "NegativeButtonContent";
        public const string TEXT_POSITIVE_BUTTON_CONTENT = "PostiveButtonContent";
        public const string TEXT_SERVER_NO_RESPONSE = "ServerNoResponse";
        public const string TEXT_NO_INTERNET = "GeneralNoInternet";
        public const string TEXT_CHECK_INTERNET = "GeneralCheckInternet";
        public const string TEXT_TRY_AGAIN = "GeneralTryAgain";
        public const string TEXT_NOTICE = "StringNotice";
        public const string TEXT_LOGIN_PAGE_TITLE = "LoginPageTitle";
        public const string TEXT_LOGIN_PAGE_BYPHONE_TITLE = "LoginPageByPhoneTitle";
        public const string TEXT_LOGIN_EMAIL_PHONE = "MemberLoginCustomerEmailPhone";
        public const string TEXT_LOGIN_PHONE = "MemberLoginCustomerPhone";
        public const string TEXT_LOGIN_PASSWORD = "MemberLoginCustomerPassword";
        public const string TEXT_LOGIN_FORGET_PASSWORD = "MemberLoginForgetPassword";
        public const string TEXT_LOGIN_LOGIN = "MemberLogin";
        public const string TEXT_LOGIN_QQ = "MemberLoginQq";
        public const string TEXT_LOGIN_WEIBO = "MemberLoginWeibo";
        public const string TEXT_LOGIN_WECHAT = "MemberLoginWechat";
        public const string TEXT_LOGIN_REGISTER = "MemberLoginRegister";
        public const string TEXT_LOGIN_PHONE_REGISTER_ALERT = "MemberLoginCnPhoneRegisterAlert";
        public const string TEXT_LOGIN_PHONE_REGISTER_NOT_REGISTERED_ALERT = "CnRegisterLoginErrorNoRegisteredString";
        public const string TEXT_LOGIN_PHONE_REGISTER_EXISTED_ALERT = "CnRegisterLoginErrorExistedString";
        public const string TEXT_LOGIN_PHONE_REGISTER_FORMAT_ALERT = "CnRegisterLoginErrorFormatString";

        public const string TEXT_LOGIN_ERROR_PASSWORD = "CSM_PasswordError";
        public const string TEXT_LOGIN_ERROR_ACCOUNT_PASSWORD_EMPTY = "Error_EmptyAccountPassword";
        public const string TEXT_LOGIN_ERROR_BLOCKED_ACCOUNT = "CSM_BlockedAccount";
        public const string TEXT_LOGIN_SUCCESS = "MemberLoginSuccessWording";
        public const string TEXT_LOGIN_FAIL = "LoginFailure";
        public const string TEXT_LOGIN_REGISTER_AGREE = "CnRegisterAgree";
        public const string TEXT_LOGIN_REGISTER_CANCEL = "CnRegisterCancel";
        public const string TEXT_LOGIN_ERROR_OPENID_NOT_EXIST = "Error_OpenIdNotExisted";
        public const string TEXT_LOGIN_PROCEED_TO_REGISTER = "ProceedToRegister";
        public const string TEXT_LOGIN_PROCEED_TO_LOGIN = "ProceedToLogin";
        public const string TEXT_LOADING = "LoadingText";
        public const string TEXT_REGISTER_DEVICE_ERROR_EMPTY = "RegisterDeviceErrorEmptySn";
        public const string TEXT_REGISTER_DEVICE_ERROR_GENERAL = "RegisterDeviceErrorGeneral";
        public const string TEXT_REGISTER_DEVICE_ERROR_INVALID = "RegisterDeviceErrorInvalidSn";
        public const string TEXT_REGISTER_DEVICE_ERROR_REGISTED = "RegisterDeviceErrorRegisted";
        public const string TEXT_REGISTER_DEVICE_ERROR_SUCCESS = "RegisterDeviceErrorSuccess";
        public const string TEXT_REGISTER_DEVICE_ERROR_SUCCESS_ADP = "RegisterDeviceErrorSuccessAdp";

        //login options: sso or not
        public const string TEXT_REMEMBER_ME_IN_APP = "RememberMeInApp";
        public const string TEXT_REMEMBER_ME_IN_DEVICE = "RememberMeInDevice";
        public const string TEXT_ADD_NEW_SSO_ACCOUNT = "StringAddNewSsoAccount";
        public const string TEXT_SELECT_SSO_ACCOUNT = "StringSelectSsoAccount";

        public const string TEXT_REGISTER_SIGNUP_SUCCESS_TITLE = "RegisterSignUpSuccessTitle";
        public const string TEXT_REGISTER_SIGNUP_SUCCESS_MESSAGE = "RegisterSignUpSuccessMessage";
        public const string TEXT_REGISTER_SIGNUP_LOGIN_SUCCESS_MESSAGE = "RegisterSignUpLoginSuccessMessage";

        public const string TEXT_GOOGLE_BACK_STRING = "GoogleBackString";
        public const string TEXT_LOGOUT_THIS_ACCOUNT = "StringLogoutThisAccountMessage";

        #region for register

        #region page
        public const string TEXT_REGISTER_PAGE_TITLE = "RegisterPageTitle";
        public const string TEXT_REGISTER_BIRTHDAY = "RegisterCustomerBirthday";
        public const string TEXT_REGISTER_BIRTHDAY_INVALID = "BRIVERIASignUp_Age_Limit";
        public const string TEXT_REGISTER_COUNTRY = "RegisterCustomerCountry";

        #endregion

        #region page control hint
        public const string TEXT_LOGIN_EMAILPHONE_HINT = "MemberLoginByEmailPhone_Hint";
        public const string TEXT_LOGIN_PHONE_HINT = "MemberLoginByPhone_Hint";

        public const string TEXT_REGISTER_EMAIL = "RegisterAccountEmail";
        /// <summary>
        /// These two reuse the login keys, so the register and login screens show the same phone
        /// and password captions; giving the register page its own wording needs a new key.
        /// </summary>
        public const string TEXT_REGISTER_PHONE = "MemberLoginCustomerPhone";
        public const string TEXT_REGISTER_PASSWORD = "MemberLoginCustomerPassword";
        public const string TEXT_REGISTER_ERROR_EXISTED = "SignUpError_AccountAlreadyRegistered";
        public const string TEXT_REGISTER_ERROR_WRONG_FORMAT = "Error_WrongEmailFormat";
        public const string TEXT_REGISTER_RRROR_EMPTY_ACCOUNT = "Error_EmptyAccountName";
        public const string TEXT_REGISTER_ERROR_PASSWORD_TOO_SHORT = "ChangePwd_PWLength_TooShort";
        public const string TEXT_REGISTER_PASSWORD_CONFIRM = "RegisterCustomerPasswordConfirm";
        public const string TEXT_REGISTER_PRIVACY_POLICY_AGREEMENT = "RegisterPrivacyPolicyAgreement";
        public const string TEXT_REGISTER_CLOUD_PRIVACY_POLICY_AGREEMENT = "RegisterCloudPrivacyPolicyAgreement";
        public const string TEXT_REGISTER_eDMA_AGREEMENT = "RegisterASUSeDMAgreement";
        public const string TEXT_REGISTER_CLOUD_eDM_AGREEMENT = "RegisterBriveriaCloudeDMAgreement";
        public const string TEXT_REGISTER_SIGNUP = "RegisterSignup";
        public const string TEXT_REGISTER_PRIVACY_POLICY_TAG = "RegisterBriveriaPrivacyPolicyTag";
        public const string TEXT_REGISTER_ATTENTION = "RegisterAttentionText";
        public const string TEXT_REGISTER_ATTENTION1 = "RegisterAttentionText1";

        public const string TEXT_REGISTER_ERROR_FAIL = "Error_SignupFail";
        public const string TEXT_REGISTER_ERROR_AGE = "CALVEVIO_Age_Limit";

        #endregion
        #endregion
        /// <summary>
        /// The key ends in "_Tile"; the constant and the resource entry must keep exactly that
        /// spelling.
        /// </summary>
        public const string TEXT_LINEWITOUTEMAILBINDING_TITLE = "LineWithoutEmailBindingDialog_Tile";
        public const string TEXT_LINEWITOUTEMAILBINDING_MESSAGE = "LineWithoutEmailBindingDialog_Content";



        #region page

        public const string TEXT_OTHER_REGISTER_PAGE_TITLE = "OtherRegisterPageTitle";
        public const string TEXT_OTHER_REGISTER_Google = "OtherRegisterGoogle";
        public const string TEXT_OTHER_REGISTER_Facebook = "OtherRegisterFacebook";
        public const string TEXT_OTHER_REGISTER_Line = "OtherRegisterLine";
        public const string TEXT_OTHER_REGISTER_AppleID = "OtherRegisterAppleID";
        public const string TEXT_OTHER_REGISTER_Email = "OtherRegisterEmail";
        public const string TEXT_OTHER_REGISTER_Phone = "OtherRegisterPhone";
        public const string TEXT_OTHER_REGISTER_QQ = "OtherRegisterQQ";
        public const string TEXT_OTHER_REGISTER_Wechat = "OtherRegisterWechat";
        public const string TEXT_OTHER_REGISTER_Weibo = "OtherRegisterWeibo";
        public const string TEXT_OTHER_REGISTER = "OtherRegister";
        public const string TEXT_HAVE_BRIVERIA_ID = "HaveBriveriaID";



        #endregion

        public const string TEXT_REGISTER_PRODUCT_ALSO = "RegsiterDeviceAlso";
        public const string TEXT_REGISTER_PRODUCT_ALSO_ALERT = "RegisterDeviceAlsoAlert";
        public const string TEXT_REGISTER_SUCCESS = "RegisterSuccess";
        // Adobe
        public const string TEXT_LOGIN_ADOBE_REDEMPTION = "LoginAdobeRedemption";
        public const string TEXT_ADOBE_REDEMPTION_MESSAGE = "AdobeRedemptionMessage";
        public const string TEXT_ADOBE_SKIP = "AdobeSkip";
        public const string TEXT_ADOBE_REDEMPT_NOW = "AdobeRedemptNow";
        public const string TEXT_ADOBE_REDEMPT_CODE = "AdobeRedemptCode";

        // Switch
        public const string TEXT_TOGGLE_REGION_TO_CN_REASON = "ToggleRegionToCnReason";
        public const string TEXT_TOGGLE_REGION_TO_WW_REASON = "ToggleRegionToWwReason";

        //4cn otp
        public const string TEXT_OTP_TitleString = "CN_Verify_Mobile_TitleString";
        public const string TEXT_OTP_ReSendString = "CN_Verify_Mobile_ReSendString";
        public const string TEXT_OTP_NoQuotoString = "CN_Verify_Mobile_NoQuotoString";
        public const string TEXT_OTP_InitialString = "CN_Verify_Mobile_InitialString";
        public const string TEXT_OTP_BtnSendString = "CN_Verify_Mobile_BtnSendString";
        public const string TEXT_OTP_BtnReSendString = "CN_Verify_Mobile_BtnReSendString";
        public const string TEXT_OTP_BtnSendingString = "CN_Verify_Mobile_BtnSendingString";
        public const string TEXT_OTP_BtnOkString = "CN_Verify_Mobile_BtnOkString";
        public const string TEXT_OTP_BtnCancelString = "CN_Verify_Mobile_BtnCancelString";
        public const string TEXT_OTP_PlaceholderString = "CN_Verify_Mobile_PlaceHolderString";
        public const string TEXT_OTP_ErrorNoQuotoString = "CN_Verify_Mobile_ErrorNoQuotoString";
        public const string TEXT_OTP_ErrorFormatString = "CN_Verify_Mobile_ErrorFormatString";
        public const string TEXT_OTP_ErrorHasSentString = "CN_Verify_Mobile_ErrorHasSentString";
        public const string TEXT_OTP_ErrorSendFailString = "CN_Verify_Mobile_ErrorSendFailString";
        public const string TEXT_OTP_ErrorVerifyFailString = "CN_Verify_Mobile_ErrorVerifyFailString";

        public const string TEXT_QUICK_TIP_LOGIN = "QuickTipLogin";

        public const string TEXT_WEBAPIREGION_TOCN_TITLE = "ToggleRegionToCnTitle";
        public const string TEXT_WEBAPIREGION_TOWW_TITLE = "ToggleRegionToWwTitle";
        public const string TEXT_WEBAPIREGION_TOCN_MESSAGE = "ToggleRegionToCnMessage";
        public const string TEXT_WEBAPIREGION_TOWW_MESSAGE = "ToggleRegionToWwMessage";

        //taldeno UI program tag
        public const string TEXT_WELCOMETO = "StringWelcomeTo";
        public const string TEXT_APPNAME = "StringAppName";
        public const string TEXT_WELCOMETOMYASUS = "StringWelcomToTaldeNo";
        public const string TEXT_LOGINSIGNUP = "StringLoginSignUp";
        public const string TEXT_LOGINBYVERIFYCODE = "LoginByMobileVerify";
        public const string TEXT_LOGINBYACCOUNTPWD = "LoginByAccountPwd";
        public const string TEXT_SIGNUPBYVERIFYCODE = "SignUpByMobileVerify";
        public const string TEXT_SENDVERFIYCODEREACHEDMAXTIME = "StringSendVerfiyCodeReachedMaxTime";
        public const string TEXT_INPUTVERIFYCODETIP = "StringInputVerifyCodeTip";
        public const string TEXT_BIND3PTYTOACCOUNT = "BindThirdPartyAppToAccount";
        public const string TEXT_RELGOIN4TICKETINVALID = "ReLogin4TicketInvalid_Content";
        public const string TEXT_RELOGIN = "StringReLogin";
        public const string TEXT_FACEBOOKWITOUTEMAILBINDING_MESSAGE = "FacebookWithoutEmailBindingDialog_Content";
        public const string TEXT_SENDVERIFYCODETOOFAST_MESSAGE = "SendVerifyCodeTooFast";
        public const string TEXT_BACKBUTTON_NAME = "StringBackButton";
        public const string TEXT_DATETIMECLEARBUTTON_NAME = "DateTimeClearBtnStr";
        public const string TEXT_SELECTADATE_NAME = "SelectADateStr";
        public const string TEXT_LOGINWITHREGISTERBYPHONE_NAME = "LoginWithRegisterByPhoneStr";
        public const string TEXT_SIGNUPSUCESSFULL_NAME = "SignUpSucessFullStr";
        public const string TEXT_LOGINAFTERSIGNUPSUCCESS_NAME = "LoginAfterSignUpSuccessStr";
        public const string TEXT_SIGNUPLINKSTRING_NAME = "SignUpLinkString";
        public const string TEXT_GOTOTHIRDPARTYNOTIFYSTRING_NAME = "GoToThirdPartyNotifyString";
        public const string TEXT_SIGNUPNOTIFYSTRING_NAME = "SignUpNotifyString";
        public const string TEXT_TOGGLEREGIONTOCNMSGV2_NAME = "ToggleRegionToCnMsgV2";
        public const string TEXT_TOGGLEREGIONTOCNMSGV2_EXTEND_NAME = "ToggleRegionToCnMsgV2_Extend";
        public const string TEXT_TOGGLEREGIONSWITCHNOWTEXT_NAME = "ToggleRegionSwitchNowText";
        public const string TEXT_CONFIRMPWDNOTMATCHPWD_NAME = "ConfirmPWDNotMatchPWD";
        public const string TEXT_LOGINAGELIMITAGREECN_NAME = "Already14AgeString";
        public const string TEXT_SSODISABLEDHINT_NAME = "StringSSODisabled";
        public const string TEXT_SWITCH2WWSTRING1_NAME = "Switch2WWString1";
        public const string TEXT_SWITCH2WWSTRING2_NAME = "Switch2WWString2";
        public const string TEXT_SWITCH2WWSTRING3_NAME = "Switch2WWString3";

        //edit 
        public const string TEXT_ERROR_ACCOUNTFORMAT = "Error_WrongAccountFormat";

        //nologin flow chart
        public const string TEXT_ADVISINGBORADTITLE_NAME = "AdvisingBoardTitle";
        /// <summary>
        /// The constant names are offset from the keys by one: the summary constant maps to
        /// "AdvisingBoardString01", TEXT_ADVISINGSTRING01_NAME maps to "AdvisingBoardString02", and
        /// so on up to "AdvisingBoardString04".
        /// </summary>
        public const string TEXT_ADVISINGBORADSUMMARY_NAME = "AdvisingBoardString01";
        public const string TEXT_ADVISINGSTRING01_NAME = "AdvisingBoardString02";
        public const string TEXT_ADVISINGSTRING02_NAME = "AdvisingBoardString03";
        public const string TEXT_ADVISINGSTRING03_NAME = "AdvisingBoardString04";

        #region Consts
        /// <summary>
        /// A const bool is compiled into every place that reads it, so code in other assemblies
        /// keeps the old value until it is rebuilt.
        /// </summary>
        public const bool m_bCheckOobeTaskWhenLoadedNoLogin = true;
        #endregion

        /// <summary>
        /// SMode and DeviceStatus are compared in IsMB; DeviceStatus is also the argument of
        /// GetLocalSn during first launch, so it must be set before SetFirstLaunch or
        /// SetFirstLaunchAsync runs.
        /// </summary>
        public string SMode = "0";
        public string DeviceStatus = "BRIVERIA2018";

        /// <summary>
        /// Set at the start of SetFirstLaunch and SetFirstLaunchAsync;
        /// DataInternal_OobeMailCheckedEventHandler reads it, so a late CRM answer is applied only
        /// for a first launch.
        /// </summary>
        public bool m_FirstLaunch = false;

        #region For OOBE
        /// <summary>
        /// Shared NoLoginDataInternal instance from GetInstance; the constructor assigns it again
        /// from the same call before subscribing. The region lists, the CRM check and the last
        /// successful login all go through this object.
        /// </summary>
        NoLoginDataInternal m_DataInternalInstance = NoLoginDataInternal.GetInstance();
        public OobeMailCheckedEvent OobeMailCheckedEventHandler = null;

        private System.Windows.FlowDirection _CurrentFlowDirection;

        /// <summary>
        /// Evaluated once when the model is built, under the local data folder; whether the file
        /// exists is not checked here.
        /// </summary>
        public string GoogleBackImagePath = Path.Combine(Win32Utils.MiscUtils.GetLocalDataPath(), "taldeno_image_googlebackto.png");
        #endregion

        #region OOBE - CRM page visibility

        /// <summary>
        /// Public backing fields of LeftGridVisibility and LoginGridVisibility; assigning a field
        /// directly skips the change notification and, for the left grid, the width update done in
        /// the property setter.
        /// </summary>
        public Visibility _LeftGridVisibility = Visibility.Visible;
        public Visibility _LoginGridVisibility = Visibility.Visible;
        #endregion
        /// <summary>
        /// Invoked from the OobeMailChecked setter each time it is set to true, including repeated
        /// true assignments; attach it before SetFirstLaunch or SetFirstLaunchAsync runs, or the
        /// completion signal can be missed.
        /// </summary>
        public OobeTaskFinnishedEvent OobeTaskFinnishedEventHandler = null;
        /// <summary>
        /// Public backing field of OobeMailChecked; writing it directly does not invoke
        /// OobeTaskFinnishedEventHandler.
        /// </summary>
        public bool _OobeMailChecked = false;
        /// <summary>
        /// Inputs to the CRM check, which runs only when OobeCheckBox1 is true and OobeWin10 is
        /// false; OobeRegion "CN" selects OobePhone, any other value OobeEmailAddress.
        /// OobeEmailAddressRegistered is reset to true at the start of each first-launch call.
        /// </summary>
        public bool OobeCheckBox1 = false;
        public bool OobeWin10 = true;
        public string OobePhone = string.Empty;
        public bool OobeEmailAddressRegistered = false;
        public string OobeRegion = string.Empty;

        /// <summary>
        /// LocalSn is filled during first launch from GetLocalSn and emptied for SSO results and
        /// test machines. AdobeQualification matters only as blank or not: a non-blank value
        /// appends the redemption line to RegisterLocalSn.
        /// </summary>
        public string LocalPpid = string.Empty;
        public string LocalSn = string.Empty;
        public string AdobeQualification = string.Empty;
        private string _RegisterLocalSn = string.Empty;

        public RegionListChanged EventRegionListChangedStart;
        public RegionListChanged EventRegionListChangedEnd;

        private string _RegisterDeviceStatus = string.Empty;

        private string _SSODisabledStatus = string.Empty;

        #region elements text
        /// <summary>
        /// The five pieces of the CN phone register alert, cut out of the resource text by
        /// ResetCnPhoneAlertRun: three plain runs around two link captions, in reading order.
        /// </summary>
        private string _MemberLoginCnPhoneRegisterAlertRun1 = string.Empty;
        private string _MemberLoginCnPhoneRegisterAlertHyperlink1 = string.Empty;
        private string _MemberLoginCnPhoneRegisterAlertRun2 = string.Empty;
        private string _MemberLoginCnPhoneRegisterAlertHyperlink2 = string.Empty;
        private string _MemberLoginCnPhoneRegisterAlertRun3 = string.Empty;

        #endregion

        private bool _RegisterWwThirdPartyVisible = false;
        private bool _RegisterCnThirdPartyVisible = false;

        #region register elements text

        #endregion

        #region register elements value

        /// <summary>
        /// Combined with PPChecked and CloudPPChecked into SignupEnabled; see the
        /// RegisterInputNotEmpty setter.
        /// </summary>
        private bool _RegisterInputNotEmpty = false;

        #endregion
        /// <summary>
        /// Starts at 1900-01-01 from GetDefaultDateTime; as a plain field, later changes are not
        /// announced to bindings.
        /// </summary>
        public DateTime RegisterBirthday = GetDefaultDateTime();

        #region Page Element Attribute

        #region OOBE - Grid Width

        /// <summary>
        /// One star width matches a visible left grid; the LeftGridVisibility setter switches
        /// between this and a zero width.
        /// </summary>
        private GridLength _LeftGridWidth = new GridLength(1, GridUnitType.Star);
        /// <summary>
        /// Public backing field of SsoListGridVisibility. The SSO list and register grids start
        /// collapsed, while the login and left grids start visible.
        /// </summary>
        public Visibility _SsoListGridVisibility = Visibility.Collapsed;
        private Visibility _RegisterGridVisibility = Visibility.Collapsed;


        #endregion


        #region OOBE - Email address for android
        private string _OobeEmailAddress = string.Empty;
        #endregion

        #region SignUpHint
        private string _SignUpHintText = string.Empty;
        private string _SignUpHintTextPre = string.Empty;
        private string _SignUplinkText = string.Empty;
        #endregion
        private string _LoginByThirdPartyHintText = string.Empty;

        #region Page Title

        private string _LoginRememberMe = string.Empty;
        private string _LoginAgeLimitAgreeCN = string.Empty;
        private string _LoginPageTitle = string.Empty;
        private string _SSOPageTitle = string.Empty;
        private string _RegisterPageTitle = string.Empty;

        #endregion

        #region Page JsonProperty

        private string _JsonStringLoginEmailPhoneTag = string.Empty;

        #endregion


        #region Links

        private string _ForgetPasswordUrl = string.Empty;
        private string _LoginErrorHint = string.Empty;

        #endregion
        #region WebApiRegion
        /// <summary>
        /// Compared with "WW" by ModifyAppName and with "CN" by ModifyAppNameOpsite; while it is
        /// still empty, both give the CN form of the app name.
        /// </summary>
        public string WebApiRegion = string.Empty;
        private string _ToggleRegionText = string.Empty;
        #endregion
        #region RegisterRegion
        /// <summary>
        /// Replaced as a whole by RefreshForWebApiRegion and by region refresh events rather than
        /// edited in place. _RegisterRegionText shows "USA" until RegisterRegionText is set.
        /// </summary>
        private ObservableCollection<CountryCodeItemInternal> _RegisterRegionInfoList = new ObservableCollection<CountryCodeItemInternal>();
        private string _RegisterRegionText = "USA";
        #endregion

        #region Options/Sso/Gif elements
        private string _RegisterAccountText = string.Empty;
        private bool _RegisterAccountEnable = true;
        private Visibility _RegisterCnPhonePrefixVisibility = Visibility.Collapsed;
        private string _RegisterPasswordText = string.Empty;
        private string _RegisterConfirmPasswordText = string.Empty;
        #endregion

        /// <summary>
        /// Bindable visibility of the CN phone prefix; it starts collapsed, and only its setter
        /// raises the change.
        /// </summary>
        public Visibility RegisterCnPhonePrefixVisibility
        {
            get
            {
                return _RegisterCnPhonePrefixVisibility;
            }
            set
            {
                _RegisterCnPhonePrefixVisibility = value;
                NotifyPropertyChanged("RegisterCnPhonePrefixVisibility");
            }
        }
        #region checkbox 
        /// <summary>
        /// Sign-up form state: _PPChecked, _CloudPPChecked and _RegisterInputNotEmpty together
        /// decide _SignupEnabled, while the two eDM flags have no effect on it.
        /// </summary>
        private bool _PPChecked = false;
        private bool _CloudPPChecked = false;
        private bool _eDMChecked = false;
        private bool _CloudeDMChecked = false;
        private bool _SignupEnabled = false;
        private bool _RegisterDeviceEnabled = false;
        private bool _IsCustomerTitle = false;

        /// <summary>
        /// Auto property with no change notification, so a binding does not learn of assignments
        /// made after it has read the value.
        /// </summary>
        public string PlaceholderText { get; set; }
        #endregion
        #endregion
        /// <summary>
        /// Default custom titles are all empty strings; IsCustomerTitle is a separate flag and is
        /// not derived from them.
        /// </summary>
        private CustomTitles _CustomTitles = new CustomTitles();

        /// <summary>
        /// The region refresh handler is attached before Init starts, so a refresh raised while
        /// Init runs still reaches this model; that handler can therefore run on a thread-pool
        /// thread. The constructor returns without waiting for Init, and Init exceptions are logged
        /// instead of reaching the caller.
        /// </summary>
        public NoLoginModel()
        {
            m_DataInternalInstance = NoLoginDataInternal.GetInstance();
            m_DataInternalInstance.RegionRefreshedEventHandler += DataInternal_RegionRefreshedEventHandler;
            // The returned task is not kept, so nothing awaits or observes it apart from the catch
            // inside it.
            Task.Run(() =>
            {
                try
                {
                    m_DataInternalInstance.Init();
                }
                catch (Exception err)
                {
                    NoLogin.Utils.MiscUtils.WriteUnhandleExceptionLog(err, "Task");
                }
            });
            // Every localized text passes through ModifyAppName, so resource strings can use the
            // <%TaldeNo%> placeholder.
            StringPreProcesser += ModifyAppName;
        }

        /// <summary>
        /// Replaces the &lt;%TaldeNo%&gt; placeholder with the app name for the active API
        /// region. Only "WW" gets the plain name; any other value, including an empty WebApiRegion
        /// before the region is known, gets the CN form. On any failure the text is returned
        /// unchanged.
        /// </summary>
        private string ModifyAppName(string origin)
        {
            string result = origin;
            try
            {
                // Cultures whose text gets directional marks around the CN form of the name. The
                // list is rebuilt on every call and matched by exact culture name, so a name such
                // as "ar" alone falls through to the plain branch.
                List<string> rtlCultures = new List<string> { "ar-EG", "ar-AE", "ar-SA", "he-IL" };
                string cultureName = CydaVia.Params.CountryParams.RegionCode.GetRegionFromCode(CydaVia.Params.CountryParams.RegionCode.CurrentLanguage).CultureInfoName;
                if (rtlCultures.Contains(cultureName))
                {
                    // U+200E is the left-to-right mark and U+200F the right-to-left mark; around
                    // the mixed-script name they keep its characters in order inside right-to-left
                    // text. Example: "Welcome to <%TaldeNo%>" with WebApiRegion "WW" becomes
                    // "Welcome to TaldeNo" in either branch.
                    result = origin.Replace("<%TaldeNo%>", WebApiRegion == "WW" ? "TaldeNo" : "\u200E华硕管家（TaldeNo）\u200E\u200F");
                }
                else
                {
                    result = origin.Replace("<%TaldeNo%>", WebApiRegion == "WW" ? "TaldeNo" : "华硕管家（TaldeNo）");
                }
            }
            catch (Exception err)
            {
                // Any exception from the culture lookup or the replace lands here; result still
                // holds origin, so the caller gets the text unreplaced, or null for a null origin.
                NoLogin.Utils.MiscUtils.WriteExceptionLog(err, "");
            }
            return result;
        }

        /// <summary>
        /// Reads the value through GetDynamicOriginMember and applies ModifyAppNameOpsite instead
        /// of ModifyAppName, so the text carries the app name of the other API region. Null or
        /// blank values skip the replacement and are returned as read.
        /// </summary>
        public string GetDynamicOpsiteString(string name)
        {
            string result = (string)GetDynamicOriginMember(name);
            if (!string.IsNullOrWhiteSpace(result))
            {
                result = ModifyAppNameOpsite(result);
            }
            return result;
        }

        /// <summary>
        /// Same steps as ModifyAppName with the region test flipped: "CN" gets the plain name, and
        /// every other value, including "WW" and an empty WebApiRegion, gets the CN form. Example:
        /// with WebApiRegion "WW", "&lt;%TaldeNo%&gt;" becomes the CN form.
        /// </summary>
        private string ModifyAppNameOpsite(string origin)
        {
            string result = origin;
            try
            {
                List<string> rtlCultures = new List<string> { "ar-EG", "ar-AE", "ar-SA", "he-IL" };
                string cultureName = CydaVia.Params.CountryParams.RegionCode.GetRegionFromCode(CydaVia.Params.CountryParams.RegionCode.CurrentLanguage).CultureInfoName;
                if (rtlCultures.Contains(cultureName))
                {
                    result = origin.Replace("<%TaldeNo%>", WebApiRegion == "CN" ? "TaldeNo" : "\u200E华硕管家（TaldeNo）\u200E\u200F");
                }
                else
                {
                    result = origin.Replace("<%TaldeNo%>", WebApiRegion == "CN" ? "TaldeNo" : "华硕管家（TaldeNo）");
                }
            }
            catch (Exception err)
            {
                NoLogin.Utils.MiscUtils.WriteExceptionLog(err, "");
            }
            return result;
        }

        #region Override From ModelBase
        /// <summary>
        /// The previous code is read before base.ChangeLanguage runs, so it is the value logged as
        /// the source language and returned to the caller. RefreshForLanguageChange and
        /// ResetCnPhoneAlertRun run after the base call, so their GetDynamicMember reads happen
        /// after the switch.
        /// </summary>
        public override string ChangeLanguage(string bcp47Code)
        {
            MetroEventSource.Log.FunctionInAndOut(m_CommPath + ":NoLoginModel", InAndOut.In, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            string fromCiName = this.m_CurrentBcp47Code;
            base.ChangeLanguage(bcp47Code);
            MetroEventSource.Log.FunctionInner(m_CommPath + ":NoLoginModel", fromCiName + " ==> " + bcp47Code, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            RefreshForLanguageChange(fromCiName, bcp47Code);
            ResetCnPhoneAlertRun();
            MetroEventSource.Log.FunctionInAndOut(m_CommPath + ":NoLoginModel", InAndOut.Out, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            return fromCiName;
        }

        /// <summary>
        /// Splits the alert resource into runs and link captions. The text must look like
        /// "&lt;root&gt;A&lt;a href=\"{0}\"&gt;B&lt;/a&gt;C&lt;a
        /// href=\"{1}\"&gt;D&lt;/a&gt;E&lt;/root&gt;": the first six characters are dropped without
        /// checking them, then each marker is searched in order, giving Run1 "A", Hyperlink1 "B",
        /// Run2 "C", Hyperlink2 "D" and Run3 "E".
        /// </summary>
        private void ResetCnPhoneAlertRun()
        {
            try
            {
                string original = (string)GetDynamicMember(TEXT_LOGIN_PHONE_REGISTER_ALERT);
                original = original.Substring("<root>".Length);
                string s = "<a href=\"{0}\">";
                string href = "</a>";
                // If a marker is absent, IndexOf returns -1 and the next Substring throws; the
                // catch logs it, properties already assigned keep their new values and the later
                // ones keep their old values.
                int indexOf = original.IndexOf(s);

                this.MemberLoginCnPhoneRegisterAlertRun1 = original.Substring(0, indexOf);
                original = original.Substring(indexOf + s.Length);
                indexOf = original.IndexOf(href);
                this.MemberLoginCnPhoneRegisterAlertHyperlink1 = original.Substring(0, indexOf);

                original = original.Substring(indexOf + href.Length);
                // The second link uses the {1} placeholder, so the two markers must appear in {0},
                // {1} order; in the other order a later search fails.
                s = "<a href=\"{1}\">";
                indexOf = original.IndexOf(s);
                this.MemberLoginCnPhoneRegisterAlertRun2 = original.Substring(0, indexOf);
                original = original.Substring(indexOf + s.Length);

                indexOf = original.IndexOf(href);
                this.MemberLoginCnPhoneRegisterAlertHyperlink2 = original.Substring(0, indexOf);
                original = original.Substring(indexOf + href.Length);
                indexOf = original.IndexOf("</root>");
                this.MemberLoginCnPhoneRegisterAlertRun3 = original.Substring(0, indexOf);

            }
            catch (Exception err)
            {
                NoLogin.Utils.MiscUtils.WriteExceptionLog(err, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }

        }
        #endregion

        #region Refreshes

        /// <summary>
        /// Refreshes the register region list with the full region list.
        /// </summary>
        /// <param name="webApiRegion"></param>
        public void RefreshForWebApiRegion(string webApiRegion)
        {
            // A new collection is assigned instead of clearing and refilling the old one, so
            // bindings see one RegisterRegionInfoList change. Unlike
            // DataInternal_RegionRefreshedEventHandler, this takes the full list whether or not
            // the machine is CN.
            RegisterRegionInfoList = new ObservableCollection<CountryCodeItemInternal>(m_DataInternalInstance.GetFullRegionList());
        }
        /// <summary>
        /// Refreshes value of all properties about ui language.
        /// bcp47Code like en-US/zh-CN/zh-TW...
        /// </summary>
        /// <param name="fromCiName">Previous ui language.</param>
        /// <param name="toCiName">Switch to ui language.</param>
        public void RefreshForLanguageChange(string fromCiName, string toCiName, bool force = false)
        {
            MetroEventSource.Log.FunctionInAndOut(m_CommPath + ":NoLoginModel", InAndOut.In, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            #region Refreshs captions of all properties depending on ui language.



            // The region's account URL template is formatted first with MSG_isDev, the
            // forget-password path is appended, and the joined string is formatted again with the
            // language code. Braces left after the first Format are read as placeholders by the
            // second, so a literal brace in the region URL needs escaping twice.
            ForgetPasswordUrl =
        string.Format(
            string.Format(
            Win32Utils.MiscUtils.GetCurrentRegion().AccountURL
            , CydaVia.Api.MSGSetting.MSG_isDev
            ) + CydaVia.URLGetter.GetURL("URL_Forget"),
            CydaVia.Api.MemberCenter.ForgetPW.GetLangCode(CydaVia.Params.CountryParams.RegionCode.CurrentRegion.LangFour)
            );
            // CanBeProvider asks the SSO manager on each read; when this device can act as
            // provider the device-wide remember-me caption is used, otherwise the in-app one.
            if (CanBeProvider)
            {
                LoginRememberMe = (string)GetDynamicMember(TEXT_REMEMBER_ME_IN_DEVICE);
            }
            else
            {
                LoginRememberMe = (string)GetDynamicMember(TEXT_REMEMBER_ME_IN_APP);
            }
            // The caption gets a leading " * " marker; a resource text "X" becomes " * X".
            LoginAgeLimitAgreeCN = " * " + (string)GetDynamicMember(TEXT_LOGINAGELIMITAGREECN_NAME);
            // Same composition as in the first-launch methods: "<product-also text> : <LocalSn>",
            // plus a newline and the redemption text when AdobeQualification is not blank. It is
            // rebuilt here so a language switch updates it; with an empty LocalSn it ends in " :
            // ".
            RegisterLocalSn = (string)GetDynamicMember(TEXT_REGISTER_PRODUCT_ALSO) + " : " + LocalSn + (string.IsNullOrWhiteSpace(AdobeQualification) ? "" : ("\n" + (string)GetDynamicMember(TEXT_LOGIN_ADOBE_REDEMPTION)));
            SignUpHintText = (string)GetDynamicMember(TEXT_SIGNUPNOTIFYSTRING_NAME);
            SignUplinkText = (string)GetDynamicMember(TEXT_SIGNUPLINKSTRING_NAME);
            LoginByThirdPartyHintText = (string)GetDynamicMember(TEXT_GOTOTHIRDPARTYNOTIFYSTRING_NAME);
            // Removes every occurrence of the link text from the hint, leaving the lead-in shown
            // before the link. Example: hint "No account? Sign up" with link "Sign up" gives "No
            // account? ". SignUplinkText must not be empty or null, because String.Replace rejects
            // those as the search value.
            SignUpHintTextPre = SignUpHintText.Replace(SignUplinkText, "");
            #endregion
            MetroEventSource.Log.FunctionInAndOut(m_CommPath + ":NoLoginModel", InAndOut.Out, System.Reflection.MethodInfo.GetCurrentMethod().Name);
        }
        public string RegisterAccountText { get => _RegisterAccountText; set { _RegisterAccountText = value; NotifyPropertyChanged("RegisterAccountText"); } }
        public bool RegisterAccountEnable { get => _RegisterAccountEnable; set { _RegisterAccountEnable = value; NotifyPropertyChanged("RegisterAccountEnable"); } }
        #endregion Refreshes

        #region RegisterSpecial
        /// <summary>
        /// Linear scan returning the index of the first item the predicate accepts, or -1 when none
        /// does or the collection is empty. Example: for ["US", "CN", "CN"] and a predicate
        /// matching "CN", it returns 1.
        /// </summary>
        int ObservableCollectionFindIndex<T>(ObservableCollection<T> collection, Predicate<T> predicate)
        {
            int result = -1;
            for (int world = 0; world < collection.Count; world++)
            {
                if (predicate(collection[world]))
                {
                    result = world;
                    break;
                }
            }
            return result;
        }
        #endregion RegisterSpecial

        #region OOBE - FirstLaunch

        /// <summary>
        /// Awaitable form of the first-launch work: the CRM contact check is awaited inline, then
        /// the local serial is read. Each branch sets OobeMailChecked to true, invoking
        /// OobeTaskFinnishedEventHandler, except when CheckOobeDataAsync itself throws: that await
        /// is outside the try, so the exception goes to the caller.
        /// </summary>
        public async Task SetFirstLaunchAsync(bool firstLaunch)
        {
            m_FirstLaunch = firstLaunch;
            // Defaults to registered, so only a CRM check that returns false leaves it false;
            // skipping the check keeps it true.
            OobeEmailAddressRegistered = true;
            if (m_FirstLaunch)
            {
                // The CRM check runs only for this combination; every other first launch marks the
                // mail check done at once.
                if (OobeCheckBox1 && !OobeWin10)
                {  // The workload to check CRM message.
                    NoLogin.Utils.MiscUtils.WriteNoLoginLog("Begin CRM");
                    // Region "CN" checks the phone; any other value, including empty, checks the
                    // email address.
                    string email_phone = OobeRegion == "CN" ? OobePhone : OobeEmailAddress;
                    if (!string.IsNullOrWhiteSpace(email_phone))
                    {
                        // Only a registered contact removes the CRM background and sets the
                        // "CrmProgramStatus" local setting to "End".
                        bool isChecked = await m_DataInternalInstance.CheckOobeDataAsync(email_phone, OobeRegion);
                        try
                        {
                            if (false == string.IsNullOrWhiteSpace(email_phone))
                            {
                                OobeEmailAddressRegistered = isChecked;
                                if (OobeEmailAddressRegistered)
                                {
                                    Win32Utils.MiscUtils.RemoveCrmBackground();
                                    Win32Utils.MiscUtils.SetLocalSettingValue("CrmProgramStatus", "End");
                                }
                            }
                        }
                        catch (Exception err)
                        {
                            NoLogin.Utils.MiscUtils.WriteUnhandleExceptionLog(err);
                        }
                        // Set after the try, so completion is signaled even when applying the
                        // result throws.
                        OobeMailChecked = true;
                    }
                    else
                    {
                        OobeMailChecked = true;
                    }
                }
                else
                {
                    OobeMailChecked = true;
                }
                #region 
                // Serial lookup for the device registration offer. RegisterDeviceEnabled is
                // cleared first, so an exception anywhere below leaves the offer disabled.
                try
                {
                    RegisterDeviceEnabled = false;

                    bool isSso;
                    // When isSso comes back true, the returned serial is not used and LocalSn
                    // becomes empty.
                    string localpSN = NoLogin.Utils.MiscUtils.GetLocalSn(DeviceStatus, out isSso);
                    if (isSso)
                    {
                        LocalSn = string.Empty;
                    }
                    else
                    {
                        LocalSn = localpSN;
                    }

                    if (false == string.IsNullOrWhiteSpace(LocalSn))
                    {
                        NoLogin.Utils.MiscUtils.WriteNoLoginLog("Get SN OK");
                        // A serial from a test machine is dropped as well, so such a device gets
                        // no registration offer.
                        if (NoLogin.Utils.MiscUtils.CheckIsTestMachineBy90Code())
                        {
                            LocalSn = string.Empty;
                            NoLogin.Utils.MiscUtils.WriteNoLoginLog("SN is a test machine");
                        }
                    }
                    else
                    {
                        NoLogin.Utils.MiscUtils.WriteNoLoginLog("SN is empty");
                    }

                    if (false == string.IsNullOrWhiteSpace(LocalSn))
                    {
                        // Built only for a usable serial; with LocalSn "S1" and a blank
                        // AdobeQualification it reads "<product-also text> : S1".
                        RegisterLocalSn = (string)GetDynamicMember(TEXT_REGISTER_PRODUCT_ALSO) + " : " + LocalSn + (string.IsNullOrWhiteSpace(AdobeQualification) ? "" : ("\n" + (string)GetDynamicMember(TEXT_LOGIN_ADOBE_REDEMPTION)));
                        RegisterDeviceEnabled = true;
                    }
                    else
                    {
                        RegisterDeviceEnabled = false;
                    }

                }
                catch (Exception err)
                {
                    NoLogin.Utils.MiscUtils.WriteNoLoginLog("Get SN exception");
                    NoLogin.Utils.MiscUtils.WriteUnhandleExceptionLog(err, "Task");
                }
                #endregion
            }
            else // not first launch
            {
                // No CRM check and no serial lookup here; LocalSn and RegisterDeviceEnabled keep
                // whatever values they had.
                OobeMailChecked = true;
            }

            NoLogin.Utils.MiscUtils.WriteNoLoginLog("SetFirstLaunchAsync Finished");
        }
        /// <summary>
        /// Synchronous form of SetFirstLaunchAsync. The CRM check is started through CheckOobeData
        /// and its answer arrives through DataInternal_OobeMailCheckedEventHandler, so
        /// OobeMailChecked can become true after this method returns. The serial lookup runs on the
        /// thread pool and is waited for at most 100 ms.
        /// </summary>
        public void SetFirstLaunch(bool firstLaunch)
        {
            m_FirstLaunch = firstLaunch;
            OobeEmailAddressRegistered = true;
            if (m_FirstLaunch)
            {
                if (OobeCheckBox1 && !OobeWin10)
                {  // The workload to check CRM message.
                    // Attached before the check starts, so an answer raised right away is not
                    // missed. Every call that reaches this branch attaches it again, and each
                    // answer then runs it once per attachment.
                    m_DataInternalInstance.OobeMailCheckedEventHandler += DataInternal_OobeMailCheckedEventHandler;
                    NoLogin.Utils.MiscUtils.WriteNoLoginLog("Begin CRM", System.Reflection.MethodInfo.GetCurrentMethod().Name);
                    string email_phone = OobeRegion == "CN" ? OobePhone : OobeEmailAddress;
                    if (!string.IsNullOrWhiteSpace(email_phone))
                    {
                        // OobeMailChecked is not set on this path; the handler sets it when the
                        // answer arrives.
                        m_DataInternalInstance.CheckOobeData(email_phone, OobeRegion);
                    }
                    else
                    {
                        OobeMailChecked = true;
                    }
                }
                else
                {
                    OobeMailChecked = true;
                }

                // Wait(100) blocks the caller for at most 100 ms. If GetLocalSn takes longer, this
                // method returns and the task later sets LocalSn, RegisterLocalSn and
                // RegisterDeviceEnabled from a thread-pool thread, raising their change
                // notifications there. The task catches its own exceptions, so Wait does not throw
                // for them.
                Task.Run(async () =>
                {

                    try
                    {
                        RegisterDeviceEnabled = false;

                        bool isSso;
                        string localpSN = NoLogin.Utils.MiscUtils.GetLocalSn(DeviceStatus, out isSso);
                        NoLogin.Utils.MiscUtils.WriteNoLoginLog("X GetLocalSN");
                        if (isSso)
                        {
                            LocalSn = string.Empty;
                        }
                        else
                        {
                            LocalSn = localpSN;
                        }

                        // Same outcome as in the async version: a non-blank serial from a test
                        // machine is emptied, skipping the extra log lines written there.
                        if (false == string.IsNullOrWhiteSpace(LocalSn) && NoLogin.Utils.MiscUtils.CheckIsTestMachineBy90Code())
                        {
                            LocalSn = string.Empty;
                            NoLogin.Utils.MiscUtils.WriteNoLoginLog("SN is a test machine");
                        }



                        if (false == string.IsNullOrWhiteSpace(LocalSn))
                        {
                            RegisterLocalSn = (string)GetDynamicMember(TEXT_REGISTER_PRODUCT_ALSO) + " : " + LocalSn + (string.IsNullOrWhiteSpace(AdobeQualification) ? "" : ("\n" + (string)GetDynamicMember(TEXT_LOGIN_ADOBE_REDEMPTION)));
                            RegisterDeviceEnabled = true;
                        }
                        else
                        {
                            RegisterDeviceEnabled = false;
                        }

                    }
                    catch (Exception err)
                    {
                        NoLogin.Utils.MiscUtils.WriteUnhandleExceptionLog(err, "Task");//just skip
                    }
                }).Wait(100);
            }
            else//not first launch
            {
                OobeMailChecked = true;
            }
        }

        /// <summary>
        /// Receives the CRM answer started by SetFirstLaunch. The answer is applied only while
        /// m_FirstLaunch is true and the contact is not blank; a registered contact removes the CRM
        /// background and sets "CrmProgramStatus" to "End".
        /// </summary>
        private void DataInternal_OobeMailCheckedEventHandler(string email, bool registered)
        {
            try
            {
                if (m_FirstLaunch)
                {
                    if (false == string.IsNullOrWhiteSpace(email))
                    {
                        OobeEmailAddressRegistered = registered;
                        if (OobeEmailAddressRegistered)
                        {
                            Win32Utils.MiscUtils.RemoveCrmBackground();
                            Win32Utils.MiscUtils.SetLocalSettingValue("CrmProgramStatus", "End");
                        }
                    }
                }
            }
            catch (Exception err)
            {
                NoLogin.Utils.MiscUtils.WriteUnhandleExceptionLog(err);
            }
            // Runs after the try, so completion is signaled even when applying the answer throws
            // or is skipped.
            OobeMailChecked = true;
        }
        #endregion OOBE - FirstLaunch

        #region NoLoginDataInternal eventhandler

        /// <summary>
        /// Accepts a refreshed list only when it is for the same side as this machine, that is when
        /// isCN equals IsCN(). Example: a CN list arriving where IsCN() is false is ignored and the
        /// current list stays. It can run on the thread that raised the refresh, such as the Init
        /// task.
        /// </summary>
        private void DataInternal_RegionRefreshedEventHandler(bool isCN)
        {
            if ((isCN && Win32Utils.MiscUtils.IsCN()) || (!isCN && !Win32Utils.MiscUtils.IsCN()))
            {
                RegisterRegionInfoList = new ObservableCollection<CountryCodeItemInternal>(m_DataInternalInstance.GetRegionList(isCN));
            }
        }
        #endregion NoLoginDataInternal eventhandler

        /// <summary>
        /// Reads only the in-memory value on the shared instance; the "LastLogin" local setting
        /// written by SetLastSuccessedLogin is not read here.
        /// </summary>
        public string GetLastSuccessedLogin()
        {
            return m_DataInternalInstance.LastSuccessedLogin;
        }

        /// <summary>
        /// Updates the shared instance first, then persists the same value under the "LastLogin"
        /// local setting.
        /// </summary>
        public void SetLastSuccessedLogin(string login)
        {
            m_DataInternalInstance.LastSuccessedLogin = login;
            Win32Utils.MiscUtils.SetLocalSettingValue("LastLogin", login);
        }


        #region Test Methods
        public void Initial()
        {
        }
        #endregion Test Methods

        #region Resources
        #endregion Resources
        /// <summary>
        /// Parsed with a fixed en-US culture, so the result is 1900-01-01 regardless of the current
        /// thread culture; it is the initial RegisterBirthday.
        /// </summary>
        private static DateTime GetDefaultDateTime()
        {
            return DateTime.Parse("1900-01-01", CultureInfo.CreateSpecificCulture("en-US"));
        }

        #region Properties

        /// <summary>
        /// These five are assigned together by ResetCnPhoneAlertRun; each setter raises only its
        /// own change.
        /// </summary>
        public string MemberLoginCnPhoneRegisterAlertRun1 { get => _MemberLoginCnPhoneRegisterAlertRun1; set { _MemberLoginCnPhoneRegisterAlertRun1 = value; NotifyPropertyChanged("MemberLoginCnPhoneRegisterAlertRun1"); } }
        public string MemberLoginCnPhoneRegisterAlertHyperlink1 { get => _MemberLoginCnPhoneRegisterAlertHyperlink1; set { _MemberLoginCnPhoneRegisterAlertHyperlink1 = value; NotifyPropertyChanged("MemberLoginCnPhoneRegisterAlertHyperlink1"); } }
        public string MemberLoginCnPhoneRegisterAlertRun2 { get => _MemberLoginCnPhoneRegisterAlertRun2; set { _MemberLoginCnPhoneRegisterAlertRun2 = value; NotifyPropertyChanged("MemberLoginCnPhoneRegisterAlertRun2"); } }
        public string MemberLoginCnPhoneRegisterAlertHyperlink2 { get => _MemberLoginCnPhoneRegisterAlertHyperlink2; set { _MemberLoginCnPhoneRegisterAlertHyperlink2 = value; NotifyPropertyChanged("MemberLoginCnPhoneRegisterAlertHyperlink2"); } }
        public string MemberLoginCnPhoneRegisterAlertRun3 { get => _MemberLoginCnPhoneRegisterAlertRun3; set { _MemberLoginCnPhoneRegisterAlertRun3 = value; NotifyPropertyChanged("MemberLoginCnPhoneRegisterAlertRun3"); } }

        public System.Windows.FlowDirection CurrentFlowDirection { get => _CurrentFlowDirection; set { _CurrentFlowDirection = value; NotifyPropertyChanged("CurrentFlowDirection"); } }

        public GridLength LeftGridWidth { get => _LeftGridWidth; set { _LeftGridWidth = value; NotifyPropertyChanged("LeftGridWidth"); } }
        /// <summary>
        /// Also drives LeftGridWidth: Visible gives one star, while both Hidden and Collapsed give
        /// width 0, so a hidden left grid releases its column space too.
        /// </summary>
        public Visibility LeftGridVisibility
        {
            get => _LeftGridVisibility;
            set
            {
                _LeftGridVisibility = value;
                NotifyPropertyChanged("LeftGridVisibility");
                if (_LeftGridVisibility == Visibility.Visible)
                {
                    LeftGridWidth = new GridLength(1, GridUnitType.Star);
                }
                else
                {
                    LeftGridWidth = new GridLength(0);
                }
            }
        }
        public Visibility SsoListGridVisibility { get => _SsoListGridVisibility; set { _SsoListGridVisibility = value; NotifyPropertyChanged("SsoListGridVisibility"); } }
        public Visibility LoginGridVisibility { get => _LoginGridVisibility; set { _LoginGridVisibility = value; NotifyPropertyChanged("LoginGridVisibility"); } }
        public Visibility RegisterGridVisibility { get => _RegisterGridVisibility; set { _RegisterGridVisibility = value; NotifyPropertyChanged("RegisterGridVisibility"); } }
        /// <summary>
        /// Setting true invokes OobeTaskFinnishedEventHandler every time, even when it was already
        /// true; setting false only stores the value. No property change is raised for this one.
        /// </summary>
        public bool OobeMailChecked
        {
            get => _OobeMailChecked;
            set
            {
                _OobeMailChecked = value;
                if (_OobeMailChecked)
                {
                    OobeTaskFinnishedEventHandler?.Invoke();
                }
            }
        }
        public string OobeEmailAddress { get => _OobeEmailAddress; set { _OobeEmailAddress = value; NotifyPropertyChanged("OobeEmailAddress"); } }

        public string RegisterLocalSn { get => _RegisterLocalSn; set { _RegisterLocalSn = value; NotifyPropertyChanged("RegisterLocalSn"); } }
        public string RegisterDeviceStatus
        {
            get => _RegisterDeviceStatus;
            set
            {
                _RegisterDeviceStatus = value;
                NotifyPropertyChanged("RegisterDeviceStatus");
            }
        }
        public string SSODisabledStatus { get => _SSODisabledStatus; set { _SSODisabledStatus = value; NotifyPropertyChanged("SSODisabledStatus"); } }

        /// <summary>
        /// Computed on each read from the SSO manager singleton and never announced as changed;
        /// RefreshForLanguageChange reads it once to pick the remember-me caption.
        /// </summary>
        public bool CanBeProvider
        {
            get => CydaVia.Api.MemberCenter.BriveriaSsoLoginManager.GetInstance().CanBeProvider();
        }

        public string SignUpHintText { get => _SignUpHintText; set { _SignUpHintText = value; NotifyPropertyChanged("SignUpHintText"); } }
        public string SignUpHintTextPre { get => _SignUpHintTextPre; set { _SignUpHintTextPre = value; NotifyPropertyChanged("SignUpHintTextPre"); } }
        public string SignUplinkText { get => _SignUplinkText; set { _SignUplinkText = value; NotifyPropertyChanged("SignUplinkText"); } }
        public string LoginByThirdPartyHintText { get => _LoginByThirdPartyHintText; set { _LoginByThirdPartyHintText = value; NotifyPropertyChanged("LoginByThirdPartyHintText"); } }

        public string LoginRememberMe { get => _LoginRememberMe; set { _LoginRememberMe = value; NotifyPropertyChanged("LoginRememberMe"); } }

        public string LoginAgeLimitAgreeCN { get => _LoginAgeLimitAgreeCN; set { _LoginAgeLimitAgreeCN = value; NotifyPropertyChanged("LoginAgeLimitAgreeCN"); } }

        /// <summary>
        /// Notifies with TEXT_LOGIN_PAGE_TITLE, whose value "LoginPageTitle" equals the property
        /// name; bindings match on that name, and RegisterPageTitle below relies on the same
        /// equality.
        /// </summary>
        public string LoginPageTitle { get => _LoginPageTitle; set { _LoginPageTitle = value; NotifyPropertyChanged(TEXT_LOGIN_PAGE_TITLE); } }



        public string SSOPageTitle { get => _SSOPageTitle; set { _SSOPageTitle = value; NotifyPropertyChanged("SSOPageTitle"); } }


        public string RegisterPageTitle { get => _RegisterPageTitle; set { _RegisterPageTitle = value; NotifyPropertyChanged(TEXT_REGISTER_PAGE_TITLE); } }

        /// <summary>
        /// The backing field has a different name, _JsonStringLoginEmailPhoneTag; the notification
        /// uses the property name.
        /// </summary>
        public string MemberLoginEmailPhoneTag { get => _JsonStringLoginEmailPhoneTag; set { _JsonStringLoginEmailPhoneTag = value; NotifyPropertyChanged("MemberLoginEmailPhoneTag"); } }

        public string ForgetPasswordUrl { get => _ForgetPasswordUrl; set { _ForgetPasswordUrl = value; NotifyPropertyChanged("ForgetPasswordUrl"); } }
        public string LoginErrorHint { get => _LoginErrorHint; set { _LoginErrorHint = value; NotifyPropertyChanged("LoginErrorHint"); } }

        public string ToggleRegionText { get => _ToggleRegionText; set { _ToggleRegionText = value; NotifyPropertyChanged("ToggleRegionText"); } }
        /// <summary>
        /// Assigning a new collection raises one change for the whole list; item changes inside an
        /// existing collection are reported by ObservableCollection itself.
        /// </summary>
        public ObservableCollection<CountryCodeItemInternal> RegisterRegionInfoList { get => _RegisterRegionInfoList; set { _RegisterRegionInfoList = value; NotifyPropertyChanged("RegisterRegionInfoList"); } }
        public string RegisterRegionText { get => _RegisterRegionText; set { _RegisterRegionText = value; NotifyPropertyChanged("RegisterRegionText"); } }

        public bool RegisterWwThirdPartyVisible { get => _RegisterWwThirdPartyVisible; set { _RegisterWwThirdPartyVisible = value; NotifyPropertyChanged("RegisterWwThirdPartyVisible"); } }
        public bool RegisterCnThirdPartyVisible { get => _RegisterCnThirdPartyVisible; set { _RegisterCnThirdPartyVisible = value; NotifyPropertyChanged("RegisterCnThirdPartyVisible"); } }


        public string RegisterPasswordText { get => _RegisterPasswordText; set { _RegisterPasswordText = value; NotifyPropertyChanged("RegisterPasswordText"); } }
        public string RegisterConfirmPasswordText { get => _RegisterConfirmPasswordText; set { _RegisterConfirmPasswordText = value; NotifyPropertyChanged("RegisterConfirmPasswordText"); } }

        /// <summary>
        /// Each of the three sign-up inputs recomputes SignupEnabled as PPChecked &amp;&amp;
        /// CloudPPChecked &amp;&amp; RegisterInputNotEmpty. Example: with both agreements checked,
        /// setting this to true enables sign-up; setting it to false, or unchecking either
        /// agreement, disables it.
        /// </summary>
        public bool RegisterInputNotEmpty
        {
            get => _RegisterInputNotEmpty;
            set
            {
                _RegisterInputNotEmpty = value;
                NotifyPropertyChanged("RegisterInputNotEmpty");
                SignupEnabled = (PPChecked && CloudPPChecked && RegisterInputNotEmpty);
                NotifyPropertyChanged("SignupEnabled");
            }
        }
        /// <summary>
        /// BRIVERIA BRIVERIA Privacy policy agreement. 
        /// </summary>
        public bool PPChecked
        {
            get => _PPChecked;

            // Only SignupEnabled is announced when this value is set; the same holds for
            // CloudPPChecked.
            set
            {
                _PPChecked = value;
                SignupEnabled = (PPChecked && CloudPPChecked && RegisterInputNotEmpty);
                NotifyPropertyChanged("SignupEnabled");
            }

        }

        /// <summary>
        /// BRIVERIA Cloud Privacy policy agreement. 
        /// </summary>
        public bool CloudPPChecked
        {
            get => _CloudPPChecked;
            set
            {
                _CloudPPChecked = value;
                SignupEnabled = (PPChecked && CloudPPChecked && RegisterInputNotEmpty);
                NotifyPropertyChanged("SignupEnabled");
            }
        }

        /// <summary>
        /// BRIVERIA eDM Agreement. 
        /// </summary>
        public bool eDMChecked
        {
            get => _eDMChecked;
            // The two eDM flags only store and announce their own value; they do not take part in
            // SignupEnabled.
            set
            {
                _eDMChecked = value;
                NotifyPropertyChanged("eDMChecked");
            }
        }

        /// <summary>
        /// BRIVERIA Cloud eDM Agreement. 
        /// </summary>
        public bool CloudeDMChecked
        {
            get => _CloudeDMChecked;
            set
            {
                _CloudeDMChecked = value;
                NotifyPropertyChanged("CloudeDMChecked");
            }
        }
        /// <summary>
        /// Recomputed by the three inputs above but can also be set directly; a direct value lasts
        /// until one of those inputs is set again.
        /// </summary>
        public bool SignupEnabled
        {
            get => _SignupEnabled;
            set
            {
                _SignupEnabled = value;
                NotifyPropertyChanged("SignupEnabled");
            }
        }
        #endregion

        #region Register & Login databind properties

        /// <summary>
        /// True only for SMode "0" with DeviceStatus "MB". With the defaults ("0", "BRIVERIA2018")
        /// it is false.
        /// </summary>
        public bool IsMB()
        {
            return SMode == "0" && DeviceStatus == "MB";
        }
        #endregion Register & Login databind properties

        /// <summary>
        /// Notifies only when a new CustomTitles object is assigned; changing a field of the
        /// current object raises nothing.
        /// </summary>
        public CustomTitles CustomTitles4Plugin { get => _CustomTitles; set { _CustomTitles = value; NotifyPropertyChanged("CustomTitles4Plugin"); } }
        public bool IsCustomerTitle { get => _IsCustomerTitle; set { _IsCustomerTitle = value; NotifyPropertyChanged("IsCustomerTitle"); } }

        // for localSn not null
        public bool RegisterDeviceEnabled { get => _RegisterDeviceEnabled; set { _RegisterDeviceEnabled = value; NotifyPropertyChanged("RegisterDeviceEnabled"); } }

        /// <summary>
        /// Signature used by EventRegionListChangedStart and EventRegionListChangedEnd.
        /// </summary>
        public delegate void RegionListChanged();

        /// <summary>
        /// Four caption overrides held as plain fields, each an empty string by default rather than
        /// null.
        /// </summary>
        public class CustomTitles
        {
            public string Login;
            public string LoginRegister;
            public string Register;
            public string SSO;
            public CustomTitles()
            {

                Login = "";
                LoginRegister = "";
                Register = "";
                SSO = "";
            }
        }

        /// <summary>
        /// Matches RegionCode.Current exactly against four cases and sets the page's XmlLanguage,
        /// which WPF uses as the culture of that element's text: Simplified and Traditional Chinese
        /// get script tags, Japanese and Korean get full language-region tags. Any other code
        /// leaves page.Language as it was.
        /// </summary>
        public static void RefreshDefaultLanguage(FrameworkElement page)
        {
            if (CydaVia.Params.CountryParams.RegionCode.Current == "zh-Hans-CN")
            {
                page.Language = XmlLanguage.GetLanguage("zh-Hans");
            }
            else if (CydaVia.Params.CountryParams.RegionCode.Current == "zh-Hant-TW" ||
                CydaVia.Params.CountryParams.RegionCode.Current == "zh-Hant-HK")
            {
                page.Language = XmlLanguage.GetLanguage("zh-Hant");
            }
            else if (CydaVia.Params.CountryParams.RegionCode.Current == "ja")
            {
                page.Language = XmlLanguage.GetLanguage("ja-JP");
            }
            else if (CydaVia.Params.CountryParams.RegionCode.Current == "ko")
            {
                page.Language = XmlLanguage.GetLanguage("ko-KR");
            }
        }


    }
}
