/*
 * Matches outgoing service requests with their asynchronous replies over the GiftBoxRpc native
 * channel. A caller of SendRequestAndWait gets a RequestControl registered under a fresh ticket,
 * the request is sent, and the caller blocks on that control's event. GiftBoxRpc callbacks reach
 * OnServiceMessageReceived, which finds the control by ticket, fills the shared
 * NetworkRequestResult and signals the event. The ticket map is the state shared between caller
 * threads and callback threads, and every access to it is made under a lock on the map itself.
 * InitAsync starts the connection, OnServiceConnected then starts GiftBoxRpc's receive loop, and
 * OnServiceDisconnected releases every waiter.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using LoopbackLib;

namespace ABM2.Network
{
    /// <summary>
    /// The network flag value
    /// </summary>
    public class NetworkRequestResult
    {
        /// <summary>
        /// Backing field for Result; it starts false, so the constructor's Result = false
        /// assignment does not run the setter body.
        /// </summary>
        bool _result;
        /// <summary>
        /// Display the enqiest is ok or not
        /// </summary>
        public bool Result
        {
            get { return _result; }

            // Acts only on a change of value. Switching to true resets Error to NO_ERROR, so an
            // error code that goes with a successful result must be assigned after Result, as
            // OnServiceMessageReceived does. Switching to false leaves Error unchanged.
            set
            {
                if (_result != value)
                {
                    _result = value;

                    if (_result) Error = NetworkError.NO_ERROR;
                }
            }
        }

        /// <summary>
        /// data be used to retrun in the upper layer
        /// </summary>
        public byte[] ReplyBuffer { get; set; }

        /// <summary>
        /// [Enumeration] gateway-provided errors
        /// </summary>
        public NetworkError Error { get; set; }

        /// <summary>
        /// constructor
        /// </summary>
        public NetworkRequestResult()
        {
            Result = false;
            ReplyBuffer = null;
            // Marks the result as untouched; SendRequestAndWait uses this value to tell a request
            // that never got a reply from one whose error the service already reported.
            Error = NetworkError.NOT_SET_RESULT;
        }

    }

    /// <summary>
    /// Error code token for network request
    /// </summary>
    internal static class NetworkErrorHelper
    {
        /// <summary>
        /// Turns an error code into user-facing text; codes without a case here, such as NO_ERROR
        /// and UNKNOWN, get the default message.
        /// </summary>
        public static string GetNetworkErrorMessage(NetworkError errorCode)
        {
            string message = string.Empty;
            switch (errorCode)
            {
                case NetworkError.NOT_SET_RESULT:
                    message = "Not set a result";
                    break;
                case NetworkError.SOCKET_BUSY_TIMEOUT:
                    message = "network is busy, please try again";
                    break;
                case NetworkError.CONNECT_FAILED:
                    message = "Failed to connect to service";
                    break;
                case NetworkError.SEND_REQUEST_FAILED:
                    message = "Failed to send request";
                    break;
                case NetworkError.RECEIVED_REPLY_FAILED:
                    message = "Failed to receive service reply";
                    break;
                case NetworkError.PLUGIN_NO_SUPPORT:
                    message = "Service doesn't support this feature.";
                    break;
                case NetworkError.INVALID_CORE_COMMAND:
                    message = "Invalid core command";
                    break;
                case NetworkError.PLUGIN_REPLY_FAILED:
                    message = "Service's reply failed";
                    break;
                default:
                    message = "Unknown Error...";
                    break;
            }
            return message;
        }
    }

    /// <summary>
    /// ABM network ABMRpcClient class.
    /// This class use RPC to connect with UI Launcher Service.
    /// </summary>
    internal class ABMNetworkRpc
    {
        /// <summary>
        /// The single instance.
        /// </summary>
        private static readonly Lazy<ABMNetworkRpc> _instance =
            new Lazy<ABMNetworkRpc>(CreateInstance);

        /// <summary>
        /// Raised from OnServiceMessageReceived for Update packets and carries only the packet
        /// payload; it is not tied to any pending ticket.
        /// </summary>
        public event EventHandler<ServiceMessage> UpdateMessageReceived;

        /// A local mutual exclusion lock handle
        private SemaphoreSlim _socketSemaphoreSlim = new SemaphoreSlim(1);
        /// <summary>
        /// Pending requests keyed by ticket. The dictionary object also serves as the lock for
        /// every read and write, because senders add and remove entries while GiftBoxRpc callbacks
        /// look them up.
        /// </summary>
        private Dictionary<uint, RequestControl> _requestWaitingMap = new Dictionary<uint, RequestControl>();
        /// <summary>
        /// Next ticket to hand out. It starts at 1, so ticket 0, the RequestControl default, never
        /// names a map entry.
        /// </summary>
        private volatile uint _currentTicket = 1;
        private object _rpcInitLock = new object();
        /// <summary>
        /// Guards writes to the connection state; reads go through the volatile field without
        /// taking the lock.
        /// </summary>
        private object _rpcConnectStateLock = new object();
        /// <summary>
        /// Set to Connecting by InitAsync, and to Connected or Disconnect by the GiftBoxRpc
        /// callbacks.
        /// </summary>
        private volatile NetworkRpcState _rpcConnectState;

        /// <summary>
        /// Gets the single instance.
        /// </summary>
        public static ABMNetworkRpc Instance
        {
            get
            {
                return _instance.Value;
            }
        }

        /// <summary>
        /// Get a enable for Rpc connect state
        /// </summary>
        public NetworkRpcState RpcConnectState
        {
            get
            {
                return _rpcConnectState;
            }

            private set
            {
                lock (_rpcConnectStateLock)
                {
                    _rpcConnectState = value;
                }
            }

        }

        /// <summary>
        /// When true, ordinary commands wait at most 55 seconds for a reply; the long-running
        /// commands listed in SendRequestAndWait always wait without a limit.
        /// </summary>
        public bool enableTimeout { get; set; } = true;

        /// <summary>
        /// constructor for ModuleRpc
        /// </summary>
        private ABMNetworkRpc()
        {
            ///visit the NetworkRpc
            GiftBoxRpc.Instance.ServiceMessageReceived += OnServiceMessageReceived;

            ///visit the ServiceConnected
            GiftBoxRpc.Instance.ServiceConnected += OnServiceConnected;

            ///visit the ServiceDisconnected
            GiftBoxRpc.Instance.ServiceDisconnected += OnServiceDisconnected;
        }

        ///<summary>
        ///Destructor for NetworkRpc
        ///</summary> 
        ~ABMNetworkRpc()
        {
            ///Logout the ServiceConnected
            GiftBoxRpc.Instance.ServiceConnected -= OnServiceConnected;

            ///Logout the ServiceDisconnected
            GiftBoxRpc.Instance.ServiceDisconnected -= OnServiceDisconnected;

            ///Logout the NetworkRpc
            GiftBoxRpc.Instance.ServiceMessageReceived -= OnServiceMessageReceived;
        }

        /// <summary>
        /// create a instance for ModuleRpc
        /// </summary>
        /// <returns></returns>
        private static ABMNetworkRpc CreateInstance()
        {
            // Called once by the Lazy field on first access to Instance; the constructor it runs
            // subscribes to the GiftBoxRpc events.
            return new ABMNetworkRpc();
        }

        /// <summary>
        /// It's an initialization for RpcConnection
        /// </summary>
        /// <returns>It's a valid that the task for Rpc connect</returns>
        public async Task<bool> InitAsync()
        {
            lock (_rpcInitLock)
            {
                RpcConnectState = NetworkRpcState.Connecting;

                if (RpcConnectState == NetworkRpcState.Connecting)
                {
                    // Connect returns as soon as its background connect task has started. If no
                    // native handle can be created, it raises ServiceDisconnected at once, which
                    // sets the state to Disconnect before this method returns.
                    GiftBoxRpc.Instance.Connect();
                }

            }

            // Gives the connected callback a 10 ms window. The result is true only if
            // OnServiceConnected has already set Connected by then; a slower connection yields
            // false here, and the state changes later when the callback arrives.
            await Task.Delay(10);

            return (Instance.RpcConnectState == NetworkRpcState.Connected) ? true : false;
        }

        /// <summary>
        /// Send request and wait.
        /// </summary>
        /// <param name="ticket">The ticket.</param>
        /// <param name="cmd">The command.</param>
        /// <param name="buffer">The binary.</param>
        /// <param name="sendProgress">progress info for sending </param>
        /// <param name="serviceProgress">progress info for service reply</param>
        /// <returns>[ServiceRequestResult] network flag & gateway-provided errors</returns>
        public async Task<NetworkRequestResult> SendRequestAndWait(int ticket, int cmd,
                                                    byte[] buffer, IProgress<double> sendProgress,
                                                    IProgress<double> serviceProgress)
        {
            // One result object is shared with the RequestControl. The reply handler writes into
            // it and this method returns it, so every outcome path below edits the same instance.
            NetworkRequestResult result = new NetworkRequestResult();

            RequestControl reqCtrl = new RequestControl(result, serviceProgress);
            try
            {
                // Assigns the ticket and registers the control. When this returns false,
                // AddWaitingReuest has already marked this same result UNKNOWN, and nothing is
                // sent.
                if (AddWaitingReuest(reqCtrl))
                {
                    // Sends with target 1 and the ticket just assigned, so the reply callback can
                    // find this control by that ticket.
                    if (GiftBoxRpc.Instance.RpcSendRquestByRpcFunc(1, reqCtrl.Ticket, cmd, buffer))
                    {
                        bool state = false;

                        // These five commands wait with no timeout whatever enableTimeout says;
                        // every other command follows enableTimeout.
                        switch ((GiftBox.Common.ServiceCommand.GiftBoxServiceCommand)cmd)
                        {
                            case GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.InstallApp:
                            case GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.RetrieveAppPurchase:
                            case GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.CheckAppUpdate:
                            case GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.DownloadOnly:
                            case GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.UninstallApp:
                                state = await reqCtrl.Wait(false);
                                break;
                            default:
                                state = await reqCtrl.Wait(enableTimeout);
                                break;
                        }

                        // False means the 55-second wait expired or the wait threw inside Wait. A
                        // wait released by CleanWaitingRequest on disconnect or on ticket wrap
                        // returns true, so such a request leaves with Result false and Error still
                        // NOT_SET_RESULT.
                        if (!state)
                        {
                            // Keeps an error the service already reported; only a request that
                            // never got a reply is labelled SOCKET_BUSY_TIMEOUT.
                            if (reqCtrl.Result.Error == NetworkError.NOT_SET_RESULT)
                                reqCtrl.Result.Error = NetworkError.SOCKET_BUSY_TIMEOUT;

                            // Also discards a reply that arrived after the wait gave up but before
                            // the ticket was removed.
                            reqCtrl.Result.Result = false;
                            reqCtrl.Result.ReplyBuffer = null;
                        }
                    }
                    else
                    {
                        // The send failed, so no reply can come; the control is still unregistered
                        // in finally.
                        result.Error = NetworkError.SEND_REQUEST_FAILED;
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception during registration, sending or waiting yields UNKNOWN with no
                // reply data.
                result.Error = NetworkError.UNKNOWN;
                result.ReplyBuffer = null;
                result.Result = false;
            }
            finally
            {
                // Always unregisters the ticket, so a reply that arrives later finds no control
                // and is dropped. After a failed registration the ticket is 0, and removing it
                // changes nothing.
                RemoveWaitingRequest(reqCtrl.Ticket);
            }

            GiftBoxRpc.TraceOut($"[UWP][ABMNetworkRpc] SendRequestAndWait: ticket={reqCtrl.Ticket}, cmd={cmd} result=({result.Error.ToString()}, {result.Result})!");
            return result;
        }

        /// <summary>
        /// Add a request into waiting list and result map
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private bool AddWaitingReuest(RequestControl request)
        {
            // Runs under the map lock, so ticket assignment and insertion happen as one step with
            // respect to other senders and the reply handler.
            lock (_requestWaitingMap)
            {
                // Wraps the counter before it can overflow. When the counter is uint.MaxValue - 1,
                // every pending request is released and dropped, and numbering restarts at 1.
                // Example: counter 4294967294 plus 1 equals uint.MaxValue, so the map is cleaned,
                // this request gets ticket 1, and the counter becomes 2.
                if ((_currentTicket + 1) == uint.MaxValue)
                {
                    // CleanWaitingRequest takes the same lock again; Monitor locks are reentrant,
                    // so this nested call does not block.
                    CleanWaitingRequest();
                    _currentTicket = 1;
                }

                uint ticket = _currentTicket;
                if (_currentTicket == uint.MaxValue) //overflow
                {
                    // Fails the request in place and signals its event, so nothing is left waiting
                    // on it.
                    request.Result.Error = NetworkError.UNKNOWN;
                    request.Result.Result = false;
                    request.Set();

                    GiftBoxRpc.TraceOut($"[UWP][ABMNetworkRpc] AddWaitingReuest: ticket overflow!");

                    return false;
                }

                // The control carries its ticket so SendRequestAndWait can send it and later
                // remove it.
                request.Ticket = ticket;

                //Add to the request waiting map
                _requestWaitingMap[ticket] = request;

                _currentTicket++;

                return true;
            }
        }

        /// <summary>
        /// Remove waiting request when outer time out
        /// </summary>
        /// <param name="ticket"></param>
        private void RemoveWaitingRequest(uint ticket)
        {
            lock (_requestWaitingMap)
            {
                // Tickets that are not in the map, such as those already dropped by
                // CleanWaitingRequest, are ignored.
                if (_requestWaitingMap.ContainsKey(ticket))
                {
                    _requestWaitingMap.Remove(ticket);
                }

            }
        }

        /// <summary>
        /// Clean waiting request map
        /// </summary>
        private void CleanWaitingRequest()
        {
            lock (_requestWaitingMap)
            {
                // Signals each waiter without touching its result, so a released caller sees
                // whatever the result held, normally NOT_SET_RESULT with Result false.
                foreach (var request in _requestWaitingMap)
                {
                    request.Value.Set();
                }
                _requestWaitingMap.Clear();
            }
        }

        /// <summary>
        /// Notify whileABM service is disabled
        /// </summary>
        private void OnServiceDisconnected(object sender, ServiceMessageRpc e)
        {
            // Marks the link down and releases every pending request, since no reply can arrive
            // for them on this session.
            RpcConnectState = NetworkRpcState.Disconnect;
            GiftBoxRpc.TraceOut($"[UWP][ABMNetworkRpc] RPC OnServiceDisconnected!");
            CleanWaitingRequest();
        }

        /// <summary>
        /// Notify while ABM service is connected
        /// </summary>
        private void OnServiceConnected(object sender, ServiceMessageRpc e)
        {
            RpcConnectState = NetworkRpcState.Connected;
            GiftBoxRpc.TraceOut($"[UWP][ABMNetworkRpc] RPC OnServiceConnected!");
            // The receive loop is started only once the service reports the connection.
            GiftBoxRpc.Instance.StartReceive();
        }

        /// <summary>
        /// Rpc service message handler
        /// </summary>
        private void OnServiceMessageReceived(object sender, ServiceMessageRpc e)
        {
            // Reply packets complete a pending request. The lookup happens under the lock, but the
            // result is filled in and signaled outside it.
            if (e.ContentType == PacketType.Reply)
            {
                RequestControl request;
                lock (_requestWaitingMap)
                {
                    _requestWaitingMap.TryGetValue(e.Ticket, out request);
                }
                if (request != null)
                {
                    // Messages built by HandlerForBufferEvent's interface-reply branch carry the
                    // whole packet as Header, whose second byte is 0x02, so they take this failure
                    // path.
                    if (e.Header[1] == 0x02) // if it is,then has a error.
                    {
                        request.Result.Result = false;
                        request.Result.Error = NetworkError.UNKNOWN;
                    }
                    else
                    {
                        //success
                        request.Result.Result = true;
                        // Must follow the Result assignment above, which resets Error to NO_ERROR.
                        // Header byte 3 is the packet's result byte, and it becomes the error
                        // code.
                        request.Result.Error = (NetworkError)e.Header[3];
                        // This is the payload after the 12-byte header, or null if the packet had
                        // none.
                        request.Result.ReplyBuffer = e.BinaryContent;
                    }

                    // Wakes the waiting SendRequestAndWait only after the result is complete.
                    request.Set();
                }
            }
            else if (e.ContentType == PacketType.Progress)
            {
                RequestControl request;
                lock (_requestWaitingMap)
                {
                    _requestWaitingMap.TryGetValue(e.Ticket, out request);
                }
                if (request != null)
                {
                    // Reads a 4-byte float from header bytes 8 to 11, the last four of a 12-byte
                    // header, in the machine's byte order, and forwards it to the caller's
                    // progress sink.
                    float percent = BitConverter.ToSingle(e.Header, 8);
                    request.UpdateProgress(Convert.ToDouble(percent));
                }
            }
            else if (e.ContentType == PacketType.Update)
            {
                GiftBoxRpc.TraceOut($"[UWP][ABMNetworkRpc] OnServiceMessageReceived PacketType.Update!");

                // Update packets are not tied to a ticket; subscribers receive only the type and
                // payload.
                if (UpdateMessageReceived != null)
                {
                    ServiceMessage ret = new ServiceMessage(e.ContentType, null, e.BinaryContent);

                    UpdateMessageReceived(this, ret);
                }
            }
        }

    }

    /// <summary>
    /// Request control for each request
    /// </summary>
    internal class RequestControl
    {
        /// <summary>
        /// Caller's sink for service-side progress; may be null.
        /// </summary>
        IProgress<double> _serviceProgress;

        /// <summary>
        /// A certain number of sequence to check the request whether is newest or not.
        /// Each request sequence only be generated from 1~X only for processing.
        /// </summary>
        public uint Ticket { get; set; }
        
        /// <summary>
        /// The result for request
        /// </summary>
        public NetworkRequestResult Result { get; private set; }

        /// <summary>
        /// Manual-reset event that a waiter blocks on. Nothing resets it after construction, so
        /// once signaled it stays signaled.
        /// </summary>
        private ManualResetEvent _rpcReplyEvent = new ManualResetEvent(initialState: false);

        /// <summary>
        /// class constructor
        /// </summary>
        /// <param name="result"></param>
        /// <param name="serviceProgress"></param>
        public RequestControl(NetworkRequestResult result, IProgress<double> serviceProgress)
        {
            Ticket = 0;
            Result = result;
            _serviceProgress = serviceProgress;
            _rpcReplyEvent.Reset();
        }

        ~RequestControl()
        {
        }

        /// <summary>
        /// Runs the blocking WaitOne on a thread-pool thread so the awaiting caller is not blocked.
        /// With enableTimeout the wait gives up after 55,000 ms and returns false; otherwise it
        /// waits until Set. The finally block signals the event whatever the outcome, so a later
        /// Wait on the same control returns true at once. An exception during the wait is traced
        /// and yields false.
        /// </summary>
        public async Task<bool> Wait(bool enableTimeout)
        {
            return await Task.Run(() => {

                bool waitResult = false;
                bool setResult;

                try
                {
                    if (enableTimeout)
                    {
                        GiftBoxRpc.TraceOut($"[TaldeNo][RequestControl] Wait reply event, Start Timer: ticket={Ticket}");
                        waitResult = _rpcReplyEvent.WaitOne(55 * 1000);
                        GiftBoxRpc.TraceOut($"[TaldeNo][RequestControl] Wait reply event, End Timer({waitResult}): ticket={Ticket}");
                    }
                    else
                    {
                        GiftBoxRpc.TraceOut($"[TaldeNo][RequestControl] Wait reply event, Start: ticket={Ticket}");
                        waitResult = _rpcReplyEvent.WaitOne();
                        GiftBoxRpc.TraceOut($"[TaldeNo][RequestControl] Wait reply event, End({waitResult}): ticket={Ticket}");
                    }
                }
                catch (Exception ex)
                {
                    GiftBoxRpc.TraceOut($"[TaldeNo][RequestControl] ticket={Ticket}, Exception: {ex.Message}");
                }
                finally
                {
                    setResult = _rpcReplyEvent.Set();
                }

                GiftBoxRpc.TraceOut($"[TaldeNo][RequestControl] ticket={this.Ticket}, result={waitResult}, state={setResult}");

                return waitResult;
            });
        }
    
        /// <summary>
        /// Signals completion. It is called by the reply handler, by CleanWaitingRequest and on
        /// ticket overflow, and returns what ManualResetEvent.Set reports.
        /// </summary>
        public bool Set()
        {
            bool setResult = false ;

            setResult= _rpcReplyEvent.Set();

            GiftBoxRpc.TraceOut($"[TaldeNo][RequestControl] Set reply event: ticket={Ticket}, state={setResult}");
            return setResult;
        }

        /// <summary>
        /// Does nothing when no progress sink was supplied.
        /// </summary>
        public void UpdateProgress(double progress)
        {
            _serviceProgress?.Report(progress);

        }
    }
}
