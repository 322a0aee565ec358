/*
 * Reports a function failure to two event sources, appending the line number to the stack trace
 * for the first one only; the compiler fills in the caller's member name and line number.
 */
using System.Runtime.CompilerServices;

namespace AppDeals.Utility
{
    public class AppDealsLog
    {     

        public static void functionException(string className, string message, string stackTrace, [CallerMemberName]string funcName = null, [CallerLineNumber]  int lineCount = 0)
        {         
            AppDeals.EventLog.MetroEventSource.Log.FunctionException(className, message, stackTrace + "at line " + lineCount, funcName);
            string exceptionLog = string.Format("[{0}][{1}] {2}:{3} at line {4}", className, funcName, message, stackTrace, lineCount);
            AppDeals.EventLog.AppDealsEventSource.Instance.FunctionException(className, message, funcName, stackTrace);
        }

    }
}
