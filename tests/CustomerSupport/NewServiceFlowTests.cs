using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using CustomerSupport.NewServiceFlow.Api;
using CydaVia;
using CydaVia.Params.CountryParams;
using Xunit;

namespace Tests.Part008.Flows
{
    /// <summary>
    /// A one-request server on 127.0.0.1 that stands behind one region's SupportURL while a test runs.
    /// </summary>
    internal sealed class RegionSupportServer : IDisposable
    {
        /// <summary>
        /// The region keeps its URL in a non-public field, so it is swapped by reflection. While
        /// the server lives, every user of this Region instance sees the loopback URL.
        /// </summary>
        private static readonly FieldInfo SupportUrlField = typeof(Region).GetField("_SupportURL", BindingFlags.Instance | BindingFlags.NonPublic);
        private readonly HttpListener listener = new HttpListener();
        private readonly Region region;
        private readonly object oldUrl;
        public string Method, PathAndQuery, ContentType, Body;
        public Task Served;

        public RegionSupportServer(string regionCode, string reply, int status = 200)
        {
            // Binding to port 0 makes the OS pick a free port. The probe is stopped straight away
            // so HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // HttpListener prefixes must end in '/'. The trailing slash also makes API paths
            // append directly after the port.
            string baseUrl = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            // Only one request is served. Tests await Served before asserting, so the recorded
            // Method, PathAndQuery, ContentType and Body are set by then.
            Served = Task.Run(async () =>
            {
                var ctx = await listener.GetContextAsync();
                Method = ctx.Request.HttpMethod;
                PathAndQuery = ctx.Request.Url.PathAndQuery;
                ContentType = ctx.Request.ContentType;
                // The body is read before the reply is written, so a POST body is captured in
                // full.
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                {
                    Body = reader.ReadToEnd();
                }
                byte[] data = Encoding.UTF8.GetBytes(reply);
                ctx.Response.StatusCode = status;
                ctx.Response.OutputStream.Write(data, 0, data.Length);
                // Closing the response sends it. The client's Start does not return until this
                // runs.
                ctx.Response.Close();
            });
            // The URL is swapped only after the listener is started, so the region never points at
            // a port nobody listens on.
            region = RegionCode.GetRegionFromCode(regionCode);
            oldUrl = SupportUrlField.GetValue(region);
            SupportUrlField.SetValue(region, baseUrl);
        }

        public void Dispose()
        {
            // The old URL is restored first, so later tests using this region reach the real host
            // again.
            SupportUrlField.SetValue(region, oldUrl);
            listener.Close();
        }
    }

    public class NewServiceFlowApiTests
    {
        [Fact]
        public void GetFaqFilters_ModelQuery_LatinSiteAndEmptyProductIds()
        {
            string url = new GetFaqFilters("2", "UX3402VA", RegionCode.PE).GetApiUrl();

            // PE maps to website=latin. A model query sends productlevel2id and hashid as empty
            // pairs rather than leaving them out.
            Assert.EndsWith("webapi/NewServiceFlow/GetFaqFilters?website=latin&type=2&productlevel2id=&hashid=&model=UX3402VA", url);
            Assert.StartsWith(RegionCode.GetRegionFromCode(RegionCode.PE).SupportURL, url);
        }

        [Fact]
        public async Task GetFaqFilters_Start_ParsesCategoriesAndSubItems()
        {
            string reply = "{\"Status\":\"SUCCESS\",\"Result\":{\"Item\":[{\"Id\":\"1\",\"Name\":\"Battery\",\"GlobalName\":\"Battery\",\"Url\":\"u1\",\"FId\":\"f1\"," +
                           "\"SubItem\":[{\"Id\":\"11\",\"Name\":\"Not charging\",\"Url\":\"u11\",\"GlobalName\":\"NotCharging\",\"FId\":\"f11\"}]}]}}";
            using (var server = new RegionSupportServer(RegionCode.LK, reply))
            {
                var api = new GetFaqFilters("1", "hash-lk-1", "lvl2", RegionCode.LK);
                await api.Start();
                // Start can finish before the server task has stored the request fields, so both
                // are awaited.
                await server.Served;

                Assert.Equal("GET", server.Method);
                // The query keys must come in exactly this order: hashid before productlevel2id.
                Assert.Equal("/webapi/NewServiceFlow/GetFaqFilters?website=lk&type=1&hashid=hash-lk-1&productlevel2id=lvl2", server.PathAndQuery);
                var list = (List<FaqCategory>)api.GetData();
                Assert.Single(list);
                Assert.Equal("Battery", list[0].Name);
                Assert.Equal("f11", list[0].FaqItemList[0].Fid);
            }
        }

        [Fact]
        public async Task GetFaqFilters_StatusFail_ThrowsNoData()
        {
            using (var server = new RegionSupportServer(RegionCode.LK, "{\"Status\":\"FAIL\",\"Result\":null}"))
            {
                // A Status other than SUCCESS surfaces as NoDataException, not as an empty list.
                await Assert.ThrowsAsync<NoDataException>(() => new GetFaqFilters("1", "hash-lk-2", "lvl2", RegionCode.LK).Start());
            }
        }

        [Fact]
        public async Task GetExpressInfoByProductLine_Start_ReadsHoursPhonesAndPlainMemo()
        {
            string reply = "{\"Status\":\"SUCCESS\",\"Result\":{\"Obj\":{\"Title\":\"Express\",\"Hours\":\"Mon-Fri 9-18\"," +
                           "\"Phones\":[{\"Tel\":\"0800-000\"}],\"Memo\":[{\"Title\":\"<b>Note</b>\",\"Content\":\"<p>Bring the receipt</p><br>\"}]}}}";
            using (var server = new RegionSupportServer(RegionCode.LK, reply))
            {
                var api = new GetExpressInfoByProductLine("PL7", RegionCode.LK);
                await api.Start();
                await server.Served;

                Assert.Equal("/webapi/NewServiceFlow/GetExpressInfoByProductLine?website=lk&productlineid=PL7", server.PathAndQuery);
                var info = (ProductLineExpressInfo)api.GetData();
                Assert.Equal("Mon-Fri 9-18", info.Hours);
                Assert.Equal("0800-000", info.Phones[0].Tel);
                Assert.Equal("Note", info.Memo[0].Title);
                // Content has its HTML stripped, while OriginContent keeps the markup unchanged.
                Assert.Equal("Bring the receipt", info.Memo[0].Content);
                Assert.Equal("<p>Bring the receipt</p><br>", info.Memo[0].OriginContent);
            }
        }

        [Fact]
        public async Task GetExpressInfoByProductLine_StatusNotSuccess_ThrowsNoData()
        {
            // The status check is case-sensitive: lowercase "success" is treated as a failure.
            using (var server = new RegionSupportServer(RegionCode.LK, "{\"Status\":\"success\",\"Result\":{}}"))
            {
                await Assert.ThrowsAsync<NoDataException>(() => new GetExpressInfoByProductLine("PL8", RegionCode.LK).Start());
            }
        }
    }
}
