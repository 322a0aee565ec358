/*
 * Wraps a native RPC library through P/Invoke around one shared handle, iPtr. InitializeFunc
 * creates the handle, and HandlerForBufferEvent is registered as its callback. That callback
 * copies each native buffer and raises ServiceMessageReceived, ServiceConnected or
 * ServiceDisconnected on a pool thread, chosen by its first bytes. Connect runs the blocking
 * RpcServiceConnectFunc on a task, then closes and zeroes the handle so the next Connect creates a
 * new one. StartReceive loops on the wait and fetch calls while connected, and sends pin caller
 * buffers for the duration of each native call.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using AIPC2.Network;

namespace LoopbackLibGalteno
{
    public class AgentRpcClient
    {
        /// <summary>
        /// Library path shared by every DllImport below.
        /// </summary>
        public const string Module = @"\Remote\BriveriaLinkRemoteServiceInterface.dll";
        /// <summary>
        /// Native handle shared by all calls; zero means not yet created or already closed. It is
        /// volatile because the connection task zeroes it while other threads read it.
        /// </summary>
        private volatile IntPtr iPtr = IntPtr.Zero;


        private delegate int CallbackForBuffer(int ticket, int len, IntPtr buf);
        /// <summary>
        /// Keeps the delegate passed to SetCallbackForBuffer referenced; without it the garbage
        /// collector could collect the delegate while native code still calls its function pointer.
        /// </summary>
        private CallbackForBuffer mInstanceForBuffer;

        private delegate int CallbackForChar(string data, int func);
        private Task ConnectionTask;
        private Task GetReplyDataTask;
        /// <summary>
        /// True only while RpcServiceConnectFunc is blocking inside the connection task; the
        /// receive loop stops once it is false.
        /// </summary>
        private volatile bool ConnectState = false;

        [DllImport(Module, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr InitializeFunc();
        [DllImport(Module)]
        private static extern long CloseRpcFunc(IntPtr ptr);
        [DllImport(Module)]
        private static extern bool RpcServiceConnectFunc(IntPtr ptr, int target_id);
        [DllImport(Module)]
        private static extern bool WaitForServerDataFunc(IntPtr ptr, int target_id);
        [DllImport(Module)]
        private static extern bool GetDataFromServerFunc(IntPtr ptr, int target_id);
        [DllImport(Module)]
        private static extern bool SendRquestByRpcFunc(IntPtr ptr, int target_id, uint ticket, int cmd, int len, IntPtr buf);
        [DllImport(Module, CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetCallbackForBuffer([MarshalAs(UnmanagedType.FunctionPtr)] CallbackForBuffer fn, IntPtr ptr);
        [DllImport(Module, CallingConvention = CallingConvention.Cdecl)]
        private static extern void TraceOutput(int len, IntPtr ptr);
        [DllImport(Module, CallingConvention = CallingConvention.Cdecl)]
        private static extern void TraceOutputCritical(int len, IntPtr ptr);
        [DllImport(Module, CallingConvention = CallingConvention.Cdecl)]
        private static extern int ModChecker(IntPtr buf);

        public event EventHandler<ServiceMessageRpc> ServiceMessageReceived;
        public event EventHandler<ServiceMessageRpc> ServiceDisconnected;
        public event EventHandler<ServiceMessageRpc> ServiceConnected;
        #region Singleton

        private static readonly Lazy<AgentRpcClient> LazyInstance =
            new Lazy<AgentRpcClient>(() => { return new AgentRpcClient(); });
        public static AgentRpcClient Instance { get { return LazyInstance.Value; } }
        #endregion

        private AgentRpcClient()
        {
            // If InitializeFunc fails or throws, iPtr stays zero and Connect tries again. Any
            // exception is swallowed, so Instance still returns an object.
            try
            {
                TraceOutCritical($"[UWP][AgentRpcClient] Call AgentRpcClient constructor!");
                iPtr = InitializeFunc();
                if(iPtr != IntPtr.Zero)
                {
                    mInstanceForBuffer = HandlerForBufferEvent;
                    SetCallbackForBuffer(mInstanceForBuffer, iPtr);
                }
                else
                {
                    TraceOutCritical($"[UWP][AgentRpcClient] RPC InitializeFunc fail!");
                }
               
            }
            catch (Exception e)
            {
            }
        }

        public static void TraceOut(string msg)
        {
            try
            {
                byte[] array = Encoding.Unicode.GetBytes(msg);
                // Encoding.Unicode uses two bytes per char, so messages over 1024 chars are
                // dropped without output; a 1025-char message gives 2050 bytes and is skipped.
                if (array.Length > (1024 * 2))
                {
                    return;
                }
                GCHandle hObjectSrc;
                hObjectSrc = GCHandle.Alloc(array, GCHandleType.Pinned);
                // Pinning works only on blittable values.
                // If the underlying type is not blittable, for example an array of strings,
                // then marshaling must be done and a copy will exist in hObject
                IntPtr pObject = hObjectSrc.AddrOfPinnedObject();
                // The length passed is in bytes, not characters, and no terminating zero is added.
                TraceOutput(array.Length, pObject);

                // Free the pinned array
                hObjectSrc.Free();
            }
            catch (Exception e)
            {
            }
        }
        /// <summary>
        /// Same as TraceOut, but the text goes to the critical log function.
        /// </summary>
        public static void TraceOutCritical(string msg)
        {
            try
            {
                byte[] array = Encoding.Unicode.GetBytes(msg);
                if (array.Length > (1024 * 2))
                {
                    return ;
                }
                GCHandle hObjectSrc;
                hObjectSrc = GCHandle.Alloc(array, GCHandleType.Pinned);
                // Pinning works only on blittable values.
                // If the underlying type is not blittable, for example an array of strings,
                // then marshaling must be done and a copy will exist in hObject
                IntPtr pObject = hObjectSrc.AddrOfPinnedObject();
                TraceOutputCritical(array.Length, pObject);

                // Free the pinned array
                hObjectSrc.Free();
            }
            catch (Exception e)
            {
            }
        }


        /// <summary>
        /// Calls the extern ModChecker(IntPtr), which the IntPtr argument selects over this
        /// overload. The native call writes into a pinned one-element int array. val is read from
        /// that array after unpinning, and the native return code is returned.
        /// </summary>
        public static int ModChecker(out int val)
        {
            AgentRpcClient.TraceOut($"[UWP] Call AgentRpcClient ModChecker!");

            int[] result = new int[1];


            System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(result, System.Runtime.InteropServices.GCHandleType.Pinned);
            int ret = AgentRpcClient.ModChecker(handle.AddrOfPinnedObject());
            handle.Free();
            val = result[0];
            return ret;
        }
        public bool GetConnectSate()
        {
            return ConnectState;
        }
        public void Connect()
        {
            try
            {
                TraceOutCritical($"[UWP][AgentRpcClient] Call AgentRpcClient Connect!");
                // A handle closed by an earlier connection task, or never created, is recreated
                // here and the buffer callback registered on it again.
                if (iPtr == IntPtr.Zero)
                {
                    TraceOut($"[UWP][AgentRpcClient] iPtr == IntPtr.Zero");
                    iPtr = InitializeFunc();
                    if (iPtr != IntPtr.Zero)
                    {
                        mInstanceForBuffer = HandlerForBufferEvent;
                        SetCallbackForBuffer(mInstanceForBuffer, iPtr);
                    }
                    else
                    {
                        TraceOutCritical($"[UWP][AgentRpcClient] RPC InitializeFunc fail!");
                    }
                }
               
                // With no handle, subscribers get ServiceDisconnected synchronously on the
                // caller's thread, carrying a Result packet with ticket 0 and no header.
                if(iPtr == IntPtr.Zero)
                {
                    if (ServiceDisconnected != null)
                    {
                        ServiceMessageRpc message = new ServiceMessageRpc(PacketType.Result, 0, 0, null, null);
                        ServiceDisconnected?.Invoke(this, message);
                    }
                }
                else
                {
                    // The connect call blocks for the whole connection. When it returns, the
                    // handle is closed and zeroed, so RpcSendRquestByRpcFunc then returns false
                    // and the next Connect starts over.
                    ConnectionTask = Task.Run(() =>
                    {
                    bool res = false;
                    long closeResult = 0;
                    ConnectState = true;
                        // This is the blocking call which waits for the server to connect.
                        res = RpcServiceConnectFunc(iPtr, 1);
                        TraceOutCritical($"[UWP][AgentRpcClient] RpcServiceConnectFunc ret=" + res);
                        // Cleared before closing so the receive loop stops at its next check.
                        ConnectState = false;
                        closeResult = CloseRpcFunc(iPtr);
                        TraceOutCritical($"[UWP][AgentRpcClient] CloseRpcFunc ret=" + closeResult);
                        iPtr = IntPtr.Zero;

                    TraceOut($"[UWP][AgentRpcClient] Exit RPC ConnectionTask!");
                        return res;
                    });

                }
            }
            catch(Exception e)
            {
                TraceOutCritical($"[UWP][AgentRpcClient] Connect Exception: "+ e.Message + "!");
            }
            
        }

        public void StartReceive()
        {
            // The && chain short-circuits: each pass waits for data, then fetches it, then checks
            // ConnectState, and the loop ends at the first false.
            GetReplyDataTask = Task.Run(() =>
            {
                while (WaitForServerDataFunc(iPtr, 1) && GetDataFromServerFunc(iPtr, 1) && ConnectState);
                TraceOut($"[UWP][AgentRpcClient] Exit RPC Receive Task!");
                return true;
            });
        }

        public bool RpcSendRquestByRpcFunc(int target_id, uint ticket, int cmd, byte[] buf)
        {
            // Returns false without calling native code when there is no handle. A null buf is
            // sent as length 0 with a null pointer; otherwise buf is pinned only while the call
            // runs, so the native side must not keep the pointer.
            bool ret = false;
            if(iPtr != IntPtr.Zero)
            {
                if (buf != null)
                {
                    GCHandle hBufSrc;
                    hBufSrc = GCHandle.Alloc(buf, GCHandleType.Pinned);
                    // Pinning works only on blittable values.
                    // If the underlying type is not blittable, for example an array of strings,
                    // then marshaling must be done and a copy will exist in hBuf
                    IntPtr pBuf = hBufSrc.AddrOfPinnedObject();

                    ret = SendRquestByRpcFunc(iPtr, target_id, ticket, cmd, buf.Length, pBuf);
                    hBufSrc.Free();
                    pBuf = IntPtr.Zero;
                }
                else
                {
                    ret = SendRquestByRpcFunc(iPtr, target_id, ticket, cmd, 0, IntPtr.Zero);
                }
            }
 
            return ret;
        }
        /// <summary>
        /// Sends on a handle of its own, iPtrEx, which is closed again afterwards.
        /// </summary>
        public bool RpcSendRquestByRpcFuncEx(int target_id, uint ticket, int cmd, byte[] buf)
        {
            // No buffer callback is registered on iPtrEx, and the send depends neither on iPtr nor
            // on Connect; ret stays false when InitializeFunc returns zero.
            bool ret = false;
            IntPtr iPtrEx = IntPtr.Zero;
            TraceOut($"[UWP][AgentRpcClient] Call RpcSendRquestByRpcFuncEx In");
            try
            {
                iPtrEx = InitializeFunc();
                if(iPtrEx != IntPtr.Zero)
                {
                    if (buf != null)
                    {
                        TraceOut($"[UWP][AgentRpcClient] RpcSendRquestByRpcFuncEx cmd: 0x"+ cmd.ToString("X2") + " buflen: " + buf.Length.ToString());
                        GCHandle hBufSrc;
                        hBufSrc = GCHandle.Alloc(buf, GCHandleType.Pinned);
                        // Pinning works only on blittable values.
                        // If the underlying type is not blittable, for example an array of strings,
                        // then marshaling must be done and a copy will exist in hBuf
                        IntPtr pBuf = hBufSrc.AddrOfPinnedObject();

                        ret = SendRquestByRpcFunc(iPtrEx, target_id, ticket, cmd, buf.Length, pBuf);
                        hBufSrc.Free();
                    }
                    else
                    {
                        TraceOut($"[UWP][AgentRpcClient] RpcSendRquestByRpcFuncEx cmd: 0x"+ cmd.ToString("X2") + " buflen: 0");
                        ret = SendRquestByRpcFunc(iPtrEx, target_id, ticket, cmd, 0, IntPtr.Zero);
                    }
                }
                else
                {
                    TraceOut($"[UWP][AgentRpcClient] RpcSendRquestByRpcFuncEx: RpcPtr == IntPtr.Zero");

                }
            }
            catch(Exception e)
            {
                TraceOut($"[UWP][AgentRpcClient] RpcSendRquestByRpcFuncEx Exception: "+ e.Message);

            }
            finally
            {
                try
                {
                    // Closes the temporary handle whether the send succeeded, failed or threw.
                    if(iPtrEx != IntPtr.Zero)
                    {
                        CloseRpcFunc(iPtrEx);
                        iPtrEx = IntPtr.Zero;
                    }
                }
                catch(Exception e)
                {
                    TraceOut($"[UWP][AgentRpcClient] RpcSendRquestByRpcFuncEx Exception: "+ e.Message);
                }
                TraceOut($"[UWP][AgentRpcClient] Call RpcSendRquestByRpcFuncEx Out({ret})");
            }
            return ret;
        }

        int HandlerForBufferEvent(int ticket, int len, IntPtr buf)
        {
            // The native buffer is copied synchronously before dispatch moves to a pool thread, so
            // the task never reads buf after this callback has returned 0.
            byte[] data = new byte[len];
            Marshal.Copy(buf, data, 0, len);

            Task.Run(() =>
            {
                // The first byte picks the event kind. For a push update, data[1] becomes the
                // PacketType and data[3] the result byte.
                if (data[0] == (byte)LoopbackManagerGalteno.EventTargetType.PushUpdate)
                {
                    AgentRpcClient.TraceOut($"[UWP][AgentRpcClient] PushUpdate Event!");
                    // A message is built only when someone is subscribed.
                    if (ServiceMessageReceived != null)
                    {
                        byte[] header = new byte[12];
                        byte[] body = null;
                        Array.Copy(data, 0, header, 0, 12);
                        // The first 12 bytes form the header and the rest the body: for len 20 the
                        // body is bytes 12 to 19, and for len 12 it stays null.
                        if ((len - 12) > 0)
                        {
                            body = new byte[(len - 12)];
                            Array.Copy(data, 12, body, 0, (len - 12));
                        }
                        ServiceMessageRpc message = new ServiceMessageRpc((PacketType)data[1], data[3], (uint)ticket, header, body);
                        ServiceMessageReceived?.Invoke(this, message);
                    }
                }
                else if (data[0] == (byte)LoopbackManagerGalteno.EventTargetType.SocketStatus)
                {
                    // The second byte selects the status event. Value 1 raises
                    // ServiceDisconnected, 2 is delivered as a Reply for the callback's ticket
                    // with the whole buffer as header, and 3 raises ServiceConnected; other values
                    // raise nothing.
                    if (data[1] == 1)
                    {
                        AgentRpcClient.TraceOut($"[UWP][AgentRpcClient] Disconnected Event!");
                        if (ServiceDisconnected != null)
                        {
                            ServiceMessageRpc message = new ServiceMessageRpc(PacketType.Result, 0, 0, data, null);
                            ServiceDisconnected?.Invoke(this, message);
                        }
                    }
                    else if(data[1] == 2)
                    {
                        if (ServiceMessageReceived != null)
                        {
                            ServiceMessageRpc message = new ServiceMessageRpc(PacketType.Reply, 0, (uint)ticket, data, null);
                            ServiceMessageReceived?.Invoke(this, message);
                        }
                    }
                    else if(data[1] == 3)
                    {
                        AgentRpcClient.TraceOut($"[UWP][AgentRpcClient] Connected Event!");
                        if (ServiceConnected != null)
                        {
                            ServiceMessageRpc message = new ServiceMessageRpc(PacketType.Result, 0, 0, data, null);
                            ServiceConnected?.Invoke(this, message);
                        }
                    }
                }

            });

            return 0;
        }
    }
}
