// Stand-in for the vendor SSO component's account and ticket managers (namespace
// BriveriaMemberCenterModel.LoginModel). No sign-in service is present: every call answers "not signed in".
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Data.Json;
using Windows.Foundation;
using BriveriaMemberCenterModel.UserDataModel;

namespace BriveriaMemberCenterModel.LoginModel
{
    public class LoginReturnArg
    {
        public string ticket { get; set; }
        public string cusid { get; set; }
        public string ticket_region { get; set; }
        public string openiduid { get; set; }
        public string Openidemail { get; set; }
        public bool IsProvider { get; set; }
        public UserData userdata { get; set; }
    }

    public class RegisterParameterSetting
    {
        public string Account { get; set; }
        public string Password { get; set; }
        public string OpenIDUID { get; set; }
        public LOGINTYPE OpenIDType { get; set; }
        public DateTimeOffset BirthDate { get; set; }
        public bool IsConfirmedASUSPP { get; set; }
        public bool IsConfirmedBRIVERIACloudPP { get; set; }
        public bool IsConfirmedReceiveBRIVERIAInfo { get; set; }
        public bool IsConfirmedReceiveBRIVERIACloudInfo { get; set; }
        public string Region { get; set; }
    }

    public class AgeLimit
    {
        public string region { get; set; }
        public int age { get; set; }
    }

    public class AccountManager
    {
        public static AccountManager Instance { get; } = new AccountManager();

        public event EventHandler<bool> UserLogoutEvent;
        public event EventHandler<LoginReturnArg> UserLoginEvent;
        public event EventHandler<LoginReturnArg> UserLoginReplacedEvent;
        public event EventHandler<bool> SSOAccountRefreshedEvent;
        public event EventHandler<bool> RememberMeAndSSODisabledEvent;

        public void ConfigureManager(object config, object logger) { }

        public IAsyncOperation<KeyValuePair<ASResult, bool>> IsAppCanBeProvider()
        {
            return Task.FromResult(ASResult.NotSignedIn<bool>()).AsAsyncOperation();
        }

        /// <summary>No SSO service: single sign-on counts as disabled.</summary>
        public bool CheckSSOIsDisabled() { return true; }

        public bool IsPhoneLoginSupported(string region) { return false; }

        public bool CheckThirdParyLoginCanbeSupport(LOGINTYPE type) { return false; }

        private static Task<KeyValuePair<ASResult, T>> NotSignedIn<T>()
        {
            return Task.FromResult(ASResult.NotSignedIn<T>());
        }

        public Task<KeyValuePair<ASResult, string>> GetForgotPasswordUrlAsync(string regionCodeId, string ticketRegion) { return NotSignedIn<string>(); }

        public Task<KeyValuePair<ASResult, LoginReturnArg>> BriveriaNormalLoginAsync(string account, string password, string ticketRegion, bool isProvider, string appName) { return NotSignedIn<LoginReturnArg>(); }

        public Task<KeyValuePair<ASResult, LoginReturnArg>> BriveriaLoginByPhoneVerifyV2Async(string mobile, string verifyCode, JsonObject cookie, string ticketRegion, bool isProvider, string appName) { return NotSignedIn<LoginReturnArg>(); }

        public Task<KeyValuePair<ASResult, LoginReturnArg>> BriveriaLoginByPhoneVerifyAsync(string mobile, string checkCode, JsonObject cookie, string ticketRegion, bool isProvider, string appName) { return NotSignedIn<LoginReturnArg>(); }

        public Task<KeyValuePair<ASResult, LoginReturnArg>> GoogleLoginAsync(string ticketRegion, bool isProvider, string backImageFile, string backString, string redirectScheme, string a, string b, string c, ThirdPartyLoginFinnishedCallBack callback) { return NotSignedIn<LoginReturnArg>(); }

        public Task<KeyValuePair<ASResult, LoginReturnArg>> FacebookLoginAsync(string ticketRegion, bool isProvider, string a, string b, string c, ThirdPartyLoginFinnishedCallBack callback) { return NotSignedIn<LoginReturnArg>(); }

