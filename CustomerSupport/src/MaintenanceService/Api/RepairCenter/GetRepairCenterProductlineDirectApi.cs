/*
 * Fetches the product lines offered in a country and turns the response into
 * RepairCenterProductLineItem objects. GetApiUrl maps the parameter's website and country name to
 * query values and picks the China or the global service base. Start sends the request, checks the
 * Status field and fills the list, which GetData returns. Only Start fills the list, so GetData is
 * empty until Start completes.
 */
using CydaVia;
using CydaVia.Api;
using CydaVia.Utils;
using CydaVia.Params;
using CountryParams = CydaVia.Params.CountryParams;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Data.Json;


namespace CustomerSupport.MaintenanceService.Api.RepairCenter
{
    public class GetRepairCenterProductLineDirectApi : BaseApi
    {


        const string ClassName = "GetRepairCenterProductLineDirectApi";
        RepairCenterInforParameter Params;
        List<RepairCenterProductLineItem> list = new List<RepairCenterProductLineItem>();

        public GetRepairCenterProductLineDirectApi(RepairCenterInforParameter param)
        {
            Params = param;
        }
        public override string GetApiUrl()
        {
            var county = Params.CName;
            var webside = Params.Website;
            // The ar-naa check runs first, so that code yields website me-ar and the global
            // mapping below no longer applies. A website of global with any country becomes
            // website=in&country=UK.
            if (Params.Bcp47Code=="ar-naa")
            {
                webside = "me-ar";
            }
            if (webside == "global")
            {
                county = "UK";
                webside = "in";
            }
            string url = "";
            // The China base is used when either the parameter's Bcp47Code or the current region
            // is zh-Hans-CN. The website and country values are appended without URL encoding.
            if (Params.Bcp47Code == "zh-Hans-CN")
            {
                url = URLGetter.GetURL("URL_ChinaSupportApiURL") + @"api/service.asmx/GetProductByCountry?";
            }
            else if (CountryParams.RegionCode.CurrentRegion.Bcp47LangCode == "zh-Hans-CN")
            {
                url = URLGetter.GetURL("URL_ChinaSupportApiURL") + @"api/service.asmx/GetProductByCountry?";
            }
            else
            {
                url = URLGetter.GetURL("URL_GlobalSupportApiURL") + @"api/service.asmx/GetProductByCountry?";
            }

            return url + @"website=" + webside + "&country=" + county;
        }

        public override object GetData()
        {
            return list;
        }

        public override async Task Start()
        {
            try
            {
                
                    JsonObject jObj = await GetHttpResponseJsonObject(GetApiUrl(), 15);
                    MetroEventSource.Log.FunctionInner("ysc", "jObj = " + jObj?.ToString(), "Start");
                    // Both Result and Status must be present. A Status of FAIL throws
                    // NoDataException before Result is read.
                    if (jObj.ContainsKey("Result") && jObj.ContainsKey("Status"))
                    {
                        if (jObj.GetNamedString("Status", "FAIL") == "FAIL")
                        {
                            MetroEventSource.Log.FunctionException(ClassName, "throw a NoDataException", "", "Start");
                            throw new NoDataException() { };
                        }

                        var resultObj = jObj.GetNamedObject("Result");
                        if (resultObj.ContainsKey("Obj"))
                        {
                            var objArray = resultObj.GetNamedArray("Obj");
                            foreach (var item in objArray)
                            {
                                list.Add(new RepairCenterProductLineItem(item.GetObject()));
                            }
                            // Unlike a FAIL status, an empty array ends Start normally. Callers
                            // get an empty list rather than an exception, even though the log line
                            // names one.
                            if (list.Count == 0)
                            {
                                MetroEventSource.Log.FunctionException(ClassName, "throw a NoDataException", "", "Start");
                                return;
                            }
                        }
                       
                    }
                    else
                    {
                        // This branch reads the lowercase key status. GetNamedString throws when
                        // that key is absent, and in that case that exception, not
                        // IncorrectResponseStatusException, reaches the catch.
                        MetroEventSource.Log.FunctionInner(ClassName, jObj.GetObject().GetNamedString("status"), "Start");
                        MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                        throw new IncorrectResponseStatusException(jObj.GetObject().GetNamedString("status"), "");
                    }



            }
            catch (Exception e)
            {
                FileLogger3.WriteLog(FileLogger3.Module_Api, "GetRepairCenterProductLineDirectApi :" + e.Message + ", " + e.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                throw e;
            }
        }
    }
}
