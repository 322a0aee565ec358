/*
 * Defines two calls on the region's ASC app-service host. OneServiceToken posts an empty object,
 * and its GetData reads the "Token" string from the reply. GetSsnInfo posts a serial number with
 * an Authorization header set from its constructor. The two share no state, so any authorization
 * value that GetSsnInfo needs must be passed in by the caller.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Data.Json;

namespace CydaVia.Api.OneService
{
    /// <summary>
    /// Token of the OneService calls (on the region's ASC app-service host). GetData returns the token.
    /// </summary>
    public class OneServiceToken : JsonPostApi
    {
        protected override string ClassName { get { return "OneServiceToken"; } }

        public override string GetApiUrl()
        {
            return CountryParams.RegionCode.CurrentRegion.AscApiURL + "/OneServiceToken";
        }

        protected override JsonObject GetBody()
        {
            return new JsonObject();
        }

        public override object GetData()
        {
            // Before a Start succeeds, or when the reply has no Token key, this returns an empty
            // string instead of null.
            return ResponseData == null ? string.Empty : ResponseData.GetNamedString("Token", string.Empty);
        }
    }

    /// <summary>
    /// Serial-number info from OneService, sent with the caller's authorization value.
    /// </summary>
    public class GetSsnInfo : JsonPostApi
    {
        private readonly string Authorization;
        private readonly string Sn;

        public GetSsnInfo(string authorization, string sn)
        {
            Authorization = authorization;
            Sn = sn;
        }

        protected override string ClassName { get { return "GetSsnInfo"; } }

        public override string GetApiUrl()
        {
            return CountryParams.RegionCode.CurrentRegion.AscApiURL + "/GetSsnInfo";
        }

        protected override Dictionary<string, string> GetHeaders()
        {
            // Starts from the base headers so that Content-Type is kept, then adds Authorization.
            // A null value is sent as an empty header rather than being dropped.
            Dictionary<string, string> headers = base.GetHeaders();
            headers["Authorization"] = Authorization ?? string.Empty;
            return headers;
        }

        protected override JsonObject GetBody()
        {
            JsonObject body = new JsonObject();
            body.Add("SSN", JsonValue.CreateStringValue(Sn ?? ""));
            return body;
        }
    }
}
