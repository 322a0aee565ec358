using System;
using System.Threading.Tasks;
using AIPC2.Network;
using BusinessIntelligenceTests;
using LoopbackLibGalteno;
using Xunit;

namespace AIPC2Tests
{
    // The link-remote service's native client DLL is not here, so requests cannot be sent. Its
    // packets are fed in as that DLL does: through the buffer callback AgentRpcClient registers.
    public class LoopbackManagerGaltenoTests
    {
        [Fact]
        public async Task CommandFailsToSendWithoutTheNativeClient()
        {
            var manager = LoopbackManagerGalteno.Instance;

            // Init succeeds without the native client. IsConnected stays false until a status
            // notice says otherwise.
            Assert.True(manager.Init(true));
            Assert.False(manager.IsConnected);
            var reply = await manager.SendCommandAndWaitAsync(LoopbackManagerGalteno.AgentServiceCommand.GetVersion, null);

            Assert.False(reply.Result);
            Assert.Equal(NetworkError.SEND_REQUEST_FAILED, reply.Error);
            Assert.Null(reply.ReplyBuffer);
        }

        [Fact]
        public async Task PushUpdateIsSplitIntoHeaderAndBody()
        {
            var received = new TaskCompletionSource<UpdateMessage>();
            // TrySetResult is used because a later update event would make SetResult throw. The
            // handler is removed in finally because the manager is a process-wide singleton shared
            // by the other tests.
            EventHandler<UpdateMessage> handler = (sender, e) => received.TrySetResult(e);
            LoopbackManagerGalteno.Instance.UpdateEvent += handler;
            try
            {
                // The test takes the first 12 bytes as the header and the rest as the body. This
                // 15-byte packet should give a 12-byte header and a 3-byte body (0xAA, 0xBB,
                // 0xCC).
                var packet = new byte[] { 0x1c, (byte)PacketType.Update, 0, 0, 1, 2, 3, 4, 5, 6, 7, 8, 0xAA, 0xBB, 0xCC };
                LoopbackLibTests.FeedNativePacket(AgentRpcClient.Instance, 9, packet);

                // The timeout makes a missing event fail the test with TimeoutException instead of
                // hanging it.
                var update = await received.Task.WaitAsync(TimeSpan.FromSeconds(10));
                Assert.Equal(packet[..12], update.Header);
                Assert.Equal(new byte[] { 0xAA, 0xBB, 0xCC }, update.BinaryContent);
            }
            finally
            {
                LoopbackManagerGalteno.Instance.UpdateEvent -= handler;
            }
        }

        [Fact]
        public async Task StatusNoticesConnectAndDisconnect()
        {
            var manager = LoopbackManagerGalteno.Instance;
            var connected = new TaskCompletionSource<bool>();
            var disconnected = new TaskCompletionSource<bool>();
            EventHandler<ServiceMessageRpc> onConnected = (sender, e) => connected.TrySetResult(true);
            EventHandler<ServiceMessageRpc> onDisconnected = (sender, e) => disconnected.TrySetResult(true);
            manager.ServiceConnected += onConnected;
            manager.ServiceDisconnected += onDisconnected;
            try
            {
                // The two status packets differ only in their second byte: 0x03 raises
                // ServiceConnected and 0x01 raises ServiceDisconnected.
                LoopbackLibTests.FeedNativePacket(AgentRpcClient.Instance, 0, new byte[] { 0x1d, 0x03, 0, 0 });
                Assert.True(await connected.Task.WaitAsync(TimeSpan.FromSeconds(10)));
                Assert.True(manager.IsConnected);

                // This test ends on a disconnect so that the shared manager is left not connected.
                // CommandFailsToSendWithoutTheNativeClient asserts that state.
                LoopbackLibTests.FeedNativePacket(AgentRpcClient.Instance, 0, new byte[] { 0x1d, 0x01, 0, 0 });
                Assert.True(await disconnected.Task.WaitAsync(TimeSpan.FromSeconds(10)));
                Assert.False(manager.IsConnected);
            }
            finally
            {
                manager.ServiceConnected -= onConnected;
                manager.ServiceDisconnected -= onDisconnected;
            }
        }
    }
}
