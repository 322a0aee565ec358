/*
 * Fetches one product's support-tab details (image URL and market name) from the selected region's
 * support site and keeps them for later retrieval. The constructor fixes the region, product id
 * and model. Start builds the request with GetApiUrl, reads the JSON reply and fills PDLines.
 * GetData hands back that same object, so its fields are set only after Start has finished without
 * throwing.
 */
using CydaVia;
using CydaVia.Api;
using CydaVia.Params.CountryParams;
using CydaVia.Utils;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

namespace CustomerSupport.MaintenanceService.Api.RepairProgress
{
    public class GetPDSupportTab : BaseApi
    {
        private const string ClassName = "GetPDLine";
        private string PDhashedid;
        private string Model;

        /// <summary>
        /// Single instance that Start fills in place and GetData returns.
        /// </summary>
        private PDSupportTab PDLines = new PDSupportTab();
        /// <summary>
        /// Defaults to the current region; the constructor replaces it only when a region code is
        /// passed.
        /// </summary>
        private Region region = RegionCode.CurrentRegion;

        public GetPDSupportTab(string pdhashedid, string modelname, string regionCode = null)
        {
            // A null code keeps the default, but any non-null value, even an empty one, goes
            // through GetRegionFromCode.
            if (regionCode != null)
            {
                region = RegionCode.GetRegionFromCode(regionCode);
            }

            Model = modelname;
            PDhashedid = pdhashedid;
        }

        public override string GetApiUrl()
        {
            string website_lang = region.WebsiteLangTwo;

            string url = region.SupportURL + "api/product.asmx/GetPDSupportTab?";

            // Several language codes share one website value instead of using WebsiteLangTwo; for
            // example es-AR and es-CL both send "latin".
            if (region.Bcp47LangCode == "es-PE" || region.Bcp47LangCode == "es-AR" || region.Bcp47LangCode == "es-CL")
            {
                website_lang = "latin";
            }
            else if (region.Bcp47LangCode == "en-LT" || region.Bcp47LangCode == "en-BG" || region.Bcp47LangCode == "en-ML" || region.Bcp47LangCode == "en-EA" || region.Bcp47LangCode == "en-lv" || region.Bcp47LangCode == "en-EE")
            {
                website_lang = "in";
            }
            else if (region.Bcp47LangCode == "fr-naa")
            {
                website_lang = "ca-fr";
            }
            else if (region.Bcp47LangCode == "ar-naa")
            {
                website_lang = "me-ar";
            }

            // Produces a query such as "website=latin&pdhashedid=<id>&model=<model>".
            return url + "website=" + website_lang + "&pdhashedid=" + PDhashedid + "&model=" + Model;
        }

        public override object GetData()
        {
            return PDLines;
        }

        public override async Task Start()
        {
            try
            {
                dynamic jObj = await GetHttpResponseJObject(GetApiUrl());
                
                MetroEventSource.Log.FunctionInner("ysc", "jObj = " + jObj);

                // A reply is accepted only with both keys; a FAIL status means no data, and any
                // other status copies the two fields.
                if (jObj.ContainsKey("Result") && jObj.ContainsKey("Status"))
                {
                    if ((string)jObj.Status == "FAIL")
                    {
                        MetroEventSource.Log.FunctionException(ClassName, "throw a NoDataException", "", "Start");
                        throw new NoDataException();
                    }

                    dynamic result = jObj.Result;
                    PDLines.PDImgUrl = (string)result.PDImgUrl;
                    PDLines.PDMarketName = (string)result.PDMarketName;
                    return;
                }

                // Reached when Result or Status is absent, so the logged status may be null.
                MetroEventSource.Log.FunctionInner(ClassName, (string)jObj.Status, "Start");
                MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                throw new IncorrectResponseStatusException((string)jObj.Status, "");
            }
            catch (System.Exception e)
            {
                // Exceptions thrown above, including NoDataException, are logged here too before
                // being rethrown.
                FileLogger3.WriteLog(FileLogger3.Module_Api, "GetPDLine :" + e.Message + ", " + e.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                throw e;
            }
        }
    }
}