        public Task<KeyValuePair<ASResult, LoginReturnArg>> LineLoginAsync(string ticketRegion, bool isProvider, string a, ThirdPartyLoginFinnishedCallBack callback) { return NotSignedIn<LoginReturnArg>(); }

        public Task<KeyValuePair<ASResult, LoginReturnArg>> QQLoginAsync(string ticketRegion, bool isProvider, string a, ThirdPartyLoginFinnishedCallBack callback) { return NotSignedIn<LoginReturnArg>(); }

        public Task<KeyValuePair<ASResult, LoginReturnArg>> WeiBoLoginAsync(string ticketRegion, bool isProvider, string a, ThirdPartyLoginFinnishedCallBack callback) { return NotSignedIn<LoginReturnArg>(); }

        public Task<KeyValuePair<ASResult, LoginReturnArg>> WeChatLoginAsync(string ticketRegion, bool isProvider, string a, ThirdPartyLoginFinnishedCallBack callback) { return NotSignedIn<LoginReturnArg>(); }

        public Task<KeyValuePair<ASResult, LoginReturnArg>> AppleIDLoginAsync(string ticketRegion, bool isProvider, string a, ThirdPartyLoginFinnishedCallBack callback) { return NotSignedIn<LoginReturnArg>(); }

        public Task<KeyValuePair<ASResult, LoginReturnArg>> LoginByOpenIdAsync(string id, string email, LOGINTYPE type, string ticketRegion, bool isProvider, string appName) { return NotSignedIn<LoginReturnArg>(); }

        public Task<KeyValuePair<ASResult, LoginReturnArg>> BriveriaSSOLoginAsync(SSOAccountInfo account, string ticketRegion, bool isProvider, string appName) { return NotSignedIn<LoginReturnArg>(); }

        public Task<KeyValuePair<ASResult, LoginReturnArg>> AutoLoginByLoginAccountAsync(string ticketRegion) { return NotSignedIn<LoginReturnArg>(); }

        public Task<KeyValuePair<ASResult, SSOAccountInfo>> GetCurrentLoginAccountAsync(string ticketRegion) { return NotSignedIn<SSOAccountInfo>(); }

        public Task<KeyValuePair<ASResult, SSOAccountInfoCollection>> GetSSOAccountInfoCollectionAsync(string ticketRegion) { return NotSignedIn<SSOAccountInfoCollection>(); }

        public Task<ASResult> RemoveLogoutAccountAsync(SSOAccountInfo account) { return Task.FromResult(ASResult.NotSignedIn()); }

        public Task<ASResult> LogoutAccountForAllSSOProviderAsync(SSOAccountInfo account) { return Task.FromResult(ASResult.NotSignedIn()); }

        public Task<ASResult> LogoutCurrentAccountAsync(string ticketRegion) { return Task.FromResult(ASResult.NotSignedIn()); }

        public Task<ASResult> LogoutAccountAsync(SSOAccountInfo account, string appName) { return Task.FromResult(ASResult.NotSignedIn()); }

        public Task<KeyValuePair<ASResult, JsonObject>> GetMobileVerifyCodeAsync(string mobile, string countryAbbr, JsonObject cookie) { return NotSignedIn<JsonObject>(); }

        public Task<KeyValuePair<ASResult, bool>> VerifyMobileByVerifyCodeAsync(string mobile, string verifyCode, JsonObject cookie, string countryAbbr) { return NotSignedIn<bool>(); }

        public Task<KeyValuePair<ASResult, string>> CheckBriveriaAccount(string account, string ticketRegion) { return NotSignedIn<string>(); }

        public Task<KeyValuePair<ASResult, string>> RegisterMemberAsync(string ticketRegion, RegisterParameterSetting parameter) { return NotSignedIn<string>(); }

        public Task<KeyValuePair<ASResult, List<AgeLimit>>> GetAgeLimitList(string ticketRegion) { return NotSignedIn<List<AgeLimit>>(); }
    }

    public class TicketManager
    {
        public static TicketManager Instance { get; } = new TicketManager();

        public Task<KeyValuePair<ASResult, string>> RefreshTicket(string ticketRegion)
        {
            return Task.FromResult(ASResult.NotSignedIn<string>());
        }
    }
}
