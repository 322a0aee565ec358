/*
 * Fetches a paged list of service policy detail items from the regional support web API and turns
 * each returned element into a ServicePolicyDetailItem. A caller builds an instance with the
 * policy detail id, type and paging values (and optionally a region code), awaits Start, then
 * reads the list through GetData. Start builds the request address with GetApiUrl, checks the
 * Status and Result keys of the JSON reply, and fills the list from Result.Obj. Any failure is
 * logged and rethrown to the caller.
 */
using CydaVia;
using CydaVia.Api;
using CydaVia.Params.CountryParams;
using CydaVia.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CustomerSupport.NewServiceFlow.Api
{
    public class GetServicePolicyDetail : BaseApi
    {
        private const string ClassName = "GetServicePolicyDetail";

        private string PolicyDetailId;
        private string Type;
        private string Model;
        private string HashId;
        private string PageIndex;
        private string PageSize;
        /// <summary>
        /// Only Start fills this list, and it appends without clearing. GetData returns this same
        /// instance.
        /// </summary>
        private List<ServicePolicyDetailItem> ServicePolicyDetailList = new List<ServicePolicyDetailItem>();

        /// <summary>
        /// Defaults to the app's current region. A constructor replaces it only when a non-null
        /// region code is passed.
        /// </summary>
        private Region region = RegionCode.CurrentRegion;
        public GetServicePolicyDetail(string policyDetailId, string detailType, string pageIndex, string pageSize, string regionCode = null)
        {
            if(regionCode != null)
            {
                region = RegionCode.GetRegionFromCode(regionCode);
            }

            PolicyDetailId = policyDetailId;
            PageIndex = pageIndex;
            PageSize = pageSize;
            Type = detailType;
        }
        public GetServicePolicyDetail(string policyDetailId, string detailType ,string model, string hashId, string pageIndex, string pageSize, string regionCode = null)
        {
            if (regionCode != null)
            {
                region = RegionCode.GetRegionFromCode(regionCode);
            }

            PolicyDetailId = policyDetailId;
            Type = detailType;
            PageIndex = pageIndex;
            PageSize = pageSize;
            Model = model;
            HashId = hashId;
        }
        public override string GetApiUrl() 
        {
            // The website name and language checks use the chosen region, but when the app's
            // current region is zh-Hans-CN the support host always comes from the current region.
            string websiteName = region.WebsiteLangTwo;
            string SupportURL = region.SupportURL;
            if(RegionCode.CurrentRegion.Bcp47LangCode == "zh-Hans-CN")
            {
                SupportURL = RegionCode.CurrentRegion.SupportURL;
            }
            // The base address ends in "?", so the query string in the return statement is
            // appended directly.
            string apiName = $"{SupportURL}webapi/NewServiceFlow/GetServicePolicydetail?";
            // Several language codes share one site name, for example es-PE, es-AR and es-CL all
            // send website=latin. Any other code keeps the region's WebsiteLangTwo.
            if (region.Bcp47LangCode == "es-PE" || region.Bcp47LangCode == "es-AR" || region.Bcp47LangCode == "es-CL")
            {
                websiteName = "latin";
            }
            else if (region.Bcp47LangCode == "en-LT" || region.Bcp47LangCode == "en-BG" || region.Bcp47LangCode == "en-ML" || region.Bcp47LangCode == "en-EA" || region.Bcp47LangCode == "en-lv" || region.Bcp47LangCode == "en-EE")
            {
                websiteName = "global";
            }
            else if (region.Bcp47LangCode == "fr-naa")
            {
                websiteName = "ca-fr";
            }
            else if (region.Bcp47LangCode == "ar-naa")
            {
                websiteName = "me-ar";
            }
            // For a region on the "latin" site, the result ends in
            // "GetServicePolicydetail?website=latin&PolicyDetailId=" followed by the id, type,
            // page index and page size as given.
            return string.Format(apiName + "website={0}&PolicyDetailId={1}&type={2}&PageIndex={3}&PageSize={4}", websiteName, PolicyDetailId, Type, PageIndex, PageSize);
        }

        public override object GetData() => ServicePolicyDetailList;
        public override async Task Start() 
        {
            try
            {
                dynamic jObj = await GetHttpResponseJObject(GetApiUrl());
                MetroEventSource.Log.FunctionInner(ClassName, "jObj = " + jObj);

                // The reply must contain both keys. Otherwise the else branch throws
                // IncorrectResponseStatusException carrying whatever Status holds.
                if (jObj.ContainsKey("Result") && jObj.ContainsKey("Status"))
                {
                    // A "FAIL" status becomes a NoDataException, which the catch below logs and
                    // rethrows.
                    if ((string)jObj.Status == "FAIL")
                    {
                        MetroEventSource.Log.FunctionException(ClassName, "throw a NoDataException", "", "Start");
                        throw new NoDataException();
                    }
                    dynamic Result = jObj.Result;
                    dynamic Obj = Result.Obj;

                    // A null Obj ends Start normally and leaves the list empty.
                    if (Obj == null)
                    {
                        return;
                    }
                    foreach (dynamic item in Obj)
                    {
                        ServicePolicyDetailList.Add(new ServicePolicyDetailItem(item));
                    }

                    // An empty Obj is only logged. Start returns normally with an empty list.
                    if (Obj.Count == 0)
                    {
                        MetroEventSource.Log.FunctionException(ClassName, "throw a NoDataException", "", "Start");
                        return;
                    }
                }
                else
                {
                    MetroEventSource.Log.FunctionInner(ClassName, (string)jObj.Status, "Start");
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException((string)jObj.Status, "");
                }
            }
            catch (Exception exp)
            {
                // Every exception, including the two thrown above, is written to the file log and
                // the event source before it is rethrown.
                FileLogger3.WriteLog(FileLogger3.Module_Api, "GetServicePolicyDetail :" + exp.Message + ", " + exp.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, exp.Message, exp.StackTrace, "Start");

                throw exp;
            }
        }
    }
}
