/*
 * Fetches the wording for one service flow, a title and a description, from the region's support
 * site. After Start has been awaited, GetData returns it as a NewWording. The service id goes in
 * the URL path. Only an OK status fills the result; any other status is logged and leaves GetData
 * returning null.
 */
using CydaVia;
using CydaVia.Api;
using CydaVia.Params;
using CountryParams = CydaVia.Params.CountryParams;
using CydaVia.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace CustomerSupport.NewServiceFlow.Api
{
    public class GetServiceFlowNewWording : BaseApi
    {
        private const string ClassName = "GetServiceFlowNewWording";
        private string serviceId;

        private NewWording NewWordingDatas;
        private ResourceDictionary dic;
        private CountryParams.Region region;

        public GetServiceFlowNewWording(ResourceDictionary dic, string serviceId, string regionCode) : base()
        {
            this.serviceId = serviceId;
            this.dic = dic;
            // Unlike GetInfoBySection, the region always comes from the given code, with no
            // default to the current region.
            this.region = CountryParams.RegionCode.GetRegionFromCode(regionCode);
        }

        public override string GetApiUrl()
        {
            // Example: service 42 yields SupportURL followed by
            // "/webapi/NewServiceFlow/GetServiceFlowNewWording/42".
            return this.region.SupportURL + "/webapi/NewServiceFlow/GetServiceFlowNewWording/" + serviceId;
        }

        public override object GetData()
        {
            return NewWordingDatas;
        }

        public override async Task Start()
        {
            try
            {
                JObject jObj = await this.GetHttpResponseJObject(this.GetApiUrl());
                MetroEventSource.Log.FunctionInner(ClassName, "jObj = " + jObj);
                if (jObj != null && jObj.ContainsKey("Result") && jObj.ContainsKey("Status"))
                {
                    // Result.Obj is read as one object rather than an array, and NewWording pulls
                    // its Title and Description.
                    if ((string)jObj["Status"] == "OK")
                    {
                        var result = jObj["Result"];
                        var obj = result["Obj"];
                        NewWordingDatas = new NewWording(obj);
                    }
                    else
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, (string)jObj["Status"]);
                    }
                }
                else
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException((string)jObj["Status"], "");
                }
            }
            catch(Exception e)
            {
                // Failures are written to the file log and the event source, then rethrown to the
                // caller.
                FileLogger3.WriteLog(FileLogger3.Module_Api, $"GetInfoBySection :{e.Message}, {e.StackTrace}");
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                throw e;
            }
        }
    }
}
