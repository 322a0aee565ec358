/*
 * Wraps the member-center library's AccountManager, UserDataManager and TicketManager singletons
 * in one lazily created manager that handles password, phone-code and open-ID sign-in, sign-up,
 * profile edits, ticket refresh, logout, head-shot images and age limits. A successful sign-in
 * follows the same steps each time: take the ticket and customer id from the library result, load
 * the profile into the shared LoginData singleton, copy that profile into the app's LocalSettings,
 * then set LoginData.isLogin and raise LoginSuccessEvent. Library failures arrive as an ASResult
 * status. A JSON parse failure becomes an HttpResponseException, and other statuses mostly become
 * an IncorrectResponseStatusException whose StatusCode holds the enum name. GetSsoAccountList must
 * run before any method that looks an account up by customer id, ticket and region, because only
 * it fills the cached account lists.
 */
using CydaVia.Params;
using CydaVia.Utils;
using BriveriaMemberCenterModel;
using BriveriaMemberCenterModel.LoginModel;
using BriveriaMemberCenterModel.UserDataModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Windows.Data.Json;
using Windows.Storage;
using Windows.Storage.Streams;
using Win32Utils;
using CydaVia.Params.CountryParams;

namespace CydaVia.Api.MemberCenter
{
    
    /// <summary>
    /// Singleton reached through GetInstance. The private constructor keeps other code from
    /// creating a second instance, and the library managers it drives are static fields shared by
    /// that instance.
    /// </summary>
    public class BriveriaSsoLoginManager
    {

        #region LoginDelegate 
        /// <summary>
        /// LoginSuccessEvent is raised only through LoginSuccess, which sets LoginData.isLogin
        /// first. LoginFailEvent is raised through LoginFail with the exception that ended the
        /// sign-in.
        /// </summary>
        public delegate void OnLoginSuccess(object sender, LoginSuccessEventArg e);
        public delegate void OnLoginFail(object sender, Exception e);
        public event OnLoginSuccess LoginSuccessEvent;
        public event OnLoginFail LoginFailEvent;

        /// <summary>
        /// LogoutEvent, LoginReplaceEvent, SSOListRefreshedEvent and RememberMeAndSSODisabledEvent
        /// are raised again by the static handlers subscribed in GetInstance when AccountManager
        /// raises its own events, with this instance as sender. LogoutEvent is also raised directly
        /// by the logout methods of this class.
        /// </summary>
        public delegate void OnLogout(object sender, object e);
        public event OnLogout LogoutEvent;

        public delegate void OnLoginReplace(object sender, object e);
        public event OnLoginReplace LoginReplaceEvent;

        public delegate void OnSSOListRefreshed(object sender, bool e);
        public event OnSSOListRefreshed SSOListRefreshedEvent;

        public delegate void OnRememberMeAndSSODisabled(object sender, bool e);
        public event OnRememberMeAndSSODisabled RememberMeAndSSODisabledEvent;

        /// <summary>
        /// TicketRefreshedEvent carries the new ticket after a successful TicketManager refresh.
        /// TicketRefreshedInvalid reuses the same delegate but carries the server message when a
        /// refresh fails with SSOTicketIsNotOnline.
        /// </summary>
        public delegate void OnTicketRefreshed(object sender, string ticket);
        public event OnTicketRefreshed TicketRefreshedEvent;

        public event OnTicketRefreshed TicketRefreshedInvalid;

        /// <summary>
        /// UserProfileUpdateEvent passes LoginData's CusID after UppRegProfile succeeds.
        /// RefreshLoginEvent is raised with null by RefreshMemberInfo on success and by
        /// RefreshLogin when the server rejects the ticket refresh.
        /// </summary>
        public delegate void UserProfileUpdate(object sender, object e);
        public event UserProfileUpdate UserProfileUpdateEvent;
        public delegate void OnRefreshLogin(object sender, object e);
        public event OnRefreshLogin RefreshLoginEvent;

        #endregion

        #region Manager
        /// <summary>
        /// Created on the first GetInstance call. The three library managers below are read from
        /// their own Instance properties when this type is first used, and they are shared static
        /// state for the whole process.
        /// </summary>
        private static BriveriaSsoLoginManager m_Instance = null;
        private static AccountManager m_SsoAccountManager = AccountManager.Instance;
        private static UserDataManager m_SsoUserDataManager = UserDataManager.Instance;
        private static TicketManager m_SsoTicketManager = TicketManager.Instance;
        #endregion

        #region Data
        /// <summary>
        /// Starts as true. It changes only when the async check started in GetInstance completes
        /// with Success, so CanBeProvider reports true while the check is still running or after it
        /// fails.
        /// </summary>
        private bool m_CanBeProvider = true;
        /// <summary>
        /// Filled only by GetSsoAccountList. Logout, SSO login and head-shot download search it by
        /// customer id, ticket and region, so an account is found only after the list has been
        /// loaded for its region.
        /// </summary>
        private List<SSOAccountInfo> m_AllSsoAccounts = new List<SSOAccountInfo>();
        /// <summary>
        /// Recently logged-out accounts. GetSsoAccountList fills this list and
        /// RemoveLogoutAccount(string, string, string) searches it.
        /// </summary>
        private List<SSOAccountInfo> m_LogoutSsoAccounts = new List<SSOAccountInfo>();
        /// <summary>
        /// Set by GetCurrentLoginAccount and GetCurrentLoginAccountJson. Logout(ticket_region)
        /// reads its Ticket_Region to reload the account list, and skips the reload while this is
        /// null.
        /// </summary>
        private SSOAccountInfo m_CurrentAccount = null;
        /// <summary>
        /// Decoded head shots keyed by GetHeadShotCacheKey. GetBitmapImage replaces the entry for a
        /// key each time it decodes a new image.
        /// </summary>
        private Dictionary<string, System.Windows.Media.Imaging.BitmapImage> m_HeadShotCache = new Dictionary<string, System.Windows.Media.Imaging.BitmapImage>();
        #endregion

        #region Const
        private const int APPSERVICE_TIMEOUT_MS = 3000;  // 3s
        #endregion

        #region ThirdPartyLogin Delegate
        public delegate void ThirdPartyLoginFinnishedCallBack();
        #endregion

        #region define
        private const string ClassName = "BriveriaSsoLoginManager";
        /// <summary>
        /// Platform codes matched by the switches in OpenIdLogin, CheckThirdParyLoginCanbeSupport
        /// and ConvertJsonToRegisterParameter. Platform_Wechat has no case in any of them; WeChat
        /// is reached through Platform_Weixin.
        /// </summary>
        public const string Platform_QQ = "QQ";
        public const string Platform_Weibo = "WEIBO";
        public const string Platform_Wechat = "WECHAT";
        public const string Platform_Weixin = "WEIXIN";
        public const string Platform_Facebook = "FB";
        public const string Platform_Google = "GM";
        public const string Platform_Line = "LINE";
        public const string Platform_Phone = "PHONE";
        public const string Platform_AppleID = "APPLEID";
        /// <summary>
        /// Values stored under the login_type setting. RecordAccount and RecordValidateLoginAccount
        /// write NORNAL_LOGIN, RecordOpenIdAccount writes GOOGLE_LOGIN for every open-ID platform,
        /// ClearLocalLoginData writes 0, and FB_LOGIN is not written by this class.
        /// </summary>
        public const int NORNAL_LOGIN = 1;
        public const int GOOGLE_LOGIN = 2;
        public const int FB_LOGIN = 3;
        #endregion

        #region Initial
        private BriveriaSsoLoginManager()
        {
        }

        /// <summary>
        /// Creates the instance on the first call. Only then does it configure AccountManager,
        /// start the provider check without awaiting it, and subscribe the static forwarding
        /// handlers, so later calls return the same object and the handlers are attached once. The
        /// check writes its result to m_CanBeProvider from a ContinueWith continuation, which can
        /// run after this method has returned.
        /// </summary>
        public static BriveriaSsoLoginManager GetInstance()
        {
            if (m_Instance == null)
            {
                m_Instance = new BriveriaSsoLoginManager();
                m_SsoAccountManager.ConfigureManager(null, null);
                m_SsoAccountManager.IsAppCanBeProvider().AsTask().ContinueWith((taskResult) => {
                    // A faulted or cancelled check, or a non-Success status, leaves
                    // m_CanBeProvider at its default of true.
                    if (taskResult.Status == TaskStatus.RanToCompletion)
                    {
                        KeyValuePair<ASResult, bool> keyValue = taskResult.Result;

                        if (keyValue.Key.StatusCode == ASRESPONSESTATUS.Success)
                        {
                            m_Instance.m_CanBeProvider = keyValue.Value;
                        }
                    }
                });
                m_SsoAccountManager.UserLogoutEvent += M_SsoAccountManager_UserLogoutEvent;
                m_SsoAccountManager.UserLoginEvent += M_SsoAccountManager_UserLoginEvent;
                m_SsoAccountManager.UserLoginReplacedEvent += M_SsoAccountManager_UserLoginReplacedEvent;
                m_SsoAccountManager.SSOAccountRefreshedEvent += M_SsoAccountManager_SSOAccountRefreshedEvent;
                m_SsoAccountManager.RememberMeAndSSODisabledEvent += M_SsoAccountManager_RememberMeAndSSODisabledEvent;

            }
            return m_Instance;
        }

        /// <summary>
        /// Static handlers cannot raise instance events directly, so each one goes through
        /// m_Instance and does nothing while no instance exists.
        /// </summary>
        private static void M_SsoAccountManager_RememberMeAndSSODisabledEvent(object sender, bool e)
        {
            if (m_Instance != null)
            {
                m_Instance.RememberMeAndSSODisabledEvent?.Invoke(m_Instance, e);
            }
        }

        private static void M_SsoAccountManager_SSOAccountRefreshedEvent(object sender, bool e)
        {
            if (m_Instance != null)
            {
                m_Instance.SSOListRefreshedEvent?.Invoke(m_Instance, e);
            }
        }

        /// <summary>
        /// The library's LoginReturnArg is dropped, and listeners receive null as the event
        /// argument.
        /// </summary>
        private static void M_SsoAccountManager_UserLoginReplacedEvent(object sender, LoginReturnArg e)
        {
            if (m_Instance != null)
            {
                m_Instance.LoginReplaceEvent?.Invoke(m_Instance, null);
            }
        }

        /// <summary>
        /// Only logs the nickname. This manager's LoginSuccessEvent is not raised from here.
        /// </summary>
        private static async void M_SsoAccountManager_UserLoginEvent(object sender, LoginReturnArg e)
        {
            WriteLogInternal("SsoLoginManager got UserLoginEvent: " + e.userdata.NickName, "M_SsoAccountManager_UserLoginEvent");
        }

        /// <summary>
        /// Runs when the library reports a logout. LoginData is emptied and marked logged out, and
        /// the saved LocalSettings keys are reset, before LogoutEvent is raised, so listeners
        /// already see the cleared state.
        /// </summary>
        private static async void M_SsoAccountManager_UserLogoutEvent(object sender, bool e)
        {
            WriteLogInternal("SsoLoginManager got UserLogoutEvent: " + e, "M_SsoAccountManager_UserLogoutEvent");
            if (m_Instance != null)
            {
                LoginData.GetInstance().ClearData();
                LoginData.isLogin = false;
                await m_Instance.ClearLocalLoginData();
                m_Instance.LogoutEvent?.Invoke(m_Instance, null);
            }
        }

        /// <summary>
        /// Returns the cached flag; see m_CanBeProvider for when it can differ from the library's
        /// answer.
        /// </summary>
        public bool CanBeProvider()
        {
            return m_CanBeProvider;
        }

        #endregion

        /// <summary>
        /// Returns the library's URL on Success. Otherwise it builds the exception with
        /// CreateExceptionByAsResult, logs it and throws it, so an SSOTicketIsNotOnline status
        /// reaches the caller as a plain Exception.
        /// </summary>
        public async Task<string> GetForgotPasswordURL(string regioncodeid, string ticket_region)
        {
            var result = await m_SsoAccountManager.GetForgotPasswordUrlAsync(regioncodeid, ticket_region);
            if (result.Key.StatusCode == ASRESPONSESTATUS.Success)
            {
                return result.Value;
            }
            else
            {
                var exp = CreateExceptionByAsResult(result.Key);
                WriteExceptionLogInternal(exp, "BriveriaSsoLoginManager ForgotPWD");
                throw exp;
            }
        }

        public bool CheckSSODisabledStatus()
        {
            return m_SsoAccountManager.CheckSSOIsDisabled();
        }
        
        #region LoginMethod

        /// <summary>
        /// Password sign-in. On Success the profile from the result goes into LoginData before
        /// RecordAccount runs, because RecordAccount copies the nickname, names and address fields
        /// from LoginData into LocalSettings; in the reverse order the previous user's values would
        /// be saved. CusID and Ticket are set before the event argument is built from them. A
        /// non-Success status is turned into an exception, reported through LoginFailEvent and
        /// thrown.
        /// </summary>
        public async Task NormalLogin(string account, string password, string ticket_region, bool isProvider)
        {
            // The normal log records only whether the region equals "CHN" and the provider flag.
            // The account name goes only to the debug log on the next line.
            WriteLogInternal("NormalLogin for " + (ticket_region == "CHN").ToString() + "," + isProvider.ToString(), "NormalLogin");
            WriteDebugLogInternal("NormalLogin: " + account + ", " + ticket_region);
            try
            {
                JsonObject resultData = new JsonObject();
                var returnCookie = await m_SsoAccountManager.BriveriaNormalLoginAsync(account, password, ticket_region, isProvider, "");
                if (returnCookie.Key.StatusCode == ASRESPONSESTATUS.Success)
                {
                    WriteLogInternal("SSOLogin OK", ClassName);
                    WriteDebugLogInternal("SSOLogin : " + JsonConvert.SerializeObject(returnCookie.Value), "NormalLogin");
                    String userticket = returnCookie.Value.ticket;
                    String userid = returnCookie.Value.cusid;
                    var userData = returnCookie.Value.userdata;
                    await UpdateMemberInfo(userData);
                    LoginData.GetInstance().CusID = userid;
                    LoginData.GetInstance().Ticket = userticket;
                    await RecordAccount(account, userid, userticket);
                    WriteLogInternal("Record Account OK", "NormalLogin");
                    // The fourth argument is true here, as in the SSO, auto and
                    // BriveriaFakeSSOLogin sign-ins, and false in the phone, OTP and open-ID
                    // paths.
                    LoginSuccessEventArg resultevent = new LoginSuccessEventArg(LoginData.GetInstance().CusID, LoginData.GetInstance().Ticket, LoginData.GetInstance().NickName, true, null, isProvider:isProvider);
                    LoginSuccess(resultevent);
                }
                else
                {
                    var exp = CreateExceptionByAsResult(returnCookie.Key);
                    WriteExceptionLogInternal(exp, "BriveriaSsoLoginManager Normal");
                    MetroEventSource.Log.FunctionException(ClassName, exp.Message, exp.StackTrace, "NormalLogin");
                    LoginFail(exp);
                    throw exp;
                }
            }
            catch (Exception e)
            {
                WriteExceptionLogInternal(e, "Sso Normal");
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "NormalLogin");
                LoginFail(e);
                throw e;
            }
        }

