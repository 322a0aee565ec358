/*
 * Serves as the one process-wide hub holding a KeeperImpl, the RPC client, navigation flags and a
 * pressure counter. RpcClientInit builds and initializes the RPC client on a thread-pool task.
 * Once it succeeds, later calls return true straight away; a failure is logged and leaves RpcInit
 * false, so the next call tries again with a new client. GetRpcConnectStatus and RpcInstance
 * depend on that call, because _serviceRpcImpl stays null until it runs.
 */
using System;
using System.Threading.Tasks;
using LorneTor.ZalreRio.ProxyImpl;
using System.Windows.Controls;
using Windows.Storage;

namespace LorneTor.ZalreRio
{
    public class ZalreRioAdapter
    {
        /// <summary>
        /// Lazy's default thread-safety mode builds exactly one instance, even when several threads
        /// access Context for the first time at once.
        /// </summary>
        private static readonly Lazy<ZalreRioAdapter> LazyInstance = new Lazy<ZalreRioAdapter>(() => new ZalreRioAdapter());
        public static ZalreRioAdapter Context
        {
            get
            {
                return LazyInstance.Value;
            }
        }
        private KeeperImpl _keeperImpl;
        private ServiceRpcImpl _serviceRpcImpl;
        private object _serviceRpcImplObj;
        private object _initRpcLock;
        private ZalreRioAdapter()
        {
            _initRpcLock = new object();
            _rpcInit = false;
            _internalNavigate = false;
            _memuNavigate = false;
            _keeperImpl = new KeeperImpl();

            _accessLock = new object();

            // This is the default threshold for TensionSignal, and callers can change it through
            // the public field.
            MaxTension = 3000;
        }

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
                        _serviceRpcImpl = new ServiceRpcImpl();
                        // The result of ServiceRpcInit becomes RpcInit, so a false result leaves
                        // the adapter uninitialized and the next call will retry.
                        var rpcWay = await _serviceRpcImpl?.ServiceRpcInit(enableTimeout); //Async
                        _rpcInit = rpcWay;
                    }
                    catch (Exception ex)
                    {
                        _rpcInit = false;
                        AppDeals.Utils.MiscUtils.WriteExceptionLog(ex, "ZalreRioAdapter SaveAppTag error", "RpcClientInit", 73);
                    }
                    return _rpcInit;
                }); 
           
        }
        public bool GetRpcConnectStatus()
        {
           // This throws a NullReferenceException if RpcClientInit has never run.
           return _serviceRpcImpl.GetConnectStatus(); 
        }

        private bool _rpcInit;
        public bool RpcInit
        {
            get
            {
                return _rpcInit;
            }
        }
        public Frame AppMainFrame { get; set; }

        private bool _internalNavigate;
        private bool _memuNavigate;

        /// <summary>
        /// This is the only state guarded by _accessLock, and MemuNavigate has no locking.
        /// </summary>
        public bool InternalNavigate
        {
            get
            {
                lock (_accessLock)
                {
                    return _internalNavigate;
                }
            }
            set
            {
                lock (_accessLock)
                {
                    _internalNavigate = value;
                }
            }
        }
        public bool MemuNavigate
        {
            get { return _memuNavigate; }
            set { _memuNavigate = value; }
        }

        private int _pressureCounts = 0;
        public int MaxTension;
        /// <summary>
        /// With the default MaxTension of 3000, a Tension of 2999 gives false and a Tension of 3000
        /// or more gives true.
        /// </summary>
        public bool TensionSignal
        {
            get
            {
                if (_pressureCounts < MaxTension)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Nothing here increments this value. Callers set it directly, so it can also be reset to
        /// zero.
        /// </summary>
        public int Tension
        {
            get
            {
                return _pressureCounts;
            }
            set
            {
                _pressureCounts = value;
            }
        }
        public ServiceRpcImpl RpcInstance
        {
            get
            {
                return _serviceRpcImpl;
            }
        }
        internal KeeperImpl StorexAppList
        {
            get
            {
                return _keeperImpl;
            }
        }
        /// <summary>
        /// This holds whatever object a caller stores, separate from the ServiceRpcImpl built by
        /// RpcClientInit.
        /// </summary>
        public object RpcInstanceObj
        {
            get { return _serviceRpcImplObj; }
            set { _serviceRpcImplObj = value; }
        }
        private object _accessLock;


    }
}
