/*
 * Queries information for one or more serial numbers from a JSON gateway. Either constructor
 * builds the request once, as a transactionHeader object from GetHeaderObj followed by a data
 * array. That array is either a single entry holding the serial number and the region's purchase
 * country, or an array supplied by the caller. Start posts the request and, when the reply's
 * success flag is true, keeps its body array. GetData returns that array, which stays empty if
 * success is false.
 */
using CydaVia.Params.CountryParams;
using CydaVia.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Data.Json;

namespace CydaVia.Api.WarrantyExtend
{
    public class QueryWepInfoBySnList : BaseApi
    {
        const string className = nameof(QueryWepInfoBySnList);
        const string contentType = "application/json";
        private bool isDebug;
        /// <summary>
        /// Built completely in the constructor and sent unchanged by Start.
        /// </summary>
        JsonObject jObject = new JsonObject();
        /// <summary>
        /// Starts as an empty array and is only replaced by a non-null array, so GetData never
        /// returns null.
        /// </summary>
        JsonArray resultArray = new JsonArray();
        string secret = "<ENCRYPTED_API_SECRET>";

        public QueryWepInfoBySnList(string sn)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, ".ctor");
            JsonArray snArr = new JsonArray();
            JsonObject body001 = new JsonObject();
            body001.Add("sn", JsonValue.CreateStringValue(sn));
			// The purchase country is read from the current region at construction time, not when
			// Start runs.
			body001.Add("purchaseCountry", JsonValue.CreateStringValue(RegionCode.CurrentRegion.MmPurchaseCountry));

            // LangTWO is only logged; it is not part of the request.
            MetroEventSource.Log.FunctionInner(className, $"{nameof(RegionCode.CurrentRegion.LangTWO)} =  {RegionCode.CurrentRegion.LangTWO}", ".ctor");
			snArr.Add(body001);

            jObject.Add("transactionHeader", GetHeaderObj());

            jObject.Add("data", snArr);
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, ".ctor");
        }

        /// <summary>
        /// The caller's array becomes the data element as it is, so its entries must already have
        /// the shape the gateway expects.
        /// </summary>
        public QueryWepInfoBySnList(JsonArray productArray)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, ".ctor");
            jObject.Add("transactionHeader", GetHeaderObj());
            jObject.Add("data", productArray);
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, ".ctor");
        }
        /// <summary>
        /// Builds the header. Outside debug, the account is the Key and the password the Value of
        /// the secret pair; with isDebug set, fixed test credentials and client codes are used.
        /// isoCountry is "TW" in both branches, and testMode is "Y" or "N".
        /// </summary>
        JsonObject GetHeaderObj()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, nameof(GetHeaderObj));
            string accountValue = "";
            string passwordValue = "";
            string clientCodeValue = "";
            string clientIDValue = "";
            string sideIDValue = "";
            string isoCountryValue = "";
            string testModeValue = "";
            // The secret pair is fetched even when the debug branch ignores it.
            KeyValuePair<string, string> accountPassword = ApiUtility.GetApiSecret(className, secret);
            if (isDebug)
            {
                accountValue = "<UAT_ACCOUNT>";
                passwordValue = "<UAT_PASSWORD>";
                clientCodeValue = "UX";     // UX	Code for NAR API ( default )
                clientIDValue = "UX00000001";   //    UX00000001	Client ID for NAR API ( default )
                sideIDValue = "DJ75";           // Site ID	DJ75	Site ID for NAR API ( default )
                isoCountryValue = "TW";         // ISO Country Code	TW	ISO country code mapping with MM define
                testModeValue = "Y";
            }
            else
            {
                accountValue = accountPassword.Key;
                passwordValue = accountPassword.Value;
                clientCodeValue = "MM";     // MM	Code for NAR API ( default )
                clientIDValue = "MM00000001";   //    MM00000001	Client ID for NAR API ( default )
                sideIDValue = "WEP01";           // Site ID	WEP01	Site ID for NAR API ( default )
                isoCountryValue = "TW";         // ISO Country Code	TW	ISO country code mapping with MM define
                testModeValue = "N";
            }

            JsonObject headerObj = new JsonObject();
			headerObj.Add("account", JsonValue.CreateStringValue(accountValue));
			headerObj.Add("password", JsonValue.CreateStringValue(passwordValue)); 
            headerObj.Add("clientCode", JsonValue.CreateStringValue(clientCodeValue));
            headerObj.Add("clientId", JsonValue.CreateStringValue(clientIDValue));
            headerObj.Add("siteId", JsonValue.CreateStringValue(sideIDValue));
            headerObj.Add("isoCountry", JsonValue.CreateStringValue(isoCountryValue));
            headerObj.Add("testMode", JsonValue.CreateStringValue(testModeValue));

            MetroEventSource.Log.FunctionReturn(className, 0, nameof(GetHeaderObj));
            return headerObj;
        }


        public override string GetApiUrl()
        {
            // With isDebug set, a fixed beta gateway is used; otherwise the region's
            // MiddleGroundApiURL is used with the same path.
            if (isDebug)
                return @"https://gateway-beta.example/WEP/api/wep/json/queryWepInfoBySnList";
            else
                return RegionCode.CurrentRegion.MiddleGroundApiURL + "/wep/json/queryWepInfoBySnList";
        }

        public override object GetData()
        {
            return resultArray;
        }



        public override async Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, nameof(Start));
            try
            {

                // Sends the prebuilt request as JSON text; 45 is passed as the last argument of
                // PostHttpResponseJsonObj.
                JsonObject resultObject = await PostHttpResponseJsonObj(GetApiUrl(), contentType, jObject.Stringify(), 45);
                // GetNamedBoolean without a default throws if "success" is missing. A false value
                // raises no error and leaves resultArray as it was, empty on the first call.
                if (resultObject.GetNamedBoolean("success"))
                {
                    // A missing body key yields the empty default array.
                    resultArray = resultObject.GetNamedArray("body", new JsonArray());
                }

            }
            catch (Exception e)
            {
                // Exceptions are logged to the file log and the event source and then rethrown, so
                // the Out log runs only on success.
                FileLogger3.WriteApiExceptionLog(e, nameof(QueryWepInfoBySnList), "Start");
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, nameof(Start));
                throw (e);

            }
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, nameof(Start));
        }
    }
}