        /// <summary>
        /// Maps a library status to an exception. Success gives null, so callers use this only on
        /// failure. SSOTicketIsNotOnline gives a plain Exception with the server message. Every
        /// other status, including a JSON parse failure, gives an IncorrectResponseStatusException
        /// whose StatusCode is the enum name from ToString, the same form that other methods
        /// compare against ASRESPONSESTATUS values.
        /// </summary>
        private Exception CreateExceptionByAsResult(ASResult result)
        {
            switch (result.StatusCode)
            {
                case ASRESPONSESTATUS.Success:
                    return null;
                case ASRESPONSESTATUS.SSOTicketIsNotOnline:
                    return new Exception(result.Message);
                case ASRESPONSESTATUS.GetBRIVERIAResponseFailedDueToJsonParseFailed:
                default:
                    return new IncorrectResponseStatusException(result.StatusCode.ToString(), result.Message);
            }
        }

        /// <summary>
        /// Phone sign-in through the library's V2 verify call, with the Newtonsoft cookie converted
        /// by JsonUtils.FromNtObject. Unlike NormalLogin, a failure is logged and rethrown without
        /// raising LoginFailEvent. On success it follows the usual order: profile into LoginData,
        /// ids, RecordAccount under the mobile number, then LoginSuccess. It returns the library
        /// result serialized as a JObject.
        /// </summary>
        public async Task<JObject> LoginByPhoneVerificationCode(string mobile, string verifycode, JObject cookie, string ticket_region, bool isProvider)
        {
            WriteDebugLogInternal("LoginByPhoneVerificationCode " + mobile + ", " + verifycode + ", " + ticket_region);
            try
            {
                var loginByPhoneResult = await m_SsoAccountManager.BriveriaLoginByPhoneVerifyV2Async(mobile, verifycode, JsonUtils.FromNtObject(cookie), ticket_region, isProvider, "");
                if (loginByPhoneResult.Key.StatusCode != ASRESPONSESTATUS.Success)
                {
                    // A JSON parse failure is reported as an HTTP 400 HttpResponseException
                    // carrying the library message. Any other status becomes an
                    // IncorrectResponseStatusException with the enum name.
                    if (loginByPhoneResult.Key.StatusCode == ASRESPONSESTATUS.GetBRIVERIAResponseFailedDueToJsonParseFailed)
                    {
                        throw new HttpResponseException(System.Net.HttpStatusCode.BadRequest, loginByPhoneResult.Key.Message); ;
                    }
                    else
                    {
                        throw new IncorrectResponseStatusException(loginByPhoneResult.Key.StatusCode.ToString(), loginByPhoneResult.Key.Message);
                    }
                }
                WriteLogInternal("Sso: LoginByPhoneVerificationCode OLogin OK", "LoginByPhoneVerificationCode");

                WriteDebugLogInternal("Sso: LoginByPhoneVerificationCode " + JsonConvert.SerializeObject(loginByPhoneResult.Value), "LoginByPhoneVerificationCode");
                String userticket = loginByPhoneResult.Value.ticket;
                String userid = loginByPhoneResult.Value.cusid;
                var userData = loginByPhoneResult.Value.userdata;

                await UpdateMemberInfo(userData);
                LoginData.GetInstance().CusID = userid;
                LoginData.GetInstance().Ticket = userticket;
                    
                await RecordAccount(mobile, userid, userticket);
                WriteLogInternal("Sso: Record Account OK", "LoginByPhoneVerificationCode");
                LoginSuccessEventArg resultevent = new LoginSuccessEventArg(LoginData.GetInstance().CusID, LoginData.GetInstance().Ticket, LoginData.GetInstance().NickName, false, null, isProvider:isProvider);
                LoginSuccess(resultevent);
                return JObject.FromObject(loginByPhoneResult.Value);
            }
            catch (Exception e)
            {
                WriteExceptionLogInternal(e, "Sso LoginByPhoneVerificationCode");
                throw e;
            }
        }
        
        public bool IsPhoneLoginSupported(string region)
        {
            return m_SsoAccountManager.IsPhoneLoginSupported(region);
        }

        /// <summary>
        /// Same flow as LoginByPhoneVerificationCode, but through BriveriaLoginByPhoneVerifyAsync
        /// instead of the V2 call. The cookie goes to the debug log through ToString before the try
        /// block, so a null cookie throws without reaching the catch's log entry.
        /// </summary>
        public async Task<JObject> CnOtpLogin(string mobile, string checkCode, JObject cookie, string ticket_region, bool isProvider)
        {
            WriteDebugLogInternal("Sso: CnOtp OLogin " + mobile + ", " + checkCode + ", " + cookie.ToString() + ", " + ticket_region);
            try
            {
                var cnOtpLoginResult = await m_SsoAccountManager.BriveriaLoginByPhoneVerifyAsync(mobile, checkCode, JsonUtils.FromNtObject(cookie), ticket_region, isProvider, "");
                if (cnOtpLoginResult.Key.StatusCode != ASRESPONSESTATUS.Success)
                {
                    if (cnOtpLoginResult.Key.StatusCode == ASRESPONSESTATUS.GetBRIVERIAResponseFailedDueToJsonParseFailed)
                    {
                        throw new HttpResponseException(System.Net.HttpStatusCode.BadRequest, cnOtpLoginResult.Key.Message); ;
                    }
                    else
                    {
                        throw new IncorrectResponseStatusException(cnOtpLoginResult.Key.StatusCode.ToString(), cnOtpLoginResult.Key.Message);
                    }
                }
                WriteLogInternal("Sso: CnOtp OLogin OK", "CnOtpLogin");
                
                WriteDebugLogInternal("Sso: CnOtp OLogin " + JsonConvert.SerializeObject(cnOtpLoginResult.Value), "CnOtpLogin");
                String userticket = cnOtpLoginResult.Value.ticket;
                String userid = cnOtpLoginResult.Value.cusid;
                var userData = cnOtpLoginResult.Value.userdata;
                await UpdateMemberInfo(userData);
                LoginData.GetInstance().CusID = userid;
                LoginData.GetInstance().Ticket = userticket;
                await RecordAccount(mobile, userid, userticket);
                WriteLogInternal("Sso: Record Account OK", "CnOtpLogin");
                LoginSuccessEventArg resultevent = new LoginSuccessEventArg(LoginData.GetInstance().CusID, LoginData.GetInstance().Ticket, LoginData.GetInstance().NickName, false, null, isProvider:isProvider);
                LoginSuccess(resultevent);
                return JObject.FromObject(cnOtpLoginResult.Value);
            }
            catch (Exception e)
            {
                WriteExceptionLogInternal(e, "Sso CnOtp");
                throw e;
            }
        }

        /// <summary>
        /// Replaces an empty region with the current region's ISO3 code before converting the
        /// Newtonsoft object. The JsonObject overload then receives the resolved region.
        /// </summary>
        public async Task HandleCnOtpLogin(string account, JObject OtpLoginResult, string ticket_region = "")
        {
            if (string.IsNullOrEmpty(ticket_region))
            {
                ticket_region = CountryParams.RegionCode.CurrentRegion.ISO3CountryCode;
            }
            await HandleCnOtpLogin(account, JsonUtils.FromNtObject(OtpLoginResult), ticket_region);
        }

