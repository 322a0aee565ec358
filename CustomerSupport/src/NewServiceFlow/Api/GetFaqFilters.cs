/*
 * Fetches FAQ category filters from a regional support web API and turns the JSON result into
 * FaqCategory objects, which GetData returns. A constructor picks one of two lookups: by hashed id
 * and product level, or by model name. GetApiUrl builds the query URL from that choice and the
 * region. Start either reuses a cached response for that exact URL or downloads one, checks its
 * Status and Result fields, and fills the list, so GetData holds results only after Start has
 * finished. The cache is static, so all instances in the process share it.
 */
using CydaVia;
using CydaVia.Params;
using CountryParams = CydaVia.Params.CountryParams;
using CydaVia.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CustomerSupport.NewServiceFlow.Api
{
    public class GetFaqFilters : CydaVia.Api.BaseApi
    {
        private const string ClassName = "GetFaqFilters";

        //parameter
        private string Type;
        private string PDhashedid;
        private string Productlevel2id;
        private string ModelName;

        /// <summary>
        /// Keyed by the full request URL. Entries are added only after a response with at least one
        /// category, and the shown code never removes them.
        /// </summary>
        private static Dictionary<string, JObject> CacheFaq = new Dictionary<string, JObject>();
        //Response
        List<FaqCategory> FAQCateList = new List<FaqCategory>();

        /// <summary>
        /// Defaults to the app's current region. Either constructor replaces it when a region code
        /// is given.
        /// </summary>
        private CountryParams.Region region = CountryParams.RegionCode.CurrentRegion;

        public GetFaqFilters(string type, string pdhashedid, string productlevel2id, string regionCode = null)
        {
            if (regionCode != null)
            {
                region = CountryParams.RegionCode.GetRegionFromCode(regionCode);
            }

            this.Productlevel2id = productlevel2id;
            this.PDhashedid = pdhashedid;
            this.ModelName = null;
            this.Type = type;
        }

        /// <summary>
        /// Leaves PDhashedid and Productlevel2id null. A non-null modelName makes GetApiUrl use the
        /// model query form.
        /// </summary>
        public GetFaqFilters(string type, string modelName, string regionCode = null)
        {
            if (regionCode != null)
            {
                region = CountryParams.RegionCode.GetRegionFromCode(regionCode);
            }

            this.ModelName = modelName;
            this.Type = type;
        }

        public override string GetApiUrl()
        {
            string websiteLang = region.WebsiteLangTwo;
            string supUrl = region.SupportURL;

            // When the app runs in the zh-Hans-CN region, the support host always comes from that
            // current region, even if another region code was passed. The website value still
            // comes from the requested region.
            if (CountryParams.RegionCode.CurrentRegion.Bcp47LangCode == "zh-Hans-CN")
            {
                supUrl = CountryParams.RegionCode.CurrentRegion.SupportURL;
            }

            string api = supUrl + "webapi/NewServiceFlow/GetFaqFilters?";

            // These exact, case-sensitive codes map to shared website values instead of their own
            // language. For example, es-AR sends website=latin and fr-naa sends website=ca-fr.
            if (region.Bcp47LangCode == "es-PE" || region.Bcp47LangCode == "es-AR" || region.Bcp47LangCode == "es-CL")
            {
                websiteLang = "latin";
            }
            else if (region.Bcp47LangCode == "en-LT" || region.Bcp47LangCode == "en-BG" || region.Bcp47LangCode == "en-ML" || region.Bcp47LangCode == "en-EA" || region.Bcp47LangCode == "en-lv" || region.Bcp47LangCode == "en-EE")
            {
                websiteLang = "global";
            }
            else if (region.Bcp47LangCode == "fr-naa")
            {
                websiteLang = "ca-fr";
            }
            else if (region.Bcp47LangCode == "ar-naa")
            {
                websiteLang = "me-ar";
            }

            if (this.ModelName == null)
            {
                // Also used when modelName was passed as null. Null values format as empty
                // strings.
                return string.Format(api + "website={0}&type={1}&hashid={2}&productlevel2id={3}", websiteLang, this.Type, this.PDhashedid, this.Productlevel2id);
            }
            else
            {
                // The model form still sends empty productlevel2id and hashid parameters.
                return string.Format(api + "website={0}&type={1}&productlevel2id=&hashid=&model={2}", websiteLang, this.Type, this.ModelName);
            }
        }

        public override object GetData()
        {
            return this.FAQCateList;
        }

        public override async Task Start()
        {
            DateTime startTime = DateTime.Now;

            try
            {
                string URI = GetApiUrl();
                FileLogger3.WriteLog(FileLogger3.Module_CustomerSupport, "GetFaqFilters <" + URI + ">");
                JObject jObj = null;
                // A cache hit skips the HTTP request entirely.
                if (CacheFaq.ContainsKey(URI))
                {
                    jObj = CacheFaq[URI];
                }
                else
                {
                    jObj = await this.GetHttpResponseJObject(URI, 30);
                }

                dynamic json = jObj;
                MetroEventSource.Log.FunctionInner("ysc", "jObj = " + json);

                // A response missing either key is rejected with an
                // IncorrectResponseStatusException carrying its Status.
                if (json.ContainsKey("Result") && json.ContainsKey("Status"))
                {
                    if ((string)json.Status == "FAIL")
                    {
                        MetroEventSource.Log.FunctionException(ClassName, "throw a NoDataException", "", "Start");
                        throw new NoDataException();
                    }

                    var faqCategories = json.Result.Item;
                    // FAQCateList belongs to this instance and is never cleared, so calling Start
                    // again on the same instance appends the categories a second time.
                    foreach (var faqCategory in faqCategories)
                    {
                        FAQCateList.Add(new FaqCategory(faqCategory));
                    }

                    // quit if categories is empty
                    if (faqCategories.Count == 0)
                    {
                        // Logs as an exception but returns normally. GetData stays empty and
                        // nothing is cached, so the next call for this URL goes to the network
                        // again.
                        MetroEventSource.Log.FunctionException(ClassName, "throw a NoDataException", "", "Start");
                        return;
                    }
                    // Needed because responses that came from the cache also reach this point.
                    if (!CacheFaq.ContainsKey(URI))
                    {
                        CacheFaq.Add(URI, json);
                    }
                }
                else
                {
                    MetroEventSource.Log.FunctionInner(ClassName, (string)json.Status, "Start");
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException((string)json.Status, "");
                }
            }
            catch (Exception e)
            {
                FileLogger3.WriteLog(FileLogger3.Module_CustomerSupport, "GetFaqFilters :" + e.Message + ", " + e.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                // Every failure, including the NoDataException thrown above, is logged to both
                // logs before it reaches the caller.
                throw e;
            }
            finally
            {
                DateTime endTime = DateTime.Now;
                // Runs on success, early return or exception, logging the elapsed seconds.
                FileLogger3.WriteLog(FileLogger3.Module_CustomerSupport, "GetFaqFilters Use time: " + (endTime - startTime).TotalSeconds.ToString());
            }
        }

    }
}
