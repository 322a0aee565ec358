using System.Threading.Tasks;
using CustomerSupport.Api;
using CustomerSupport.Api.ExpressCode;
using CydaVia.Params.CountryParams;
using Newtonsoft.Json.Linq;
using Tests.Part008.Flows;
using Xunit;

namespace Tests.Part008.ExpressCode
{
    public class CreateCallCaseTests
    {
        [Fact]
        public async Task CreateCallCase_PostsTheFormAndReturnsTheReplyText()
        {
            var form = new JObject { { "ContactName", "Ann" }, { "ProductSN", "N1AB12345678" }, { "LogFrom", "AccessCode" } };
            string reply = "{\"AccessCode\":\"123456\",\"ValidTime\":\"2024-01-01 10:20:30.123\"}";
            using (var server = new RegionSupportServer(RegionCode.NG, reply))
            {
                string res = await CSBaseApi.GetResults<string>(new CreateCallCase(form, RegionCode.NG));
                await server.Served;

                Assert.Equal("POST", server.Method);
                Assert.Equal("/webapi/NewServiceFlow/CreateCallCase", server.PathAndQuery);
                Assert.StartsWith("application/json", server.ContentType);
                Assert.Equal("N1AB12345678", (string)JObject.Parse(server.Body)["ProductSN"]);
                Assert.Equal(reply, res);
            }
        }
    }
}