        /// <summary>
        /// Completes a sign-in whose result was obtained elsewhere. It reads ticket and cus_id from
        /// the JSON, then requests the profile from the server for the region instead of taking it
        /// from the result. GetNamedString throws when a field is missing or is not a string, which
        /// lands in the catch and raises LoginFailEvent. The account is saved with
        /// RecordValidateLoginAccount, so HasPassword is stored as false.
        /// </summary>
        public async Task HandleCnOtpLogin(string account, JsonObject OtpLoginResult, string ticket_region="")
        {
            try
            {
                // The region is resolved again here because this overload can also be called
                // directly with an empty region.
                string cur_ticket_region = string.IsNullOrEmpty(ticket_region) ? CountryParams.RegionCode.CurrentRegion.ISO3CountryCode : ticket_region;
                string userticket = OtpLoginResult.GetNamedString("ticket");
                string userid = OtpLoginResult.GetNamedString("cus_id");

                await UpdateMemberInfo(userticket, cur_ticket_region);
                
                LoginData.GetInstance().CusID = userid;
                LoginData.GetInstance().Ticket = userticket;
                await RecordValidateLoginAccount(account, userid, userticket);
                LoginSuccessEventArg resultevent = new LoginSuccessEventArg(LoginData.GetInstance().CusID, LoginData.GetInstance().Ticket, LoginData.GetInstance().NickName, false, null);
                LoginSuccess(resultevent);
            }
            catch (Exception e)
            {
                WriteExceptionLogInternal(e, "BriveriaSsoLoginManager Otp");
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "HandleCnOtpLogin");
                LoginFail(e);
                throw e;
            }
        }

        /// <summary>
        /// Wrapper over OpenIdLogin with no background image or HTML. OpenIdLogin already raises
        /// LoginFailEvent before it rethrows, so this catch only adds its own log entries.
        /// </summary>
        public async Task FbLogin(string ticket_region, bool isProvider, BriveriaSsoLoginManager.ThirdPartyLoginFinnishedCallBack callback)
        {
            try
            {
                await OpenIdLogin(BriveriaSsoLoginManager.Platform_Facebook, ticket_region, isProvider, "", "", callback);
            }
            catch (Exception e)
            {
                WriteExceptionLogInternal(e, "BriveriaSsoLoginManager FB");
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "FbLogin");
                throw e;
            }
        }

        /// <summary>
        /// Only the Google path forwards backImageFile and HTMLString, which OpenIdLogin passes on
        /// to GoogleLoginAsync.
        /// </summary>
        public async Task GoogleLogin(string ticket_region, bool isProvider,  string backImageFile, string HTMLString, BriveriaSsoLoginManager.ThirdPartyLoginFinnishedCallBack callback)
        {
            try
            {
                await OpenIdLogin(BriveriaSsoLoginManager.Platform_Google, ticket_region, isProvider, backImageFile, HTMLString, callback);
            }
            catch (Exception e)
            {
                WriteExceptionLogInternal(e, "BriveriaSsoLoginManager Google");
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "GoogleLogin");
                throw e;
            }
        }

        public async Task LineLogin(string ticket_region, bool isProvider, BriveriaSsoLoginManager.ThirdPartyLoginFinnishedCallBack callback)
        {
            try
            {
                await OpenIdLogin(BriveriaSsoLoginManager.Platform_Line, ticket_region, isProvider, "", "", callback);
            }
            catch (Exception e)
            {
                WriteExceptionLogInternal(e, "BriveriaSsoLoginManager LINE");
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "LineLogin");
                throw e;
            }
        }

        public async Task AppleIDLogin(string ticket_region, bool isProvider, BriveriaSsoLoginManager.ThirdPartyLoginFinnishedCallBack callback)
        {
            try
            {
                await OpenIdLogin(BriveriaSsoLoginManager.Platform_AppleID, ticket_region, isProvider, "", "", callback);
            }
            catch (Exception e)
            {
                WriteExceptionLogInternal(e, "BriveriaSsoLoginManager APPLEID");
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "AppleIDLogin");
                throw e;
            }
        }

        public async Task QQLogin(string ticket_region, bool isProvider, BriveriaSsoLoginManager.ThirdPartyLoginFinnishedCallBack callback)
        {
            try
            {
                await OpenIdLogin(BriveriaSsoLoginManager.Platform_QQ, ticket_region, isProvider, "", "", callback);
            }
            catch (Exception e)
            {
                WriteExceptionLogInternal(e, "BriveriaSsoLoginManager QQ");
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "QQLogin");
                LoginFail(e);
                throw e;
            }
        }

        public async Task WeiBoLogin(string ticket_region, bool isProvider, BriveriaSsoLoginManager.ThirdPartyLoginFinnishedCallBack callback)
        {
            try
            {
                await OpenIdLogin(BriveriaSsoLoginManager.Platform_Weibo, ticket_region, isProvider, "", "", callback);
            }
            catch (Exception e)
            {
                WriteExceptionLogInternal(e, "BriveriaSsoLoginManager WB");
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "WeiBoLogin");
                LoginFail(e);
                throw e;
            }
        }

        /// <summary>
        /// Uses Platform_Weixin, the code that OpenIdLogin maps to WeChatLoginAsync. This is the
        /// only wrapper that appends the exception message to its log prefix.
        /// </summary>
        public async Task WechatLogin(string ticket_region, bool isProvider, BriveriaSsoLoginManager.ThirdPartyLoginFinnishedCallBack callback)
        {
            try
            {
                await OpenIdLogin(BriveriaSsoLoginManager.Platform_Weixin, ticket_region, isProvider, "", "", callback);
            }
            catch (Exception e)
            {
                WriteExceptionLogInternal(e, "BriveriaSsoLoginManager WX"+e.Message);
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "WechatLogin");
                LoginFail(e);
                throw e;
            }
        }

        /// <summary>
        /// Turns the nullable result from either OpenIdLogin overload into login state. Null
        /// becomes a plain Exception; it happens, for example, when the interactive overload gets a
        /// platform code that matches none of its cases. On Success the profile is requested for
        /// the region named in the result, ids are stored, and RecordOpenIdAccount saves the
        /// open-ID uid, email and platform. SSONotExistWithOpenIdForPhase2 becomes an
        /// OpenIdIsNotExistException, and any other status becomes an
        /// IncorrectResponseStatusException.
        /// </summary>
        public async Task _HandleOpenIdLoginResult(KeyValuePair<ASResult, LoginReturnArg>? loginResult, string platform)
        {
            if (loginResult.HasValue)
            {
                var result = loginResult.Value.Key;
                var value = loginResult.Value.Value;
                if (result.StatusCode == ASRESPONSESTATUS.Success)
                {
                    String userticket = value.ticket;
                    String userid = value.cusid;
                    await UpdateMemberInfo(userticket, value.ticket_region);
                    LoginData.GetInstance().CusID = userid;
                    LoginData.GetInstance().Ticket = userticket;
                    
                    await RecordOpenIdAccount(value.openiduid, value.Openidemail, platform, userid,userticket);
                    // isProvider is taken from the library result, not from the caller's argument.
                    LoginSuccessEventArg resultevent = new LoginSuccessEventArg(LoginData.GetInstance().CusID, LoginData.GetInstance().Ticket, LoginData.GetInstance().NickName, false, null, isProvider:value.IsProvider);
                    LoginSuccess(resultevent);
                }
                else
                {
                    if (result.StatusCode == ASRESPONSESTATUS.SSONotExistWithOpenIdForPhase2)
                    {
                        // The uid and email are copied from the result value even though the
                        // status is not Success, and the catcher can read them, together with the
                        // platform, from the exception.
                        OpenIdIsNotExistException e = new OpenIdIsNotExistException(result.Message);
                        WriteExceptionLogInternal(e, "BriveriaSsoLoginManager OL OpenIdIsNotExist");
                        MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "_HandleOpenIdLoginResult");
                        e.OpenidUid = value.openiduid;
                        e.OpenidEmail = value.Openidemail;
                        e.OpenidType = platform;
                        LoginFail(e);
                        throw e;
                    }
                    else
                    {
                        throw new IncorrectResponseStatusException(result.StatusCode.ToString(), result.Message);
                    }
                }
            }
            else
            {
                throw new Exception("OpenIdLogin: Module returns null");
            }
        }

        /// <summary>
        /// Maps a platform code to the library's LOGINTYPE and asks AccountManager. A code with no
        /// case, such as Platform_Wechat or Platform_Phone, returns false without asking.
        /// </summary>
        public bool CheckThirdParyLoginCanbeSupport(string platform)
        {
            bool canSupport = false;
            switch (platform)
            {
                case Platform_Google:
                    canSupport = m_SsoAccountManager.CheckThirdParyLoginCanbeSupport(LOGINTYPE.GOOGLE);
                    break;
                case Platform_Facebook:
                    canSupport = m_SsoAccountManager.CheckThirdParyLoginCanbeSupport(LOGINTYPE.FACEBOOK);
                    break;
                case Platform_Line:
                    canSupport = m_SsoAccountManager.CheckThirdParyLoginCanbeSupport(LOGINTYPE.LINE);
                    break;
                case Platform_QQ:
                    canSupport = m_SsoAccountManager.CheckThirdParyLoginCanbeSupport(LOGINTYPE.QQ);
                    break;
                case Platform_Weibo:
                    canSupport = m_SsoAccountManager.CheckThirdParyLoginCanbeSupport(LOGINTYPE.WEIBO);
                    break;
                case Platform_Weixin:
                    canSupport = m_SsoAccountManager.CheckThirdParyLoginCanbeSupport(LOGINTYPE.WECHAT);
                    break;
                case Platform_AppleID:
                    canSupport = m_SsoAccountManager.CheckThirdParyLoginCanbeSupport(LOGINTYPE.APPLEID);
                    break;
            }
            return canSupport;
        }

        /// <summary>
        /// Interactive open-ID sign-in. It dispatches on the platform code to the matching library
        /// call, waits for the result, then hands it to _HandleOpenIdLoginResult. An unknown code
        /// leaves loginResult null, so the handler throws "OpenIdLogin: Module returns null". Every
        /// failure is logged, reported through LoginFailEvent and rethrown.
        /// </summary>
        public async Task OpenIdLogin(string platform, string ticket_region, bool isProvider, string backImageFile = null, string backString = null, BriveriaSsoLoginManager.ThirdPartyLoginFinnishedCallBack callback = null)
        {
            WriteDebugLogInternal("OpenIdLogin2 : "+ platform+", "+ ticket_region + ", " + backImageFile +", "+ backString);
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "OpenIdLogin");
            try
            {
                // Wraps the app's optional callback in the library's delegate type. A null
                // callback becomes a no-op, so the library can invoke the wrapper without a null
                // check.
                BriveriaMemberCenterModel.ThirdPartyLoginFinnishedCallBack innerCallback = new BriveriaMemberCenterModel.ThirdPartyLoginFinnishedCallBack(() => {
                    if (callback != null)
                    {
                        callback();
                    }
                });
                KeyValuePair<ASResult, LoginReturnArg>? loginResult = null;

                switch (platform)
                {
                    case Platform_Google:
                        loginResult = await m_SsoAccountManager.GoogleLoginAsync(ticket_region, isProvider, backImageFile, backString, "briveria-support://", "", "", "", innerCallback);

                        break;
                    case Platform_Facebook:
                        loginResult = await m_SsoAccountManager.FacebookLoginAsync(ticket_region, isProvider, "", "", "", innerCallback);

                        break;
                    case Platform_Line:
                        loginResult = await m_SsoAccountManager.LineLoginAsync(ticket_region, isProvider, "", innerCallback);

                        break;
                    case Platform_QQ:
                        loginResult = await m_SsoAccountManager.QQLoginAsync(ticket_region, isProvider, "", innerCallback);

                        break;
                    case Platform_Weibo:
                        loginResult = await m_SsoAccountManager.WeiBoLoginAsync(ticket_region, isProvider, "", innerCallback);
                       
                        break;
                    case Platform_Weixin:
                        loginResult = await m_SsoAccountManager.WeChatLoginAsync(ticket_region, isProvider, "", innerCallback);
                        break;
                    case Platform_AppleID:
                        loginResult = await m_SsoAccountManager.AppleIDLoginAsync(ticket_region, isProvider, "", innerCallback);

                        break;
                }
                await _HandleOpenIdLoginResult(loginResult, platform);
                
            }
            catch (Exception e)
            {
                WriteExceptionLogInternal(e, "BriveriaSsoLoginManager OL");
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "OpenIdLogin");
                LoginFail(e);
                throw e;
            }
        }
        
        /// <summary>
        /// Open-ID sign-in with a uid and email the caller already has. The platform code only
        /// selects the LOGINTYPE; unlike in the interactive overload, an unknown code stays GENERIC
        /// and is still sent to LoginByOpenIdAsync. The result goes through the same handler, so
        /// the not-registered case arrives as an OpenIdIsNotExistException.
        /// </summary>
        public async Task OpenIdLogin(string id, string email, string platform, string ticket_region, bool isProvider)
        {
            WriteDebugLogInternal("OpenIdLogin1 : " + id + ", " + email + ", " + platform + ", " + ticket_region);
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "OpenIdLogin");
            try
            {
                LOGINTYPE type = LOGINTYPE.GENERIC;

                KeyValuePair<ASResult, LoginReturnArg>? loginResult = null;
                switch (platform)
                {
                    case Platform_Google:
                        type = LOGINTYPE.GOOGLE;
                        break;
                    case Platform_Facebook:
                        type = LOGINTYPE.FACEBOOK;
                        break;
                    case Platform_Line:
                        type = LOGINTYPE.LINE;
                        break;
                    case Platform_QQ:
                        type = LOGINTYPE.QQ;
                        break;
                    case Platform_Weibo:
                        type = LOGINTYPE.WEIBO;
                        break;
                    case Platform_Weixin:
                        type = LOGINTYPE.WECHAT;
                        break;
                    case Platform_AppleID:
                        type = LOGINTYPE.APPLEID;
                        break;
                }
                var keyValue = await m_SsoAccountManager.LoginByOpenIdAsync(id, email, type, ticket_region, isProvider, "");
                loginResult = keyValue;
                await _HandleOpenIdLoginResult(loginResult, platform);
            }

            catch (Exception e)
            {
                WriteExceptionLogInternal(e, "BriveriaSsoLoginManager OL");
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "OpenIdLogin");
                LoginFail(e);
                throw e;
            }
        }

        #endregion

        #region UpdateMemberInformation
        /// <summary>
        /// Flattens a UserData into the field names that LoginData receives through SetDictionary.
        /// The gender is stored under "title" and the phone under "home_voice". BirthDate is always
        /// formatted yyyy-MM-dd with en-US culture, so 7 March 1990 becomes "1990-03-07" whatever
        /// the machine's culture.
        /// </summary>
        private Dictionary<string, string> ConvertUserDataToDic(UserData userData)
        {
            Dictionary<string, string> map = new Dictionary<string, string>()
            {
                {"login",userData.LoginAccount},
                {"first_name",userData.FirstName},
                {"last_name",userData.LastName},
                {"nick_name",userData.NickName},
                {"title",userData.Gender},
                {"birthdate",userData.BirthDate.ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US"))},
                {"addr1",userData.Address},
                {"city",userData.City},
                {"state", userData.State},
                {"zipcode",userData.ZipCode},
                {"country",userData.Country},
                {"home_voice",userData.Phone },
                {"mobile",userData.Mobile },
                {"pic", userData.HeadShotImg },
                {"email", userData.Email },
                {"professional", userData.Profession },
                {"education", userData.Education }
            };
            return map;
        }

        /// <summary>
        /// Reverse mapping for profile edits. It builds a JObject whose keys are UserData property
        /// names and deserializes that into UserData. Only keys present in jo are copied, so absent
        /// fields keep UserData's defaults; for example {"nick_name":"Ann","title":"F"} becomes
        /// {"NickName":"Ann","Gender":"F"}. The login, email, pic and home_voice fields are not
        /// mapped.
        /// </summary>
        private UserData ConvertJsonToUserData(JObject jo)
        {
            var result = new JObject();
            
            var map = new Dictionary<string, string>()
            {
                {"first_name","FirstName"},
                {"last_name", "LastName"},
                {"nick_name", "NickName"},
                {"title", "Gender"},
                {"country", "Country"},
                {"state", "State"},
                { "city", "City" },
                { "zipcode", "ZipCode"},
                { "addr1", "Address"},
                { "mobile", "Mobile"},
                { "education", "Education"},
                { "professional", "Profession"},
            };
            foreach(string Key in map.Keys)
            {
                if (jo.ContainsKey(Key))
                {
                    result.Add(map[Key], jo.Value<string>(Key));
                }
            }
            // The birth date is read from the key "Birthdate" and parsed with en-US rules, so
            // "03/07/1990" means 7 March. An unparsable value throws FormatException.
            if (jo.ContainsKey("Birthdate"))
            {
                result.Add("BirthDate", DateTimeOffset.Parse(jo.Value<string>("Birthdate"), new System.Globalization.CultureInfo("en-US")));
            }

            return JsonConvert.DeserializeObject<UserData>(result.ToString());
            
        }

        /// <summary>
        /// Asks the library for the account signed in for the current region and caches it in
        /// m_CurrentAccount, which Logout(ticket_region) uses. It returns the customer id as Key
        /// and the ticket as Value.
        /// </summary>
        public async Task<KeyValuePair<string, string>> GetCurrentLoginAccount()
        {
            var returnDataKey = await m_SsoAccountManager.GetCurrentLoginAccountAsync(CountryParams.RegionCode.CurrentRegion.ISO3CountryCode);
            WriteDebugLogInternal("GetCurrentLoginAccount: " + returnDataKey.Key.StatusCode.ToString() + ", " + returnDataKey.Key.Message, "GetCurrentLoginAccount");
            if (returnDataKey.Key.StatusCode != ASRESPONSESTATUS.Success)
            {
                if (returnDataKey.Key.StatusCode == ASRESPONSESTATUS.GetBRIVERIAResponseFailedDueToJsonParseFailed)
                {
                    throw new HttpResponseException(System.Net.HttpStatusCode.BadRequest, returnDataKey.Key.Message); ;
                }
                else
                {
                    throw new IncorrectResponseStatusException(returnDataKey.Key.StatusCode.ToString(), returnDataKey.Key.Message);
                }
            }
            WriteDebugLogInternal("GetCurrentLoginAccount: " + JsonConvert.SerializeObject(returnDataKey.Value) , "GetCurrentLoginAccount");
            m_CurrentAccount = returnDataKey.Value;
            return new KeyValuePair<string, string>(returnDataKey.Value.CUSID, returnDataKey.Value.Ticket);
        }
            
        /// <summary>
        /// Sends the same request as GetCurrentLoginAccount for the current region, caches the
        /// account, and returns the whole SSOAccountInfo serialized as a JObject.
        /// </summary>
        public async Task<JObject> GetCurrentLoginAccountJson(string ticket_region = "")
        {
            if (string.IsNullOrWhiteSpace(ticket_region))
            {
                ticket_region = CountryParams.RegionCode.CurrentRegion.ISO3CountryCode;
            }
            var returnDataKey = await m_SsoAccountManager.GetCurrentLoginAccountAsync(CountryParams.RegionCode.CurrentRegion.ISO3CountryCode);
            if (returnDataKey.Key.StatusCode != ASRESPONSESTATUS.Success)
            {
                if (returnDataKey.Key.StatusCode == ASRESPONSESTATUS.GetBRIVERIAResponseFailedDueToJsonParseFailed)
                {
                    throw new HttpResponseException(System.Net.HttpStatusCode.BadRequest, returnDataKey.Key.Message); ;
                }
                else
                {
                    throw new IncorrectResponseStatusException(returnDataKey.Key.StatusCode.ToString(), returnDataKey.Key.Message);
                }
            }
            WriteDebugLogInternal("GetCurrentLoginAccountAsync : " + JsonConvert.SerializeObject(returnDataKey.Value), "GetCurrentLoginAccountJson");
            m_CurrentAccount = returnDataKey.Value;
            return JObject.FromObject(returnDataKey.Value);
        }

        /// <summary>
        /// The returned pair holds the ticket and a dictionary made of the ConvertUserDataToDic
        /// keys plus cus_id and ticket. The ticket in both places is the refreshed one if a refresh
        /// happened.
        /// </summary>
        public async Task<KeyValuePair<string, Dictionary<string, string>>> RefreshMemberInfo(string cusid, string ticket, string ticket_region = "")
        {
            string cur_ticket_region = string.IsNullOrEmpty(ticket_region) ? CountryParams.RegionCode.CurrentRegion.ISO3CountryCode : ticket_region;
            // Tries the profile request up to 3 times. When the server reports
            // BRIVERIAServerNotFoundCorrectCustomerInfo, the ticket is refreshed and the next pass
            // uses the new ticket. Any other IncorrectResponseStatusException is rethrown and ends
            // the method. Every other exception is logged and the loop goes round again. If all 3
            // passes fail, the method returns the latest ticket paired with a null dictionary. For
            // example, three HttpResponseExceptions in a row give (ticket, null).
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    var respData = await m_SsoUserDataManager.RequestUserDataAsync(cur_ticket_region);
                    if (respData.Key.StatusCode != ASRESPONSESTATUS.Success)
                    {
                        if (respData.Key.StatusCode == ASRESPONSESTATUS.GetBRIVERIAResponseFailedDueToJsonParseFailed)
                        {
                            throw new HttpResponseException(System.Net.HttpStatusCode.BadRequest, respData.Key.Message);
                        }
                        else
                        {
                            throw new IncorrectResponseStatusException(respData.Key.StatusCode.ToString(), respData.Key.Message);
                        }
                    }
                    WriteDebugLogInternal("RequestUserDataAsync : " + JsonConvert.SerializeObject(respData.Value), "RefreshMemberInfo");
                    // Copies the profile into LoginData. The dictionary returned below is built
                    // separately from the same UserData.
                    UpdateMemberInfo(respData.Value);
                    Dictionary<string, string> result = ConvertUserDataToDic(respData.Value);
                    result.Add("cus_id", cusid);
                    result.Add("ticket", ticket);

                    // RefreshLoginEvent fires only on a successful pass, just before the result is
                    // returned.
                    RefreshLoginEvent?.Invoke(this, null);
                    return new KeyValuePair<string, Dictionary<string, string>>(ticket, result);
                }
                catch (IncorrectResponseStatusException e0)
                {
                    WriteExceptionLogInternal(e0, "BriveriaSsoLoginManager RL IncorrectResponseStatus");
                    MetroEventSource.Log.FunctionException(ClassName, e0.Message, e0.StackTrace, "RefreshMemberInfo");
                    if (e0.StatusCode == ASRESPONSESTATUS.BRIVERIAServerNotFoundCorrectCustomerInfo.ToString())
                    {
                        // refresh the ticket, then retry the profile request
                        string latestTicket = string.Empty;
                        // Up to 3 refresh attempts. A success raises TicketRefreshedEvent and
                        // leaves the inner loop. A status failure raises TicketRefreshedInvalid
                        // when the status is SSOTicketIsNotOnline, then is rethrown out of the
                        // whole method. Any other exception is logged and the next attempt runs.
                        for (int j = 0; j < 3; j++)
                        {
                            try
                            {
                                var resultTicketKeyValue = await m_SsoTicketManager.RefreshTicket(cur_ticket_region);
                                if (resultTicketKeyValue.Key.StatusCode == ASRESPONSESTATUS.Success)
                                {
                                    latestTicket = resultTicketKeyValue.Value;
                                }
                                else
                                {
                                    throw new IncorrectResponseStatusException(resultTicketKeyValue.Key.StatusCode.ToString(), resultTicketKeyValue.Key.Message);
                                }
                                TicketRefreshedEvent?.Invoke(this, latestTicket);
                                break;
                            }
                            catch (IncorrectResponseStatusException e1)
                            {
                                WriteExceptionLogInternal(e1, "BriveriaSsoLoginManager RL IncorrectResponseStatus");
                                MetroEventSource.Log.FunctionException(ClassName, e0.Message, e0.StackTrace, "RefreshMemberInfo");
                                if (e1.StatusCode == ASRESPONSESTATUS.SSOTicketIsNotOnline.ToString())
                                {
                                    TicketRefreshedInvalid?.Invoke(this, e1.Message);
                                }
                                throw e1;
                            }
                            catch (Exception e2)
                            {
                                WriteExceptionLogInternal(e2, "BriveriaSsoLoginManager RL IncorrectResponseStatus");
                                MetroEventSource.Log.FunctionException(ClassName, e0.Message, e0.StackTrace, "RefreshMemberInfo");
                            }
                        }
                        // When a refresh succeeded, the new ticket replaces the argument for the
                        // next pass and for the returned pair, and TicketRefreshedEvent is raised
                        // with it.
                        if (!string.IsNullOrWhiteSpace(latestTicket))
                        {
                            ticket = latestTicket;
                            TicketRefreshedEvent?.Invoke(this, latestTicket);
                        }
                    }
                    else
                    {
                        WriteExceptionLogInternal(e0, "BriveriaSsoLoginManager RL");
                        MetroEventSource.Log.FunctionException(ClassName, e0.Message, e0.StackTrace, "RefreshMemberInfo");
                        throw e0;
                    }
                }
                catch (Exception e)
                {
                    WriteExceptionLogInternal(e, "BriveriaSsoLoginManager RL");
                    MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "RefreshMemberInfo");
                }
            }
            return new KeyValuePair<string, Dictionary<string, string>>(ticket, null);
        }

        /// <summary>
        /// Tries up to 3 times to refresh the ticket for the region. Success stores the new ticket
        /// in LoginData, raises TicketRefreshedEvent and returns true. A server status failure
        /// signs the user out locally: LoginData is cleared, isLogin and needRefresh are set false,
        /// LocalSettings is reset, RefreshLoginEvent is raised, and the loop goes on. Any other
        /// exception clears LoginData only and the next pass runs. Three failed passes return
        /// false; for example, three exceptions that are not IncorrectResponseStatusException leave
        /// LocalSettings untouched.
        /// </summary>
        public async Task<bool> RefreshLogin(string cusid, string ticket, string ticket_region = "")
        {
            
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "RefreshLogin");
            string cur_ticket_region = string.IsNullOrEmpty(ticket_region) ? CountryParams.RegionCode.CurrentRegion.ISO3CountryCode : ticket_region;

            for (int i = 0; i < 3; i++)
            {
                try
                {
                    var latestTicket = string.Empty;
                    var resultTicketKeyValue = await m_SsoTicketManager.RefreshTicket(cur_ticket_region);
                    if (resultTicketKeyValue.Key.StatusCode == ASRESPONSESTATUS.Success)
                    {
                        latestTicket = resultTicketKeyValue.Value;
                        LoginData.GetInstance().Ticket = latestTicket;
                        TicketRefreshedEvent?.Invoke(this, latestTicket);
                        return true;
                    }
                    else
                    {
                        throw new IncorrectResponseStatusException(resultTicketKeyValue.Key.StatusCode.ToString(), resultTicketKeyValue.Key.Message);
                    }
                }
                catch (IncorrectResponseStatusException e0)
                {
                    WriteExceptionLogInternal(e0, "BriveriaSsoLoginManager RL IncorrectResponseStatus");
                    MetroEventSource.Log.FunctionException(ClassName, e0.Message, e0.StackTrace, "RefreshLogin");
                    LoginData.GetInstance().ClearData();
                    LoginData.isLogin = false;
                    LoginData.needRefresh = false;

                    await ClearLocalLoginData();
                    RefreshLoginEvent?.Invoke(this, null);

                }
                catch (Exception e)
                {
                    LoginData.GetInstance().ClearData();
                    WriteExceptionLogInternal(e, ClassName);
                    MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "RefreshLogin");
                    continue;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes a recently logged-out account on the server, then reloads both cached lists for
        /// that account's region. Failures in either step are logged and not rethrown, so the
        /// caller cannot tell whether the removal happened.
        /// </summary>
        public async Task RemoveLogoutAccount(SSOAccountInfo accountInfo)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "RemoveLogoutAccount");
            try
            {
                await m_SsoAccountManager.RemoveLogoutAccountAsync(accountInfo);
                await GetSsoAccountList(accountInfo.Ticket_Region);
            }
            catch (Exception e)
            {
                WriteExceptionLogInternal(e, "LO");
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "RemoveLogoutAccount");
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "RemoveLogoutAccount");
        }

        /// <summary>
        /// Looks the account up in m_LogoutSsoAccounts by customer id, ticket and region. List.Find
        /// returns null when nothing matches, and that null is passed on to the overload above.
        /// </summary>
        public async Task RemoveLogoutAccount(string cusid, string ticket, string ticket_region)
        {
            try
            {
                SSOAccountInfo accountInfo = m_LogoutSsoAccounts.Find(item => { return ((item.CUSID == cusid) && (item.Ticket == ticket) && (item.Ticket_Region == ticket_region)); });
                await RemoveLogoutAccount(accountInfo);
            }
            catch(Exception e)
            {
                WriteExceptionLogInternal(e, "RemoveLogoutAccount2");
                throw e;
            }
        }

        /// <summary>
        /// Logs the account out of every SSO provider and reloads the cached lists, logging and
        /// swallowing failures in those calls. The local sign-out check below runs whether or not
        /// the server call succeeded.
        /// </summary>
        public async Task LogoutForAllProviders(SSOAccountInfo accountInfo)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "LogoutForAllProviders");
            try
            {
                await m_SsoAccountManager.LogoutAccountForAllSSOProviderAsync(accountInfo);
                await GetSsoAccountList(accountInfo.Ticket_Region);
            }
            catch (Exception e)
            {
                WriteExceptionLogInternal(e, "LO");
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "LogoutForAllProviders");
            }
            bool bNeedClearLoginInfo = false;
            // Local login state is cleared only when one of the account's apps has a name
            // containing "TaldeNo". Logging out of other apps keeps this app signed in.
            foreach (AppInfo info in accountInfo.AppInfoList)
            {
                if (info.AppName.Contains("TaldeNo"))
                {
                    bNeedClearLoginInfo = true;
                }
            }
            if (bNeedClearLoginInfo)
            {
                LoginData.GetInstance().ClearData();
                LoginData.isLogin = false;
                await ClearLocalLoginData();
                LogoutEvent?.Invoke(this, null);
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "LogoutForAllProviders");
        }
        #region HeadShot Image process

        /// <summary>
        /// Builds the key shared by the in-memory and on-disk head-shot caches. "CHN" gets the
        /// suffix _CN and every other region gets _WW, so customer 1001 is cached as "1001_CN" in
        /// "CHN" and as "1001_WW" in "USA".
        /// </summary>
        private string GetHeadShotCacheKey(string cusid, string ticket_region)
        {
            return cusid + (ticket_region == "CHN" ? "_CN" : "_WW");
        }
       
        /// <summary>
        /// Decodes the stream into a WPF BitmapImage and stores it in m_HeadShotCache under the
        /// account's key. A width or height of 0 leaves that decode size unset, so the decoder uses
        /// the natural size or keeps the aspect ratio from the other value. A decode error is
        /// logged, null is returned, and the cache is left unchanged.
        /// </summary>
        public System.Windows.Media.Imaging.BitmapImage GetBitmapImage(string cusid, string ticket_region, Stream stream, int width, int height, bool brefresh = false)
        {
            try
            {
                string key = GetHeadShotCacheKey(cusid, ticket_region);
                var result = new System.Windows.Media.Imaging.BitmapImage();
                result.BeginInit();
                // With CacheOption None the bitmap is not loaded into memory at EndInit, so it
                // keeps reading from the stream, and the caller must keep that stream open while
                // the image is in use.
                result.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.None;
                result.StreamSource = stream;
                if (width != 0)
                {
                    result.DecodePixelWidth = width;
                }
                if (height != 0)
                {
                    result.DecodePixelHeight = height;
                }
                result.EndInit();
                m_HeadShotCache[key] = result;
                return result;
            }
            catch (Exception e)
            {
                CydaVia.Utils.FileLogger3.WriteApiExceptionLog(e, "Exception", "GetBitmapImage");
                return null;
            }

        }
        /// <summary>
        /// Writes the stream into a file named by GetHeadShotCacheKey under the app's local folder,
        /// creating the subfolder and file if absent. Errors are logged and swallowed, so a failed
        /// save only means a later read misses the cache.
        /// </summary>
        private async Task SaveCacheImage(string cusid, string ticket_region, Stream stream, string subfolder)
        {
            try
            {
                string subfoldername = Path.Combine(Windows.Storage.ApplicationData.Current.LocalFolder.Path, subfolder);
                var filefolder = await Windows.Storage.ApplicationData.Current.LocalFolder.CreateFolderAsync(subfolder, Windows.Storage.CreationCollisionOption.OpenIfExists);

                string fileresult = GetHeadShotCacheKey(cusid, ticket_region);
                var filestorage = await filefolder.CreateFileAsync(fileresult, Windows.Storage.CreationCollisionOption.OpenIfExists);

                var filestream = await filestorage.OpenStreamForWriteAsync();
                // CopyTo starts at the stream's current position, so a stream that has already
                // been read to its end writes nothing.
                stream.CopyTo(filestream);
                filestream.Close();
            }
            catch (Exception e)
            {
                CydaVia.Utils.FileLogger3.WriteApiExceptionLog(e, "Exception", "SaveCacheImage");

            }
        }
        /// <summary>
        /// Reads a cached head shot. OpenIfExists creates an empty file when none exists, so a
        /// first lookup leaves a zero-length file behind and returns null, which callers treat as a
        /// miss. Errors are logged and also return null.
        /// </summary>
        private async Task<Stream> GetCacheImage(string cusid, string ticket_region, string subfolder)
        {
            try
            {
                var filefolder = await Windows.Storage.ApplicationData.Current.LocalFolder.CreateFolderAsync(subfolder, Windows.Storage.CreationCollisionOption.OpenIfExists);

                string fileresult = GetHeadShotCacheKey(cusid, ticket_region);
                var httpcache = await filefolder.CreateFileAsync(fileresult, CreationCollisionOption.OpenIfExists);
                Stream result = null;
                var filestream = await httpcache.OpenStreamForReadAsync();
                if (filestream.Length > 0)
                {
                    IRandomAccessStreamWithContentType imgInMemoryStream;

                    imgInMemoryStream = await RandomAccessStreamReference.CreateFromStream(filestream.AsRandomAccessStream())
                                                                         .OpenReadAsync();
                    result = imgInMemoryStream.AsStream();

                }
                return result;
            }
            catch (Exception e)
            {
                CydaVia.Utils.FileLogger3.WriteApiExceptionLog(e, "Exception", "GetCacheImage");
                return null;
            }
        }


        /// <summary>
        /// Returns the head shot for an account, from the disk cache unless brefresh is true. On a
        /// miss the account is looked up in m_AllSsoAccounts, so GetSsoAccountList must have run
        /// for that region. The image is then downloaded, saved to the cache and returned. A
        /// non-Success download or any exception returns null.
        /// </summary>
        public async Task<Stream> GetSSOAccountHeadShotImg(string cusid, string ticket, string ticket_region, bool brefresh = false)
        {

            try
            {
                if (!brefresh)
                {
                    Stream tempcachestream = await GetCacheImage(cusid, ticket_region, "HeadShotCache");
                    if (tempcachestream != null) return tempcachestream;
                }
                // cache not available or refresh requested: download the head shot image

                SSOAccountInfo acc = m_AllSsoAccounts.Find(item => { return ((item.CUSID == cusid) && (item.Ticket == ticket) && (item.Ticket_Region == ticket_region)); });

                var result = await BriveriaMemberCenterModel.UserDataModel.UserDataManager.Instance.GetHeadShotBySSOAccoutnInfoAsync(acc);
                if (result.Key.StatusCode == ASRESPONSESTATUS.Success)
                {
                    IRandomAccessStreamWithContentType imgInMemoryStream;

                    imgInMemoryStream = await RandomAccessStreamReference.CreateFromStream(result.Value)
                                                                      .OpenReadAsync();

                    await SaveCacheImage(cusid, ticket_region, result.Value.AsStream(), "HeadShotCache");
                    return imgInMemoryStream.AsStream();
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                CydaVia.Utils.FileLogger3.WriteApiExceptionLog(e, "Exception", "GetSSOAccountHeadShotImg");

            }
            return null;
        }
        /// <summary>
        /// Uploads the image for the region. On Success it writes the same stream into the disk
        /// cache under LoginData's current CusID and returns the library's string result. Failures
        /// are logged and rethrown.
        /// </summary>
        public async Task<string> UploadSSOAccountHeadShotImg(Stream headshotimg, string ticket_region)
        {
            try
            {
                var result = await BriveriaMemberCenterModel.UserDataModel.UserDataManager.Instance.UploadHeadShotAsync(headshotimg.AsRandomAccessStream(), ticket_region);
                if (result.Key.StatusCode == ASRESPONSESTATUS.Success)
                {
                    await SaveCacheImage(LoginData.GetInstance().CusID, ticket_region, headshotimg, "HeadShotCache");
                    return result.Value;
                }
                else
                {
                    throw new IncorrectResponseStatusException(result.Key.StatusCode.ToString(), result.Key.Message);
                }

            }
            catch (Exception e)
            {
                CydaVia.Utils.FileLogger3.WriteApiExceptionLog(e, "Exception", "UploadSSOAccountHeadShotImg");
                throw e;
            }

        }
        #endregion
        /// <summary>
        /// Finds the account in m_AllSsoAccounts and passes it to the overload above, then reloads
        /// the list for its region. If no account matches, Find returns null and the resulting
        /// exception is logged here instead of being thrown.
        /// </summary>
        public async Task LogoutForAllProviders(string cusid, string ticket, string ticket_region)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "LogoutForAllProviders");
            try
            {
                SSOAccountInfo accountInfo = m_AllSsoAccounts.Find(item => { return ((item.CUSID == cusid) && (item.Ticket == ticket) && (item.Ticket_Region == ticket_region)); });
                await LogoutForAllProviders(accountInfo);
                await GetSsoAccountList(accountInfo.Ticket_Region);
            }
            catch (Exception e)
            {
                WriteExceptionLogInternal(e, "LO");
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "LogoutForAllProviders");
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "LogoutForAllProviders");
        }

        /// <summary>
        /// Logs out the current account on the server and, if m_CurrentAccount has been set,
        /// reloads the account list for its region. Server errors are logged and ignored, so the
        /// local sign-out and LogoutEvent below run even when the server call fails.
        /// </summary>
        public async Task Logout(string ticket_region)
        {
            CydaVia.Utils.FileLogger3.WriteApiLog(ticket_region, "Logout", 1211);
            try
            {
                await m_SsoAccountManager.LogoutCurrentAccountAsync(ticket_region);
                if (m_CurrentAccount != null)
                {
                    await GetSsoAccountList(m_CurrentAccount.Ticket_Region);
                }
            }
            catch (Exception e)
            {
                WriteExceptionLogInternal(e, "LO");
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Logout");
            }
            LoginData.GetInstance().ClearData();
            LoginData.isLogin = false;

            await ClearLocalLoginData();
            LogoutEvent?.Invoke(this, null);
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Logout");
        }
        
        /// <summary>
        /// Unlike LogoutForAllProviders, which signs out locally only when an app name matches,
        /// this overload clears LoginData and LocalSettings and raises LogoutEvent after the server
        /// step whatever appName is given. The account is found in m_AllSsoAccounts, so the list
        /// must be current for the region.
        /// </summary>
        public async Task Logout(string cusid, string ticket, string ticket_region, string appName = null)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "Logout");
            try
            {
                //if app is not assigned, logout for all
                SSOAccountInfo account = m_AllSsoAccounts.Find(item => { return ((item.CUSID == cusid) && (item.Ticket == ticket) && (item.Ticket_Region == ticket_region)); });

                if (String.IsNullOrWhiteSpace(appName))
                {
                    await m_SsoAccountManager.LogoutAccountForAllSSOProviderAsync(account);
                }
                else
                {
                    await m_SsoAccountManager.LogoutAccountAsync(account, appName);
                }
                await GetSsoAccountList(ticket_region);

            }
            catch (Exception e)
            {
                WriteExceptionLogInternal(e, "LO");
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Logout");

            }
            LoginData.GetInstance().ClearData();
            LoginData.isLogin = false;
            await ClearLocalLoginData();
            LogoutEvent?.Invoke(this, null);
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Logout");
        }
        /// <summary>
        /// Resets the login keys in LocalSettings: login_type to 0, HasPassword to false, and the
        /// account, open-ID and contact strings to empty. Profile keys that the Record methods also
        /// write, such as FirstName, City and PostalCode, keep their values. The method has no
        /// await, so it completes synchronously.
        /// </summary>
        private async Task ClearLocalLoginData()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "ClearLocalLoginData");
            ApplicationDataContainer localSettings = Windows.Storage.ApplicationData.Current.LocalSettings;
            localSettings.Values["login_type"] = 0;
            localSettings.Values["openid_uid"] = String.Empty;
            localSettings.Values["openid_email"] = String.Empty;
            localSettings.Values["openid_type"] = String.Empty;
            localSettings.Values["HasPassword"] = false;
            localSettings.Values["Account"] = String.Empty;
            localSettings.Values["NickName"] = String.Empty;
            localSettings.Values["UserImageUrl"] = String.Empty;
            localSettings.Values["email"] = String.Empty;
            localSettings.Values["country"] = String.Empty;
            localSettings.Values["birthdate"] = String.Empty;
            localSettings.Values["mobile"] = String.Empty;
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "ClearLocalLoginData");
        }
        /// <summary>
        /// Saves the signed-in user to LocalSettings for a password login: login_type NORNAL_LOGIN,
        /// HasPassword true, the given account name, and the profile fields copied from LoginData,
        /// which the caller must fill first. The email key is written only when LoginData's
        /// dictionary has one, so otherwise the value from an earlier session stays.
        /// </summary>
        public async Task RecordAccount(string Account, string Cus_id, string ticket)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "RecordAccount");
            ApplicationDataContainer localSettings = Windows.Storage.ApplicationData.Current.LocalSettings;
            localSettings.Values["login_type"] = NORNAL_LOGIN;
            localSettings.Values["Account"] = Account;
            localSettings.Values["HasPassword"] = true;
            localSettings.Values["NickName"] = LoginData.GetInstance().NickName;
            localSettings.Values["UserImageUrl"] = LoginData.GetInstance().UserImageUrl;
            localSettings.Values["FirstName"] = LoginData.GetInstance().FirstName;
            localSettings.Values["LastName"] = LoginData.GetInstance().LastName;
            localSettings.Values["Address"] = LoginData.GetInstance().Address;
            localSettings.Values["City"] = LoginData.GetInstance().City;
            localSettings.Values["State"] = LoginData.GetInstance().StateId;
            localSettings.Values["Gender"] = LoginData.GetInstance().Gender;
            localSettings.Values["Education"] = LoginData.GetInstance().Education;
            localSettings.Values["Profession"] = LoginData.GetInstance().Professional;
            localSettings.Values["PostalCode"] = LoginData.GetInstance().Zipcode;
            if (LoginData.GetInstance().GetDictionary().ContainsKey("email"))
            {
                localSettings.Values["email"] = LoginData.GetInstance().GetDictionary()["email"];
            }
            localSettings.Values["country"] = LoginData.GetInstance().Country;
            localSettings.Values["birthdate"] = LoginData.GetInstance().Birthday;
            localSettings.Values["mobile"] = LoginData.GetInstance().Mobile;
            
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "RecordAccount");
        }

        /// <summary>
        /// Used for Validate Login or OTP Login
        /// </summary>
        public async Task RecordValidateLoginAccount(string Account, string Cus_id, string ticket)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "RecordValidateLoginAccount");
            ApplicationDataContainer localSettings = Windows.Storage.ApplicationData.Current.LocalSettings;
            localSettings.Values["login_type"] = NORNAL_LOGIN;
            localSettings.Values["Account"] = Account;
            // This is the one value that differs from RecordAccount: HasPassword is stored as
            // false.
            localSettings.Values["HasPassword"] = false;
            localSettings.Values["NickName"] = LoginData.GetInstance().NickName;
            localSettings.Values["UserImageUrl"] = LoginData.GetInstance().UserImageUrl;
            localSettings.Values["FirstName"] = LoginData.GetInstance().FirstName;
            localSettings.Values["LastName"] = LoginData.GetInstance().LastName;
            localSettings.Values["Address"] = LoginData.GetInstance().Address;
            localSettings.Values["City"] = LoginData.GetInstance().City;
            localSettings.Values["State"] = LoginData.GetInstance().StateId;
            localSettings.Values["Gender"] = LoginData.GetInstance().Gender;
            localSettings.Values["Education"] = LoginData.GetInstance().Education;
            localSettings.Values["Profession"] = LoginData.GetInstance().Professional;
            localSettings.Values["PostalCode"] = LoginData.GetInstance().Zipcode;
            if (LoginData.GetInstance().GetDictionary().ContainsKey("email"))
            {
                localSettings.Values["email"] = LoginData.GetInstance().GetDictionary()["email"];
            }
            localSettings.Values["country"] = LoginData.GetInstance().Country;
            localSettings.Values["birthdate"] = LoginData.GetInstance().Birthday;
            localSettings.Values["mobile"] = LoginData.GetInstance().Mobile;
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "RecordValidateLoginAccount");
        }


        /// <summary>
        /// Saves an open-ID login. login_type is set to GOOGLE_LOGIN for every platform, and the
        /// platform code itself goes to openid_type. The account name comes from LoginData instead
        /// of a parameter, and the other fields follow RecordAccount.
        /// </summary>
        public async Task RecordOpenIdAccount(string id, string email, string platform, string Cus_id,string ticket)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "RecordOpenIdAccount");
            ApplicationDataContainer localSettings = Windows.Storage.ApplicationData.Current.LocalSettings;
            localSettings.Values["login_type"] = GOOGLE_LOGIN;
            localSettings.Values["openid_uid"] = id;
            localSettings.Values["openid_email"] = email;
            localSettings.Values["openid_type"] = platform;
            localSettings.Values["HasPassword"] = false;
            localSettings.Values["NickName"] = LoginData.GetInstance().NickName;
            localSettings.Values["UserImageUrl"] = LoginData.GetInstance().UserImageUrl;
            localSettings.Values["Account"] = LoginData.GetInstance().Account;
            localSettings.Values["FirstName"] = LoginData.GetInstance().FirstName;
            localSettings.Values["LastName"] = LoginData.GetInstance().LastName;
            localSettings.Values["Address"] = LoginData.GetInstance().Address;
            localSettings.Values["City"] = LoginData.GetInstance().City;
            localSettings.Values["State"] = LoginData.GetInstance().StateId;
            localSettings.Values["Gender"] = LoginData.GetInstance().Gender;
            localSettings.Values["Education"] = LoginData.GetInstance().Education;
            localSettings.Values["Profession"] = LoginData.GetInstance().Professional;
            localSettings.Values["PostalCode"] = LoginData.GetInstance().Zipcode;
            if (LoginData.GetInstance().GetDictionary().ContainsKey("email"))
            {
                localSettings.Values["email"] = LoginData.GetInstance().GetDictionary()["email"];
            }
            localSettings.Values["country"] = LoginData.GetInstance().Country;
            localSettings.Values["birthdate"] = LoginData.GetInstance().Birthday;
            localSettings.Values["mobile"] = LoginData.GetInstance().Mobile;
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "RecordOpenIdAccount");
        }

        /// <summary>
        /// Requests the signed-in user's profile from the server for the region and stores it in
        /// LoginData through ConvertUserDataToDic. A JSON parse failure throws
        /// HttpResponseException and any other status throws IncorrectResponseStatusException, so a
        /// sign-in caller fails before it stores any ids.
        /// </summary>
        private async Task UpdateMemberInfo(string ticket, string ticket_region = "")
        {
            string cur_ticket_region = string.IsNullOrEmpty(ticket_region) ? CountryParams.RegionCode.CurrentRegion.ISO3CountryCode : ticket_region;
            var respData = await m_SsoUserDataManager.RequestUserDataAsync(cur_ticket_region);
            if (respData.Key.StatusCode != ASRESPONSESTATUS.Success)
            {
                if (respData.Key.StatusCode == ASRESPONSESTATUS.GetBRIVERIAResponseFailedDueToJsonParseFailed)
                {
                    throw new HttpResponseException(System.Net.HttpStatusCode.BadRequest, respData.Key.Message);
                }
                throw new IncorrectResponseStatusException(respData.Key.StatusCode.ToString(), respData.Key.Message);
            }
            WriteDebugLogInternal("RequestUserDataAsync : " + JsonConvert.SerializeObject(respData.Value), "UpdateMemberInfo");

            Dictionary<string, string> map = ConvertUserDataToDic(respData.Value);
            LoginData.GetInstance().SetDictionary(map);
        }

        /// <summary>
        /// Stores a profile the caller already holds, without a server request.
        /// </summary>
        private async Task UpdateMemberInfo(UserData userData)
        {
            Dictionary<string, string> map = ConvertUserDataToDic(userData);
            LoginData.GetInstance().SetDictionary(map);
        }


        /// <summary>
        /// isLogin is set before the event, so handlers already see the signed-in state.
        /// </summary>
        private void LoginSuccess(LoginSuccessEventArg arg)
        {
            LoginData.isLogin = true;
            LoginSuccessEvent?.Invoke(this, arg);
        }

        private void LoginFail(Exception e)
        {
            LoginFailEvent?.Invoke(this, e);
        }
        #endregion
        
        #region getData
        public Dictionary<string, string> GetUserData2()
        {
            return LoginData.GetInstance().GetDictionary();
        }

        /// <summary>
        /// Restores a session from stored values without a server call. Nothing is written to
        /// LocalSettings and no event is raised.
        /// </summary>
        public void SetUserData(string cusid, string ticket, Dictionary<string, string> dict)
        {
            LoginData.GetInstance().SetDictionary(dict);
            LoginData.GetInstance().CusID = cusid;
            LoginData.GetInstance().Ticket = ticket;
        }

        /// <summary>
        /// Builds a JObject from LoginData and renames some fields: CusID becomes CusId, Country
        /// becomes Region, StateId becomes State and Zipcode becomes PostalCode. JObject.Add throws
        /// on a duplicate name, so each property can be added only once.
        /// </summary>
        public JObject GetUserData()
        {
            JObject result = new JObject();
            LoginData data = LoginData.GetInstance();
            //get data from data object
            result.Add("Login", data.Account);
            result.Add("NickName", data.NickName);
            result.Add("EMail", data.EMail);
            result.Add("FirstName", data.FirstName);
            result.Add("LastName", data.LastName);

            result.Add("CusId", data.CusID);
            result.Add("Ticket", data.Ticket);
            result.Add("Region", data.Country);
            // An empty or whitespace UserImageUrl gives an empty string. Otherwise the stored file
            // name is appended to the region's account address, formatted with MSG_isDev, followed
            // by the pic handler path with a medium size.
            result.Add("UserImageUrl", string.IsNullOrWhiteSpace(data.UserImageUrl)?string.Empty:String.Format(CountryParams.RegionCode.CurrentRegion.AccountURL, MSGSetting.MSG_isDev) + "/utilities/pic.ashx?s=medium&f=" + data.UserImageUrl);
            result.Add("Birthday", data.Birthday);
            result.Add("Address", data.Address);
            result.Add("City", data.City);
            result.Add("State", data.StateId);
            result.Add("Gender", data.Gender);
            result.Add("Education", data.Education);
            result.Add("Profession", data.Professional);
            result.Add("PostalCode", data.Zipcode);
            result.Add("Phone", data.Phone);
            result.Add("HasPassword", data.HasPassword);
            return result;
        }

        /// <summary>
        /// Applies a partial profile to both LocalSettings and LoginData one key at a time. Each
        /// field present in obj is updated in both places, and absent fields are left alone. Keys
        /// must match exactly, including "Birthdate" and "Professional". An exception stops the
        /// remaining fields and is only logged, so fields applied before it stay applied.
        /// </summary>
        private void _ApplyUpdatedProfile(JObject obj)
        {
            var result = obj;
            ApplicationDataContainer localSettings = Windows.Storage.ApplicationData.Current.LocalSettings;
            try
            {
                String Value;
                if (obj.ContainsKey("first_name"))
                {
                    Value = result.Value<string>("first_name");
                    localSettings.Values["FirstName"] = Value;
                    LoginData.GetInstance().FirstName = Value;
                }
                if (obj.ContainsKey("last_name"))
                {
                    Value = result.Value<string>("last_name");
                    localSettings.Values["LastName"] = Value;
                    LoginData.GetInstance().LastName = Value;
                }
                if (obj.ContainsKey("title"))
                {
                    Value = result.Value<string>("title");
                    localSettings.Values["Gender"] = Value;
                    LoginData.GetInstance().Gender = Value;
                }
                if (obj.ContainsKey("Birthdate"))
                {
                    Value = result.Value<string>("Birthdate");
                    localSettings.Values["birthdate"] = Value;
                    LoginData.GetInstance().Birthday = Value;
                }
                if (obj.ContainsKey("city"))
                {
                    Value = result.Value<string>("city");
                    localSettings.Values["City"] = Value;
                    LoginData.GetInstance().City = Value;
                }
                if (obj.ContainsKey("state"))
                {
                    Value = result.Value<string>("state");
                    localSettings.Values["State"] = Value;
                    LoginData.GetInstance().StateId = Value;
                }
                if (obj.ContainsKey("country"))
                {
                    Value = result.Value<string>("country");
                    localSettings.Values["country"] = Value;
                    LoginData.GetInstance().Country = Value;
                }
                if (obj.ContainsKey("zipcode"))
                {
                    Value = result.Value<string>("zipcode");
                    localSettings.Values["PostalCode"] = Value;
                    LoginData.GetInstance().Zipcode = Value;
                }
                if (obj.ContainsKey("addr1"))
                {
                    Value = result.Value<string>("addr1");
                    localSettings.Values["Address"] = Value;
                    LoginData.GetInstance().Address = Value;
                }
                if (obj.ContainsKey("education"))
                {
                    Value = result.Value<string>("education");
                    localSettings.Values["Education"] = Value;
                    LoginData.GetInstance().Education = Value;
                }
                if (obj.ContainsKey("Professional"))
                {
                    Value = result.Value<string>("Professional");
                    localSettings.Values["Profession"] = Value;
                    LoginData.GetInstance().Professional = Value;
                }
                if (obj.ContainsKey("nick_name"))
                {
                    Value = result.Value<string>("nick_name");
                    localSettings.Values["NickName"] = Value;
                    LoginData.GetInstance().NickName = Value;
                }
                if (obj.ContainsKey("mobile"))
                {
                    Value = result.Value<string>("mobile");
                    localSettings.Values["mobile"] = Value;
                    LoginData.GetInstance().Mobile = Value;
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "_ApplyUpdatedProfile");
            }
        }

        /// <summary>
        /// Asks the server, through the GetSSOLoginURL request, for a URL built from url, but only
        /// when ticket equals LoginData's current ticket; otherwise url is returned unchanged.
        /// Status "12" triggers a ticket refresh: a successful refresh raises TicketRefreshedEvent
        /// and stops the loop, and a failed one moves to the next pass. Any other status stops the
        /// loop, other exceptions move to the next pass, and url is returned when the loop ends.
        /// For example, status "12" followed by a good refresh returns url after one pass.
        /// </summary>
        public async Task<string> GetSSOLoginURL(string cusid, string ticket, string url, string ticket_region = "")
        {
            string cur_ticket_region = string.IsNullOrEmpty(ticket_region) ? CountryParams.RegionCode.CurrentRegion.ISO3CountryCode : ticket_region;
            if (ticket != LoginData.GetInstance().Ticket)
            {
                return url;
            }

            string newURL = url;
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    // ApiUtility.GetResults throws on failure, and the catch clauses below decide
                    // whether another pass runs.
                    return await ApiUtility.GetResults<string>(new GetSSOLoginURL(ticket, url));
                }
                catch (IncorrectResponseStatusException e0)
                {
                    if (e0.StatusCode == "12")
                    {
                        try
                        {
                            string latestTicket = string.Empty;

                            var resultTicketKeyValue = await m_SsoTicketManager.RefreshTicket(cur_ticket_region);
                            if (resultTicketKeyValue.Key.StatusCode == ASRESPONSESTATUS.Success)
                            {
                                latestTicket = resultTicketKeyValue.Value;
                            }
                            else
                            {
                                throw new IncorrectResponseStatusException(resultTicketKeyValue.Key.StatusCode.ToString(), resultTicketKeyValue.Key.Message);
                            }
                            // succeed to refresh ticket
                            TicketRefreshedEvent?.Invoke(this, latestTicket);
                        }
                        catch (System.Exception ex0)
                        {
                            CydaVia.Utils.FileLogger3.WriteApiExceptionLog(ex0, "Refresh Ticket error in GetSSOLoginURL", "GetSSOLoginURL");
                            continue;
                        }
                        break;
                    }
                    else
                    {
                        CydaVia.Utils.FileLogger3.WriteApiExceptionLog(e0, "Refresh Ticket error in GetSSOLoginURL", "GetSSOLoginURL");
                        break;
                    }
                }
                catch (System.Exception ex1)
                {
                    CydaVia.Utils.FileLogger3.WriteApiExceptionLog(ex1, "Refresh Ticket error in GetSSOLoginURL", "GetSSOLoginURL");
                    continue;
                }
            }
            return newURL;
        }

        /// <summary>
        /// Same flow as GetSSOLoginURL, with the region fixed to "CHN" and the GetSSOLoginURLCN
        /// request.
        /// </summary>
        public async Task<string> GetSSOCnLoginURL(string cusid, string ticket, string url)
        {
            string cur_ticket_region = "CHN";
            if (ticket != LoginData.GetInstance().Ticket)
            {
                return url;
            }

            string newURL = url;
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    return await ApiUtility.GetResults<string>(new GetSSOLoginURLCN(ticket, url));
                }
                catch (IncorrectResponseStatusException e0)
                {
                    if (e0.StatusCode == "12")
                    {
                        try
                        {
                            string latestTicket = string.Empty;

                            var resultTicketKeyValue = await m_SsoTicketManager.RefreshTicket(cur_ticket_region);
                            if (resultTicketKeyValue.Key.StatusCode == ASRESPONSESTATUS.Success)
                            {
                                latestTicket = resultTicketKeyValue.Value;
                            }
                            else
                            {
                                throw new IncorrectResponseStatusException(resultTicketKeyValue.Key.StatusCode.ToString(), resultTicketKeyValue.Key.Message);
                            }
                            // succeed to refresh ticket
                            TicketRefreshedEvent?.Invoke(this, latestTicket);
                        }
                        catch (System.Exception ex0)
                        {
                            CydaVia.Utils.FileLogger3.WriteApiExceptionLog(ex0, "Refresh Ticket error in GetSSOLoginURL", "GetSSOCnLoginURL");
                            continue;
                        }
                        break;
                    }
                    else
                    {
                        CydaVia.Utils.FileLogger3.WriteApiExceptionLog(e0, "Refresh Ticket error in GetSSOLoginURL", "GetSSOCnLoginURL");
                        break;
                    }
                }
                catch (System.Exception ex1)
                {
                    CydaVia.Utils.FileLogger3.WriteApiExceptionLog(ex1, "Refresh Ticket error in GetSSOLoginURL", "GetSSOCnLoginURL");
                    continue;
                }
            }
            return newURL;
        }

        /// <summary>
        /// Puts the ticket and new password into a JObject under "Ticket" and "passwd" and sends it
        /// through UppRegProfile, which keeps passwd out of its debug log.
        /// </summary>
        public async Task UpdateMemberPassword(string ticket, string pwd, string ticket_region = "")
        {
            string cur_ticket_region = string.IsNullOrEmpty(ticket_region) ? CountryParams.RegionCode.CurrentRegion.ISO3CountryCode : ticket_region;
            JObject obj = new JObject
            (
                new JProperty("Ticket", ticket),
                new JProperty("passwd", pwd)
            );

            await UppRegProfile(obj, cur_ticket_region);
        }

        /// <summary>
        /// Sends profile edits, retrying up to 3 times. On
        /// BRIVERIAServerNotFoundCorrectCustomerInfo, the ticket is refreshed and written to
        /// LoginData and to obj["Ticket"] (only if obj has that key), and then the edit is resent.
        /// Every other failure is rethrown to the caller. If every pass ends in a successful
        /// refresh but a failed edit, the method returns without an exception and without raising
        /// UserProfileUpdateEvent.
        /// </summary>
        public async Task UppRegProfile(JObject obj, string ticket_region = "")
        {
            // The log copy is a deep clone, so removing passwd from it leaves obj unchanged.
            var logObj = (JObject)obj.DeepClone();
            logObj.Remove("passwd");
            WriteDebugLogInternal("UppRegProfile: " + logObj.ToString(), "UppRegProfile");
            string cur_ticket_region = string.IsNullOrEmpty(ticket_region) ? CountryParams.RegionCode.CurrentRegion.ISO3CountryCode : ticket_region;

            for (int i = 0; i < 3; i++)
            {
                try
                {
                    // The UserData is rebuilt from obj on every pass, after any refresh has
                    // changed obj.
                    UserData userData = ConvertJsonToUserData(obj);
                    var resultStatus = await m_SsoUserDataManager.EditUserInformationAsync(cur_ticket_region, userData);
                    if (resultStatus.StatusCode != ASRESPONSESTATUS.Success)
                    {
                        if (resultStatus.StatusCode == ASRESPONSESTATUS.GetBRIVERIAResponseFailedDueToJsonParseFailed)
                        {
                            throw new HttpResponseException(System.Net.HttpStatusCode.BadRequest, resultStatus.Message);
                        }
                        throw new IncorrectResponseStatusException(resultStatus.StatusCode.ToString(), resultStatus.Message);
                    }
                    UserProfileUpdateEvent?.Invoke(this, LoginData.GetInstance().CusID);
                    break;
                }
                catch (IncorrectResponseStatusException e0)
                {
                    if (e0.StatusCode == ASRESPONSESTATUS.BRIVERIAServerNotFoundCorrectCustomerInfo.ToString())
                    {
                        try
                        {
                            string latestTicket = string.Empty;

                            var resultTicketKeyValue = await m_SsoTicketManager.RefreshTicket(cur_ticket_region);
                            if (resultTicketKeyValue.Key.StatusCode == ASRESPONSESTATUS.Success)
                            {
                                latestTicket = resultTicketKeyValue.Value;
                            }
                            else
                            {
                                throw new IncorrectResponseStatusException(resultTicketKeyValue.Key.StatusCode.ToString(), resultTicketKeyValue.Key.Message);
                            }
                            // succeed to refresh ticket
                            LoginData.GetInstance().Ticket = latestTicket;
                            TicketRefreshedEvent?.Invoke(this, latestTicket);
                            if (obj.ContainsKey("Ticket"))
                            {
                                obj["Ticket"] = latestTicket;
                            }
                        }
                        catch (IncorrectResponseStatusException e1)
                        {
                            if (e1.StatusCode == ASRESPONSESTATUS.SSOTicketIsNotOnline.ToString())
                            {
                                TicketRefreshedInvalid?.Invoke(this, e1.Message);
                            }
                            throw e1;
                        }
                        catch (System.Exception ex)
                        {
                            throw ex;
                        }
                    }
                    else
                    {
                        throw e0;
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }
        
        /// <summary>
        /// Requests a mobile verification code for the number and country abbreviation. It returns
        /// the library result converted to a Newtonsoft JObject by JsonUtils.ToNtObject, and throws
        /// on any status other than Success.
        /// </summary>
        public async Task<JObject> GetValidateCode(string mobile, string countryabbr, int smstype, string checkcode)
        {
            var retKeyValue = await m_SsoAccountManager.GetMobileVerifyCodeAsync(mobile, countryabbr, null);
            var resultData = retKeyValue.Value;

            if (retKeyValue.Key.StatusCode != ASRESPONSESTATUS.Success)
            {
                if (retKeyValue.Key.StatusCode == ASRESPONSESTATUS.GetBRIVERIAResponseFailedDueToJsonParseFailed)
                {
                    throw new HttpResponseException(System.Net.HttpStatusCode.BadRequest, retKeyValue.Key.Message); ;
                }
                else
                {
                    throw new IncorrectResponseStatusException(retKeyValue.Key.StatusCode.ToString(), retKeyValue.Key.Message);
                }
            }

            return JsonUtils.ToNtObject(resultData);
        }

        /// <summary>
        /// Checks a received code for the number, converting the JObject cookie to the library's
        /// JSON type first. It returns the library's bool on Success and throws on any other
        /// status. A null cookie throws at the debug log line, before the library is called.
        /// </summary>
        public async Task<bool> VerifyMobileCode(string Mobile, string Countryabbr, string validateCode, JObject cookie)
        {

            WriteDebugLogInternal("VerifyMobileCode: " + Mobile + ", " + Countryabbr + ", " + validateCode + ", "+ cookie.ToString() ,"VerifyMobileCode");
            var retKeyValue = await m_SsoAccountManager.VerifyMobileByVerifyCodeAsync(Mobile, validateCode, JsonUtils.FromNtObject(cookie), Countryabbr);

            if (retKeyValue.Key.StatusCode != ASRESPONSESTATUS.Success)
            {
                if (retKeyValue.Key.StatusCode == ASRESPONSESTATUS.GetBRIVERIAResponseFailedDueToJsonParseFailed)
                {
                    throw new HttpResponseException(System.Net.HttpStatusCode.BadRequest, retKeyValue.Key.Message); ;
                }
                else
                {
                    throw new IncorrectResponseStatusException(retKeyValue.Key.StatusCode.ToString(), retKeyValue.Key.Message);
                }
            }
            WriteDebugLogInternal("VerifyMobileByVerifyCodeAsync : " + JsonConvert.SerializeObject(retKeyValue.Value)  , "VerifyMobileCode");
            return retKeyValue.Value;
        }

        /// <summary>
        /// Returns the library's string result for the account check on Success. Otherwise it
        /// throws IncorrectResponseStatusException, with no separate case for JSON parse failures.
        /// </summary>
        public async Task<string> CkBriveriaAccount(string account, string ticket_region)
        {
            var result = await m_SsoAccountManager.CheckBriveriaAccount(account, ticket_region);
            if (result.Key.StatusCode == ASRESPONSESTATUS.Success)
            {
                WriteDebugLogInternal("CheckBriveriaAccount : " + JsonConvert.SerializeObject(result.Value), "CkBriveriaAccount");
                return result.Value;
            }
            else
            {
                throw new IncorrectResponseStatusException(result.Key.StatusCode.ToString(), result.Key.Message);
            }
        }

        #endregion

        #region SignUp

        /// <summary>
        /// Builds sign-up parameters from the form JSON. When openid_uid is present, the open-ID
        /// uid and type are set. An unknown or missing openid_type becomes GENERIC, because a
        /// switch on a null string matches no case and goes to default. The password is read from
        /// passwd in both branches, and the two privacy confirmations are always set to true.
        /// </summary>
        private RegisterParameterSetting ConvertJsonToRegisterParameter(JObject jo)
        {
            RegisterParameterSetting setting = new RegisterParameterSetting();
            setting.Account = jo.Value<string>("login");
            if (jo.ContainsKey("openid_uid"))
            {
                setting.OpenIDUID = jo.Value<string>("openid_uid");
                var type = jo.Value<string>("openid_type");
                switch (type)
                {
                    case Platform_Google:
                        setting.OpenIDType = LOGINTYPE.GOOGLE;
                        break;
                    case Platform_Facebook:
                        setting.OpenIDType = LOGINTYPE.FACEBOOK;
                        break;
                    case Platform_QQ:
                        setting.OpenIDType = LOGINTYPE.QQ;
                        break;
                    case Platform_Weibo:
                        setting.OpenIDType = LOGINTYPE.WEIBO;
                        break;
                    case Platform_Weixin:
                        setting.OpenIDType = LOGINTYPE.WECHAT;
                        break;
                    case Platform_Line:
                        setting.OpenIDType = LOGINTYPE.LINE;
                        break;
                    case Platform_AppleID:
                        setting.OpenIDType = LOGINTYPE.APPLEID;
                        break;
                    default:
                        setting.OpenIDType = LOGINTYPE.GENERIC;
                        break;
                }
                setting.Password = jo.Value<string>("passwd");
            }
            else
            {
                setting.Password = jo.Value<string>("passwd");
            }
            // birthdate is required: a missing key passes null to DateTimeOffset.Parse, which
            // throws. The text is read with en-US rules, month first.
            setting.BirthDate = DateTimeOffset.Parse(jo.Value<string>("birthdate"), new CultureInfo("en-US"));
            setting.IsConfirmedASUSPP = true;
            setting.IsConfirmedBRIVERIACloudPP = true;
            // Only the exact string "1" counts as consent; "0", "true" or a missing key give
            // false.
            setting.IsConfirmedReceiveBRIVERIAInfo = jo.Value<string>("c_01") == "1" ? true : false;
            setting.IsConfirmedReceiveBRIVERIACloudInfo = jo.Value<string>("Cloud_edm") == "1" ? true : false;
            setting.Region = jo.Value<string>("country");
            return setting;

        }
        
        /// <summary>
        /// Registers a member for the region. The parameters are serialized for the debug log with
        /// the Password property removed. jo is parsed before the try block, so malformed input
        /// throws without the "Sso SignUp" log entry.
        /// </summary>
        public async Task SignUp(JObject jo, string ticket_region)
        {

            WriteLogInternal("will sso register for: " + ticket_region, "SignUp");
            var parameter = ConvertJsonToRegisterParameter(jo);
            JObject parameterLog = JObject.FromObject(parameter);
            parameterLog.Remove("Password");
            WriteDebugLogInternal("SignUp parameter: " + parameterLog.ToString(), "SignUp");
            try
            {
                var result = await m_SsoAccountManager.RegisterMemberAsync(ticket_region, parameter);
                if (result.Key.StatusCode != ASRESPONSESTATUS.Success)
                {
                    if (result.Key.StatusCode == ASRESPONSESTATUS.GetBRIVERIAResponseFailedDueToJsonParseFailed)
                    {
                        throw new HttpResponseException(System.Net.HttpStatusCode.BadRequest, result.Key.Message); ;
                    }
                    else
                    {
                        throw new IncorrectResponseStatusException(result.Key.StatusCode.ToString(), result.Key.Message);
                    }
                }
                WriteDebugLogInternal("RegisterMemberAsync : " + JsonConvert.SerializeObject(result.Value), "SignUp");
            }
            catch (Exception e)
            {
                WriteExceptionLogInternal(e, "Sso SignUp");
                throw e;
            }
        }

        #endregion SignUp

        /// <summary>
        /// Changes the password of the signed-in account for the region; the passwords are not
        /// written to any log. Failures are logged under a short tag and rethrown.
        /// </summary>
        public async Task ChangePassword( string orignalPassword, string newPassword, string ticket_region="")
        {
            WriteDebugLogInternal("ChangePassword", "ChangePassword");
                string cur_ticket_region = string.IsNullOrEmpty(ticket_region) ? CountryParams.RegionCode.CurrentRegion.ISO3CountryCode : ticket_region;

                try
                {
                    var resultChangePassword = await m_SsoUserDataManager.ChangePasswordAsync(cur_ticket_region, orignalPassword, newPassword);
                    if (resultChangePassword.Key.StatusCode != ASRESPONSESTATUS.Success)
                    {
                    if (resultChangePassword.Key.StatusCode == ASRESPONSESTATUS.GetBRIVERIAResponseFailedDueToJsonParseFailed)
                    {
                        throw new HttpResponseException(System.Net.HttpStatusCode.BadRequest, resultChangePassword.Key.Message); ;
                    }
                    else
                    {
                        throw new IncorrectResponseStatusException(resultChangePassword.Key.StatusCode.ToString(), resultChangePassword.Key.Message);
                    }
                }
                    WriteDebugLogInternal("ChangePasswordAsync : " +resultChangePassword.Value, "ChangePassword");
                }
                catch (Exception e)
                {
                    WriteExceptionLogInternal(e, "Sso CW");
                    throw e;
                }
        }

        /// <summary>
        /// Fetches the SSO accounts for the region, replaces both cached lists with the result, and
        /// returns the result as a JObject. On failure the old lists are kept and the exception is
        /// rethrown.
        /// </summary>
        public async Task<JObject> GetSsoAccountList(string ticket_region)
        {
            WriteDebugLogInternal("GetSsoAccountList: " + ticket_region, "GetSsoAccountList");
            try {

                var result = await m_SsoAccountManager.GetSSOAccountInfoCollectionAsync(ticket_region);
                if (result.Key.StatusCode != ASRESPONSESTATUS.Success)
                {
                    if (result.Key.StatusCode == ASRESPONSESTATUS.GetBRIVERIAResponseFailedDueToJsonParseFailed)
                    {
                        throw new HttpResponseException(System.Net.HttpStatusCode.BadRequest, result.Key.Message); ;
                    }
                    else
                    {
                         throw new IncorrectResponseStatusException(result.Key.StatusCode.ToString(), result.Key.Message);
                    }
                }
                WriteDebugLogInternal("GetSSOAccountInfoCollectionAsync : " + JsonConvert.SerializeObject(result.Value) , "GetSsoAccountList");
                
                // ToList builds new lists, so later changes to the library's collections do not
                // alter these caches.
                m_AllSsoAccounts = result.Value.SSOAccountList.ToList(); 
                m_LogoutSsoAccounts = result.Value.RecentlyLogoutAccountList.ToList();
                return JObject.FromObject( result.Value);
            }
            catch(Exception e)
            {
                WriteExceptionLogInternal(e, "Sso Account List");
                throw e;
            }
        }

        /// <summary>
        /// Deserializes the JSON into an SSOAccountInfo and signs in with it through the overload
        /// that takes that type.
        /// </summary>
        public async Task BriveriaSSOLogin(JObject ssoData, string ticket_region, bool bProvier)
        {
            SSOAccountInfo sso = JsonConvert.DeserializeObject<SSOAccountInfo>(ssoData.ToString());
            await BriveriaSSOLogin(sso, ticket_region, bProvier);
        }

        /// <summary>
        /// Adopts the given customer id and ticket without a login request. The profile is
        /// requested for the region and stored in LoginData, the account is saved under the
        /// profile's LoginAccount, and LoginSuccessEvent is raised.
        /// </summary>
        public async Task BriveriaFakeSSOLogin(string cusid, string ticket, string ticket_region, bool bProvier)
        {
            try
            {
                WriteDebugLogInternal("BriveriaFakeSSOLogin", "BriveriaFakeSSOLogin");
                String userticket = ticket;
                String userid = cusid;

                var userData = await m_SsoUserDataManager.RequestUserDataAsync(ticket_region);
                var _result = userData.Value;
                await UpdateMemberInfo(userData.Value);
                LoginData.GetInstance().CusID = userid;
                LoginData.GetInstance().Ticket = userticket;

                await RecordAccount(_result.LoginAccount, userid, userticket);
                WriteLogInternal("BriveriaFakeSSOLogin: Record Account OK");
                LoginSuccessEventArg resultevent = new LoginSuccessEventArg(LoginData.GetInstance().CusID, LoginData.GetInstance().Ticket, LoginData.GetInstance().NickName, true, null);
                LoginSuccess(resultevent);
            }

            catch (Exception e)
            {
                WriteExceptionLogInternal(e, "BriveriaFakeSSOLogin Login");
                throw e;
            }
        }

        /// <summary>
        /// Finds the account in m_AllSsoAccounts. When nothing matches, null is passed on, and
        /// BriveriaSSOLogin logs "ssoData is null" before it calls the library.
        /// </summary>
        public async Task BriveriaSSOLogin(string cusid, string ticket, string ticket_region, bool bProvier)
        {
            try
            {
                SSOAccountInfo sso = m_AllSsoAccounts.Find(item => { return ((item.CUSID==cusid) && (item.Ticket==ticket) && (item.Ticket_Region==ticket_region));  });

                await BriveriaSSOLogin(sso, ticket_region, bProvier);
            }
            catch(Exception e)
            {
                WriteExceptionLogInternal(e, "BriveriaSSOLogin2");
                throw e;
            }
        }

        /// <summary>
        /// Signs in with an account already known to the SSO service. The saved account name comes
        /// from the result's userdata.LoginAccount, and isProvider in the event comes from the
        /// result, not from bProvier. Failures are logged and rethrown without LoginFailEvent.
        /// </summary>
        public async Task BriveriaSSOLogin(SSOAccountInfo ssoData, string ticket_region, bool bProvier)
        {
            WriteDebugLogInternal("BriveriaSSOLogin: " + ((ssoData == null) ? "ssoData is null" : ssoData.ToString()) + ", " + ticket_region);
            try
            {
                var loginResult = await m_SsoAccountManager.BriveriaSSOLoginAsync(ssoData, ticket_region, bProvier, "");
                if (loginResult.Key.StatusCode != ASRESPONSESTATUS.Success)
                {
                    if (loginResult.Key.StatusCode == ASRESPONSESTATUS.GetBRIVERIAResponseFailedDueToJsonParseFailed)
                    {
                        throw new HttpResponseException(System.Net.HttpStatusCode.BadRequest, loginResult.Key.Message); ;
                    }
                    else
                    {
                        throw new IncorrectResponseStatusException(loginResult.Key.StatusCode.ToString(), loginResult.Key.Message);
                    }
                }
                WriteDebugLogInternal("BriveriaSSOLoginAsync : " + JsonConvert.SerializeObject(loginResult.Value), "BriveriaSSOLogin");
                String userticket = loginResult.Value.ticket;
                String userid = loginResult.Value.cusid;
                var userData = loginResult.Value.userdata;
                await UpdateMemberInfo(userData);
                LoginData.GetInstance().CusID = userid;
                LoginData.GetInstance().Ticket = userticket;

                await RecordAccount(loginResult.Value.userdata.LoginAccount, userid, userticket);
                WriteLogInternal("Record Account OK", "BriveriaSSOLogin");
                LoginSuccessEventArg resultevent = new LoginSuccessEventArg(LoginData.GetInstance().CusID, LoginData.GetInstance().Ticket, LoginData.GetInstance().NickName, true, null, isProvider: loginResult.Value.IsProvider);
                LoginSuccess(resultevent);
            }
            catch (Exception e)
            {
                WriteExceptionLogInternal(e, "Sso Login");
                throw e;
            }
        }

        /// <summary>
        /// Signs in with the account the library remembers for the region. The success steps are
        /// the same as in BriveriaSSOLogin, and failures are logged and rethrown without
        /// LoginFailEvent.
        /// </summary>
        public async Task BriveriaSSOAutoLogin(string ticket_region)
        {
            WriteDebugLogInternal("BriveriaSSOAutoLogin: " + ticket_region, "BriveriaSSOAutoLogin");
            try
            {
                var loginResult = await m_SsoAccountManager.AutoLoginByLoginAccountAsync(ticket_region);
                if (loginResult.Key.StatusCode != ASRESPONSESTATUS.Success)
                {
                    if (loginResult.Key.StatusCode == ASRESPONSESTATUS.GetBRIVERIAResponseFailedDueToJsonParseFailed)
                    {
                        throw new HttpResponseException(System.Net.HttpStatusCode.BadRequest, loginResult.Key.Message); ;
                    }
                    else
                    {
                        throw new IncorrectResponseStatusException(loginResult.Key.StatusCode.ToString(), loginResult.Key.Message);
                    }
                }
                WriteDebugLogInternal("AutoLoginByLoginAccountAsync : " + JsonConvert.SerializeObject(loginResult.Value), "BriveriaSSOAutoLogin");
                String userticket = loginResult.Value.ticket;
                String userid = loginResult.Value.cusid;
                var userData = loginResult.Value.userdata;
                await UpdateMemberInfo(userData);
                LoginData.GetInstance().CusID = userid;
                LoginData.GetInstance().Ticket = userticket;

                await RecordAccount(loginResult.Value.userdata.LoginAccount, userid, userticket);
                WriteLogInternal("Record Account OK", "BriveriaSSOAutoLogin");
                LoginSuccessEventArg resultevent = new LoginSuccessEventArg(LoginData.GetInstance().CusID, LoginData.GetInstance().Ticket, LoginData.GetInstance().NickName, true, null, isProvider: loginResult.Value.IsProvider);
                LoginSuccess(resultevent);
            }
            catch(Exception e)
            {
                WriteExceptionLogInternal(e, "Sso AutoLogin");
                throw e;
            }
        }

        /// <summary>
        /// Writes the age limits to AgeLimits.bin in the local data folder as JSON; for example
        /// {"DEU":16} is written as {"AgeLimits":[{"Location":"DEU","Age":16}]}. A null or empty
        /// dictionary returns early and keeps the old file. Errors are only logged.
        /// </summary>
        private void RefreshCachedAgeLimits(Dictionary<string, int> agelimits)
        {
            Dictionary<string, int> result = new Dictionary<string, int>();
            try
            {
                if ((agelimits == null) || (agelimits.Count <= 0))
                {
                    return;
                }
                string filestring = string.Empty;
                //write to local file
                JsonObject ageLimitsObject = new JsonObject();
                JsonArray jArray = new JsonArray();

                foreach (string location in agelimits.Keys)
                {
                    var ageLimit = new JsonObject();
                    ageLimit.SetNamedValue("Location", JsonValue.CreateStringValue(location));
                    ageLimit.SetNamedValue("Age", JsonValue.CreateNumberValue(agelimits[location]));
                    jArray.Add(ageLimit);
                }
                ageLimitsObject.SetNamedValue("AgeLimits", jArray);
                filestring = ageLimitsObject.ToString();
                string fileName = System.IO.Path.Combine(MiscUtils.GetLocalDataPath(), @"AgeLimits.bin");
                // File.OpenWrite does not truncate, so the old file is deleted first; otherwise a
                // shorter new text would leave trailing bytes of the old one and break parsing.
                // File.Delete does nothing when the file is absent.
                System.IO.File.Delete(fileName);
                using (Stream file = File.OpenWrite(fileName))
                {
                    using (var sw = new StreamWriter(file))
                    {
                        sw.Write(filestring);
                    }
                }

            }
            catch (Exception e)
            {
                WriteExceptionLogInternal(e, "RefreshCachedAgeLimits");
            }
        }
        /// <summary>
        /// Reads AgeLimits.bin back into a dictionary. A missing file, unparsable JSON, a
        /// non-numeric Age or a duplicate Location all reach the catch, which deletes the file and
        /// returns the defaults. An empty or whitespace file returns the defaults but keeps the
        /// file.
        /// </summary>
        private Dictionary<string, int> GetCachedAgeLimits()
        {
            Dictionary<string, int> result = new Dictionary<string, int>();
            try
            {
                string fileName = System.IO.Path.Combine(MiscUtils.GetLocalDataPath(), @"AgeLimits.bin");
                string filestring = string.Empty;
                using (Stream file = File.OpenRead(fileName))
                {
                    using (var sr = new StreamReader(file))
                    {
                        filestring = sr.ReadToEnd();
                    }
                }
                if (!string.IsNullOrWhiteSpace(filestring))
                {
                    var ageLimitsObject = JsonObject.Parse(filestring);
                    var agelimitsArray = ageLimitsObject.GetNamedArray("AgeLimits");
                    if (agelimitsArray != null)
                    {
                        for (int i = 0; i < agelimitsArray.Count; i++)
                        {
                            var ageLimit = agelimitsArray[i].GetObject();
                            // Age is stored as a JSON number and cast back to int, so any fraction
                            // is dropped.
                            result.Add(ageLimit.GetNamedString("Location"), (int)ageLimit.GetNamedNumber("Age"));
                        }
                    }
                }
                else
                {
                    return GetDefaultAgeLimit();
                }
            }
            catch (Exception e)
            {
                WriteExceptionLogInternal(e, "GetCachedAgeLimits");
                //file error, so that need to clear file
                System.IO.File.Delete(System.IO.Path.Combine(MiscUtils.GetLocalDataPath(), @"AgeLimits.bin"));
                return GetDefaultAgeLimit();
            }
            return result;
        }

        /// <summary>
        /// Fixed table of region codes used when neither the server nor the cache gives limits.
        /// Each call builds a new dictionary, so a caller can change the one it gets.
        /// </summary>
        private Dictionary<string, int> GetDefaultAgeLimit()
        {
            Dictionary<string, int> result = new Dictionary<string, int>();
            result.Add("AUT", 16);
            result.Add("BEL", 16);
            result.Add("BGR", 16);
            result.Add("BRA", 18);
            result.Add("CHE", 16);
            result.Add("CHF", 16);
            result.Add("CHI", 16);
            result.Add("CHN", 14);
            result.Add("CYP", 16);
            result.Add("CZE", 16);
            result.Add("DEU", 16);
            result.Add("DNK", 16);
            result.Add("ESP", 16);
            result.Add("EST", 16);
            result.Add("FIN", 16);
            result.Add("FRA", 16);
            result.Add("FRB", 16);
            result.Add("GBR", 16);
            result.Add("GRC", 16);
            result.Add("HRV", 16);
            result.Add("HUN", 16);
            result.Add("IRL", 16);
            result.Add("ISL", 16);
            result.Add("ITA", 16);
            result.Add("KOR", 14);
            result.Add("LIE", 16);
            result.Add("LTU", 16);
            result.Add("LUX", 16);
            result.Add("LVA", 16);
            result.Add("MLT", 16);
            result.Add("NLD", 16);
            result.Add("NOR", 16);
            result.Add("POL", 16);
            result.Add("PRT", 16);
            result.Add("ROM", 16);
            result.Add("SVK", 16);
            result.Add("SVN", 16);
            result.Add("SWE", 16);
            result.Add("THA", 20);
            result.Add("UKR", 16);
            result.Add("ZAF", 18);
            return result;
        }

        /// <summary>
        /// Get age limits by region; on failure the cached (or default) limits are returned.
        /// </summary>
        public async Task<Dictionary<string, int>> GetAgeLimit(string ticket_region)
        {
            WriteDebugLogInternal("GetAgeLimit: " + ticket_region, "GetAgeLimit");
            Dictionary<string, int> ageLimitsDics = new Dictionary<string, int>();
            try
            {
                var ageLimitResult = await m_SsoAccountManager.GetAgeLimitList(ticket_region);
                if (ageLimitResult.Key.StatusCode != ASRESPONSESTATUS.Success)
                {
                    if (ageLimitResult.Key.StatusCode == ASRESPONSESTATUS.GetBRIVERIAResponseFailedDueToJsonParseFailed)
                    {
                        throw new HttpResponseException(System.Net.HttpStatusCode.BadRequest, ageLimitResult.Key.Message);
                    }
                    else
                    {
                        throw new IncorrectResponseStatusException(ageLimitResult.Key.StatusCode.ToString(), ageLimitResult.Key.Message);
                    }
                }
                WriteDebugLogInternal("GetAgeLimit : " + JsonConvert.SerializeObject(ageLimitResult.Value.Count), "GetAgeLimit");
                // Each server entry adds one region and its age. A duplicate region makes Add
                // throw, so the method falls back to the cache. An empty server list returns an
                // empty dictionary and leaves the cache file unchanged. The cache is rewritten
                // only after the whole list has been converted.
                for (int i = 0; i < ageLimitResult.Value.Count; i++)
                {
                    ageLimitsDics.Add(ageLimitResult.Value[i].region, ageLimitResult.Value[i].age);
                }
                RefreshCachedAgeLimits(ageLimitsDics);
                return ageLimitsDics;
            }
            catch (Exception e)
            {
                WriteExceptionLogInternal(e, "GetAgeLimit");
                return GetCachedAgeLimits();
            }
        }

        #region Log Util

        /// <summary>
        /// CallerMemberName fills caller with the calling method's name unless a value is passed,
        /// so WriteLogInternal("x", ClassName) tags the entry
        /// "BriveriaSsoLoginManager:BriveriaSsoLoginManager".
        /// </summary>
        private static void WriteLogInternal(string infor, [CallerMemberName] string caller = "")
        {
            FileLogger3.WriteApiLog(infor, "BriveriaSsoLoginManager:" + caller);
        }

        private static void WriteDebugLogInternal(string infor, [CallerMemberName] string caller = "")
        {
            FileLogger3.WriteApiDebugLog(infor, "BriveriaSsoLoginManager:" + caller);
        }
        /// <summary>
        /// prefix is passed to FileLogger3 unchanged, and the caller tag is built as in the two
        /// methods above.
        /// </summary>
        private static void WriteExceptionLogInternal(Exception ex, string prefix, [CallerMemberName] string caller = "")
        {
            FileLogger3.WriteApiExceptionLog(ex, prefix, "BriveriaSsoLoginManager:" + caller);
        }

        #endregion
    }
}
