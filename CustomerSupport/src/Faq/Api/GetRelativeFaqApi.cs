/*
 * Fetches the related-FAQ list for the current region from the support service, using a fixed
 * kb-no value. Each successful Result object is cached in a static dictionary keyed by the full
 * request URL. Callers await Start and then read GetData, and later requests for the same URL come
 * from the cache without a network call. A response whose Status is not SUCCESS is logged and
 * raised as IncorrectResponseStatusException, and every exception is logged and rethrown to the
 * caller.
 */
using CydaVia;
using CydaVia.Api;
using CydaVia.Params;
using CountryParams = CydaVia.Params.CountryParams;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Data.Json;


namespace CustomerSupport.Faq.Api
{
    public class GetRelativeFaqApi : BaseApi
    {
        JsonObject ReturnObj;
        const string ClassName = "GetRelativeFaqApi";

        private static Dictionary<string, JsonObject> CacheFAQ = new Dictionary<string, JsonObject>();

        public GetRelativeFaqApi()
        {
        }

        public override string GetApiUrl()
        {
            return CountryParams.RegionCode.CurrentRegion.SupportURL + "api/faq.asmx/GetRelativeFaq?";
        }

        public override object GetData()
        {
            return ReturnObj;
        }

        public override async Task Start()
        {
            try
            {
                // The region's support URL and FAQ website language are both part of this key, so
                // each region gets its own cache entry.
                string URLPath = GetApiUrl() + GetBody();

                if (CacheFAQ.ContainsKey(URLPath))
                {
                    ReturnObj = CacheFAQ[URLPath];
                    return;
                }

                JsonObject jObj = await GetHttpResponseJsonObject(URLPath);

                if (jObj.GetNamedString("Status").Equals("SUCCESS"))
                {
                    ReturnObj = jObj.GetNamedObject("Result");
                    CacheFAQ[URLPath] = ReturnObj;
                    return;
                }
                else
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException(jObj.GetNamedString("Status"), jObj.GetNamedString("Message"));
                }
            }
            catch (Exception ex)
            {
                CustomerSupportRoot.Instance().Log("GetRelativeFaqApi :" + ex.Message + ", " + ex.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "Start");
                throw ex;
            }
        }

        private string GetBody()
        {
            Dictionary<string, String> ParamList = new Dictionary<string, string>();
            ParamList.Add("website", CountryParams.RegionCode.CurrentRegion.FAQWebsiteLang);
            // Because kb-no is fixed, every instance in the same region builds the same URL and
            // shares one cache entry.
            ParamList.Add("kb-no", "1038301");
            return GetNewURLWithParams(ParamList);
        }
    }
}
