/*
 * Turns the callback-driven native RPC client into awaitable request and reply calls.
 * SendRequestAndWait gives each request a fresh ticket and stores its RequestControl in a locked
 * map. It then sends through AgentRpcClient and awaits the control's event. Reply and progress
 * messages arrive on pool threads and are matched to the waiting control by ticket, while update
 * messages are passed on through UpdateMessageReceived. A disconnect releases every waiter and
 * clears the map, and a connect starts the client's receive loop.
 */
using System;
using System.Collections.Generic;
using LoopbackLibGalteno;
using AIPC2.Network;
using System.Threading.Tasks;
using System.Threading;

namespace AIPC2.Network
{
    internal class ABMNetworkRpc
    {
        #region Singleton
        /// <summary>
        /// Lazy creation runs the private constructor once, on the first Instance access. That also
        /// creates the AgentRpcClient singleton and subscribes to its events.
        /// </summary>
        private static readonly Lazy<ABMNetworkRpc> _instance =
            new Lazy<ABMNetworkRpc>(CreateInstance);
        public static ABMNetworkRpc Instance { get { return _instance.Value; } }
        #endregion
        public event EventHandler<ServiceMessageRpc> UpdateMessageReceived;
        public event EventHandler<ServiceMessageRpc> ServiceDisconnected;
        public event EventHandler<ServiceMessageRpc> ServiceConnected;
        /// <summary>
        /// Written by Init and by the connect and disconnect handlers, which run on other threads;
        /// volatile makes each write visible to RpcConnectState readers.
        /// </summary>
        private volatile NetworkRpcState _rpcConnectState = NetworkRpcState.Disconnect;
        public NetworkRpcState RpcConnectState => _rpcConnectState;
        /// <summary>
        /// Maps a ticket to the control of a request still waiting for its reply. Every access
        /// takes a lock on this dictionary, since sends and native callbacks reach it from
        /// different threads.
        /// </summary>
        private Dictionary<uint, RequestControl> _requestWaitingMap = new Dictionary<uint, RequestControl>();
        /// <summary>
        /// Next ticket to hand out, starting at 1 and read and incremented only inside the map
        /// lock; after uint.MaxValue it wraps to 0 in the default unchecked context.
        /// </summary>
        private volatile uint _currentTicket = 1;
        /// <summary>
        /// Applies only to GetVersion and GetInfo requests; every other command waits without a
        /// time limit.
        /// </summary>
        public bool enableTimeout { get; set; } = true;
        private ABMNetworkRpc()
        {
            AgentRpcClient.Instance.ServiceMessageReceived += OnServiceMessageReceived;
            AgentRpcClient.Instance.ServiceConnected += OnServiceConnected;
            AgentRpcClient.Instance.ServiceDisconnected += OnServiceDisconnected;
        }
        ~ABMNetworkRpc()
        {
            AgentRpcClient.Instance.ServiceConnected -= OnServiceConnected;
            AgentRpcClient.Instance.ServiceDisconnected -= OnServiceDisconnected;
            AgentRpcClient.Instance.ServiceMessageReceived -= OnServiceMessageReceived;
        }

        private static ABMNetworkRpc CreateInstance()
        {
            return new ABMNetworkRpc();
        }

        public bool Init()
        {
            // Set before Connect because Connect can raise ServiceDisconnected synchronously when
            // no native handle can be created. The Disconnect state written by that handler must
            // not be overwritten afterwards.
            _rpcConnectState = NetworkRpcState.Connecting;
            AgentRpcClient.Instance.Connect();
            // Returns true whether or not the connection succeeds; the outcome arrives later
            // through ServiceConnected or ServiceDisconnected.
            return true;
        }

        public async Task<NetworkRequestResult> SendRequestAndWait(int ticket, int cmd, byte[] buffer, IProgress<double> sendProgress, IProgress<double> serviceProgress)
        {
            NetworkRequestResult result = new NetworkRequestResult();
            try
            {

                // The control keeps a reference to result, so whatever the reply handler sets on
                // reqCtrl.Result is what this method returns.
                RequestControl reqCtrl = new RequestControl(result,serviceProgress);
                // Registered before sending so that a reply arriving at once on another thread
                // already finds its ticket in the map.
                AddWaitingReuest(reqCtrl);
                if (AgentRpcClient.Instance.RpcSendRquestByRpcFunc(1, reqCtrl.Ticket, cmd, buffer))
                {
                    bool res = false;
                    // Only the low byte of cmd selects the command; for example 0x105 is treated
                    // as 0x05.
                    LoopbackManagerGalteno.AgentServiceCommand type = (LoopbackManagerGalteno.AgentServiceCommand)((byte)cmd);
                    if (type == LoopbackManagerGalteno.AgentServiceCommand.GetVersion || type == LoopbackManagerGalteno.AgentServiceCommand.GetInfo)
                    {
                        res = await reqCtrl.Wait(enableTimeout);
                    }
                    else
                    {
                        res = await reqCtrl.Wait(false);
                    }
                    if (!res)
                    {
                        // A false wait means the timeout ran out or the wait threw. An error the
                        // reply handler already set is kept; otherwise it becomes
                        // SOCKET_BUSY_TIMEOUT. A waiter released by a disconnect gets true, so its
                        // result keeps Result false and NOT_SET_RESULT.
                        if (reqCtrl.Result.Error == NetworkError.NOT_SET_RESULT)
                        {
                            reqCtrl.Result.Error = NetworkError.SOCKET_BUSY_TIMEOUT;
                        }
                        reqCtrl.Result.Result = false;
                        reqCtrl.Result.ReplyBuffer = null; // Release Memory
                    }
                    // Removed after the wait in every case so finished requests leave the map;
                    // after a disconnect the entry is already gone and this does nothing.
                    RemoveWaitingRequest(reqCtrl.Ticket);
                }
                else
                {
                    RemoveWaitingRequest(reqCtrl.Ticket);
                    result.Error = NetworkError.SEND_REQUEST_FAILED;
                }
            }
            catch (Exception)
            {
                // Any exception during registration, send or wait is reported as UNKNOWN, while
                // the result's other fields keep what they had.
                result.Error = NetworkError.UNKNOWN;
            }
            return result;
        }

        
        private void AddWaitingReuest(RequestControl request)
        {
            lock (_requestWaitingMap)
            {
                // Post-increment: the first request gets ticket 1 and leaves 2 for the next.
                uint ticket = _currentTicket++;
                request.Ticket = ticket;
                _requestWaitingMap[ticket] = request;
            }
        }
        private void RemoveWaitingRequest(uint ticket)
        {
            lock (_requestWaitingMap)
            {
                if (_requestWaitingMap.ContainsKey(ticket))
                {
                    _requestWaitingMap.Remove(ticket);
                }
            }
        }

