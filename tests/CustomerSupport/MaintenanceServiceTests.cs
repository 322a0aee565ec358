using System.Collections.Generic;
using System.Web;
using CustomerSupport.MaintenanceService.Api.RepairCenter;
using CydaVia;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Part008.MaintenanceService
{
    public class RepairCenterApiUrlTests
    {
        private static RepairCenterInforParameter Country(string website, string enName)
        {
            return new RepairCenterInforParameter(JObject.Parse(
                "{\"RegionID\":\"1\",\"RegionName\":\"R\",\"CountryID\":3,\"CountryName\":\"C\",\"EN_CountryName\":\"" + enName +
                "\",\"website\":\"" + website + "\",\"URL\":\"\",\"Sort\":1}"));
        }

        [Fact]
        public void ProductLineDirect_GlobalSite_AsksForUkOnTheIndiaSite()
        {
            string url = new GetRepairCenterProductLineDirectApi(Country("global", "Global")).GetApiUrl();

            Assert.Equal(URLGetter.GetURL("URL_GlobalSupportApiURL") + "api/service.asmx/GetProductByCountry?website=in&country=UK", url);
        }

        [Fact]
        public void ProductLineDirect_ChineseCountry_UsesTheChinaHost()
        {
            var param = Country("cn", "China");
            param.Bcp47Code = "zh-Hans-CN";

            Assert.StartsWith(URLGetter.GetURL("URL_ChinaSupportApiURL") + "api/service.asmx/GetProductByCountry?website=cn&country=China",
                new GetRepairCenterProductLineDirectApi(param).GetApiUrl());
        }

        [Fact]
        public void InfoDirect_JoinsProductFilterAndSendsEmptyCoordinates()
        {
            var api = new GetRepairCenterInfoDirectApi(null, null, Country("de", "Germany"), new List<string> { "NB", "PAD" });

            string url = api.GetApiUrl();
            Assert.StartsWith(URLGetter.GetURL("URL_GlobalSupportApiURL") + "api/service.asmx/GetServiceCenterWithLocation?", url);
            var query = HttpUtility.ParseQueryString(url.Substring(url.IndexOf('?') + 1));
            Assert.Equal("de", query["website"]);
            Assert.Equal("", query["lat"]);
            Assert.Equal("", query["lng"]);
            Assert.Equal("Germany", query["cname"]);
            Assert.Equal("NB,PAD", query["product"]);
        }
    }
}
