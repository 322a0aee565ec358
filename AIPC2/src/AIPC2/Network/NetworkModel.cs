/*
 * Holds the data types shared by the request path. NetworkRequestResult carries a request's
 * outcome, and RequestControl pairs that result with a reply event and a progress sink.
 * ServiceMessageRpc carries one message from the native client. A sender blocks on
 * RequestControl.Wait until the receive handler fills the result and calls Set, or until the
 * timeout passes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LoopbackLibGalteno;

namespace AIPC2.Network
{
    public class NetworkRequestResult
    {
        private bool _result;
        /// <summary>
        /// Setting true resets Error to NO_ERROR, so code that sets both must set Result first.
        /// Setting false, or setting the current value again, leaves Error unchanged.
        /// </summary>
        public bool Result {
            get
            {
                return _result;
            }
            set
            {
                if(_result != value)
                {
                    _result = value;
                    if(_result == true)
                    {
                        Error = NetworkError.NO_ERROR;
                    }
                }
            }
        }
        public byte[] ReplyBuffer { get; set; }
        public NetworkError Error { get; set; }
        public NetworkRequestResult()
        {
            Result = false;
            ReplyBuffer = null;
            // Set explicitly because the Result assignment above changes nothing on a fresh
            // object; NOT_SET_RESULT lets callers tell that no reply ever filled the result.
            Error = NetworkError.NOT_SET_RESULT;
        }
    }

    internal class RequestControl
    {
        public uint Ticket { get; set; }
        public NetworkRequestResult Result { get; private set; }

        /// <summary>
        /// Starts unsignalled and, once set, stays set until reset, so a Set that comes before Wait
        /// still lets Wait return at once.
        /// </summary>
        private ManualResetEvent _rpcReplyEvent = new ManualResetEvent(false);

        private IProgress<double> _serviceProgress;
        public RequestControl(NetworkRequestResult result, IProgress<double> serviceProgress)
        {
            Result = result;
            _serviceProgress = serviceProgress;
            _rpcReplyEvent.Reset();
        }

        /// <summary>
        /// The blocking WaitOne runs on a pool thread so the awaiting caller is not blocked. It
        /// returns true when signalled, and false when millisecond passes first or when the wait
        /// throws.
        /// </summary>
        public async Task<bool> Wait(bool enableTimeout, int millisecond = 10000)
        {
            return await Task.Run(() =>
            {
                bool res = false;
                bool setState = false;
                try
                {
                    
                    if (enableTimeout)
                    {
                        AgentRpcClient.TraceOut($"[TaldeNo][RequestControl] Wait reply event, Start Timer: ticket={Ticket}");
                        res = _rpcReplyEvent.WaitOne(millisecond);    // Timeout =  10 sec
                        AgentRpcClient.TraceOut($"[TaldeNo][RequestControl] Wait reply event, End Timer({res}): ticket={Ticket}");
                    }
                    else
                    {
                        AgentRpcClient.TraceOut($"[TaldeNo][RequestControl] Wait reply event, Start: ticket={Ticket}");
                        res = _rpcReplyEvent.WaitOne();                 // Timeout =  No Timeout
                        AgentRpcClient.TraceOut($"[TaldeNo][RequestControl] Wait reply event, End({res}): ticket={Ticket}");
                    }


                }
                catch (Exception e)
                {
                    AgentRpcClient.TraceOut($"[TaldeNo][RequestControl] ticket={Ticket}, Exception: {e.Message}");
                }
                    finally
                {
                    // The event is left signalled after any wait, so a later Wait on the same
                    // control returns true immediately.
                    setState = _rpcReplyEvent.Set();
                }

                AgentRpcClient.TraceOut($"[TaldeNo][RequestControl] ticket={Ticket}, result={res}, state={setState}");
                return res;
            });
        }

        public bool Set()
        {
            bool res = false;
            // Returns what EventWaitHandle.Set reports, true when signalling succeeded.
            res = _rpcReplyEvent.Set();
            AgentRpcClient.TraceOut($"[TaldeNo][RequestControl] Set reply event: ticket={Ticket}, state={res}");
            return res;
        }

        public void UpdateProgress(double progress)
        {
            // Without a progress sink, progress updates are dropped.
            if (_serviceProgress != null)
            {
                _serviceProgress.Report(progress);
            }
        }
    }

    class RequestProgress
    {
        public int Percent { get; private set; }
        public string Message { get; private set; }
        public RequestProgress(int percent)
        {
            Percent = percent;
        }
        public RequestProgress(int percent, string message)
        {
            Percent = percent;
            Message = message;
        }
    }
    public class ServiceMessageRpc
    {
        public PacketType ContentType { get; private set; }
        public byte Result { get; private set; }
        public uint Ticket { get; private set; }
        /// <summary>
        /// The layout depends on the producer: for push updates it is the first 12 bytes of the
        /// event data, for socket status events the whole event data.
        /// </summary>
        public byte[] Header { get; private set; }
        public byte[] BinaryContent { get; private set; }
        public ServiceMessageRpc(PacketType type, byte result, uint ticket, byte[] header, byte[] buffer)
        {
            ContentType = type;
            Result = result;
            Ticket = ticket;
            Header = header;
            BinaryContent = buffer;
        }
    }
}
