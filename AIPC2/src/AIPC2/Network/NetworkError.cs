/*
 * Network call outcomes, numbered from 0 by default.
 */
namespace AIPC2.Network
{
    public enum NetworkError
    {
        NO_ERROR,
        UNKNOWN,
        NOT_SET_RESULT,
        SOCKET_BUSY_TIMEOUT,
        CONNECT_FAILED,
        SEND_REQUEST_FAILED,
        RECEIVED_REPLY_FAILED,
        INVALID_REQUEST_ROLE,
        /// <summary>
        /// Plugin codes restart at 101, so PLUGIN_REPLY_FAILED is 103.
        /// </summary>
        PLUGIN_NO_SUPPORT = 101,
        INVALID_CORE_COMMAND,
        PLUGIN_REPLY_FAILED
    }
}
