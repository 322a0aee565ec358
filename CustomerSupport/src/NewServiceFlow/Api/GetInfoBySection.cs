/*
 * Builds a support-site query URL from a region and service id, fetches the JSON reply, and turns
 * each entry of Result.Obj into a SectionSeviceInforItem kept in a list. Callers construct it,
 * await Start, then read the list through GetData. Before Start, GetData yields an empty list, and
 * each later Start adds to the same list instead of replacing it. A FAIL status, or a reply
 * lacking Result or Status, is logged and raised as an exception. An empty Obj array is only
 * logged and leaves the list empty.
 */
using CydaVia;
using CydaVia.Api;
using CydaVia.Params;
using CountryParams = CydaVia.Params.CountryParams;
using CydaVia.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CustomerSupport.NewServiceFlow.Api
{
    public class GetInfoBySection : BaseApi
    {
        private const string ClassName = "GetInfoBySection";
        /// <summary>
        /// The one-argument constructor leaves this null, so the query then ends with an empty
        /// serviceid value.
        /// </summary>
        private string ServiceId;

        private List<SectionSeviceInforItem> SevicesInfor = new List<SectionSeviceInforItem>();

        /// <summary>
        /// Starts as the current region; the constructors replace it only when a region code is
        /// given.
        /// </summary>
        private CountryParams.Region region = CountryParams.RegionCode.CurrentRegion;
        public GetInfoBySection(string regionCode = null)
        {
            if (null != regionCode)
            {
                region = CountryParams.RegionCode.GetRegionFromCode(regionCode);
            }
        }

        public GetInfoBySection(string serviceId, string regionCode)
        {
            if (null != regionCode)
            {
                region = CountryParams.RegionCode.GetRegionFromCode(regionCode);
            }
            this.ServiceId = serviceId;
        }

        public override string GetApiUrl()
        {
            string website = region.WebsiteLangTwo;
            string serverUrl = region.SupportURL;
            // When the running region is zh-Hans-CN, the host always comes from the running
            // region, even if another region code was passed in, while the website value still
            // follows the requested region.
            if(CountryParams.RegionCode.CurrentRegion.Bcp47LangCode == "zh-Hans-CN") {
                serverUrl = CountryParams.RegionCode.CurrentRegion.SupportURL;
            }
            string apiUrl = serverUrl + "webapi/NewServiceFlow/GetInfoBySection?";
            
            // for support website value.
            if(region.Bcp47LangCode == "es-PE" || region.Bcp47LangCode == "es-AR" || region.Bcp47LangCode == "es-CL")
            {
                // Some regions share a website value instead of their own two-letter one: es-PE,
                // es-AR and es-CL map to latin, six en-* codes to global, fr-naa to ca-fr and
                // ar-naa to me-ar.
                website = "latin";
            }
            else if (region.Bcp47LangCode == "en-LT" || region.Bcp47LangCode == "en-BG" || region.Bcp47LangCode == "en-ML" ||
            region.Bcp47LangCode == "en-EA" || region.Bcp47LangCode == "en-lv" || region.Bcp47LangCode == "en-EE")
            {
                website = "global";
            }
            else if(region.Bcp47LangCode == "fr-naa")
            {
                website = "ca-fr";
            }
            else if(region.Bcp47LangCode == "ar-naa")
            {
                website = "me-ar";
            }

            // Example: region es-AR and service 42 give SupportURL followed directly by
            // "webapi/NewServiceFlow/GetInfoBySection?website=latin&serviceid=42", with no
            // separator added between them.
            return apiUrl + "website=" + website + "&serviceid=" + ServiceId;
        }

        public override object GetData()
        {
            return SevicesInfor;
        }

        // {"Status":"OK","Result":{"Obj":[{"Selector":"#custom_section2","CvrImgLink":"/techimg/2018_AutumnHoliday.jpg"}]},"TransactionID":"10000000000000","TransactionTime":"2018/5/30 上午 11:17:15","ReceiveParameters":"website\u003dus\u0026serviceid\u003d\u0026region\u003deu","ElapsedMilliseconds":115.6}
        public override async Task Start()
        {
            try
            {
                dynamic jObj = await this.GetHttpResponseJObject(this.GetApiUrl());
                MetroEventSource.Log.FunctionInner("ysc", "jObj = " + jObj);

                if (jObj.ContainsKey("Result") && jObj.ContainsKey("Status"))
                {
                    // Only a FAIL status stops parsing; any other Status, when Result is present,
                    // goes on to read Result.Obj.
                    if ((string)jObj.Status == "FAIL")
                    {
                        MetroEventSource.Log.FunctionException(ClassName, "throw a NoDataException", "", "Start");
                        throw new NoDataException();
                    }

                    var result = jObj.Result;
                    var objs = result.Obj;
                    foreach (var obj in objs)
                    {
                        SevicesInfor.Add(new SectionSeviceInforItem(obj));
                    }

                    // An empty Obj array is logged but not thrown, so GetData returns an empty
                    // list.
                    if (SevicesInfor.Count == 0) {
                        MetroEventSource.Log.FunctionException(ClassName, "throw a NoDataException", "", "Start");
                        return;
                    }
                }
                else
                {
                    MetroEventSource.Log.FunctionInner(ClassName, (string)jObj.Status);
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException((string)jObj.Status, "");
                }
            }
            catch (Exception e)
            {
                // Every exception reaches this point, including the NoDataException and
                // IncorrectResponseStatusException raised above. Each is written to the file log
                // and the event source before being rethrown.
                FileLogger3.WriteLog(FileLogger3.Module_Api, $"GetInfoBySection :{e.Message}, {e.StackTrace}");
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                throw e;
            }
        }
    }
}
