/*
 * Lazily created singleton that starts the RPC client and remembers whether startup succeeded.
 */
using System;
using System.Threading.Tasks;

namespace LorneTor.ZalreRio
{
    public class ZalreRioAdapter
    {
        private static readonly Lazy<ZalreRioAdapter> LazyInstance = new Lazy<ZalreRioAdapter>(() => new ZalreRioAdapter());
        public static ZalreRioAdapter Context
        {
            get { return LazyInstance.Value; }
        }

        private ZalreRioAdapter()
        {
            _rpcInit = false;
        }

        private LorneTor.ZalreRio.ProxyImpl.ServiceRpcImpl _serviceRpcImpl;
        private bool _rpcInit;

        /// <summary>
        /// A successful init is cached, and later calls return true at once. A failed or throwing
        /// init leaves _rpcInit false, so the next call builds a fresh ServiceRpcImpl and tries
        /// again.
        /// </summary>
        public async Task<bool> RpcClientInit(bool enableTimeout = false)
        {
            return await Task.Run(async () =>
            {
                if (_rpcInit)
                {
                    return true;
                }

                try
                {
                    _serviceRpcImpl = new ProxyImpl.ServiceRpcImpl();
                    bool ret = await _serviceRpcImpl?.ServiceRpcInit(enableTimeout);
                    _rpcInit = ret;
                }
                catch (Exception)
                {
                    _rpcInit = false;
                }

                return _rpcInit;
            });
        }

        public bool RpcInit
        {
            get { return _rpcInit; }
        }

        /// <summary>
        /// May hold an instance whose init failed, so check RpcInit before using it.
        /// </summary>
        public ProxyImpl.ServiceRpcImpl RpcInstance { get { return _serviceRpcImpl; } }
    }
}
