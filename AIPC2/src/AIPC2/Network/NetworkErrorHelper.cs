/*
 * Maps a NetworkError code to a short English message for display, one fixed string per listed
 * code.
 */
namespace AIPC2.Network
{
    static class NetworkErrorHelper
    {
        public static string GetNetworkErrorMessage(NetworkError errorCode)
        {
            // The empty start value is never returned, since every case and the default assign
            // msg.
            string msg = string.Empty;
            // Codes without a case, including NO_ERROR and UNKNOWN, fall to the default and read
            // as "Unknown Error...".
            switch (errorCode)
            {
                case NetworkError.NOT_SET_RESULT:
                    msg = "Not set a result";
                    break;
                case NetworkError.SOCKET_BUSY_TIMEOUT:
                    msg = "network is busy, please try again";
                    break;
                case NetworkError.CONNECT_FAILED:
                    msg = "Failed to connect to service";
                    break;
                case NetworkError.SEND_REQUEST_FAILED:
                    msg = "Failed to send request";
                    break;
                case NetworkError.RECEIVED_REPLY_FAILED:
                    msg = "Failed to receive service reply";
                    break;
                case NetworkError.PLUGIN_NO_SUPPORT:
                    msg = "Service doesn't support this feature.";
                    break;
                case NetworkError.INVALID_CORE_COMMAND:
                    msg = "Invalid core command";
                    break;
                case NetworkError.PLUGIN_REPLY_FAILED:
                    msg = "Service's reply failed";
                    break;
                default:
                    msg = "Unknown Error...";
                    break;
            }
            return msg;
        }
           
    }
}
