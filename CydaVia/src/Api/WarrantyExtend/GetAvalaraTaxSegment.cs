/*
 * Posts a tax request to a remote endpoint and keeps the decrypted, parsed reply for GetData. The
 * constructor must run first, because it prepends the secret's value to the request's
 * authentication code. Start wraps the request JSON in an envelope encrypted by MMHelper, posts it
 * with a timeout argument of 15, and decrypts the reply using the same Today value. It then parses
 * the reply and throws if it is not valid. GetData returns null until a Start call succeeds.
 */
using CydaVia.Api.RepairProgress;
using CydaVia.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Data.Json;
using Windows.Storage;

namespace CydaVia.Api.WarrantyExtend
{
    public class GetAvalaraTaxSegment : BaseApi
    {
        private const string className = "GetAvalaraTaxSegment";
        private const string contentType = "application/json";

        #region Secret
        private const string ApiSecret = "<API_SECRET>";
        #endregion

        #region Fields
        private GetAvalaraTaxRequestObject RequestObject;
        private GetAvalaraTaxResponseObject data;
        private string authenticationCodePrefix = string.Empty;
        #endregion

        #region Construtor
        public GetAvalaraTaxSegment(GetAvalaraTaxRequestObject requestObject)
        {
            RequestObject = requestObject;

            KeyValuePair<string, string> apiSecret = ApiUtility.GetApiSecret(className, ApiSecret);
            authenticationCodePrefix = apiSecret.Value;
            // This changes the caller's request object in place, so building a second instance
            // from the same object prepends the secret again. For example, a code "ABC" with a
            // secret value "K" becomes "KABC", and a second build gives "KKABC".
            RequestObject.AuthentificationCode = authenticationCodePrefix + RequestObject.AuthentificationCode;
        }
        #endregion

        #region override Methods
        public override string GetApiUrl()
        {
            string baseUrl = "https://uat-gateway.example/UAT/B2D/Briveria_WEP";
            // MMHelper.isDebug is a readonly field initialised to false, so the regional MMApiURL
            // replaces the hard-coded base here.
            if (MMHelper.isDebug == false)
            {
                baseUrl = Params.CountryParams.RegionCode.CurrentRegion.MMApiURL;
            }
            string url = baseUrl + "/GetAvalaraTaxSegment";

            return url;
        }

        public override object GetData()
        {
            return data;
        }

        public override async Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "Start");

            try
            {
                // RequestObject.Today is fixed when the request is built and is passed to both the
                // encrypt and the decrypt step. Both steps therefore derive the same date-based
                // IV, even if the call runs past midnight.
                JsonObject jObj = MMHelper.GetRequestJsonObject(RequestObject.ToJsonString(), RequestObject.Today);

                string response = await PostHttpResponseString(GetApiUrl(), contentType, jObj.ToString(), 15);
                string responseString = MMHelper.GetDecryptedResponseString(response, RequestObject.Today);

                if (MMHelper.isDebug)
                {
                    MMHelper.WriteLog("Request: " + RequestObject.ToJsonString());
                    MMHelper.WriteLog("Response: " + responseString);
                }

                GetAvalaraTaxResponseObject tmpData = GetAvalaraTaxResponseObject.FromJsonString(responseString);
                // The order number is copied onto the reply before the validity check, so callers
                // can match the result to its order.
                tmpData.RefOrderNo = RequestObject.RefOrderNo;
                if (tmpData.IsValid == false)
                {
                    throw new IncorrectResponseStatusException(tmpData.Message, tmpData.Message);
                }

                // data is assigned only after the validity check passes, so a failed call leaves
                // any earlier result in place.
                data = tmpData;

            }
            catch (Exception ex)
            {
                MMHelper.WriteExceptionLog(ex);
                // On failure the exception is logged and rethrown, and the Out trace below is
                // skipped.
                throw ex;
            }
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "Start");
        }
        #endregion
    }
}
