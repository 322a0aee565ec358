/*
 * Fetches one page of product FAQ entries for a model from the current region's support site. The
 * constructor fixes model, page size, page index, keyword and sort. GetBody adds the region's FAQ
 * website language and turns all of them into query parameters appended to the URL. Start must be
 * awaited before GetData, which returns null until a SUCCESS response has stored the Result
 * object. Any failure is logged to file and to the event source, then rethrown.
 */
using CydaVia.Params;
using CydaVia.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Data.Json;

namespace CydaVia.Api.FAQ
{
    public class GetPDFaqApi : BaseApi
    {
        private const string ClassName = nameof(GetPDFaqApi);

        private string Model = "";
        /// <summary>
        /// Defaults for the one-argument constructor: page 1 of 20 entries, no keyword, latest
        /// sort.
        /// </summary>
        private string PageSize = "20";
        private string PageIndex = "1";
        private string Keyword = "";
        private string Sort = "latest";

        private JsonObject ReturnObj;

        public GetPDFaqApi(string model)
        {
            this.Model = model;
        }

        /// <summary>
        /// A blank keyword or sort keeps the default, and any sort other than popular or latest is
        /// dropped, so sort "oldest" still sends latest.
        /// </summary>
        public GetPDFaqApi(string model, int pageSize, int pageIndex, string keyword = "", string sort = "")
        {
            this.Model = model;
            this.PageSize = pageSize.ToString() ?? "";
            this.PageIndex = pageIndex.ToString() ?? "";
            if (!string.IsNullOrWhiteSpace(keyword))
            {
                this.Keyword = keyword;
            }
            if (!string.IsNullOrWhiteSpace(sort))
            {
                if (sort == "popular" || sort == "latest")
                {
                    this.Sort = sort;
                }
            }
        }

        public override string GetApiUrl()
        {
            return CountryParams.RegionCode.CurrentRegion.SupportURL + "api/product.asmx/GetPDFaq?";
        }

        public override object GetData()
        {
            return this.ReturnObj;
        }

        public override async Task Start()
        {
            try
            {
                JsonObject objJson = await this.GetHttpResponseJsonObject(GetApiUrl() + GetBody());
                // A missing Status key makes GetNamedString throw, which the catch logs like any
                // other failure.
                if (objJson.GetNamedString("Status").Equals("SUCCESS"))
                {
                    this.ReturnObj = objJson.GetNamedObject("Result");
                }
                else
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException(objJson.GetNamedString("Status"), objJson.GetNamedString("Message"));
                }
            }
            catch (Exception e)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "GetPDFaqApi :" + e.Message + ", " + e.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                throw e;
            }
        }

        private string GetBody()
        {
            Dictionary<String, String> PostBodyData = new Dictionary<string, string>();
            // Dictionary.Add throws on a repeated key, so each parameter name must appear only
            // once.
            PostBodyData.Add("website", CountryParams.RegionCode.CurrentRegion.FAQWebsiteLang);
            PostBodyData.Add("model", this.Model);
            PostBodyData.Add("pagenumber", this.PageIndex);
            PostBodyData.Add("pageSize", this.PageSize);
            PostBodyData.Add("keyword", this.Keyword);
            PostBodyData.Add("sort", this.Sort);
            return GetNewURLWithParams(PostBodyData, "");
        }
    }
}
