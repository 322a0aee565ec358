/*
 * Connects two JSON object models and wraps a set of remote API calls behind static async methods.
 * JsonUtils converts between Newtonsoft.Json.Linq and Windows.Data.Json by writing one tree to
 * JSON text and parsing it into the other. Each ApiUtils method builds a request object and passes
 * it either to ApiCacheManager, with a cache key built from its arguments and a number as the
 * third argument, or straight to an ApiUtility result helper. gsmProductInfoBySys is the one that
 * chains calls: when no ship-to country is given it reads one from AscGetSsnInfo, then maps it to
 * a language before the cached request. Methods that receive Newtonsoft input convert it with
 * JsonUtils before building their request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Win32Utils {
    /// <summary>
    /// Every conversion here goes through the JSON text, so the result is a new tree that shares no
    /// nodes with the input. A null argument throws NullReferenceException on the ToString call,
    /// and text that is not the expected object or array kind makes Parse throw.
    /// </summary>
    public static class JsonUtils
    {
        /// <summary>
        /// Convert from Newtonsoft.Json.Linq.JObject to Windows.Data.Json.JsonObject.
        /// </summary>
        /// <param name="joIn">a Newtonsoft.Json.Ling.JObject instance to convert</param>
        /// <returns>a new Windows.Data.Json.JsonObject object</returns>
        public static Windows.Data.Json.JsonObject FromNtObject(Newtonsoft.Json.Linq.JObject joIn)
        {
            return Windows.Data.Json.JsonObject.Parse(joIn.ToString());
        }

        /// <summary>
        /// Convert from Windows.Data.Json.JsonObject to Newtonsoft.Json.Linq.JObject.
        /// </summary>
        /// <param name="joIn">a Windows.Data.Json.JsonObject instance to convert</param>
        /// <returns>a new Newtonsoft.Json.Linq.JObject object</returns>
        public static Newtonsoft.Json.Linq.JObject ToNtObject(Windows.Data.Json.JsonObject joIn)
        {
            return Newtonsoft.Json.Linq.JObject.Parse(joIn.ToString());
        }

        /// <summary>
        /// Convert from Newtonsoft.Json.Linq.JArray to Windows.Data.Json.JsonArray.
        /// </summary>
        /// <param name="jaIn">a Newtonsoft.Json.Linq.JArray instance to convert</param>
        /// <returns>a new Windows.Data.Json.JsonArray object</returns>
        public static Windows.Data.Json.JsonArray FromNtArray(Newtonsoft.Json.Linq.JArray jaIn)
        {
            return Windows.Data.Json.JsonArray.Parse(jaIn.ToString());
        }

        /// <summary>
        /// Convert from Windows.Data.Json.JsonArray to Newtonsoft.Json.Linq.JArray.
        /// </summary>
        /// <param name="jaIn">a Windows.Data.Json.JsonArray instance to convert</param>
        /// <returns>a new Newtonsoft.Json.Linq.JArray object</returns>
        public static Newtonsoft.Json.Linq.JArray ToNtArray(Windows.Data.Json.JsonArray jaIn)
        {
            return Newtonsoft.Json.Linq.JArray.Parse(jaIn.ToString());
        }
    }

    public static partial class ApiUtils {

        /// <summary>
        /// The bool becomes part of the key, so "QueryIP2Location-True" and
        /// "QueryIP2Location-False" are cached as separate entries.
        /// </summary>
        public static async Task<Newtonsoft.Json.Linq.JObject> QueryIP2Location(bool isCN) {
            return await CydaVia.Utils.ApiCacheManager.GetApiJObjectCache("QueryIP2Location-" + isCN, new CydaVia.Api.Feedback.QueryIP2Location(isCN), 1, false);
        }

        /// <summary>
        /// Passing an empty ship-to makes the other overload look up the country from the serial
        /// number.
        /// </summary>
        public static async Task<Newtonsoft.Json.Linq.JObject> gsmProductInfoBySys(string sn)
        {
            return await gsmProductInfoBySys(sn, "");
        }

        /// <summary>
        /// Resolves a ship-to country, maps it to a language for the request, and caches the
        /// response under the serial number and ship-to country.
        /// </summary>
        public static async Task<Newtonsoft.Json.Linq.JObject> gsmProductInfoBySys(string sn, string shipTo)
        {
            // Passed as the third argument to the cache manager.
            int maxTryPerDay = 1;
            // Null, empty and whitespace-only values all trigger the lookup.
            if (string.IsNullOrWhiteSpace(shipTo))
            {
                try
                {
                    // AscGetSsnInfo is itself cached by serial number, so this lookup reuses an
                    // earlier response for the same serial.
                    Newtonsoft.Json.Linq.JObject jo = await ApiUtils.AscGetSsnInfo(sn);
                    // Takes the first entry of the DATA_1 array. A missing DATA_1 or an empty
                    // array throws here, and the catch below handles it.
                    shipTo = jo.Value<Newtonsoft.Json.Linq.JArray>("DATA_1").ElementAt(0).Value<string>("SO_SHIP_TO_COUNTRY");
                }
                catch (Exception ex)
                {
                    // The failure is only logged. shipTo keeps its blank value, so the language
                    // falls back to EN and the cache key ends in that blank value.
                    CydaVia.Utils.FileLogger3.WriteApiExceptionLog(ex, "Try to get shippto of " + sn + " error", "gsmProductInfoBySys", 103);
                }
            }
            // Maps a ship-to country code to the language value sent with the request. The lookup
            // is case-sensitive, so "us" is not found and gets the EN default. Some values are
            // non-ASCII labels, not two-letter codes. The table is rebuilt on every call, and
            // adding a duplicate key makes the initializer throw ArgumentException at run time.
            Dictionary<string, string> sToL = new Dictionary<string, string>()
            {
{"AE", "EN"},
{"AR", "ES"},
{"AU", "EN"},
{"BD", "EN"},
{"BE", "EN"},
{"BG", "EN"},
{"BR", "PT"},
{"CA", "EN"},
{"CH", "EN"},
{"CL", "ES"},
{"CN", "簡中"},
{"CO", "ES"},
{"CZ", "CS"},
{"DE", "DE"},
{"DK", "DA"},
{"EE", "EN"},
{"ES", "ES"},
{"FI", "FI"},
{"FR", "FR"},
{"HK", "繁中"},
{"HU", "HU"},
{"ID", "ID"},
{"IE", "EN"},
{"IL", "HE"},
{"IN", "EN"},
{"IT", "IT"},
{"JP", "JP"},
{"KR", "KR"},
{"LT", "EN"},
{"LV", "EN"},
{"MX", "ES"},
{"MY", "EN"},
{"NG", "EN"},
{"NL", "NL"},
{"NO", "NO"},
{"NZ", "EN"},
{"PE", "ES"},
{"PH", "EN"},
{"PL", "PL"},
{"PT", "PT"},
{"RO", "RO"},
{"RU", "RU"},
{"SE", "SV"},
{"SG", "EN"},
{"SK", "SK"},
{"TH", "TH"},
{"TR", "TR"},
{"TW", "繁中"},
{"UA", "EN"},
{"UK", "EN"},
{"US", "EN"},
{"VN", "VI"},
{"ZA", "EN"},
{"AT", "EN"},
{"BH", "EN"},
{"CR", "ES"},
{"CS", "EN"},
{"EG", "AR"},
{"EC", "ES"},
{"HR", "HR"},
{"IS", "HE"},
{"JO", "EN"},
{"KE", "EN"},
{"KH", "EN"},
{"LB", "EN"},
{"LK", "EN"},
{"MO", "EN"},
{"RS", "EN"},
{"SA", "EN"},
{"SC", "EN"},
{"TN", "EN"},
{"VG", "EN"}
            };
            // Default for a blank ship-to country or one missing from the table.
            string language = "EN";
            // The null check is needed because ContainsKey throws ArgumentNullException for a null
            // key.
            if (shipTo != null && sToL.ContainsKey(shipTo))
            {
                language = sToL[shipTo];
            }
            // The key uses shipTo, not language. For example, serial "ABC" with "DE" gives key
            // "gsmProductInfoBySys-ABC-DE" and language "DE". Two unmapped countries get separate
            // entries even though both are sent as EN.
            return await CydaVia.Utils.ApiCacheManager.GetApiJObjectCache("gsmProductInfoBySys-" + sn + "-" + shipTo, new CydaVia.Api.WarrantyExtend.gsmProductInfoBySys(sn, language), maxTryPerDay, false);
        }

        /// <summary>
        /// Uses GetApiCache, which returns a string, not a JObject.
        /// </summary>
        public static async Task<string> JoinActivityAndGetAdobeUrl(string sn, string activity_id, string country, string cusid, string email)
        {
            // This cache key includes every argument, so each argument set is cached separately.
            return await CydaVia.Utils.ApiCacheManager.GetApiCache("JoinActivityAndGetAdobeUrl-" + sn + "-" + activity_id + "-" + country + "-" + cusid + "-" + email, new CydaVia.Api.Adobe.JoinActivityAndGetAdobeUrl(sn, activity_id, country, cusid, email), 2, false);
        }

        /// <summary>
        /// The only wrapper here that lets callers pass the final cache flag; every other cached
        /// call passes false.
        /// </summary>
        public static async Task<Newtonsoft.Json.Linq.JObject> AscGetSsnInfo(string sn, bool force = false) {
            return await CydaVia.Utils.ApiCacheManager.GetApiJObjectCache("AscGetSsnInfo-" + sn, new CydaVia.Api.Feedback.AscGetSsnInfo(sn), -1, force);
        }

        /// <summary>
        /// Goes straight to CnWepHelper, with no cache key and no JSON conversion.
        /// </summary>
        public static async Task<List<CydaVia.Api.WarrantyExtend.CnWepProduct>> CnWepGetShopList(string productType, string warranty, string segment) {
            return await CydaVia.Api.WarrantyExtend.CnWepHelper.CnWepInternalGetShopList(productType, warranty, segment);
        }

        /// <summary>
        /// Skips ApiCacheManager and passes the request directly to ApiUtility.
        /// </summary>
        public static async Task<Newtonsoft.Json.Linq.JArray> QueryWepInfoBySnList(string sn) {
            return await CydaVia.Api.ApiUtility.GetJArrayResults(new CydaVia.Api.WarrantyExtend.QueryWepInfoBySnList(sn));
        }

        public static async Task<Newtonsoft.Json.Linq.JObject> GetBriveriaProductsFromMM(string productLine, string model, string warranty, string shipoutCountry, string promoCode, bool isNA, string category_type) {
            return await CydaVia.Api.ApiUtility.GetJObjectResults(new CydaVia.Api.WarrantyExtend.GetBriveriaProductsFromMM(productLine, model, warranty, shipoutCountry, promoCode, isNA, category_type));
        }

        public static async Task<Newtonsoft.Json.Linq.JObject> GetAvalaraTax(CydaVia.Api.WarrantyExtend.PaymentData pd) {
            return await CydaVia.Api.ApiUtility.GetJObjectResults(new CydaVia.Api.WarrantyExtend.GetAvalaraTax(pd));
        }

        /// <summary>
        /// Takes a prepared request object. The overload below builds one from separate values.
        /// </summary>
        public static async Task<CydaVia.Api.WarrantyExtend.GetBriveriaProductFromMMResponseObject> GetBriveriaProductsFromMMSegment(CydaVia.Api.WarrantyExtend.GetBriveriaProductFromMMRequestObject requestObj) {
            return await CydaVia.Api.ApiUtility.GetResults<CydaVia.Api.WarrantyExtend.GetBriveriaProductFromMMResponseObject>(new CydaVia.Api.WarrantyExtend.GetBriveriaProductsFromMMwPromoCodeSegment(requestObj));
        }

        /// <summary>
        /// The request constructor takes warranty before model, which is not the order of this
        /// method's parameters. The final true is always passed here.
        /// </summary>
        public static async Task<CydaVia.Api.WarrantyExtend.GetBriveriaProductFromMMResponseObject> GetBriveriaProductsFromMMSegment(string productLine, string model, string warranty, string shipoutCountry, string revenueCountry, string promoCode, string category_type, string segment, string serialNumber) {
            return await CydaVia.Api.ApiUtility.GetResults<CydaVia.Api.WarrantyExtend.GetBriveriaProductFromMMResponseObject>(new CydaVia.Api.WarrantyExtend.GetBriveriaProductsFromMMwPromoCodeSegment(new CydaVia.Api.WarrantyExtend.GetBriveriaProductFromMMRequestObject(productLine, warranty, model, shipoutCountry, revenueCountry, promoCode, category_type, segment, serialNumber, true)));
        }

        public static async Task<CydaVia.Api.WarrantyExtend.GetAvalaraTaxResponseObject> GetAvalaraTaxSegment(CydaVia.Api.WarrantyExtend.GetAvalaraTaxRequestObject pd) {
            return await CydaVia.Api.ApiUtility.GetResults<CydaVia.Api.WarrantyExtend.GetAvalaraTaxResponseObject>(new CydaVia.Api.WarrantyExtend.GetAvalaraTaxSegment(pd));
        }

        /// <summary>
        /// The key is fixed, so every caller shares one cached token entry.
        /// </summary>
        public static async Task<string> GetOneServiceToken() {
            return await CydaVia.Utils.ApiCacheManager.GetApiCache("OneServiceToken", new CydaVia.Api.OneService.OneServiceToken(), 1, false);
        }

        /// <summary>
        /// Only the serial number is in the key, so calls with different authorization values for
        /// the same serial share one cache entry.
        /// </summary>
        public static async Task<Newtonsoft.Json.Linq.JObject> GetSsnInfo(string authorization, string sn) {
            return await CydaVia.Utils.ApiCacheManager.GetApiJObjectCache("GetSsnInfo-" + sn, new CydaVia.Api.OneService.GetSsnInfo(authorization, sn), 1, false);
        }

        public static async Task<Newtonsoft.Json.Linq.JObject> DecryptOobeData(string userdata, string sessionkey) {
            return await CydaVia.Api.ApiUtility.GetJObjectResults(new CydaVia.Api.MemberCenter.DecryptOobeData(userdata, sessionkey));
        }

        public static async Task<Newtonsoft.Json.Linq.JObject> LADPCheck(string sn) {
            return await CydaVia.Api.ApiUtility.GetJObjectResults(new CydaVia.Api.WarrantyExtend.LADPCheck(sn));
        }

        public static async Task<Newtonsoft.Json.Linq.JObject> PPAgreement() {
            return await CydaVia.Api.ApiUtility.GetJObjectResults(new CydaVia.Api.Feedback.PPAgreement());
        }

        /// <summary>
        /// legalAgeAgreement is 99 unless the caller supplies a value.
        /// </summary>
        public static async Task<Newtonsoft.Json.Linq.JObject> PPAgreement(string cusid, string ssn, string ppType, bool agreement, string localtime, int legalAgeAgreement = 99) {
            return await CydaVia.Api.ApiUtility.GetJObjectResults(new CydaVia.Api.Feedback.PPAgreement(cusid, ssn, ppType, agreement, localtime, legalAgeAgreement));
        }

        /// <summary>
        /// Same as the overload above, plus the trackId, callerName and callerVersion values passed
        /// to the request.
        /// </summary>
        public static async Task<Newtonsoft.Json.Linq.JObject> PPAgreement(string cusid, string ssn, string ppType, bool agreement, string localtime, string trackId, string callerName, string callerVersion, int legalAgeAgreement = 99) {
            return await CydaVia.Api.ApiUtility.GetJObjectResults(new CydaVia.Api.Feedback.PPAgreement(cusid, ssn, ppType, agreement, localtime, trackId, callerName, callerVersion, legalAgeAgreement));
        }

        public static async Task<Newtonsoft.Json.Linq.JObject> PostFeedbackInformation(Newtonsoft.Json.Linq.JObject jo)
        {
            // The request type is built from a Windows.Data.Json object, so the Newtonsoft input
            // is converted first.
            return await CydaVia.Api.ApiUtility.GetJObjectResults(new CydaVia.Api.Feedback.PostFeedbackInformation(Win32Utils.JsonUtils.FromNtObject(jo)));
        }

        public static async Task<Newtonsoft.Json.Linq.JObject> FeedbackHubUploadLogData(string caseId, string dataFile)
        {
            return await CydaVia.Api.ApiUtility.GetJObjectResults(new CydaVia.Api.Feedback.FeedbackHubUploadLogData(caseId, dataFile));
        }

        /// <summary>
        /// Sends the log data from memory as bytes with the given file name, where the overload
        /// above takes a dataFile string.
        /// </summary>
        public static async Task<Newtonsoft.Json.Linq.JObject> FeedbackHubUploadLogData(string caseId, byte[] postData, string fileName)
        {
            return await CydaVia.Api.ApiUtility.GetJObjectResults(new CydaVia.Api.Feedback.FeedbackHubUploadLogData(caseId, postData, fileName));
        }

        public static async Task<Newtonsoft.Json.Linq.JObject> GetProductInfoBySNApi(string sn)
        {
            return await CydaVia.Api.ApiUtility.GetJObjectResults(new CydaVia.Api.ProductRegistration.GetProductInfoBySNApi(sn));
        }

        public static async Task<Newtonsoft.Json.Linq.JObject> GetSecure0003All()
        {
            return await CydaVia.Api.ApiUtility.GetJObjectResults(new CydaVia.Api.MemberCenter.GetSecure0003All());
        }
        
        /// <summary>
        /// platform defaults to 4 and region to an empty string when the caller omits them.
        /// </summary>
        public static async Task<CydaVia.Api.Redeem.RedeemLastResponse> RedeemRefreshAutoRenew(string appName, string cusid, string email, string token, int platform = 4, string region = "") {
            return await CydaVia.Api.ApiUtility.GetResults<CydaVia.Api.Redeem.RedeemLastResponse>(new CydaVia.Api.Redeem.RedeemRefreshAutoRenew(appName, cusid, email, token, platform, region));
        }
        
        public static async Task<CydaVia.Api.Redeem.RedeemLastResponse> RedeemLast(string appName, string cusid, string email, string token) {
            return await CydaVia.Api.ApiUtility.GetResults<CydaVia.Api.Redeem.RedeemLastResponse>(new CydaVia.Api.Redeem.RedeemLast(appName, cusid, email, token));
        }
        
        public static async Task<List<CydaVia.Api.Redeem.RedeemQueryResponse>> RedeemQuery(string cusid, string token, Newtonsoft.Json.Linq.JArray ja) {
            // The Newtonsoft array is converted for the request, and the response is read into a
            // typed list.
            return await CydaVia.Api.ApiUtility.GetResults<List<CydaVia.Api.Redeem.RedeemQueryResponse>>(new CydaVia.Api.Redeem.RedeemQuery(cusid, token, Win32Utils.JsonUtils.FromNtArray(ja)));
        }
        
        public static async Task<Newtonsoft.Json.Linq.JObject> RedeemApply(string cusid, string token, Newtonsoft.Json.Linq.JObject jo) {
            // Converts the input the same way as PostFeedbackInformation before building the
            // redeem request.
            return await CydaVia.Api.ApiUtility.GetJObjectResults(new CydaVia.Api.Redeem.RedeemApply(cusid, token, Win32Utils.JsonUtils.FromNtObject(jo)));
        }
    }
}
