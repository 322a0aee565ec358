// Stand-in for the vendor SSO component's shared model types (namespace BriveriaMemberCenterModel):
// result status, login types and SSO account records, with the members CydaVia uses.
using System;
using System.Collections.Generic;

namespace BriveriaMemberCenterModel
{
    public delegate void ThirdPartyLoginFinnishedCallBack();

    public enum ASRESPONSESTATUS
    {
        Success,
        SSOTicketIsNotOnline,
        GetBRIVERIAResponseFailedDueToJsonParseFailed,
        SSONotExistWithOpenIdForPhase2,
        BRIVERIAServerNotFoundCorrectCustomerInfo,
    }

    public enum LOGINTYPE
    {
        GENERIC,
        GOOGLE,
        FACEBOOK,
        LINE,
        QQ,
        WEIBO,
        WECHAT,
        APPLEID,
    }

    public class ASResult
    {
        public ASRESPONSESTATUS StatusCode { get; set; }
        public string Message { get; set; }

        public ASResult(ASRESPONSESTATUS statusCode, string message)
        {
            StatusCode = statusCode;
            Message = message;
        }

        /// <summary>What the stand-in answers: no signed-in session, as no SSO service is present.</summary>
        internal static ASResult NotSignedIn()
        {
            return new ASResult(ASRESPONSESTATUS.SSOTicketIsNotOnline, "Not signed in: the SSO service is not available.");
        }

        internal static KeyValuePair<ASResult, T> NotSignedIn<T>()
        {
            return new KeyValuePair<ASResult, T>(NotSignedIn(), default(T));
        }
    }

    public class AppInfo
    {
        public string AppName { get; set; }
    }

    public class SSOAccountInfo
    {
        public string CUSID { get; set; }
        public string Ticket { get; set; }
        public string Ticket_Region { get; set; }
        public List<AppInfo> AppInfoList { get; set; } = new List<AppInfo>();
    }

    public class SSOAccountInfoCollection
    {
        public List<SSOAccountInfo> SSOAccountList { get; set; } = new List<SSOAccountInfo>();
        public List<SSOAccountInfo> RecentlyLogoutAccountList { get; set; } = new List<SSOAccountInfo>();
    }
}
