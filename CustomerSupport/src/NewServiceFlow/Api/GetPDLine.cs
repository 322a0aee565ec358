/*
 * Fetches a region's product-line and commercial-line lists from a support web service, keyed by a
 * website value derived from the region. GetApiUrl builds the request URL. Start either reuses a
 * cached result for that URL or parses the JSON reply into PDLines and caches it. GetData then
 * returns PDLines, so callers should await Start before reading it. The cache is static, so every
 * instance shares it.
 */
using CydaVia;
using CydaVia.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CustomerSupport.NewServiceFlow.Api
{
    public class GetPDLine : CydaVia.Api.BaseApi
    {
        private const string ClassName = "GetPDLine";

        /// <summary>
        /// Starts empty. GetData returns it as is, so before Start, or after a failed Start, it can
        /// be empty or only partly filled.
        /// </summary>
        private CPDLines PDLines = new CPDLines();
        /// <summary>
        /// Defaults to the current region. The constructor replaces it only when a code is passed.
        /// </summary>
        private CydaVia.Params.CountryParams.Region region = CydaVia.Params.CountryParams.RegionCode.CurrentRegion;

        public GetPDLine(string regionCode = null)
        {
            if (regionCode != null)
            {
                region = CydaVia.Params.CountryParams.RegionCode.GetRegionFromCode(regionCode);
            }
        }

        public override string GetApiUrl()
        {
            string web_site = region.WebsiteLangTwo;
            string supportUrl = region.SupportURL;
            // While the current region's language is zh-Hans-CN, the support host comes from the
            // current region rather than the requested one. The website value still comes from the
            // requested region.
            if (CydaVia.Params.CountryParams.RegionCode.CurrentRegion.Bcp47LangCode == "zh-Hans-CN")
            {
                supportUrl = CydaVia.Params.CountryParams.RegionCode.CurrentRegion.SupportURL;
            }
            string api_url = supportUrl + "api/product.asmx/GetPDLine?";
            // Some language codes map to a shared website value. For example, a region coded es-PE
            // gives a URL ending in GetPDLine?website=latin. Other codes keep WebsiteLangTwo.
            if (region.Bcp47LangCode == "es-PE" || region.Bcp47LangCode == "es-AR" || region.Bcp47LangCode == "es-CL")
                web_site = "latin";
            else if (region.Bcp47LangCode == "en-LT" || region.Bcp47LangCode == "en-BG" || region.Bcp47LangCode == "en-ML"
                || region.Bcp47LangCode == "en-EA" || region.Bcp47LangCode == "en-lv" || region.Bcp47LangCode == "en-EE")
                web_site = "global";
            else if (region.Bcp47LangCode == "fr-naa")
                web_site = "ca-fr";
            else if (region.Bcp47LangCode == "ar-naa")
                web_site = "me-ar";
            return api_url + "website=" + web_site;
        }

        public override object GetData()
        {
            return PDLines;
        }

        public override async Task Start()
        {
            try
            {
                var Url = GetApiUrl();
                FileLogger3.WriteLog(FileLogger3.Module_CustomerSupport, "GetPDLine <" + Url + ">");
                // On a cache hit, PDLines becomes the same cached object that earlier callers
                // received, and no request is made.
                if (CachePDlines.ContainsKey(Url))
                {
                    PDLines = CachePDlines[Url];
                    return;
                }
                dynamic jObj = await GetHttpResponseJObject(Url, 30);
                MetroEventSource.Log.FunctionInner("dev", "jObj = " + jObj);

                // A reply needs both Result and Status to be parsed. Otherwise it ends in
                // IncorrectResponseStatusException carrying Status.
                if (jObj.ContainsKey("Result") && jObj.ContainsKey("Status"))
                {
                    // A FAIL status throws before anything is added or cached.
                    if ((string)jObj.Status == "FAIL")
                    {
                        MetroEventSource.Log.FunctionException(ClassName, "throw a NoDataException", "", "Start");
                        throw new NoDataException();
                    }

                    dynamic result = jObj.Result;
                    dynamic products = result.Obj.Products.Items;
                    foreach (dynamic product in products)
                    {
                        PDLines.Products.Add(new ProductLineItem(product));
                    }

                    dynamic commercial = result.Obj.Commercial.Items;
                    foreach (dynamic c in commercial)
                    {
                        PDLines.Commercial.Add(new ProductLineItem(c));
                    }

                    if (products.Count == 0)
                    {
                        MetroEventSource.Log.FunctionException(ClassName, "throw a NoDataException", "", "Start");
                    }
                    // The cache is written only after both lists are filled, so a parse failure
                    // leaves nothing cached for this URL.
                    CachePDlines[Url] = PDLines;
                }
                else
                {
                    MetroEventSource.Log.FunctionInner(ClassName, (string)jObj.Status, "Start");
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException((string)jObj.Status, "");
                }
            }
            catch (Exception ex)
            {
                FileLogger3.WriteLog(FileLogger3.Module_Api, "GetPDLine :" + ex.Message + ", " + ex.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "Start");
                throw ex;
            }
        }
        /// <summary>
        /// Keyed by the full request URL, so regions that build the same URL share one entry. The
        /// shown code never evicts entries.
        /// </summary>
        private static Dictionary<string, CPDLines> CachePDlines = new Dictionary<string, CPDLines>();

    }
}
