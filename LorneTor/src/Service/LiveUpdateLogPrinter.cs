/*
 * Formats general and exception log lines and hands them to its own Utility queue, which appends
 * them to the daily "SoftwareUpdate" file. Instance returns one shared printer, created lazily on
 * first access.
 */
using LorneTor;
using System;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.Storage;
using Windows.System.Profile;

namespace LorneTor.Service
{
    public class LiveUpdateLogPrinter
    {
        Utility _util;
        private static Lazy<LiveUpdateLogPrinter> lazyObj = new Lazy<LiveUpdateLogPrinter>();

        public static LiveUpdateLogPrinter Instance 
        {
            get
            {
                return lazyObj.Value;            
            }
        }

        public LiveUpdateLogPrinter()
        {
            _util = new Utility();
        }

        /// <summary>
        /// Both entry points start the asynchronous write and return without waiting. Exceptions
        /// raised after the write first suspends never reach these catch blocks.
        /// </summary>
        public void functionInner(string className, string msg,String funcName)
        {
            try
            {
                writeNormalEventToFile(className, msg, funcName);
            }
            catch (Exception)
            {
            }
        }

        public void functionException(string className, string msg, string funcName, string stackTrace)
        {
            try
            {
                writeExceptionEventToFile(className, msg, funcName, stackTrace);
            }
            catch (Exception)
            {
            }
        }

        async Task writeNormalEventToFile(string className,string msg,string funcName)
        {
                
            // Normal entries carry milliseconds in their timestamp; the exception entries below do
            // not.
            String DateStr = DateTime.Now.ToString(@"yyyy/MM/dd HH:mm:ss.fff");
            String LogStr = string.Format("[{0}] className={1} | message={2} | funcName={3}", DateStr, className, msg, funcName);
            await _util.EnqueueJobs(LogStr, "SoftwareUpdate");
        }

        async Task writeExceptionEventToFile(string className, string msg, string funcName, string stackTrace)
        {
                
            String DateStr = DateTime.Now.ToString(@"yyyy/MM/dd HH:mm:ss");
            // Exception lines place the stack trace before funcName.
            String LogStr = string.Format("[{0}] className={1} | message={2} | stackTrace={3} | funcName={4}", DateStr, className, msg, stackTrace, funcName);
            await _util.EnqueueJobs(LogStr, "SoftwareUpdate");
        }
    } 
}
