/*
 * Fetches order history from a JSON service whose request and reply MMHelper wraps using
 * RequestObject.Today. The constructor prefixes the caller's AuthenticationCode with a secret.
 * Start posts the wrapped request and unwraps the reply with that same Today value. It parses the
 * reply and keeps it only when StatusCode is "P".
 */
using CydaVia.Params;
using CydaVia.Utils;
using System;
using System.Threading.Tasks;
using Windows.Data.Json;

namespace CydaVia.Api.WarrantyExtend
{
    public class GetBriveriaOrderHistory : BaseApi
    {
        private static string ClassName = "GetBriveriaOrderHistory";
        private const string ContentType = "application/json";
        private GetBriveriaOrderHistoryRequestObject RequestObject;
        private GetBriveriaOrderHistoryResponseObject ResponseObject;
        //此API有加密
        private const string ApiSecret = "YOUR_API_SECRET";
        private string authenticationCodePrefix = string.Empty;
        public GetBriveriaOrderHistory(GetBriveriaOrderHistoryRequestObject requestObj)
        {
            RequestObject = requestObj;
            var apiSecret = ApiUtility.GetApiSecret(ClassName, ApiSecret);
            authenticationCodePrefix = apiSecret.Value;
            // This changes the caller's object in place, so building a second instance from the
            // same object prepends the prefix again.
            RequestObject.AuthenticationCode = authenticationCodePrefix + RequestObject.AuthenticationCode;
        }

        public override string GetApiUrl()
        {
            #region Very Danger: Check Code Every Time Before Submit Please!
            // MMHelper.isDebug selects the fixed test base address; otherwise the current region's
            // base is used. The path is appended in both cases.
            string url = "https://uat-api.example/UAT/B2D/WEP";
            if (!MMHelper.isDebug)
                url = CountryParams.RegionCode.CurrentRegion.MMApiURL;
            #endregion
            return url + "/GetBriveriaOrderHistory";
        }

        public override object GetData()
        {
            return ResponseObject;
        }
        public async override Task Start()
        {
            FileLogger3.WriteApiLog($"In", "Start");
            try
            {
                // The same Today value must be used to wrap the request and to unwrap the reply.
                var request_json_obj = MMHelper.GetRequestJsonObject(RequestObject.ToJsonString(), RequestObject.Today);
                var responseString = MMHelper.GetDecryptedResponseString(await PostHttpResponseString(GetApiUrl(), ContentType, request_json_obj.ToString()), RequestObject.Today);
                if (MMHelper.isDebug)
                {
                    MMHelper.WriteLog("Request: " + RequestObject.ToJsonString(), "Start");
                    MMHelper.WriteLog("Response: " + responseString, "Start");
                }
                var response = GetBriveriaOrderHistoryResponseObject.FromJsonString(responseString);
                // Any status other than "P" fails with code "-1" and the service's DetailMsg, and
                // ResponseObject is not updated.
                if (response.StatusCode != "P")
                {
                    throw new IncorrectResponseStatusException("-1", response.DetailMsg);
                }
                ResponseObject = response;
            }
            catch (Exception ex)
            {
                MMHelper.WriteExceptionLog(ex, "Start");
                throw ex;
            }
            FileLogger3.WriteApiLog($"Out", "Start");
        }
    }
}
