/*
 * Posts a serial number, service type, product line and a site code as JSON to a region's support
 * endpoint, and keeps the parsed service list for GetData. The region is the app's current one
 * unless the constructor gets a region code. GetApiUrl builds the URL and also sets the website
 * field, so it must run before the request body is built. Start validates the response and throws
 * on a failed or malformed reply, logging every exception before rethrowing it.
 */
using CydaVia;
using CydaVia.Api;
using CydaVia.Params.CountryParams;
using CydaVia.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace CustomerSupport.NewServiceFlow.Api
{
    public class GetContentSupport : BaseApi
    {

        /// <summary>
        /// 取得serviceFlow
        /// </summary>
        private ContentServiceList CSList;

        //log
        private const string ClassName = "GetContentSupport";

        private string SN;
        private string ServiceType;
        private string PDLine;
        private string website;
        /// <summary>
        /// The constructor replaces this default only when a non-null region code is passed.
        /// </summary>
        private Region region = RegionCode.CurrentRegion;

        public GetContentSupport(string sn, string serviceType, string productLine, string regionCode = null)
        {
            if (regionCode != null) { region = RegionCode.GetRegionFromCode(regionCode); }
            SN = sn;
            ServiceType = serviceType;
            PDLine = productLine;
        }


        public override string GetApiUrl()
        {
            // Setting website here is a side effect that GetRequestJObjectStr depends on; Start
            // works because C# evaluates GetApiUrl() before GetRequestJObjectStr() in its argument
            // list.
            website = region.WebsiteLangTwo;

            var url = region.SupportURL;
            // When the app itself runs as zh-Hans-CN, the URL comes from the current region even
            // if another region was requested, while website still comes from the requested
            // region.
            if (RegionCode.CurrentRegion.Bcp47LangCode == "zh-Hans-CN")
            {
                url = RegionCode.CurrentRegion.SupportURL;
            }

            var realURL = url + "webapi/Product/GetContentSupport";


            // Site code overrides, for example es-AR sends "latin", en-EE sends "global", fr-naa
            // "ca-fr" and ar-naa "me-ar"; any other code keeps WebsiteLangTwo.
            if (region.Bcp47LangCode == "es-PE" ||
                region.Bcp47LangCode == "es-AR" ||
                region.Bcp47LangCode == "es-CL")
            {
                website = "latin";
                return realURL;
            }
            if (region.Bcp47LangCode == "en-LT" ||
                region.Bcp47LangCode == "en-BG" ||
                region.Bcp47LangCode == "en-ML" ||
                region.Bcp47LangCode == "en-EA" ||
                region.Bcp47LangCode == "en-lv" ||
                region.Bcp47LangCode == "en-EE")
            {
                website = "global";
                return realURL;
            }
            if (region.Bcp47LangCode == "fr-naa")
            {
                website = "ca-fr";
                return realURL;
            }
            if (region.Bcp47LangCode == "ar-naa") { website = "me-ar"; }

            return realURL;
        }

        public override Object GetData()
        {
            // Stays null until Start has completed successfully.
            return CSList;
        }

        private string GetRequestJObjectStr()
        {
            dynamic dObj = new JObject();
            dObj.website = website;
            dObj.SN = SN;
            dObj.Type = ServiceType;
            dObj.ProductLine = PDLine;

            return dObj.ToString();
        }

        public override async Task Start()
        {
            try
            {
                dynamic jObj = await PostHttpResponseJObject(GetApiUrl(), "application/json", GetRequestJObjectStr(), 15);

                MetroEventSource.Log.FunctionInner("dev", "jObj = " + jObj);
                CustomerSupportRoot.LogS("jObj = " + jObj);

                // A reply is accepted only with both keys: Status FAIL means no data, any other
                // status builds the list from Result.
                if (jObj.ContainsKey("Result") && jObj.ContainsKey("Status"))
                {
                    if ((string)jObj.Status == "FAIL")
                    {
                        MetroEventSource.Log.FunctionException(ClassName, "throw a NoDataException", "", "Start");
                        throw new NoDataException();
                    }

                    dynamic data = jObj.Result;
                    CSList = new ContentServiceList(data);
                    return;
                }

                // Reached when Result or Status is absent, so the logged status may be null.
                MetroEventSource.Log.FunctionInner(ClassName, (string)jObj.Status, "Start");
                MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                throw new IncorrectResponseStatusException((string)jObj.Status, "");
            }
            catch (Exception ex)
            {
                // Exceptions thrown in the try block, including NoDataException, are logged here
                // as well before being rethrown to the caller.
                FileLogger3.WriteLog(FileLogger3.Module_Api, "GetContentSupport :" + ex.Message + ", " + ex.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "Start");
                throw ex;
            }
        }
    }
}
