using CydaVia.Api.MDB;
using CydaVia.Params.LiveChatParams;
using Xunit;

namespace Tests.Part004
{
    public class CydaVia31aTests
    {
        [Fact]
        public void LiveChatLocationInfo_WithTenant_HasService()
        {
            Assert.True(new LiveChatLocationInfo("ja", LiveChatRegion.APACRegion, LiveChatServer.APACServer, "JP", "ja-jp").WithService);
            Assert.False(new LiveChatLocationInfo("en", LiveChatRegion.GlobalRegion, LiveChatServer.NoService, "", "").WithService);
        }

        [Fact]
        public void ReplyCase_CanBeBuiltByACaller()
        {
            // Built through its public constructors only, as another class would.
            var request = (ReplyCase)System.Activator.CreateInstance(typeof(ReplyCase), new object[] { null });

            Assert.Null(request.GetData());
        }
    }
}
