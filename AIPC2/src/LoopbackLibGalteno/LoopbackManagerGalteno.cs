using System;
using System.Threading.Tasks;
using AIPC2.Network;

namespace LoopbackLibGalteno
{
    /// <summary>
    /// Command side of the link-remote service client: connects through ABMNetworkRpc, sends one
    /// command byte with an optional payload, waits for the reply with the same ticket, and passes
    /// pushed updates on as UpdateMessage.
    /// </summary>
    public class LoopbackManagerGalteno
    {
        /// <summary>
        /// Command bytes sent to the service. GetVersion and GetInfo are the quick queries, the only
        /// ones whose wait may time out.
        /// </summary>
        public enum AgentServiceCommand : byte
        {
            GetVersion = 0x01,
            GetInfo = 0x02,
        }

        /// <summary>
        /// First byte of a packet from the native callback: a service packet (12-byte header, then
        /// the body) or a socket status notice (byte 1: 1 disconnected, 2 reply, 3 connected).
        /// </summary>
        public enum EventTargetType : byte
        {
            PushUpdate = 0x1c,
            SocketStatus = 0x1d,
        }

        private static readonly Lazy<LoopbackManagerGalteno> LazyInstance =
            new Lazy<LoopbackManagerGalteno>(() => new LoopbackManagerGalteno());
        public static LoopbackManagerGalteno Instance { get { return LazyInstance.Value; } }

        /// <summary>
        /// Raised for every update the service pushes, with its header and body.
        /// </summary>
        public event EventHandler<UpdateMessage> UpdateEvent;

        public event EventHandler<ServiceMessageRpc> ServiceConnected
        {
            add { ABMNetworkRpc.Instance.ServiceConnected += value; }
            remove { ABMNetworkRpc.Instance.ServiceConnected -= value; }
        }

        public event EventHandler<ServiceMessageRpc> ServiceDisconnected
        {
            add { ABMNetworkRpc.Instance.ServiceDisconnected += value; }
            remove { ABMNetworkRpc.Instance.ServiceDisconnected -= value; }
        }

        private LoopbackManagerGalteno()
        {
            ABMNetworkRpc.Instance.UpdateMessageReceived += OnUpdateMessageReceived;
        }

        /// <summary>
        /// Starts connecting; the outcome arrives through ServiceConnected or ServiceDisconnected.
        /// </summary>
        public bool Init(bool enableTimeout)
        {
            ABMNetworkRpc.Instance.enableTimeout = enableTimeout;
            return ABMNetworkRpc.Instance.Init();
        }

        public bool IsConnected
        {
            get { return ABMNetworkRpc.Instance.RpcConnectState == NetworkRpcState.Connected; }
        }

        /// <summary>
        /// Never throws: a failed send or wait leaves Result false and the reason in Error.
        /// </summary>
        public async Task<NetworkRequestResult> SendCommandAndWaitAsync(AgentServiceCommand cmd, byte[] buffer, IProgress<double> serviceProgress = null)
        {
            return await ABMNetworkRpc.Instance.SendRequestAndWait(0, (byte)cmd, buffer, null, serviceProgress);
        }

        private void OnUpdateMessageReceived(object sender, ServiceMessageRpc e)
        {
            UpdateEvent?.Invoke(this, new UpdateMessage(e.Header, e.BinaryContent));
        }
    }
}
