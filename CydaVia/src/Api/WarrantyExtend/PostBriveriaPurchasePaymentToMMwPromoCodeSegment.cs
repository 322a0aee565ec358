/*
 * Posts a promo-code purchase payment as JSON to one of two segment endpoints and keeps the
 * service's message. The request's ShipoutCountry decides the endpoint, and the constructor puts a
 * secret prefix in front of the request's authentication code before any call. Start wraps the
 * request JSON with the request date, posts it and converts the reply back to JSON text with the
 * same date. It then records the message and throws unless the reply is valid and its status is
 * "P".
 */
using System;
using System.Threading.Tasks;
using Windows.Data.Json;
using CydaVia.Params;
using CydaVia.Params.CountryParams;
using CydaVia.Utils;


namespace CydaVia.Api.WarrantyExtend
{
    public class PostBriveriaPurchasePaymentToMMwPromoCodeSegment : BaseApi
    {
        const string className = nameof(PostBriveriaPurchasePaymentToMMwPromoCodeSegment);

        const string contentType = "application/json";
        bool isUsCanada;
        PostBriveriaPurchasePaymentToMMRequestObject RequestObject = null;
        const string ApiSecret = "<ENCRYPTED_API_SECRET>";

        string data;
        string authenticationCodePrefix = string.Empty;

        public PostBriveriaPurchasePaymentToMMwPromoCodeSegment(PostBriveriaPurchasePaymentToMMRequestObject requestObject)
        {
            RequestObject = requestObject;

            // Exact, case-sensitive match: only "US" or "CA" choose the US/Canada endpoint, so
            // "us" goes to the promo-code endpoint.
            if (RequestObject.ShipoutCountry == "US" || RequestObject.ShipoutCountry == "CA")
                isUsCanada = true;
			var m = ApiUtility.GetApiSecret(className, ApiSecret);
			authenticationCodePrefix = m.Value;
			// This changes the caller's request object, so constructing a second instance from the
			// same object adds the prefix twice.
			RequestObject.AuthentificationCode = authenticationCodePrefix + RequestObject.AuthentificationCode;
		}

		public override string GetApiUrl()
        {
			string retUri = "https://uat-server.example/UAT/B2D/Briveria_WEP";
			if (!MMHelper.isDebug)
				retUri = RegionCode.CurrentRegion.MMApiURL;
			// The base URL is chosen the same way as for the order-history call; only the endpoint
			// name depends on isUsCanada.
			if (isUsCanada)
            {
                return retUri + "/PostBriveriaPurchasePaymentToMMSegment";
            }
            else
            {
                return retUri + "/PostBriveriaPurchasePaymentToMMwPromoCodeSegment";
            }
        }

        public override object GetData()
        {
            return data;
        }

        public override async Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, nameof(Start));
            try
            {
				var contentRaw = MMHelper.GetRequestJsonObject(RequestObject.ToJsonString(), RequestObject.Today);
				var responseJson = MMHelper.GetDecryptedResponseString(await PostHttpResponseString(GetApiUrl(), contentType, contentRaw.ToString()), RequestObject.Today);
             
                if (MMHelper.isDebug)
                {
                    MMHelper.WriteLog("Request: " + RequestObject.ToJsonString(), "Start");
                    MMHelper.WriteLog("Response: " + responseJson, "Start");
                }
                PostBriveriaPurchasePaymentToMMResponseObject dataObject = PostBriveriaPurchasePaymentToMMResponseObject.FromJsonString(responseJson);

                // The message is stored before the checks, so GetData returns it even after Start
                // throws.
                data = dataObject.Message;
                if (!dataObject.IsValid)
                {
                    throw new IncorrectResponseStatusException(dataObject.Message, dataObject.Message);
                }

                // Checked after IsValid; both failures pass the reply's message as both exception
                // arguments.
                if (dataObject.StatusCode != "P")
                {
                    throw new IncorrectResponseStatusException(dataObject.Message, dataObject.Message);
                }
            }
            catch (Exception e)
            {
                MMHelper.WriteExceptionLog(e, "Start");
                throw e;
            }
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, nameof(Start));
        }

    }
}
