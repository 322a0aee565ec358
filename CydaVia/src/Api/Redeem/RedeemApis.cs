/*
 * Four redeem calls share RedeemApiBase. Each subclass names its endpoint through ApiName and
 * builds its own body. The base Start posts that body as JSON, with the token as a bearer, to
 * RedeemApiURL + "/api/Redeem/" + ApiName, and keeps the raw reply text. GetData then parses that
 * text into the subclass's result type: RedeemLastResponse for RedeemLast and
 * RedeemRefreshAutoRenew, a list of RedeemQueryResponse for RedeemQuery, and a Windows.Data.Json
 * object for RedeemApply. GetData parses the text again on every call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CydaVia.Utils;
using Newtonsoft.Json;
using Windows.Data.Json;

namespace CydaVia.Api.Redeem
{
    /// <summary>
    /// Common part of the redeem calls: a JSON POST to the region's redeem host, path named after the
    /// call (the endpoint list is not in this snapshot), with the member's token as bearer.
    /// </summary>
    public abstract class RedeemApiBase : BaseApi
    {
        protected readonly string Token;
        /// <summary>
        /// Holds the raw reply of the last successful Start. It starts empty and is left unchanged
        /// when a post throws.
        /// </summary>
        protected string ResponseText = string.Empty;

        protected RedeemApiBase(string token)
        {
            Token = token;
        }

        /// <summary>
        /// Serves as both the last URL path segment and the name used in the debug and exception
        /// logs.
        /// </summary>
        protected abstract string ApiName { get; }

        protected abstract JsonObject GetBody();

        public override string GetApiUrl()
        {
            // Example: an ApiName of RedeemQuery gives the region's RedeemApiURL followed by
            // /api/Redeem/RedeemQuery.
            return CountryParams.RegionCode.CurrentRegion.RedeemApiURL + "/api/Redeem/" + ApiName;
        }

        public override async Task Start()
        {
            FileLogger3.WriteApiDebugLog("In", ApiName);
            try
            {
                Dictionary<string, string> headers = new Dictionary<string, string>();
                headers["Content-Type"] = "application/json";
                // The token is sent as given. A null token yields the header "Bearer " with
                // nothing after it.
                headers["Authorization"] = "Bearer " + Token;
                ResponseText = await PostHttpResponseString(GetApiUrl(), headers, GetBody().Stringify(), 15);
            }
            catch (Exception ex)
            {
                FileLogger3.WriteApiExceptionLog(ex, ApiName, "Start");
                MetroEventSource.Log.FunctionException(ApiName, ex.Message, ex.StackTrace, "Start");
                throw ex;
            }
            FileLogger3.WriteApiDebugLog("Out", ApiName);
        }
    }

    /// <summary>
    /// Posts the app name, customer id and email. Null fields are sent as empty strings.
    /// </summary>
    public class RedeemLast : RedeemApiBase
    {
        private readonly string AppName, CusId, Email;

        public RedeemLast(string appName, string cusid, string email, string token) : base(token)
        {
            AppName = appName;
            CusId = cusid;
            Email = email;
        }

        protected override string ApiName { get { return "RedeemLast"; } }

        protected override JsonObject GetBody()
        {
            JsonObject body = new JsonObject();
            body.Add("AppName", JsonValue.CreateStringValue(AppName ?? ""));
            body.Add("CusId", JsonValue.CreateStringValue(CusId ?? ""));
            body.Add("Email", JsonValue.CreateStringValue(Email ?? ""));
            return body;
        }

        public override object GetData()
        {
            return JsonConvert.DeserializeObject<RedeemLastResponse>(ResponseText);
        }
    }

    /// <summary>
    /// Sends the same fields as RedeemLast plus Platform and Region, and reads its reply with the
    /// same RedeemLastResponse type.
    /// </summary>
    public class RedeemRefreshAutoRenew : RedeemApiBase
    {
        private readonly string AppName, CusId, Email, Region;
        private readonly int Platform;

        public RedeemRefreshAutoRenew(string appName, string cusid, string email, string token, int platform, string region) : base(token)
        {
            AppName = appName;
            CusId = cusid;
            Email = email;
            Platform = platform;
            Region = region;
        }

        protected override string ApiName { get { return "RedeemRefreshAutoRenew"; } }

        protected override JsonObject GetBody()
        {
            JsonObject body = new JsonObject();
            body.Add("AppName", JsonValue.CreateStringValue(AppName ?? ""));
            body.Add("CusId", JsonValue.CreateStringValue(CusId ?? ""));
            body.Add("Email", JsonValue.CreateStringValue(Email ?? ""));
            // Platform is the only numeric field and is sent as a JSON number. The int widens to
            // double without loss.
            body.Add("Platform", JsonValue.CreateNumberValue(Platform));
            body.Add("Region", JsonValue.CreateStringValue(Region ?? ""));
            return body;
        }

        public override object GetData()
        {
            return JsonConvert.DeserializeObject<RedeemLastResponse>(ResponseText);
        }
    }

    public class RedeemQuery : RedeemApiBase
    {
        private readonly string CusId;
        private readonly JsonArray Items;

        public RedeemQuery(string cusid, string token, JsonArray items) : base(token)
        {
            CusId = cusid;
            Items = items;
        }

        protected override string ApiName { get { return "RedeemQuery"; } }

        protected override JsonObject GetBody()
        {
            JsonObject body = new JsonObject();
            body.Add("CusId", JsonValue.CreateStringValue(CusId ?? ""));
            // Items is inserted as given. A null array is sent as [], so the key is always
            // present.
            body.Add("Items", Items ?? new JsonArray());
            return body;
        }

        public override object GetData()
        {
            // The reply is read as a JSON array, and each element keeps its fields in
            // RedeemQueryResponse.Fields.
            return JsonConvert.DeserializeObject<List<RedeemQueryResponse>>(ResponseText);
        }
    }

    public class RedeemApply : RedeemApiBase
    {
        private readonly string CusId;
        private readonly JsonObject Item;

        public RedeemApply(string cusid, string token, JsonObject item) : base(token)
        {
            CusId = cusid;
            Item = item;
        }

        protected override string ApiName { get { return "RedeemApply"; } }

        protected override JsonObject GetBody()
        {
            JsonObject body = new JsonObject();
            body.Add("CusId", JsonValue.CreateStringValue(CusId ?? ""));
            // A null item is sent as {}.
            body.Add("Item", Item ?? new JsonObject());
            return body;
        }

        public override object GetData()
        {
            // Unlike the other three calls, this one parses with Windows.Data.Json.
            // JsonObject.Parse throws when the text is not a JSON object, which includes the text
            // present before any Start has succeeded.
            return JsonObject.Parse(ResponseText);
        }
    }
}
