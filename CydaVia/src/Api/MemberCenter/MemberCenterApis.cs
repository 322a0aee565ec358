/*
 * Defines two JsonPostApi calls to the current region's account server. The {0} in AccountURL is
 * filled with MSGSetting.MSG_isDev to pick the host. DecryptOobeData posts the user data and its
 * session key, and GetSecure0003All posts an empty object. Both return the raw reply object
 * through GetData.
 */
using Windows.Data.Json;

namespace CydaVia.Api.MemberCenter
{
    /// <summary>
    /// Asks the account server to decrypt the OOBE user data with its session key.
    /// </summary>
    public class DecryptOobeData : JsonPostApi
    {
        private readonly string UserData;
        private readonly string SessionKey;

        public DecryptOobeData(string userdata, string sessionkey)
        {
            UserData = userdata;
            SessionKey = sessionkey;
        }

        protected override string ClassName { get { return "DecryptOobeData"; } }

        public override string GetApiUrl()
        {
            return string.Format(CountryParams.RegionCode.CurrentRegion.AccountURL, MSGSetting.MSG_isDev) + "/api/DecryptOobeData";
        }

        protected override JsonObject GetBody()
        {
            JsonObject body = new JsonObject();
            // Null inputs are sent as empty strings, so the body always carries both keys.
            body.Add("userdata", JsonValue.CreateStringValue(UserData ?? ""));
            body.Add("sessionkey", JsonValue.CreateStringValue(SessionKey ?? ""));
            return body;
        }
    }

    /// <summary>
    /// The account server's "Secure0003" settings, all of them.
    /// </summary>
    public class GetSecure0003All : JsonPostApi
    {
        protected override string ClassName { get { return "GetSecure0003All"; } }

        public override string GetApiUrl()
        {
            return string.Format(CountryParams.RegionCode.CurrentRegion.AccountURL, MSGSetting.MSG_isDev) + "/api/GetSecure0003All";
        }

        protected override JsonObject GetBody()
        {
            // The call takes no parameters, but Start still needs a body to stringify, so this
            // returns an empty JSON object.
            return new JsonObject();
        }
    }
}
