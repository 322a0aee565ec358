using System;

namespace LorneTor.ZalreRio.ProxyImpl
{
    /// <summary>
    /// IRpcInterface.
    /// </summary>
    public interface IRpcInterface
    {

        /// <summary>
        /// Rpc Service Init
        /// </summary>
        /// <param name="debug"></param>
        /// <returns></returns>
        System.Threading.Tasks.Task<bool> ServiceRpcInit(bool debug);

        /// <summary>
        /// Occurs when communication message handle.
        /// </summary>
        event EventHandler<UpdateEventEventArgs> LoopbackManagerUpdateEvent;

    }
}
