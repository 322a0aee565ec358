/*
 * Connection states; Disconnect is 0, so a default value reads as disconnected.
 */
namespace AIPC2.Network
{
    internal enum  NetworkRpcState
    {
        Disconnect = 0,
        Connecting,
        Connected
    }
}