        private void CleanWaitingRequest()
        {
            lock (_requestWaitingMap)
            {
                foreach (var item in _requestWaitingMap)
                {
                    // Signalling every waiter lets each pending SendRequestAndWait resume,
                    // including those waiting without a timeout, before the map is cleared.
                    item.Value.Set();
                }
                _requestWaitingMap.Clear();
            }
        }
        private void OnServiceDisconnected(object sender, ServiceMessageRpc e)
        {
            _rpcConnectState = NetworkRpcState.Disconnect;
            AgentRpcClient.TraceOutCritical("[UWP][ABMNetworkRpc] RPC OnServiceDisconnected!");
            // Waiters are released after the state changes, so a caller resuming from its wait
            // already sees Disconnect.
            CleanWaitingRequest();
            Thread.Sleep(10);
            ServiceDisconnected?.Invoke(this, e);

        }
        private void OnServiceConnected(object sender, ServiceMessageRpc e)
        {
            _rpcConnectState = NetworkRpcState.Connected;
            AgentRpcClient.TraceOutCritical("[UWP][ABMNetworkRpc] RPC OnServiceConnected!");
            // The receive loop is started only once the service reports a connection.
            AgentRpcClient.Instance.StartReceive();
            Thread.Sleep(10);
            ServiceConnected?.Invoke(this, e);
        }
        private void OnServiceMessageReceived(object sender, ServiceMessageRpc e)
        {
            // Runs on a pool thread started by the native callback. Lookups take the map lock, but
            // the found control is used outside it.
            if(e.ContentType == PacketType.Reply)
            {
                RequestControl reqCtrl;
                bool found;
                lock (_requestWaitingMap)
                {
                    found = _requestWaitingMap.TryGetValue(e.Ticket, out reqCtrl);
                }
                if (found)
                {
                    // For example, a SocketStatus event with second byte 2 arrives here as a Reply
                    // whose Header is the raw event data, so Header[1] is 2 and the waiter is
                    // failed with UNKNOWN.
                    if (e.Header[1] == 0x02)
                    {
                        reqCtrl.Result.Result = false;
                        reqCtrl.Result.Error = NetworkError.UNKNOWN;
                    }
                    else {
                        // Result must be set before Error: setting Result to true resets Error to
                        // NO_ERROR, and the service's code from Header[3] then overwrites it.
                        reqCtrl.Result.Result = true;
                        reqCtrl.Result.Error = (NetworkError)e.Header[3];
                        reqCtrl.Result.ReplyBuffer = e.BinaryContent;
                    }
                    // Set only after the fields are written, so the waiting caller resumes with a
                    // complete result.
                    reqCtrl.Set();
                }
            }
            else if(e.ContentType == PacketType.Progress)
            {
                RequestControl reqCtrl;
                lock (_requestWaitingMap)
                {
                    // TryGetValue leaves reqCtrl null when the ticket is unknown, for example
                    // after a disconnect cleared the map.
                    _requestWaitingMap.TryGetValue(e.Ticket, out reqCtrl);
                }
                if (reqCtrl != null)
                {
                    // The progress value is a four-byte float at header bytes 8 to 11, read in the
                    // machine's byte order.
                    float progress = BitConverter.ToSingle(e.Header, 8);
                    reqCtrl.UpdateProgress(Convert.ToDouble(progress));
                }
            }
            else if (e.ContentType == PacketType.Update)
            {
                AgentRpcClient.TraceOut($"[UWP][ABMNetworkRpc] OnServiceMessageReceived PacketType.Update!");
                if (this.UpdateMessageReceived != null)
                {
                    // Passed on as a new ServiceMessageRpc with the same fields; the header and
                    // content arrays are the same references, not copies.
                    ServiceMessageRpc message = new ServiceMessageRpc(e.ContentType, e.Result, e.Ticket, e.Header, e.BinaryContent);
                    this.UpdateMessageReceived(this, message);
                }
            }
             
        }
    }
}
