/*
 * Formats error-code log lines and hands them to a Utility queue that writes them to the daily
 * "SoftwareUpdate_ErrorCode" file. The shared instance comes from a Lazy built on first use of
 * Instance. Its constructor creates the Utility, which prepares the log folder.
 */
using System;
using System.Threading.Tasks;
using LorneTor;


namespace LorneTor.Service
{
    public class LiveUpdateErrorCodeLogPrinter
    {
        Utility _util;
        private static Lazy<LiveUpdateErrorCodeLogPrinter> lazyObj = new Lazy<LiveUpdateErrorCodeLogPrinter>();

        public static LiveUpdateErrorCodeLogPrinter Instance
        {
            get
            {
                return lazyObj.Value;
            }
        }

        public LiveUpdateErrorCodeLogPrinter()
        {
            _util = new Utility();
        }

        /// <summary>
        /// Starts the write and returns without awaiting it, so this catch sees only exceptions
        /// thrown before the first await.
        /// </summary>
        public void functionInner(string errorCodeString, string className, string msg, string funcName, int lineNumber)
        {
            try
            {
                writeNormalEventToFile(errorCodeString, className, msg, funcName, lineNumber);
            }
            catch (Exception)
            {
            }
        }

        async Task writeNormalEventToFile(string errorCodeString, string className, string msg, string funcName, int lineNumber)
        {

            String DateStr = DateTime.Now.ToString(@"yyyy-MM-dd HH:mm:ss");
            // Timestamp, error code, class, function and line number each go in brackets, followed
            // by message= and the text.
            String LogStr = String.Format("[{0}][{1}][{2}][{3}][{4}] message={5}", DateStr, errorCodeString, className, funcName, lineNumber.ToString(), msg);
            await _util.EnqueueJobs(LogStr, "SoftwareUpdate_ErrorCode");
        }
    }
}
