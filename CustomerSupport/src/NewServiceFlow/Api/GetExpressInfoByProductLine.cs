/*
 * Fetches express-delivery information for one product line from a support web API and keeps the
 * parsed result for callers. The constructor fixes the product line and a region, which defaults
 * to the current one. Start builds the request through GetApiUrl, issues the GET and checks the
 * JSON envelope. It then stores a ProductLineExpressInfo, which GetData returns, so GetData yields
 * null until Start has succeeded.
 */
using System;
using System.Threading.Tasks;
using CydaVia;
using CydaVia.Utils;
using CydaVia.Params;

namespace CustomerSupport.NewServiceFlow.Api
{
    public class GetExpressInfoByProductLine : CustomerSupport.Api.CSBaseApi
    {
        private ProductLineExpressInfo ExpressInfoResult;
        private const string ClassName = "GetExpressInfoByProductLine";

        /// <summary>
        /// Express information by Productline
        /// <para>SupportUrl GET /webapi/NewServiceFlow/GetExpressInfoByProductLine</para>
        /// </summary>
        /// <param name="productLine">ProductLine ID</param>

        string ProductlineId;
        string website;
        /// <summary>
        /// The region is replaced only when the constructor receives a non-null region code.
        /// </summary>
        CydaVia.Params.CountryParams.Region region = CydaVia.Params.CountryParams.RegionCode.CurrentRegion;
        public GetExpressInfoByProductLine(string productLine, string regionCode = null) {
            if (regionCode != null) {
                region = CydaVia.Params.CountryParams.RegionCode.GetRegionFromCode(regionCode);
            }
            ProductlineId = productLine;
        }
        public override string GetApiUrl()
        {   
            // The website value is recomputed on every call from the region's two-letter website
            // code, then overridden below for the listed language codes.
            website = region.WebsiteLangTwo;        
            string baseUrl = region.SupportURL;            
            // When the current region is zh-Hans-CN, the host always comes from the current
            // region, even if another region code was passed, while the website value still
            // follows the passed region.
            if (CydaVia.Params.CountryParams.RegionCode.CurrentRegion.Bcp47LangCode == "zh-Hans-CN")
            {
                baseUrl = CydaVia.Params.CountryParams.RegionCode.CurrentRegion.SupportURL;
            }
            string _ApiUrl = baseUrl  + @"webapi/NewServiceFlow/GetExpressInfoByProductLine?";
            // For example, region es-AR with product line "12" gives
            // "...GetExpressInfoByProductLine?website=latin&productlineid=12".
            if (region.Bcp47LangCode == "es-PE" ||
                region.Bcp47LangCode == "es-AR" ||
                region.Bcp47LangCode == "es-CL")
            {
                //LATIN
                website = "latin";
            }
            else if (region.Bcp47LangCode == "en-LT" ||
                region.Bcp47LangCode == "en-BG" ||
                 region.Bcp47LangCode == "en-ML" ||
                 region.Bcp47LangCode == "en-EA" ||
                 region.Bcp47LangCode == "en-lv" ||
                 region.Bcp47LangCode == "en-EE")
            {
                //Global
                website = "global";
            }
            else if (region.Bcp47LangCode == "fr-naa")
            {
                //Canada
                website = "ca-fr";
            }
            else if (region.Bcp47LangCode == "ar-naa")
            {
                website = "me-ar";
            }

            return _ApiUrl
                   + "website=" + website
                   + "&productlineid=" + ProductlineId;
        }

        public override object GetData()
        {
            return ExpressInfoResult;
        }

        public async override Task Start()
        {
            try
            {
                string apiUrl = GetApiUrl();
                FileLogger3.WriteLog(FileLogger3.Module_CustomerSupport, "GET " + apiUrl + " ");
                dynamic jObj = await GetHttpResponseJObject(apiUrl);
                MetroEventSource.Log.FunctionInner(ClassName, "jObj = " + jObj.ToString());
                // Both keys must be present. A body with Status "SUCCESS" but no Result still
                // takes the else branch and raises IncorrectResponseStatusException with that
                // status.
                if (jObj.ContainsKey("Result") && jObj.ContainsKey("Status"))
                {
                    string apiStatus = jObj.Status;
                    if (apiStatus != "SUCCESS")
                    {
                        MetroEventSource.Log.FunctionException(ClassName, "throw a NoDataException", "", "Start");
                        throw new NoDataException();
                    }

                    dynamic ExpressInfo = jObj.Result;                    
                    // Only the Obj member of Result is handed to the parsed model.
                    ExpressInfoResult = new ProductLineExpressInfo(ExpressInfo.Obj);                    
                }
                else
                {
                    string apiStatus = jObj.Status;
                    MetroEventSource.Log.FunctionInner(ClassName, apiStatus, "Start");
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException(apiStatus, "");
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the two exceptions raised above, is logged with its
                // message and stack trace before being rethrown to the caller.
                FileLogger3.WriteLog(FileLogger3.Module_Api, "GetExpressInfoByProductLine :" + ex.Message + ", " + ex.StackTrace);
                throw ex;
            }
        }
    }
}
