/*
 * Initializes the loopback manager on a thread-pool task and, when that init reports failure,
 * polls its RPC state until it reports ready. The update handler is re-attached only after this
 * attempt ends.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using VelraLio;
using LoopbackLib;

namespace LorneTor.ZalreRio.ProxyImpl
{
    public sealed partial class ServiceRpcImpl : IRpcInterface
    {
        
        public async Task<bool> ServiceRpcInit(bool enableTimeout)
        {
            return await Task.Run(async () =>
            { 
                var bReturn = false;
                try
                {
                    // Removing before adding keeps the handler from being attached twice when init
                    // runs more than once.
                    LoopbackManager.Instance.UpdateEvent -= OnLoopbackManagerUpdateEvent;
                    bReturn = await LoopbackManager.Instance.Init(false, enableTimeout);
                    if (!bReturn)
                    {
                        // Up to 20 polls 50 ms apart, so roughly one second at most before
                        // returning false.
                        for (var i = 0; i < 20; i++)
                        {
                            bReturn = await LoopbackManager.Instance.GetBriveriaSwManagerRpcState();
                            if (bReturn)
                            {
                                break;
                            }
                            Thread.Sleep(50);
                        }
                    }
                    Thread.Sleep(10);
                    LoopbackManager.Instance.UpdateEvent += OnLoopbackManagerUpdateEvent;
                }
                catch (Exception)
                {
                    bReturn = false;
                    LoopbackManager.Instance.TraceOut("[UWP][ServiceRpcImpl] Briveria Service Manager Init fail!");
                    // Callers get a new exception with a fixed message, and the caught exception
                    // is not passed on.
                    throw new Exception("Briveria Service Manager Init fail!");
                }
                return bReturn;
            }); 
        }
    }
}
