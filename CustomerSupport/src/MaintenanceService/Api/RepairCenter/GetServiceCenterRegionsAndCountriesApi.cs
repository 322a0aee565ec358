/*
 * Fetches the list of service-center regions and countries from a support site's web service and
 * keeps the parsed entries. The constructor fixes the region. GetApiUrl builds the request URL
 * from that region and the app's language setting. Start sends the request, checks the response's
 * Status and Result fields, and fills a list with one RepairCenterInforParameter per entry.
 * GetData returns that list, which stays empty until Start has finished.
 */
namespace CustomerSupport.MaintenanceService.Api.RepairCenter
{
    using CydaVia;
    using CydaVia.Api;
    using CydaVia.Params.CountryParams;
    using CustomerSupport.Utils;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    internal class GetServiceCenterRegionsAndCountriesApi : BaseApi
    {
        private const string ClassName = "GetServiceCenterRegionsAndCountriesApi";

        private List<RepairCenterInforParameter> CountryParameterList = new List<RepairCenterInforParameter>();

        /// <summary>
        /// Defaults to the current region; the constructor replaces it only when a non-null code is
        /// passed.
        /// </summary>
        private Region region = RegionCode.CurrentRegion;

        public GetServiceCenterRegionsAndCountriesApi(string regionCode = null)
        {
            if (regionCode != null)
            {
                this.region = RegionCode.GetRegionFromCode(regionCode);
            }
        }

        public override string GetApiUrl()
        {
            string website = CustomerSupportRoot.Instance().LanuageRegion.WebsiteLangTwo;
            string supportUrl = this.region.SupportURL;
            // When the current region is zh-Hans-CN, the URL base always comes from the current
            // region, even if another region was chosen, while the website parameter below still
            // follows the chosen region.
            if (RegionCode.CurrentRegion.Bcp47LangCode == "zh-Hans-CN")
            {
                supportUrl = RegionCode.CurrentRegion.SupportURL;
            }
            string apiUrl = supportUrl + "api/service.asmx/GetServiceCenterRegionsAndCountries?";
            // Maps some region codes to a special website value, and any other code keeps the
            // two-letter language value. For example, region es-AR gives
            // "...GetServiceCenterRegionsAndCountries?website=latin".
            if (this.region.Bcp47LangCode == "es-PE" || this.region.Bcp47LangCode == "es-AR" || this.region.Bcp47LangCode == "es-CL")
            {
                website = "latin";
            }
            else if (this.region.Bcp47LangCode == "en-LT" || this.region.Bcp47LangCode == "en-BG" || this.region.Bcp47LangCode == "en-ML" || this.region.Bcp47LangCode == "en-EA" || this.region.Bcp47LangCode == "en-lv" || this.region.Bcp47LangCode == "en-EE")
            {
                website = "global";
            }
            else if (this.region.Bcp47LangCode == "fr-naa")
            {
                website = "ca-fr";
            }
            else if (this.region.Bcp47LangCode == "ar-naa")
            {
                website = "me-ar";
            }
            return apiUrl + "website=" + website;
        }

        public override object GetData()
        {
            return this.CountryParameterList;
        }

        public override async Task Start()
        {
            try
            {
                string url = this.GetApiUrl();
                CSLog.Log("Get " + url);
                dynamic httpResponseJObject = await base.GetHttpResponseJObject(url);
                // A response with both keys and Status "FAIL" raises NoDataException. A response
                // missing either key raises IncorrectResponseStatusException carrying its "status"
                // string.
                if (httpResponseJObject.ContainsKey("Result") && httpResponseJObject.ContainsKey("Status"))
                {
                    if ((string)httpResponseJObject.Status == "FAIL")
                    {
                        CSLog.Log("GetServiceCenterRegionsAndCountriesApi throw a NoDataException " + url);
                        throw new NoDataException();
                    }
                    dynamic jObject = httpResponseJObject.Result;
                    if (jObject.ContainsKey("Obj"))
                    {
                        // The list is never cleared, so a second call to Start appends to the
                        // earlier entries.
                        foreach (dynamic item in jObject.Obj)
                        {
                            this.CountryParameterList.Add(
                                new RepairCenterInforParameter(item)
                                );
                        }
                        // An empty Obj array leaves the list empty and returns normally, so
                        // callers get an empty list rather than an exception.
                        if (this.CountryParameterList.Count == 0)
                        {
                            CSLog.Log("GetServiceCenterRegionsAndCountriesApi throw a NoDataException");
                            return;
                        }
                    }
                }
                else
                {
                    object status = httpResponseJObject.GetObject().GetNamedString("status");
                    CSLog.Log(string.Format("{0} throw a NoDataException {1}", ClassName, status));
                    CSLog.Log("GetServiceCenterRegionsAndCountriesApi throw an IncorrectResponseStatusException");
                    throw new IncorrectResponseStatusException(httpResponseJObject.GetObject().GetNamedString("status"), "");
                }
            }
            catch (Exception ex)
            {
                // Every exception, including the two raised above, is logged with its message and
                // stack trace, then passed on to the caller.
                CSLog.Log("GetServiceCenterRegionsAndCountriesApi :" + ex.Message + ", " + ex.StackTrace);
                throw ex;
            }
        }
    }
}
