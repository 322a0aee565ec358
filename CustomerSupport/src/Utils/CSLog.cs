/*
 * Routes customer-support log lines to the shared file logger under this module's tag; the debug
 * variants have empty bodies and write nothing.
 */
using System;
using System.Runtime.CompilerServices;
using CydaVia;
using CydaVia.Utils;

namespace CustomerSupport.Utils
{
    class CSLog
    {
        public static void Log(String LogContent)
        {
            FileLogger3.WriteLog(FileLogger3.Module_CustomerSupport, LogContent);
        }

        public static void LogDebug(String LogContent)
        {
        }

        public static void LogException(Exception ex, String LogContent = "")
        {
            FileLogger3.WriteExceptionLog(FileLogger3.Module_CustomerSupport, ex, LogContent);
        }

        /// <summary>
        /// CallerMemberName fills FunctionName with the calling member, so a call from Load with
        /// class "Page" and value "x" writes "&lt;Page&gt;&lt;Load()&gt;&lt;x&gt;".
        /// </summary>
        public static void FunctionInner(String ClassName, String ParameterValue, [CallerMemberName] string FunctionName = null)
        {
            FileLogger3.WriteLog(FileLogger3.Module_CustomerSupport, "<" + ClassName + "><" + FunctionName + "()><" + ParameterValue + ">");
        }

        public static void FunctionInnerDebug(String ClassName, String ParameterValue, [CallerMemberName] string FunctionName = null)
        {
        }
    }
}
