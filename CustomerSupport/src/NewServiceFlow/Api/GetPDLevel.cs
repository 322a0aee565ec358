/*
 * Builds a regional product-level query URL, fetches JSON from it and fills a CPDLevel with
 * product, commercial and product entries. The constructor fixes the region and the three query
 * values. Start calls GetApiUrl, then either reuses a result cached under that exact URL or parses
 * the response. GetData returns whatever PDLevels holds afterwards. The cache is static, so all
 * instances in the process share it, and nothing here removes entries. Any exception in Start is
 * logged and rethrown.
 */
using CydaVia;
using CydaVia.Api;
using CydaVia.Params.CountryParams;
using CydaVia.Utils;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace CustomerSupport.NewServiceFlow.Api
{
    public class GetPDLevel : BaseApi
    {
        private const string ClassName = "GetPDLevel";
        private string ProductType;
        private string ProdoctTypeId;
        private string ProductFlag;
        private CPDLevel PDLevels = new CPDLevel();

        /// <summary>
        /// The field initializer runs before the constructor body, so region stays the current
        /// region unless a non-null regionCode replaces it.
        /// </summary>
        Region region = CydaVia.Params.CountryParams.RegionCode.CurrentRegion;
        public GetPDLevel(string productType, string prodoctTypeId, string productFlag, string regionCode = null)
        {
            if (regionCode != null)
            {
                region = CydaVia.Params.CountryParams.RegionCode.GetRegionFromCode(regionCode);
            }
            ProductType = productType;
            ProdoctTypeId = prodoctTypeId;
            ProductFlag = productFlag;
        }

        /// <summary>
        /// Keyed by the full URL, so instances with the same region and parameters end up holding
        /// the same CPDLevel object.
        /// </summary>
        static Dictionary<string, CPDLevel> CachePDLevels = new Dictionary<string, CPDLevel>();
        public override string GetApiUrl()
        {
            // This is the default website value; the branches below override it for specific
            // language codes.
            string localwebsite = region.WebsiteLangTwo; //"cn";
            string brandDomain = region.SupportURL;
            //因為舊中國網域目前沒有資料，因此暫時將中國網域改成新中國網域
            if (CydaVia.Params.CountryParams.RegionCode.CurrentRegion.Bcp47LangCode == "zh-Hans-CN")
            {
                // This tests CurrentRegion rather than region, so the current region's domain is
                // used even when another regionCode was passed in.
                brandDomain = CydaVia.Params.CountryParams.RegionCode.CurrentRegion.SupportURL;
            }
            // The domain is concatenated directly, so SupportURL must already end with a slash.
            string apiDomain = brandDomain + "api/product.asmx/GetPDLevel?";
            if ((region.Bcp47LangCode == "es-PE")
                || (region.Bcp47LangCode == "es-AR")
                || (region.Bcp47LangCode == "es-CL"))
            {
                localwebsite = "latin";
            }
            else if ((region.Bcp47LangCode == "en-LT")//英文的區域
               || (region.Bcp47LangCode == "en-BG")
               || (region.Bcp47LangCode == "en-ML")
               || (region.Bcp47LangCode == "en-EA")
               || (region.Bcp47LangCode == "en-lv")
               || (region.Bcp47LangCode == "en-EE"))
            {
                localwebsite = "global";
            }
            //legacy reps只有 ca-en, ca-fr區分語系
            else if (region.Bcp47LangCode == "fr-naa")
            {
                localwebsite = "ca-fr";
            }
            else if(region.Bcp47LangCode == "ar-naa")
            {
                localwebsite = "me-ar";
            }
            // For example, region es-AR with type "A", typeid "1" and flag "2" gives
            // "...GetPDLevel?website=latin&type=A&typeid=1&productflag=2". Values are inserted
            // without URL encoding.
            return string.Format(apiDomain + "website={0}&type={1}&typeid={2}&productflag={3}", 
                localwebsite, ProductType, ProdoctTypeId, ProductFlag);
        }

        public override object GetData()
        {
            return PDLevels;
        }

        public override async Task Start()
        {
            try
            {
                var Url = GetApiUrl();
                // On a cache hit the shared cached object is assigned and no request is made.
                if (CachePDLevels.ContainsKey(Url))
                {
                    PDLevels = CachePDLevels[Url];
                    return;
                }
                dynamic jObj = await GetHttpResponseJObject(Url);
                MetroEventSource.Log.FunctionInner("ysc", "jObj = " + jObj);
                // Both keys are required; otherwise control falls through to the status exception
                // below.
                if (jObj.ContainsKey("Result") && jObj.ContainsKey("Status"))
                {
                    if ((string)jObj.Status == "FAIL")
                    {
                        MetroEventSource.Log.FunctionException(ClassName, "throw a NoDataException", "", "Start");
                        throw new NoDataException();
                    }
                    var Result = jObj.Result;
                    dynamic products = Result.ProductLevel.Products.Items;

                    foreach (dynamic Product in products)
                    {
                        PDLevels.Products.Add(new PDLevelItem(Product));
                    }


                    dynamic commercial = Result.ProductLevel.Commercial.Items;
                    foreach (dynamic comm in commercial)
                    {
                        PDLevels.Commercial.Add(new PDLevelItem(comm));
                    }

                    var product = Result.Product;
                    foreach (var item in product)
                    {
                        PDLevels.Product.Add(new ProductItem(item));
                    }
                    // An all-empty response is only logged, not thrown, so the empty result is
                    // still cached.
                    if (products.Count == 0
                        && commercial.Count == 0
                        && product.Count == 0)
                    {
                        MetroEventSource.Log.FunctionException(ClassName, "throw a NoDataException", "", "Start");
                    }
                    CachePDLevels[Url] = PDLevels;
                    return;
                }
                // Reached when Result or Status is missing, so the logged status may be null.
                MetroEventSource.Log.FunctionInner(ClassName, (string)jObj.Status, "Start");

                MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                throw new IncorrectResponseStatusException((string)jObj.Status, "");
            }
            catch (System.Exception ex)
            {
                // Writes to the file log and the event source before rethrowing, so callers still
                // see the failure.
                FileLogger3.WriteLog(FileLogger3.Module_Api, "GetPDLevel :" + ex.Message + ", " + ex.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "Start");
                throw ex;
            }
        }
    }
}
