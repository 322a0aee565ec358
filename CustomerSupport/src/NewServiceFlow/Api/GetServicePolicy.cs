/*
 * Fetches a service policy for a hash name from a regional support web API and keeps it for
 * callers. The constructor picks the region, GetApiUrl builds the query URL from it, and Start
 * requests that URL, checks the JSON reply and stores a ServicePolicy built from its Result.
 * GetData returns that stored object, which stays null until Start succeeds. Start logs every
 * failure and rethrows it.
 */
using CydaVia;
using CydaVia.Api;
using CydaVia.Params.CountryParams;
using CydaVia.Utils;
using System;
using System.Threading.Tasks;

namespace CustomerSupport.NewServiceFlow.Api
{
    public class GetServicePolicy : BaseApi
    {
        private ServicePolicy servicePolicy;

        private const string ClassName = "GetServicePolicy";
        private string HashName;
        /// <summary>
        /// Stays the current region unless the constructor is given a region code.
        /// </summary>
        private Region region = RegionCode.CurrentRegion;

        public GetServicePolicy(string hashName, string regionCode = null)
        {
            if (regionCode != null)
            {
                region = RegionCode.GetRegionFromCode(regionCode);
            }
            HashName = hashName;
        }
        public override string GetApiUrl()
        {
            string regionWebSiteLangTwo = region.WebsiteLangTwo;
            string supportHost = region.SupportURL;
            // With a zh-Hans-CN current region the host comes from the current region, while the
            // website parameter below still follows the selected region.
            if (RegionCode.CurrentRegion.Bcp47LangCode == "zh-Hans-CN")
            {
                supportHost = RegionCode.CurrentRegion.SupportURL;
            }
            string getServicePolicyUrl = supportHost + "webapi/NewServiceFlow/GetServicePolicy?";

            // Some language codes share a website value; for example es-AR gives "website=latin"
            // and fr-naa gives "website=ca-fr". Any other code keeps WebsiteLangTwo.
            if (region.Bcp47LangCode == "es-PE" || region.Bcp47LangCode == "es-AR" || region.Bcp47LangCode == "es-CL")
            {
                regionWebSiteLangTwo = "latin";
            }
            else if (region.Bcp47LangCode == "en-LT" || region.Bcp47LangCode == "en-BG" || region.Bcp47LangCode == "en-ML" || region.Bcp47LangCode == "en-EA" || region.Bcp47LangCode == "en-lv" || region.Bcp47LangCode == "en-EE")
            {
                regionWebSiteLangTwo = "global";
            }
            else if (region.Bcp47LangCode == "fr-naa")
            {
                regionWebSiteLangTwo = "ca-fr";
            }else if (region.Bcp47LangCode == "ar-naa")
            {
                regionWebSiteLangTwo = "me-ar";
            }

            return getServicePolicyUrl + "website=" + regionWebSiteLangTwo + "&HashName=" + this.HashName;
        }

        public override Object GetData()
        {
            return this.servicePolicy;
        }

        public async override Task Start()
        {
            try
            {
                string url = GetApiUrl();
                CustomerSupportRoot.LogS("Get " + url);
                dynamic jObj = await GetHttpResponseJObject(url);
                CustomerSupportRoot.LogS("jObj = " + jObj);
                MetroEventSource.Log.FunctionInner(ClassName, "jObj = " + jObj);
                // A usable reply needs both Result and Status keys; a Status of "FAIL" raises
                // NoDataException, and any other status builds the policy from Result.
                if (jObj.ContainsKey("Result") && jObj.ContainsKey("Status"))
                {
                    if ((string)jObj.Status == "FAIL")
                    {
                        MetroEventSource.Log.FunctionException(ClassName, "throw a NoDataException", "", "Start");
                        throw new NoDataException();
                    }
                    var Result = jObj.Result;
                    this.servicePolicy = new ServicePolicy(Result);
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
                // Every exception, including the two thrown above, is logged to file and event
                // source before being rethrown to the caller.
                FileLogger3.WriteLog(FileLogger3.Module_Api, "GetServicePolicy :" + ex.Message + ", " + ex.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "Start");
                throw ex;
            }
        }

    }
}
