/*
 * Declares numeric error codes that Logger.WriteErrorCode writes as hexadecimal into a daily
 * error-code log, and an In/Out marker that MetroEventSource.FunctionInAndOut records.
 */
namespace RalraLor
{
    namespace CydaVia
    {
        public enum Error_Code_Type
        {
            Error_Dropbox_Register_Email_Registered = 10486017,
            Error_Dropbox_Register_Email_Not_Vaild = 10486018,
            Error_Dropbox_Login_Email_Not_Valid = 10486019,
            Error_Dropbox_Cannot_Connect_Server = 10486273,
            Error_ZenleRen_RPC_Network_Failed = 10486529,
            Error_ZenleRen_RPC_Disconnect = 10486530
        }

        public enum InAndOut
        {
            In = 0,
            Out = 1
        }
    }
}
