/*
 * Bridges managed code to a native RPC interface library through P/Invoke, holding one native
 * handle per session. Connect creates the handle if needed, registers HandlerForBufferEvent as the
 * native buffer callback, and runs the blocking connect call on a background task. When that call
 * returns, the handle is closed and zeroed, so the next Connect starts over with a new one. The
 * callback decodes each packet into a ServiceMessageRpc and raises ServiceMessageReceived,
 * ServiceConnected or ServiceDisconnected. StartReceive polls for server data while the session
 * lasts, and the send methods pin the caller's buffer during the native call.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Windows.Foundation;
using Windows.Storage;
using Windows.Storage.Streams;

using ABM2.Network;
using System.Threading.Tasks;

namespace LoopbackLib
{
    public class GiftBoxRpc
    {
        ///<summary>
        /// The handle of RPC operation
        ///</summary>
        volatile IntPtr iPtr;

        /// <summary>
        /// Creates a native handle; IntPtr.Zero means failure, and each caller checks for it.
        /// </summary>
        [DllImport("GiftBoxServiceInterface.dll")]
        static extern IntPtr InitializeFunc();

        /// <summary>
        /// Closes a handle; its return value is only traced.
        /// </summary>
        [DllImport("GiftBoxServiceInterface.dll")]
        static extern Int64 CloseRpcFunc(IntPtr ptr);

        /// <summary>
        /// Connect treats the return of this call as the end of the session and closes the handle
        /// right after it.
        /// </summary>
        [DllImport("GiftBoxServiceInterface.dll")]
        static extern bool RpcServiceConnectFunc(IntPtr ptr, int target_id);

        /// <summary>
        /// Used by StartReceive; a false return from either this or GetDataFromServerFunc ends the
        /// receive loop.
        /// </summary>
        [DllImport("GiftBoxServiceInterface.dll")]
        static extern bool WaitForServerDataFunc(IntPtr ptr, int target_id);

        [DllImport("GiftBoxServiceInterface.dll")]
        static extern bool GetDataFromServerFunc(IntPtr ptr, int target_id);

        /// <summary>
        /// Sends a command with its ticket and raw bytes; the buffer must stay pinned for the call,
        /// and a null pointer with length 0 sends no data.
        /// </summary>
        [DllImport("GiftBoxServiceInterface.dll")]
        static extern bool SendRquestByRpcFunc(IntPtr ptr, int target_id, uint ticket, int cmd, int len, IntPtr buf);

        /// <summary>
        /// Callback operation for buffer
        /// </summary>
        /// <param name="ticket"></param>
        /// <param name="len"></param>
        /// <param name="buf"></param>
        delegate int CallbackForBuffer(int ticket, int len, IntPtr buf);

        /// <summary>
        /// Callback operation for string
        /// </summary>
        /// <param name="data"></param>
        /// <param name="func"></param>
        delegate int CallbackForChar([MarshalAs(UnmanagedType.LPStr)] string data, int func);

        /// <summary>
        /// Registers the managed callback on a handle; managed code must keep the delegate
        /// referenced for as long as native code may call it.
        /// </summary>
        [DllImport("GiftBoxServiceInterface.dll")]
        static extern void SetCallbackForBuffer(CallbackForBuffer fn, IntPtr ptr);

        /// <summary>
        /// Notify the message to the receiver(UCA-sample)
        /// </summary>
        /// <param name="len"></param>
        /// <param name="ptr"></param>
        [DllImport("GiftBoxServiceInterface.dll")]
        static extern void TraceOutput(int len, IntPtr ptr);

        /// <summary>
        /// Keeps the callback delegate referenced so the garbage collector cannot reclaim it while
        /// native code holds its function pointer.
        /// </summary>
        CallbackForBuffer mInstanceForBuffer;
        /// <summary>
        /// Background task that runs the blocking connect call.
        /// </summary>
        Task ConnectionTask;
        Task GetReplyDataTask;
        /// <summary>
        /// True only while RpcServiceConnectFunc is running; StartReceive stops once it reads
        /// false.
        /// </summary>
        volatile bool ConnectState;

        /// <summary>
        /// Lazy creation makes the constructor, and its native initialization, run once on first
        /// use of Instance.
        /// </summary>
        private static readonly Lazy<GiftBoxRpc> LazyInstance =
            new Lazy<GiftBoxRpc>(() =>
            {
                return new GiftBoxRpc();
            });

        public static GiftBoxRpc Instance => LazyInstance.Value;

        /// <summary>
        /// Tries to create the handle and register the callback right away. On failure the handle
        /// stays zero and Connect retries; exceptions are traced rather than thrown.
        /// </summary>
        private GiftBoxRpc()
        {
            try
            {
                TraceOut($"[UWP][GiftBoxRpc] Call Constructor!");

                iPtr = InitializeFunc();

                if (iPtr != IntPtr.Zero)
                {
                    mInstanceForBuffer = HandlerForBufferEvent;
                    SetCallbackForBuffer(mInstanceForBuffer, iPtr);
                }
            }
            catch (Exception ex)
            {
                TraceOut($"[UWP][GiftBoxRpc] Exception: " + ex.Message);
            }
        }

        ///<summary>
        /// Write a trace message
        ///</summary>  
        /// <param name="msg"></param>
        public static void TraceOut(string msg)
        {
            GCHandle handle = new GCHandle();
            try
            {
                // Encodes as UTF-16 and passes the native tracer the byte count, not the character
                // count.
                byte[] data = Encoding.Unicode.GetBytes(msg);
                // Longer messages are dropped silently: a 1,100-character message encodes to 2,200
                // bytes and is skipped.
                if (data.Length > 2048)
                {
                    return;
                }

                // Pinned so the array cannot move while native code reads it. The finally frees
                // the handle only if it was allocated, which it is not on the early return.
                handle = GCHandle.Alloc(data, GCHandleType.Pinned);
                var pointer = handle.AddrOfPinnedObject();

                TraceOutput(data.Length, pointer);
            }
            catch (Exception ex)
            {
                // Tracing failures are swallowed, so logging never throws into its callers.
                return;
            }
            finally
            {
                if (handle.IsAllocated)
                    handle.Free();
            }
        }

        /// <summary>
        /// True while the connect call holds the session open.
        /// </summary>
        public bool GetConnectSate()
        {
            return ConnectState;
        }

        /// <summary>
        /// The Server Connect Worker
        /// </summary>
        public void Connect()
        {
            try
            {
                TraceOut($"[UWP][GiftBoxRpc] Call Connect!");

                // A previous session's task zeroes the handle when it ends, so a reconnect creates
                // a new handle and must register the callback on it again.
                if (iPtr == IntPtr.Zero)
                {
                    TraceOut($"[UWP][GiftBoxRpc] iPtr == IntPtr.Zero");

                    iPtr = InitializeFunc();

                    if (iPtr != IntPtr.Zero)
                    {
                        mInstanceForBuffer = HandlerForBufferEvent;
                        SetCallbackForBuffer(mInstanceForBuffer, iPtr);
                    }
                }

                // Still no handle, so a disconnect is reported synchronously with an Unknown
                // packet, and listeners such as ABMNetworkRpc mark the link down.
                if (iPtr == IntPtr.Zero)
                {
                    if(ServiceDisconnected != null)
                    {
                        ServiceMessageRpc msg = new ServiceMessageRpc(PacketType.Unknown, 0, 0, null, null);
                        ServiceDisconnected(this, msg);
                    }
                }
                else
                {
                    // The connect call blocks, so it runs on a thread-pool task and Connect
                    // returns at once.
                    ConnectionTask = Task.Run(() =>
                    {
                        bool ret = false;
                        Int64 ret1 = 0;

                        // Set before the blocking call, so the flag reads true for as long as the
                        // call runs.
                        ConnectState = true;

                        ret = RpcServiceConnectFunc(iPtr, 1);
                        TraceOut($"[UWP][GiftBoxRpc] RpcServiceConnectFunc ret=" + ret);

                        // Once the connect call returns the session is over: the flag drops, which
                        // StartReceive checks after each read, and the handle is closed and
                        // cleared.
                        ConnectState = false;

                        ret1 = CloseRpcFunc(iPtr);
                        TraceOut($"[UWP][GiftBoxRpc] CloseRpcFunc ret=" + ret1);

                        iPtr = IntPtr.Zero;

                        TraceOut($"[UWP][GiftBoxRpc] Exit RPC ConnectionTask!");

                        return ret;
                    }
                    );
                }
            }
            catch (Exception ex)
            {
                TraceOut($"[UWP][GiftBoxRpc] Connect exception: " + ex.Message);
            }
        }

        public void StartReceive()
        {
            // Loops on a thread-pool task, waiting for server data and then fetching it. It stops
            // when either native call returns false or ConnectState has dropped. Each call
            // replaces GetReplyDataTask with a new loop.
            GetReplyDataTask = Task.Run(() => {
                bool bRet;

                while (bRet = WaitForServerDataFunc(iPtr, 1))
                {
                    if (!bRet)
                    {
                        break;
                    }

                    bRet = GetDataFromServerFunc(iPtr, 1);
                    if ((!bRet) || (!ConnectState))
                    {
                        break;
                    }
                }

                TraceOut($"[UWP][GiftBoxRpc] Exit RPC Receive Task!");

                return true;
            }
            );
        }

        ///<summary>
        /// Send RequestData
        ///</summary>  
        /// <param name="target_id"></param>
        /// <param name="ticket"></param>
        /// <param name="cmd"></param>
        /// <param name="buf"></param>
        public bool RpcSendRquestByRpcFunc(int target_id, uint ticket, int cmd, byte[] buf)
        {
            bool ret = false;

            TraceOut($"[UWP][GiftBoxRpc] Call RpcSendRquestByRpcFunc In");

            ///Note For Attach and Detach,
            ///For Invoke By Launcher.UI

            try
            {
                // Uses the session handle. With no handle the send is skipped and false is
                // returned, which SendRequestAndWait reports as SEND_REQUEST_FAILED.
                if (iPtr != IntPtr.Zero)
                {
                    if (buf != null)
                    {
                        TraceOut($"[UWP][GiftBoxRpc] ticket={ticket}, cmd: 0x{cmd.ToString("X2")} buflen: {buf.Length}");

                        // Pinned so the garbage collector cannot move the array while native code
                        // reads it; the handle is freed in finally even if the call throws.
                        GCHandle handle = GCHandle.Alloc(buf, GCHandleType.Pinned);
                        try
                        {
                            IntPtr pointer = handle.AddrOfPinnedObject();
                            ret = SendRquestByRpcFunc(iPtr, target_id, ticket, cmd, buf.Length, pointer);
                        }
                        finally
                        {
                            handle.Free();
                        }
                    }
                    else
                    {
                        TraceOut($"[UWP][GiftBoxRpc] ticket={ticket}, cmd: 0x{cmd.ToString("X2")} buflen: 0");
                        // A null buffer is sent as length 0 with a null pointer.
                        ret = SendRquestByRpcFunc(iPtr, target_id, ticket, cmd, 0, IntPtr.Zero);
                    }
                }
                else
                {
                    TraceOut($"[UWP][GiftBoxRpc] RpcSendRquestByRpcFunc: iPtr == IntPtr.Zero");
                }

            }
            catch (Exception ex)
            {
                // Exceptions are traced and reported as false.
                TraceOut($"[UWP][GiftBoxRpc] RpcSendRquestByRpcFunc Exception: " + ex.Message);
            }
            finally
            {
                TraceOut($"[UWP][GiftBoxRpc] Call RpcSendRquestByRpcFunc Out({ret})");
            }

            return ret;
        }

        ///<summary>
        /// Send RequestData (It's usaully used in the using case!!)
        ///</summary>  
        /// <param name="target_id"></param>
        /// <param name="ticket"></param>
        /// <param name="cmd"></param>
        /// <param name="buf"></param>
        public bool RpcSendRquestByRpcFuncEx(int target_id, uint ticket, int cmd, byte[] buf)
        {
            bool ret = false;

            IntPtr ptr = IntPtr.Zero;

            TraceOut($"[UWP][GiftBoxRpc] Call RpcSendRquestByRpcFuncEx In");

            ///Note For Attach and Detach,
            ///For Invoke By Launcher.UI

            try
            {
                // Opens its own short-lived handle for this one send and closes it in finally. It
                // does not touch the session handle and registers no buffer callback on the new
                // one.
                ptr = InitializeFunc();

                if (ptr != IntPtr.Zero)
                {
                    if (buf != null)
                    {
                        TraceOut($"[UWP][GiftBoxRpc] RpcSendRquestByRpcFuncEx cmd: 0x{cmd.ToString("X2")} buflen: {buf.Length}");

                        GCHandle handle = GCHandle.Alloc(buf, GCHandleType.Pinned);
                        try
                        {
                            IntPtr pointer = handle.AddrOfPinnedObject();
                            ret = SendRquestByRpcFunc(ptr, target_id, ticket, cmd, buf.Length, pointer);
                        }
                        finally
                        {
                            handle.Free();
                        }
                    }
                    else
                    {
                        TraceOut($"[UWP][GiftBoxRpc] RpcSendRquestByRpcFuncEx cmd: 0x" + cmd.ToString("X2") + " buflen: 0");
                        ret = SendRquestByRpcFunc(ptr, target_id, ticket, cmd, 0, IntPtr.Zero);
                    }
                }
                else
                {
                    TraceOut($"[UWP][GiftBoxRpc] RpcSendRquestByRpcFuncEx: RpcPtr == IntPtr.Zero");
                }

            }
            catch (Exception ex)
            {
                TraceOut($"[UWP][GiftBoxRpc] RpcSendRquestByRpcFuncEx Exception: " + ex.Message);
            }
            finally
            {
                try
                {
                    // Closing is guarded separately, so a failure there is traced and the method
                    // still returns its send result.
                    if (ptr != IntPtr.Zero)
                    {
                        CloseRpcFunc(ptr);
                        ptr = IntPtr.Zero;
                    }
                }
                catch (Exception ex)
                {
                    TraceOut($"[UWP][GiftBoxRpc] RpcSendRquestByRpcFuncEx Exception: " + ex.Message);
                }

                TraceOut($"[UWP][GiftBoxRpc] Call RpcSendRquestByRpcFuncEx Out({ret})");
            }

            return ret;
        }

        /// <summary>
        /// Raised from HandlerForBufferEvent for data packets and for interface replies.
        /// </summary>
        public event EventHandler<ServiceMessageRpc> ServiceMessageReceived;

        /// <summary>
        /// Raised by the native callback, and also directly by Connect when no handle can be
        /// created.
        /// </summary>
        public event EventHandler<ServiceMessageRpc> ServiceDisconnected;

        /// <summary>
        /// Raised when the native side reports the connection; ABMNetworkRpc starts the receive
        /// loop from it.
        /// </summary>
        public event EventHandler<ServiceMessageRpc> ServiceConnected;

        #region Private functions
        ///<summary>
        /// Worker for Rpc
        ///</summary>        
        private int HandlerForBufferEvent(int ticket, int len, IntPtr buf)
        {
            // Packets shorter than the 12-byte header, or a null buffer, are traced and ignored.
            if ((len >= 12) && (buf != IntPtr.Zero))
            {
                try
                {
                    // Copies the native bytes into a managed array, so decoding works only on
                    // managed data.
                    byte[] data = new byte[len];

                    Marshal.Copy(buf, data, 0, len);

                    // The first byte selects the packet family; values other than 0x1c and 0x1d
                    // are ignored.
                    if (data[0] == 0x1c)
                    {
                        TraceOut($"[UWP][GiftBoxRpc] Reply Event: PacketType=0x{data[1].ToString("X2")}, ticket={ticket}, result=0x{data[3].ToString("X2")}!");

                        if (ServiceMessageReceived != null)
                        {
                            // Splits the packet into bytes 0 to 11 as the header and the rest as
                            // the payload, which is left null when nothing follows. Example: len
                            // 20 gives a 12-byte header and an 8-byte payload, and len 12 gives a
                            // null payload. Byte 1 becomes the packet type and byte 3 the result.
                            byte[] header = new byte[12];
                            byte[] buffer = null;

                            Array.Copy(data, 0, header, 0, 12);
                            if ((len - 12) > 0)
                            {
                                buffer = new byte[len - 12];
                                Array.Copy(data, 12, buffer, 0, len - 12);
                            }

                            ServiceMessageRpc msg = new ServiceMessageRpc((PacketType)data[1], data[3], (uint)ticket, header, buffer);
                            ServiceMessageReceived?.Invoke(this, msg);
                        }
                    }
                    else if (data[0] == 0x1d)
                    {
                        // For 0x1d packets, byte 1 chooses a disconnect, an interface reply or a
                        // connect event, with the whole packet passed as Header; other values are
                        // ignored.
                        if (data[1] == 0x01)
                        {
                            TraceOut($"[UWP][GiftBoxRpc] Disconnected Event!");

                            if (ServiceDisconnected != null)
                            {
                                ServiceMessageRpc msg = new ServiceMessageRpc((PacketType)PacketType.Unknown, 0, 0, data, null);
                                ServiceDisconnected?.Invoke(this, msg);
                            }
                        }
                        else if (data[1] == 0x02)
                        {
                            TraceOut($"[UWP][GiftBoxRpc] Interface Reply Event!");

                            if (ServiceMessageReceived != null)
                            {
                                // Forwarded as a Reply for the ticket with no payload; its Header
                                // byte 1 is 0x02, which ABMNetworkRpc treats as a failed reply.
                                ServiceMessageRpc msg = new ServiceMessageRpc(PacketType.Reply, 0, (uint)ticket, data, null);
                                ServiceMessageReceived?.Invoke(this, msg);
                            }
                        }
                        else if (data[1] == 0x03)
                        {
                            TraceOut($"[UWP][GiftBoxRpc] Connected Event!");

                            if (ServiceConnected != null)
                            {
                                ServiceMessageRpc msg = new ServiceMessageRpc(PacketType.Unknown, 0, 0, data, null);
                                ServiceConnected?.Invoke(this, msg);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from decoding or from event subscribers are caught and traced
                    // here, so none propagates back into native code.
                    TraceOut($"[UWP][GiftBoxRpc] HandlerForBufferEvent Exception: " + ex.Message+ "!");
                }
            }
            else
            {
                TraceOut($"[UWP][GiftBoxRpc] HandlerForBufferEvent bad length!");
            }

            // Returns 0 in every case.
            return 0;
        }

        #endregion Private functions

    }

}
