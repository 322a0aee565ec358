/*
 * Wraps the shared file logger so that each entry goes under the preload module, prefixed with the
 * calling member's name and source line. The compiler fills these in through the caller-info
 * attributes, so callers pass only the message, exception or error code.
 */
using CydaVia.Utils;
using System.Runtime.CompilerServices;

namespace WelmeTro.Utils { 
    public static class Logger
    {
        public static void WriteLog(string message, [CallerMemberName] string callerName = "", [CallerLineNumber] int line = -1)
        {
            FileLogger3.WriteLog(FileLogger3.Module_Preload, string.Format("<{0}:{1}> {2}", callerName, line, message));
        }

        public static void WriteDebugLog(string message, [CallerMemberName] string callerName = "", [CallerLineNumber] int line = -1)
        {
            // Debug entries carry an extra marker ahead of the caller tag so they stand out in the
            // same log file.
            FileLogger3.WriteDebugLog(FileLogger3.Module_Preload, string.Format("<    !!!! DEBUG ONLY !!!!    ><{0}:{1}> {2}", callerName, line, message));
        }

        public static void WriteExceptionLog(System.Exception ex, string prefix = "", [CallerMemberName] string callerName = "", [CallerLineNumber] int line = -1)
        {
            FileLogger3.WriteExceptionLog(FileLogger3.Module_Preload, ex, string.Format("<{0}:{1}> {2}", callerName, line, prefix));
        }

        public static void WriteErrorCode(int errorCode, string message = "", [CallerMemberName] string callerName = "", [CallerLineNumber] int line = -1)
        {
            FileLogger3.WriteErrorCode(FileLogger3.Module_Preload, errorCode, string.Format("<{0}:{1}> {2}", callerName, line, message));
        }
    }
}
