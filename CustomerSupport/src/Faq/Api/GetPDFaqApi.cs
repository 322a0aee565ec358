/*
 * Fetches one page of FAQ entries for a model from the current region's support service and keeps
 * each successful result in a process-wide cache. A caller builds the object, awaits Start, then
 * reads the result through GetData. Start joins GetApiUrl with the query that GetBody builds, so
 * the full URL, with region, model, page, keyword and sort, is the cache key, and a repeated URL
 * is answered from the cache without a request. A response whose Status is not SUCCESS is logged
 * and raised as IncorrectResponseStatusException, and every exception is logged once more and
 * rethrown.
 */
using CydaVia;
using CydaVia.Api;
using CydaVia.Params;
using CountryParams = CydaVia.Params.CountryParams;
using CustomerSupport.Faq.Api;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Data.Json;

namespace CustomerSupport.Faq.Api
{
    public class GetPDFaqApi : BaseApi
    {
        string Model;
        /// <summary>
        /// Defaults kept by the one-argument constructor: page 1, 20 items per page, an empty
        /// keyword and sort "latest".
        /// </summary>
        string PageSize = "20";
        string PageIndex = "1";
        string Keyword = "";
        string Sort = "latest";
        JsonObject ReturnObj;
        const string ClassName = "GetPDFaqApi";

        /// <summary>
        /// Shared by all instances; this class only adds entries and never removes them.
        /// </summary>
        private static Dictionary<string, JsonObject> CacheFAQ = new Dictionary<string, JsonObject>();

        public GetPDFaqApi(string model)
        {
            Model = model;
        }

        public GetPDFaqApi(string model, int pageSize, int pageIndex, string keyword = "", string sort = "")
        {
            Model = model;

            PageSize = pageSize.ToString() ?? "";
            PageIndex = pageIndex.ToString() ?? "";

            if (String.IsNullOrWhiteSpace(keyword) == false)
            {
                Keyword = keyword;
            }

            // Any sort other than "popular" or "latest", blank included, leaves the default
            // "latest" in place.
            if (string.IsNullOrWhiteSpace(sort) == false)
            {
                if (sort == "popular" || sort == "latest")
                {
                    Sort = sort;
                }
            }
        }

        public override string GetApiUrl()
        {
            return CountryParams.RegionCode.CurrentRegion.SupportURL + "api/product.asmx/GetPDFaq?";
        }

        public override object GetData()
        {
            return ReturnObj;
        }

        public override async Task Start()
        {
            try
            {
                String URLPath = GetApiUrl() + GetBody();
                CustomerSupportRoot.LogS("Get OldFAQ for model " + URLPath);

                if (CacheFAQ.ContainsKey(URLPath))
                {
                    ReturnObj = CacheFAQ[URLPath];
                    return;
                }

                JsonObject jObj = await GetHttpResponseJsonObject(URLPath);

                if (jObj.GetNamedString("Status").Equals("SUCCESS"))
                {
                    ReturnObj = jObj.GetNamedObject("Result");
                    // Only the Result object is cached, so a later hit on the same URL returns
                    // that same object reference.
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
                CustomerSupportRoot.Instance().Log("GetPDFaqApi :" + ex.Message + ", " + ex.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "Start");
                throw ex;
            }
        }

        /// <summary>
        /// The keyword is sent even when it is empty, so a default search and an explicit empty
        /// keyword build the same URL.
        /// </summary>
        private string GetBody()
        {
            Dictionary<string, String> ParamList = new Dictionary<string, string>();
            ParamList.Add("website", CountryParams.RegionCode.CurrentRegion.FAQWebsiteLang);
            ParamList.Add("model", Model);
            ParamList.Add("pagenumber", PageIndex);
            ParamList.Add("pageSize", PageSize);
            ParamList.Add("keyword", Keyword);
            ParamList.Add("sort", Sort);
            return GetNewURLWithParams(ParamList);
        }
    }
}
