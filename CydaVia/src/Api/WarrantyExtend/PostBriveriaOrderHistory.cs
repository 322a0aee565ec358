/*
 * Sends one order-history query for a serial number and order ID and keeps the service's status
 * reply. The constructor puts a secret prefix in front of the request object's authentication
 * code. Start then wraps the request JSON with the request's date, posts it, converts the reply
 * back to JSON text using that same date, and accepts it only when Status_Code is "P". GetData
 * returns the reply object after a successful Start and null otherwise.
 */
using System;
using System.Threading.Tasks;
using Windows.Data.Json;
using CydaVia.Params;
using CydaVia.Params.CountryParams;
using CydaVia.Utils;


namespace CydaVia.Api.WarrantyExtend
{
    public class PostBriveriaOrderHistory : BaseApi
    {
        private static string ClassName = "PostBriveriaOrderHistory";
        private const string ContentType = "application/json";
        private PostBriveriaOrderHistoryRequestObject RequestObject = null;
        private PostBriveriaOrderHistoryResponseObject ResponseObject = null;
        private string ApiSecret = "<ENCRYPTED_API_SECRET>";
        private string authenticationCodePrefix = string.Empty;

        public PostBriveriaOrderHistory(PostBriveriaOrderHistoryRequestObject requestObj)
        {
            RequestObject = requestObj;
            // The prefix is the Value of the secret pair that GetApiSecret returns for this class
            // name.
            var apiSecret = ApiUtility.GetApiSecret(ClassName, ApiSecret);
            authenticationCodePrefix = apiSecret.Value;
            // This changes the caller's request object itself, so a second instance built from the
            // same object adds the prefix a second time.
            RequestObject.AuthenticationCode = authenticationCodePrefix + RequestObject.AuthenticationCode;

        }

        public override string GetApiUrl()
        {
            string retUri = "https://uat-server.example/UAT/B2D/Briveria_WEP";
            // When isDebug is set, the fixed test base URL is used; otherwise the current region's
            // MMApiURL is used, and either way the endpoint name is appended.
            if(!MMHelper.isDebug)
                retUri = RegionCode.CurrentRegion.MMApiURL;
            return retUri + "/PostBriveriaOrderHistory";
        }


        public override object GetData()
        {
            return ResponseObject;
        }


        public override async Task Start()
        {
            FileLogger3.WriteApiLog("In", "Start");
            try
            {
                // The same Today value is passed both when wrapping the request and when
                // converting the reply, so both steps work with the day stored in the request.
                var contentRaw = MMHelper.GetRequestJsonObject(RequestObject.ToJsonString(), RequestObject.Today);
                var responseJson = MMHelper.GetDecryptedResponseString(await PostHttpResponseString(GetApiUrl(), PostBriveriaOrderHistory.ContentType, contentRaw.ToString()),RequestObject.Today);

                if (MMHelper.isDebug)
                {
                    MMHelper.WriteLog("Request: " + RequestObject.ToJsonString(), "Start");
                    MMHelper.WriteLog("Response: " + responseJson, "Start");
                }

                PostBriveriaOrderHistoryResponseObject dataObject = PostBriveriaOrderHistoryResponseObject.FromJsonString(responseJson);

                // Any status other than "P" throws with code "-1" and the service's detail
                // message.
                if (dataObject.StatusCode != "P")
                {
                    throw new IncorrectResponseStatusException("-1", dataObject.DetailMsg);
                }

                // Assigned only after the status check, so a failed call leaves GetData returning
                // null.
                ResponseObject = dataObject;
            }
            catch (Exception e)
            {
                MMHelper.WriteExceptionLog(e, "Start");
                throw e;
            }
            // Reached only on success; on failure, the catch block logs the exception and rethrows
            // it.
            FileLogger3.WriteApiLog("Out", "Start");
        }
    }
}
