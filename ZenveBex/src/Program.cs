using System;
using System.IO;

namespace ZenveBex
{
    /// <summary>
    /// The helper's main class as FeatureCallback names it; here its CVF log: one line per call,
    /// with a time stamp, appended to CVF.log beside this assembly.
    /// </summary>
    static class Program
    {
        private const string ClassName = "NorteBex_Program";

        private static readonly object LogLock = new object();

        internal static string CVFLogPath
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(Program).Assembly.Location), "CVF.log"); }
        }

        public static void WriteCVFLog(string message)
        {
            try
            {
                lock (LogLock)
                {
                    File.AppendAllText(CVFLogPath, string.Format("[{0}] {1}\r\n", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"), message));
                }
            }
            catch (Exception ex)
            {
                // A log that cannot be written is only traced.
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "WriteCVFLog");
            }
        }
    }
}
