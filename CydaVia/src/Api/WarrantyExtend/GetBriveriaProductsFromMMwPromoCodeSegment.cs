/*
 * Looks up a warranty product by promotion code and segment through a JSON service whose request
 * and reply MMHelper wraps using RequestObject.Today. The constructor flags US and Canada
 * purchases and prefixes the caller's AuthenticationCode with a secret. Start posts to a path
 * chosen by that flag, parses the reply and throws when the reply reports itself invalid.
 */
using CydaVia.Params;
using CydaVia.Utils;
using System;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using Windows.Data.Json;
using Windows.Storage;
using static CydaVia.Api.WarrantyExtend.GetBriveriaProductFromMMResponseObject;

namespace CydaVia.Api.WarrantyExtend
{
    public class GetBriveriaProductsFromMMwPromoCodeSegment : BaseApi
    {
        private const string className = "GetBriveriaProductsFromMMwPromoCodeSegment";
        private const string contentType = "application/json";
        private GetBriveriaProductFromMMRequestObject RequestObject;
        private bool isUsCanada;
        GetBriveriaProductFromMMResponseObject data;
        //此API有加密
        private const string ApiSecret = "YOUR_API_SECRET";
        private string authenticationCodePrefix = string.Empty;
        public GetBriveriaProductsFromMMwPromoCodeSegment(GetBriveriaProductFromMMRequestObject requestObject)
        {
            RequestObject = requestObject;

            // Only the exact codes "US" and "CA" count; "us" or a null country leaves the flag
            // false.
            if (RequestObject.PurchaseCountry == "US" || RequestObject.PurchaseCountry == "CA")
            {
                isUsCanada = true;
            }
            var apiSecret = ApiUtility.GetApiSecret(className, ApiSecret);
            authenticationCodePrefix = apiSecret.Value;
            // This changes the caller's object, so reusing it for a second instance doubles the
            // prefix.
            RequestObject.AuthenticationCode = authenticationCodePrefix + RequestObject.AuthenticationCode;
        }

        public override string GetApiUrl()
        {
            #region Very Danger: Check Code Every Time Before Submit Please!
            string url = "https://uat-api.example/UAT/B2D/WEP";
            if (!MMHelper.isDebug)
                url = CountryParams.RegionCode.CurrentRegion.MMApiURL;
            #endregion
            // US/Canada requests use the segment path without the promo part. Debug mode swaps
            // only the base address, not this choice.
            return url + (isUsCanada ? "/GetBriveriaProductsFromMMSegment" : "/GetBriveriaProductsFromMMwPromoCodeSegment");
        }

        public override object GetData()
        {
            return data;
        }

        public async override Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "Start");
            try
            {
                var request_json_obj = MMHelper.GetRequestJsonObject(RequestObject.ToJsonString(), RequestObject.Today);
                var responseString = MMHelper.GetDecryptedResponseString(await PostHttpResponseString(GetApiUrl(), contentType, request_json_obj.ToString(), 30), RequestObject.Today);

                if (MMHelper.isDebug)
                {
                    MMHelper.WriteLog("Request: " + RequestObject.ToJsonString(), "Start");
                    MMHelper.WriteLog("Response: " + responseString, "Start");
                }

                var response = GetBriveriaProductFromMMResponseObject.FromJsonString(responseString);
                // data is set before the validity check, so after an invalid reply GetData still
                // returns that response even though Start threw.
                data = response;
                //確認此WEP產品存不存在
                if (!response.IsValid)
                {
                    // The reply's Message is used as both the code and the text of the error.
                    throw new IncorrectResponseStatusException(response.Message, response.Message);
                }
            }
            catch (Exception ex)
            {
                MMHelper.WriteExceptionLog(ex, "Start");
                throw ex;
            }
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "Start");
        }
    }
}
