/*
 * Fetches the list of repair centers for a country and website from a support web service, and
 * exposes the parsed records through GetData. Either constructor stores the coordinates, the
 * country code and website from its parameter object, and an optional comma-joined filter. Start
 * builds the request URL from GetApiUrl and GetBody, reads the JSON reply and turns each element
 * of Result.Obj into a RepairCenterItem in ReturnList. GetData only returns items once Start has
 * completed.
 */
using CydaVia;
using CydaVia.Utils;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Windows.Data.Json;

namespace CustomerSupport.MaintenanceService.Api.RepairCenter
{
    public class GetRepairCenter : CydaVia.Api.BaseApi
    {
        /// <summary>
        /// Comma-joined filter list, for example ["a","b"] becomes "a,b"; it stays null when no
        /// list or an empty list is given.
        /// </summary>
        string FilterString = null;
        string Lat;
        string Lng;
        private const string ClassName = "GetRepairCenter";
        private string CountryCode;
        private string Website;
        List<RepairCenterItem> ReturnList = new List<RepairCenterItem>();
        public GetRepairCenter(string lat, string lng, RepairCenterParameter param, List<string> _FilterList = null)
        {
            Lat = lat;
            Lng = lng;
            CountryCode = param.CName;
            Website = param.Website;
            // The Count check matters because on an empty builder Remove(sb.Length - 1, 1) would
            // get a negative index and throw.
            if (_FilterList != null && _FilterList.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (string item in _FilterList)
                {
                    sb.Append(item);
                    sb.Append(",");
                }
                // The loop leaves a trailing comma, so Remove drops the last character before
                // converting to a string.
                FilterString = sb.Remove(sb.Length - 1, 1).ToString();
            }
        }

        /// <summary>
        /// Same setup as the other overload, reading CName and Website from a
        /// RepairCenterInforParameter instead.
        /// </summary>
        public GetRepairCenter(string lat, string lng, RepairCenterInforParameter param, List<string> _FilterList = null)
        {
            Lat = lat;
            Lng = lng;
            CountryCode = param.CName;
            Website = param.Website;
            if (_FilterList != null && _FilterList.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (string item in _FilterList)
                {
                    sb.Append(item);
                    sb.Append(",");
                }
                FilterString = sb.Remove(sb.Length - 1, 1).ToString();
            }
        }

        public override string GetApiUrl()
        {
            string webserver = CydaVia.URLGetter.GetURL("URL_GlobalSupportApiURL");
            // For the zh-Hans-CN region the region's own SupportURL replaces the global host.
            // Either host is joined directly to the path, so it must end with '/'.
            if (CydaVia.Params.CountryParams.RegionCode.CurrentRegion.Bcp47LangCode == "zh-Hans-CN")
            {
                webserver = CydaVia.Params.CountryParams.RegionCode.CurrentRegion.SupportURL;
            }
            return webserver + "api/service.asmx/GetRepairCenter?" + GetBody();
        }

        public override object GetData()
        {
            return ReturnList;
        }

        public override async Task Start()
        {
            try
            {
                string url = GetApiUrl();
                JsonObject http_response_body = await base.GetHttpResponseJsonObject(url, 15);
                // If Result or Obj is absent, Start returns normally with an empty list.
                // NoDataException is raised only when Obj is present but yields no items.
                if (http_response_body.ContainsKey("Result") == true)
                {
                    JsonObject r = http_response_body.GetNamedObject("Result");
                    if (r.ContainsKey("Obj") == true)
                    {
                        foreach (IJsonValue value in r.GetNamedArray("Obj"))
                        {
                            ReturnList.Add(new RepairCenterItem(value.GetObject()));
                        }
                        MetroEventSource.Log.FunctionReturn(ClassName, 0, "Start");
                        if (ReturnList.Count == 0)
                        {
                            MetroEventSource.Log.FunctionException(ClassName, "throw a NoDataException", "", "Start");
                            throw new CydaVia.NoDataException();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the NoDataException above, is written to the file log
                // and the event source, then rethrown to the caller.
                FileLogger3.WriteLog(FileLogger3.Module_Api, "GetRepairCenter :" + ex.Message + ", " + ex.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "Start");
                throw ex;
            }
        }

        /// <summary>
        /// Builds the query string from the website and cname pairs, using the base
        /// GetNewURLWithParams with an empty prefix. GetApiUrl places the result after the '?'.
        /// </summary>
        private string GetBody()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("website", Website);
            dict.Add("cname", CountryCode);
            return GetNewURLWithParams(dict, "");
        }
    }
}
