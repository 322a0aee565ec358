using FensaBex;
using Xunit;

namespace FensaBexTests
{
    // The live-update client against the native stand-in, i.e. with the service absent.
    public class ALU_RPCClientRTTests
    {
        [Fact]
        public void RpcCmdRequest_without_service_returns_server_unavailable_and_keeps_size()
        {
            using (var client = new ALU_RPCClientRT())
            {
                uint size = 5;
                // The 4-argument ref form (016 UpdatePageViewModel) goes through the 5-argument one.
                long ret = client.RpcCmdRequest(0, 0x12003, ref size, new byte[5]);
                Assert.Equal(1722, ret);
                Assert.Equal(5u, size);
                // The form without size (016 CheckSupportLiveUpdate).
                Assert.Equal(1722, client.RpcCmdRequest(0, 0x11101, null, null));
            }
        }

        [Fact]
        public void Lists_without_service_are_empty_and_counts_zero()
        {
            using (var client = new ALU_RPCClientRT())
            {
                Assert.False(client.IsSupported());
                client.GetUpgradableItems(client.GetRunningMode());
                Assert.Empty(client.m_Items);
                Assert.Equal(0, client.m_CountCritical);
                Assert.Equal(0, client.m_CountRecommend);
            }
        }
    }
}
