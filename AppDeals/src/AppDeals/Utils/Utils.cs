using CydaVia.Utils;
using System;
using System.Runtime.CompilerServices;

namespace AppDeals.Utils
{
    public static class ERRORCODE
    {
        public static int MODULE_CODE = 0x12;
        public static int FUNC_RPCSERVICE = 0x01;
        public static int FAIL_LOOPBACKOBJ_ERROR = 0x01;
        public static int FAIL_RPCINSTANCE_ERROR = 0x02;
        public static int FAIL_STATUSUPDATEEVENT_ERROR = 0x03;
        public static int FAIL_RPCCONNECTSTATUS_ERROR = 0x04;
        public static int FAIL_APPDEALSNOTAVALILE4BRIVERIA1000 = 0x05;
        public static int FUNC_INTERNET = 0x02;
        public static int FAIL_NOINTERNET_ERROR = 0x01;
        public static int FUNC_SOFTWAREINFO = 0x3;
        public static int FAIL_GETRECOMMENDAPPS_ERROR = 0x01;
        public static int FAIL_ADDTAG_ERROR = 0x02;
        public static int FAIL_REMOVETAG_ERROR = 0x03;
        public static int FAIL_LOADTAG_ERROR = 0x04;
        public static int FAIL_SAVETAG_ERROR = 0x05;
        public static int FAIL_DOWNLOAD_ERROR = 0x06;
        public static int FAIL_INSTALL_ERROR = 0x07;
        public static int FAIL_APPITEM_ERROR = 0x08;

        public static int ErrorCode(int module, int func, int detail)
        {
            return (module << 20) + (func << 8) + detail;
        }
    }
    public static class MiscUtils
    {
        private static string ClassName = "AppDeals.Utils.MiscUtils";

        private static string ModuleName = FileLogger3.Module_AppDeals;

        public static void WriteErrorCode(int ErrorCode, String message = null, [CallerMemberName]  String callerName = "", [CallerLineNumber] int line = -1)
        {
            FileLogger3.WriteErrorCode(ModuleName, ErrorCode, string.Format("<{0}:{1}> ", callerName, line) + string.Format("0x{0:X2}", ErrorCode) + message);
        }

        public static void WriteUnhandleExceptionLog(Exception ex, string prefix = "", [CallerMemberName] String callerName = "", [CallerLineNumber] int line = -1)
        {
            WriteExceptionLog(ex, "==UNHANDLED EXCEPTION==" + prefix, callerName, line);
        }

        public static void WriteAppDealsLog(String message, [CallerMemberName] String callerName = "", [CallerLineNumber] int line = -1)
        {
            FileLogger3.WriteLog(ModuleName, String.Format("<{0}:{1}> {2}", callerName, line, message));
        }

        public static void WriteAppDealsDebugLog(String message, [CallerMemberName] String callerName = "", [CallerLineNumber] int line = -1)
        {
#if DEBUG
            FileLogger3.WriteLog(ModuleName, String.Format("<{0}:{1}> {2}", callerName, line, message));
#endif
        }

        public static void WriteExceptionLog(Exception ex, string prefix = "", [CallerMemberName] String callerName = "", [CallerLineNumber] int line = -1)
        {
            FileLogger3.WriteExceptionLog(ModuleName, ex, String.Format("<{0}:{1}> {2}", callerName, line, prefix));
        }
    }
}
