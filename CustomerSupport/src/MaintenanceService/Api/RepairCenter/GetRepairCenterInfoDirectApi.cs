/*
 * Queries the support service for repair centers near a location and turns the response into
 * RepairCenterItem objects. A constructor stores the coordinates, the country name and website
 * from a parameter object, and an optional product filter. GetApiUrl then joins a base URL with
 * the query string built by GetBody, and Start sends the request, fills ReturnList and throws when
 * the array comes back empty. GetData returns that same list, so it holds results only after Start
 * has completed.
 */
using CydaVia;
using System;
using System.Collections.Generic;
using System.Text;
using Windows.Data.Json;
using CydaVia.Api;
using CydaVia.Utils;
using System.Threading.Tasks;
using System.Net.Http;
using CydaVia.Params;
using CountryParams = CydaVia.Params.CountryParams;
using System.Web;
using System.Linq;

namespace CustomerSupport.MaintenanceService.Api.RepairCenter
{ 
     public class GetRepairCenterInfoDirectApi : BaseApi
    {
        /// <summary>
        /// Comma-joined product filter. It stays null when the filter list is null or empty, and
        /// GetBody then leaves out the product parameter.
        /// </summary>
        string FilterString;
        string Lat;
        string Lng;
        const string ClassName = "GetRepairCenterInfoApi";
        List<RepairCenterItem> ReturnList = new List<RepairCenterItem>();
        string CountryCode;
        string Website;
        public GetRepairCenterInfoDirectApi(string lat, string lng, RepairCenterParameter param,List<string> _FilterList=null)
        {
            Lat = lat;
            Lng = lng;
            CountryCode = param.CName;
            Website = param.Website;

            // Each item is followed by a comma and the last comma is removed afterwards, so
            // ["A","B"] becomes "A,B," and then "A,B". The Count check keeps Remove from getting
            // index -1 on an empty builder.
            if (_FilterList != null && _FilterList.Count>0)
            {
                var FilterStr = new StringBuilder();
                foreach (var item in _FilterList)
                {
                    FilterStr.Append(item);
                    FilterStr.Append(",");
                }                
                FilterString = FilterStr.Remove(FilterStr.Length - 1, 1).ToString();
            }
        }
        /// <summary>
        /// Same steps as the other constructor, but the country name and website come from a
        /// RepairCenterInforParameter.
        /// </summary>
        public GetRepairCenterInfoDirectApi(string lat, string lng, RepairCenterInforParameter param, List<string> _FilterList = null)
        {
            Lat = lat;
            Lng = lng;
            CountryCode = param.CName;
            Website = param.Website;

            if (_FilterList != null && _FilterList.Count > 0)
            {
                var FilterStr = new StringBuilder();
                foreach (var item in _FilterList)
                {
                    FilterStr.Append(item);
                    FilterStr.Append(",");
                }
                FilterString = FilterStr.Remove(FilterStr.Length - 1, 1).ToString();
            }
        }

        public override string GetApiUrl()
        {
            string url = URLGetter.GetURL("URL_GlobalSupportApiURL");
            // For the zh-Hans-CN region, the current region's SupportURL replaces the global base.
            // The service path is appended to either base with no separator added.
            if (CountryParams.RegionCode.CurrentRegion.Bcp47LangCode== "zh-Hans-CN")
            {
                url = CountryParams.RegionCode.CurrentRegion.SupportURL;
            } 
            return url + @"api/service.asmx/GetServiceCenterWithLocation?" + GetBody();
        }

        public override object GetData()
        {
            return ReturnList;
        }

        public override async Task Start()
        {
            try
            {
                
                    // If the reply lacks Result, or Result lacks Obj, nothing is added and Start
                    // returns normally with an empty list.
                    var jObj = await GetHttpResponseJsonObject(GetApiUrl(), 15);
                    if (jObj.ContainsKey("Result"))
                    {
                        var resultObj = jObj.GetNamedObject("Result");
                        if (resultObj.ContainsKey("Obj"))
                        {
                            var objArray = resultObj.GetNamedArray("Obj");
                            foreach (var item in objArray)
                            {
                                ReturnList.Add(new RepairCenterItem(item.GetObject()));
                            }
                            MetroEventSource.Log.FunctionReturn(ClassName, 0, "Start");

                            // An empty Obj array is treated as an error. The NoDataException
                            // passes through the catch below, where it is logged again and
                            // rethrown.
                            if (ReturnList.Count == 0)
                            {
                                MetroEventSource.Log.FunctionException(ClassName, "throw a NoDataException", "", "Start");
                                throw new NoDataException() { };
                            }
                        }
                    }
                
            }
            catch (Exception e)
            {
                FileLogger3.WriteLog(FileLogger3.Module_Api, "GetRepairCenterInfoApi :" + e.Message + ", " + e.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                throw e;
            }
        }

        private string GetBody()
        {
            var baseParams = new Dictionary<string, string>();
            baseParams.Add("website", Website);
            // Empty lat and lng are sent only when both are null or empty. Otherwise both values
            // go out as given, even if only one is set, and they are logged.
            if (string.IsNullOrEmpty(Lat) && string.IsNullOrEmpty(Lng))
            {
                baseParams.Add("lat", "");
                baseParams.Add("lng", "");
            }
            else
            {
                MetroEventSource.Log.FunctionInner(ClassName, "lat: " + Lat + ", lng: " + Lng, "GetBody");
                baseParams.Add("lat", Lat);
                baseParams.Add("lng", Lng);
            }
            baseParams.Add("cname", CountryCode);
            if (!string.IsNullOrEmpty(FilterString))
            {
                baseParams.Add("product", FilterString);
            }

            return GetNewURLWithParams(baseParams, "");
        }
    }

}
