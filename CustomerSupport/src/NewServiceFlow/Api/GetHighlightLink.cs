/*
 * Builds a support-site request for the highlight links of one product line and type in a region,
 * fetches the JSON reply, and turns each entry of Result.Obj into a HighlightLinkItem that GetData
 * returns. Start must finish before GetData gives anything; until then the list is empty. A FAIL
 * status, or a reply lacking Result or Status, throws, and every exception is logged and rethrown.
 * The list is never cleared, so each further Start call appends to it.
 */
using System;
using System.Collections.Generic;
using CydaVia.Api;
using CydaVia.Params;
using CountryParams = CydaVia.Params.CountryParams;
using CydaVia;
using Newtonsoft.Json.Linq;
using CydaVia.Utils;
using System.Net.Http;

namespace CustomerSupport.NewServiceFlow.Api
{
    public class GetHighlightLink : BaseApi
    {
        private const string ClassName = "GetHighlightLink";
        private string ProductLineId;
        private string ProdoctTypeId;
        private List<HighlightLinkItem> HighlightLinks = new List<HighlightLinkItem>();
        /// <summary>
        /// Defaults to the current region and is replaced only when the constructor gets a region
        /// code.
        /// </summary>
        private CountryParams.Region region = CountryParams.RegionCode.CurrentRegion;

        public GetHighlightLink(string productLineId, string prodoctTypeId, string regionCode = null)
        {
            if (regionCode != null)
            {
                region = CountryParams.RegionCode.GetRegionFromCode(regionCode);
            }

            ProductLineId = productLineId;
            ProdoctTypeId = prodoctTypeId;
        }
        
        /// <summary>
        /// Get url
        /// </summary>
        public override string GetApiUrl()
        {
            string website = region.WebsiteLangTwo;
            string siteURL = region.SupportURL;
            // In the zh-Hans-CN current region the host always comes from the current region, even
            // when another region was requested, while the website value still comes from the
            // requested region.
            if(CountryParams.RegionCode.CurrentRegion.Bcp47LangCode == "zh-Hans-CN")
            {
                siteURL = CountryParams.RegionCode.CurrentRegion.SupportURL;
            }

            string apiUrl = siteURL + "api/service.asmx/GetHighlightLink?";

            // Some regions share another site's key, so region es-PE sends website=latin instead
            // of its WebsiteLangTwo.
            if (region.Bcp47LangCode == "es-PE" || region.Bcp47LangCode == "es-AR" || region.Bcp47LangCode == "es-CL") {
                website = "latin";
            } else if (region.Bcp47LangCode == "en-LT" || region.Bcp47LangCode == "en-BG" ||
                        region.Bcp47LangCode == "en-ML" || region.Bcp47LangCode == "en-EA" ||
                        region.Bcp47LangCode == "en-lv" || region.Bcp47LangCode == "en-EE") {
                website = "global";
            } else if (region.Bcp47LangCode == "fr-naa") {
                website = "ca-fr";
            } else if (region.Bcp47LangCode == "ar-naa") {
                website = "me-ar";
            }

            // With website "latin", line id "12" and type "3" this gives
            // "...GetHighlightLink?website=latin&productlevel2id=12&type=3".
            return string.Format(apiUrl + "website={0}&productlevel2id={1}&type={2}", website, ProductLineId, ProdoctTypeId);

        }

        public override object GetData()
        {
            return HighlightLinks;
        }

        public override async System.Threading.Tasks.Task Start()
        {
            try
            {
                string url = GetApiUrl();
                CustomerSupportRoot.LogS("GetHighlightLink " + url);
                dynamic jObj = await GetHttpResponseJObject(url);

                MetroEventSource.Log.FunctionInner("ysc", "jObj = " + jObj);

                // Both keys are required; a reply missing either one goes to the else branch
                // below.
                if (jObj.ContainsKey("Result") && jObj.ContainsKey("Status"))
                {
                    string jObjStatus = (string)jObj.Status;
                    if (jObjStatus == "FAIL")
                    {
                        MetroEventSource.Log.FunctionException(ClassName, "throw a NoDataException", "", "Start");
                        throw new NoDataException();
                    }

                    var result = jObj.Result;
                    var resultObj = result.Obj;
                    // Items are added before the count check, so an empty Obj adds nothing and
                    // Start returns normally without throwing.
                    foreach (var item in resultObj)
                    {
                        HighlightLinks.Add(new HighlightLinkItem(item));
                    }

                    if (resultObj.Count == 0)
                    {
                        MetroEventSource.Log.FunctionException(ClassName, "throw a NoDataException", "", "Start");
                        return;
                    }
                }
                else
                {
                    MetroEventSource.Log.FunctionInner(ClassName, (string)jObj.Status, "Start");
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    // Status is read even on this branch, where it may be absent, so the exception
                    // can carry a null status.
                    throw new IncorrectResponseStatusException((string)jObj.Status, "");
                }
            }
            catch (Exception ex)
            {
                // The error goes to the file log and the event source before it reaches the
                // caller.
                FileLogger3.WriteLog(FileLogger3.Module_Api, "GetHighlightLink :" + ex.Message + ", " + ex.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "Start");

                throw ex;
            }
        }
    }
}
