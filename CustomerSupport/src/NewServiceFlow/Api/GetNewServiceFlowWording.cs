/*
 * Fetches service-flow wording for one region and wording type from that region's support site,
 * and keeps the parsed result as a NewWording. GetApiUrl builds the request from the chosen region
 * and type, Start sends it and checks the JSON reply, and GetData hands back whatever Start
 * stored, so Start must finish before GetData is useful. PDLevelItem is a small id and name pair
 * filled from a dynamic JSON object.
 */
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace CustomerSupport.NewServiceFlow.Api
{
    public class GetNewServiceFlowWording : CydaVia.Api.BaseApi
    {
        /// <summary> OPTION:the WordingItem would be a dynamic thing , so I plan to use this item to store specific Wording temporarily </summary>
        private NewWording WordingItem;
        private const string ClassName = "GetNewServiceFlowWording";
        /// <summary>
        /// Starts as the current region, and a constructor replaces it only when a region code is
        /// passed.
        /// </summary>
        private CydaVia.Params.CountryParams.Region region = CydaVia.Params.CountryParams.RegionCode.CurrentRegion;
        private string WordingType;
        

        /// <summary>
        /// With no wording type given, requests use Type 0.
        /// </summary>
        public GetNewServiceFlowWording(string regionCode = null)
        {
            if (regionCode != null)
            {
                region = CydaVia.Params.CountryParams.RegionCode.GetRegionFromCode(regionCode);
            }
            // Default Type = 0 
            WordingType = "0";
        }

        /// <summary>
        /// The wording type is sent unchanged, and a null region code keeps the current region.
        /// </summary>
        public GetNewServiceFlowWording(string wordingType, string regionCode)
        {
            if (regionCode != null)
            {
                region = CydaVia.Params.CountryParams.RegionCode.GetRegionFromCode(regionCode);
            }
            WordingType = wordingType;
        }

        public override string GetApiUrl()
        {
            //** SC build api wording: Website_Name and Type add in , URL check
            var website = region.WebsiteLangTwo;
            var SVGURL = region.SupportURL;
            // When the current region is zh-Hans-CN, the host comes from the current region even
            // if another region was asked for, while the website value still follows the requested
            // region.
            if (CydaVia.Params.CountryParams.RegionCode.CurrentRegion.Bcp47LangCode == "zh-Hans-CN")
            {
                SVGURL = CydaVia.Params.CountryParams.RegionCode.CurrentRegion.SupportURL;
            }
            var url = SVGURL + "webapi/NewServiceFlow/GetNewServiceFlowWording?";

            // These language codes are sent under a shared website name instead of the region's
            // own two-letter website value.
            if (region.Bcp47LangCode == "es-PE" || region.Bcp47LangCode == "es-AR" || region.Bcp47LangCode == "es-CL")
            {   // special question by putting website = latin
                website = "latin";
            }
            else if (region.Bcp47LangCode == "en-LT" || region.Bcp47LangCode == "en-BG" || region.Bcp47LangCode == "en-ML" || region.Bcp47LangCode == "en-EA" || region.Bcp47LangCode == "en-lv" || region.Bcp47LangCode == "en-EE")
            {
                // special question by putting website = global
                website = "global";
            }
            else if (region.Bcp47LangCode == "fr-naa")
            {
                // special question by putting website = ca-fr
                website = "ca-fr";
            }
            else if (region.Bcp47LangCode == "ar-naa")
            {
                // special question by putting website = me-ar
                website = "me-ar";
            }

            // Values are joined without URL encoding, so for es-PE with type 0 the result is
            // SupportURL + "webapi/NewServiceFlow/GetNewServiceFlowWording?website=latin&Type=0".
            url = url + "website=" + website + "&Type=" + WordingType;            
            return url;
        }

        public override object GetData()
        {
            // Holds null until Start has parsed a reply.
            return WordingItem;
        }
        public override async Task Start()
        {          
            
            try
            {                
                dynamic jObj = await GetHttpResponseJObject(GetApiUrl());
                CydaVia.MetroEventSource.Log.FunctionInner("dev", "jObj = " + jObj);

                // Both keys must be present, and only a FAIL status is rejected, so any other
                // status is taken as success.
                if (jObj.ContainsKey("Result") && jObj.ContainsKey("Status"))
                {
                    if (((string)jObj.Status) == "FAIL")
                    {
                        CydaVia.MetroEventSource.Log.FunctionException(ClassName, "throw a NoDataException", "", "Start");
                        //OPTION: for Special Case. -> Ex. No DataIssue
                        throw new CydaVia.NoDataException();
                    }
                    // Only Result.Obj is kept; other members of Result are ignored.
                    var result = jObj.Result;
                    WordingItem = new NewWording(result.Obj);
                }
                else
                {
                    CydaVia.MetroEventSource.Log.FunctionInner(ClassName, (string)jObj.Status, "Start");
                    CydaVia.MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new CydaVia.IncorrectResponseStatusException((string)jObj.Status, "");
                }

            }
            catch (Exception e)
            {
                CydaVia.Utils.FileLogger3.WriteLog(CydaVia.Utils.FileLogger3.Module_Api, "GetNewServiceFlowWording :" + e.Message + ", " + e.StackTrace);
                CydaVia.MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                throw e;
            }
        }
       
    }

    public class PDLevelItem
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public PDLevelItem() { }
        

        public PDLevelItem(dynamic jobject)
        {
            Id = (string)jobject.Id;
            Name = (string)jobject.Name;
        }
        public override string ToString()
        {
            // Returns Name so that lists showing these items display the name rather than the type
            // name.
            return Name;
        }

    }
}
