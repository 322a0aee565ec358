/*
 * Writes timestamped text lines to per-module daily log files through System.Diagnostics.Trace.
 * The public write methods format a line and funnel into WriteLog. WriteLog calls
 * PreProcessListener to make sure a LogTraceListener for that module and today's date is
 * registered, then sends the line with the module name as the Trace category so only the matching
 * listener writes it. The registered modules and the current date are static state guarded by
 * DateLocker. When the date changes, every registered listener is removed and each module's
 * listener is reopened on its next write. Creating a module's listener also prunes that module's
 * older files to a bounded count.
 */
namespace CydaVia.Utils
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using Microsoft.Win32;

    using Win32Utils;

    #endregion


    /// <summary>
    ///     結合 TSD & WIN8 標準的 'Minimal logging', 並移除對WPF的dependency
    ///     此版本結合CydaVia v3的log
    /// </summary>
    public class FileLogger3 
    {
        /// <summary>
        /// Passed as the source name whenever a logging failure is reported to MetroEventSource.
        /// </summary>
        private static string className = "FileLogger3";

        #region Properties

        #region Module Names

        public static String Module_Account = "UserCenter";
        public static String Module_Setting = "Setting";
        public static String Module_CustomerSupport = "CustomerSupport";
        public static String Module_Tutorial = "Tutorial";
        public static String Module_MessageCenter = "MessageCenter";
        public static String Module_Api = "Api";
        /// <summary>
        /// The API helpers below write under this value, so their files are named
        /// CydaVia_yyyyMMdd.log rather than Api_...; Module_Api is not in the Modules list.
        /// </summary>
        public static String Module_Api3 = "CydaVia";
        public static String Module_Home = "Home";
        public static String Module_NoLogin = "NoLogin";
        public static String Module_AppDeals = "AppDeals";
        public static String Module_Promotion = "Promotion";
        public static String Module_Preload = "Preload";

        #endregion

        #region Instance Locker

        private static readonly Object InstanceLocker = new Object();

        #endregion Instance Locker

        #region LogFilePath

        private static String LogFolderName = "log";
        private static String LogFolderPath = MiscUtils.GetLocalDataPath();
        /// <summary>
        /// Both the daily log files and the pruning scan use this one folder, so file names alone
        /// tell modules and days apart.
        /// </summary>
        private static String LogFolderFullPath = Path.Combine(LogFolderPath, LogFolderName);

        #endregion LogFilePath

        #region LOCAL VARIABLES

        // Create local/global variables.
        private static Dictionary<String, bool> LogListenerReady = new Dictionary<String, bool>();

        private static readonly List<String> Modules = new List<String>
        {
            Module_Account,
            Module_Setting,
            Module_CustomerSupport,
            Module_Tutorial,
            Module_MessageCenter,
            Module_Api3,
            Module_Home,
            Module_NoLogin,
            Module_AppDeals,
            Module_Promotion,
            Module_Preload
        };

        #endregion

        #region DATE

        /// <summary>
        /// A fixed culture keeps the timestamp and file-name formats stable, because the "/" in
        /// "yyyy/MM/dd" is otherwise replaced by the current culture's date separator and the year
        /// could follow a non-Gregorian calendar.
        /// </summary>
        private static CultureInfo EnUsCultureInfo = new CultureInfo("en-US");

        private static readonly Object DateLocker = new Object();

        /// <summary>
        /// Holds the yyyyMMdd day for which the registered listeners were opened; it is read and
        /// replaced only under DateLocker.
        /// </summary>
        private static String DateString = String.Empty;

        private static bool Initialized = false;

        #endregion

        #region Local Variables

        /// <summary>
        /// One instance per module per day, each owning one open file; it writes only lines whose
        /// Trace category equals its own module name.
        /// </summary>
        private class LogTraceListener : TextWriterTraceListener
        {
            private readonly string Module = String.Empty;
            private readonly string FileName = String.Empty;

            /// <summary>
            /// The file is opened in append mode, so restarting on the same day continues the same
            /// file, and FileShare.Read lets other readers open it while it is held. The module is
            /// also passed as the listener's Name, which is what PreProcessListener later uses to
            /// remove it.
            /// </summary>
            public LogTraceListener(string module, string fileName)
                : base(File.Open(fileName, FileMode.Append, FileAccess.Write, FileShare.Read), module)
            {
                this.FileName = fileName;
                this.Module = module;
            }

            /// <summary>
            /// Trace.WriteLine(message, category) reaches every registered listener with the
            /// category as name, so this equality check is what keeps one module's lines out of
            /// another module's file. Flushing after each line puts it on disk without waiting for
            /// Uninit or Flush.
            /// </summary>
            public override void WriteLine(string message, string name)
            {
                if (Module.Equals(name))
                {
                    base.WriteLine(message);
                    Flush();
                }
            }

            /// <summary>
            /// Together with the Write override, this drops anything sent without a category, so
            /// only lines routed through the category overload reach the file.
            /// </summary>
            public override void WriteLine(string message)
            {
                // Do not write empty line to log file.
                return;
            }

            public override void Write(string message)
            {
                // Do not write empty line to log file.
                return;
            }
        }

        #endregion

        #endregion

        #region Static Methods

        public static void Init()
        {
            lock (InstanceLocker)
            {
                if (!Initialized)
                {
                    return;
                }
            }
        }

        public static void Uninit()
        {
            // Trace.Close flushes and closes every listener in Trace.Listeners, which releases the
            // open log files.
            Trace.Flush();
            Trace.Close();
        }

        public static void Flush()
        {
            Trace.Flush();
        }

        #region LogMethods

        public static void WriteLog(string pageName, string LogInfor)
        {
            try
            {
                DateTime now = DateTime.Now;
                // Produces "[yyyy/MM/dd HH:mm:ss.fff <threadId>] text"; for example, thread 7
                // logging "Started" gives "[<timestamp> <7>] Started".
                var msg = String.Format("[{0} <{1}>] {2}",
                        now.ToString(
                            "yyyy/MM/dd HH:mm:ss.fff", EnUsCultureInfo),
                        Thread.CurrentThread.ManagedThreadId, LogInfor);

                // The listener must be registered before the write, otherwise no listener accepts
                // this category and the line is lost.
                PreProcessListener(pageName, now);

                System.Diagnostics.Trace.WriteLine(msg, pageName);
            }
            catch (Exception ex)
            {
                // Every failure is reported and swallowed here, so a logging problem does not
                // reach the caller.
                MetroEventSource.Log.FunctionException(className, ex.Message, ex.StackTrace, "WriteLog");
            }
        }

        public static void WriteErrorCode(String PageName, Int32 ErrorCode, string message = null)
        {
            // Error codes go to a separate "<page>_ErrorCode" module and file. For example, code
            // 255 with message "load" is logged as "[0x000000FF] load", since X8 pads the code to
            // eight hex digits.
            WriteLog(PageName + "_ErrorCode",
                String.Format("[0x{0:X8}]", ErrorCode) +
                (string.IsNullOrWhiteSpace(message) ? "" : " " + message));
        }

        /// <summary>
        /// The body is empty, so this method and WriteApiDebugLog write nothing.
        /// </summary>
        public static void WriteDebugLog(string pageName, string logInfor)
        {
        }

        public static void WriteExceptionLog(string pageName, Exception ex, string message = "")
        {
            // The line reads "<message> :<exception message> @ " and the stack trace starts on the
            // next line of the file.
            WriteLog(pageName, message + " :" + ex.Message + " @ " + "\n" + ex.StackTrace);
        }

        #region WriteApiLog

        public static void WriteApiLog(string message,
            [CallerMemberName] string callerName = "", [CallerLineNumber] int line = -1)
        {
            // The compiler fills callerName and line from the call site, giving lines such as
            // "<LoadPage:42> text".
            WriteLog(Module_Api3, string.Format("<{0}:{1}> {2}", callerName, line, message));
        }

        public static void WriteApiErrorCode(int ErrorCode, string message = null,
            [CallerMemberName] string callerName = "", [CallerLineNumber] int line = -1)
        {
            // X2 sets only a minimum width: 31 gives "0x1F" and 4096 gives "0x1000". The message
            // follows the code directly.
            WriteLog(Module_Api3 + "_ErrorCode",
                String.Format("<{0}:{1}> ", callerName, line) +
                String.Format("0x{0:X2}", ErrorCode) +
                (string.IsNullOrWhiteSpace(message) ? string.Empty : message));
        }

        public static void WriteApiDebugLog(string message,
            [CallerMemberName] string callerName = "", [CallerLineNumber] int line = -1)
        {
            WriteDebugLog(Module_Api3, string.Format("<    !!!! Debut Only !!!!    {0}:{1}> {2}", callerName, line, message));
        }

        public static void WriteApiExceptionLog(Exception ex, string prefix = "Exception",
            [CallerMemberName] string callerName = "", [CallerLineNumber] int line = -1)
        {
            WriteExceptionLog(Module_Api3, ex, string.Format("<{0}:{1}> {2}", callerName, line, prefix));
        }

        public static void WriteUnhandleApiExceptionLog(string pageName, Exception ex, string prefix = "",
            [CallerMemberName] string callerName = "", [CallerLineNumber] int line = -1)
        {
            // The caller's name and line are passed on explicitly; otherwise WriteApiExceptionLog
            // would record this method's own name and line instead.
            WriteApiExceptionLog(ex, "==UNHANDLED EXCEPTION== " + prefix, callerName, line);
        }

        #endregion WriteApiLog

        private static void ProcessExistedLogFiles(String PageName, String currentDate)
        {
            try
            {
                // get existed log file list of the page
                List<String> list =
                    new List<String>(Directory.GetFiles(LogFolderFullPath,
                    String.Format("{0}_????????.log", PageName)));

                // All names share the "<page>_" prefix followed by yyyyMMdd, so sorting by name
                // puts the oldest day first.
                list.Sort();

                if (list.Count >= 7) // we will only keep 7 log file at most, keep reource away from unlimited increasing
                {
                    // The oldest files are deleted first. For example, with 9 files where the
                    // newest is today's, remainder is 9-6-1 = 2, leaving 7 files. With 9 files and
                    // none for today, 3 are deleted, leaving 6.
                    var remainder = list.Count - 6; // how many file need to be removed

                    if (list.Last().Contains(currentDate))
                    {
                        remainder = remainder - 1;  // the log file of current date can't be removed
                    }

                    for (int counter = 0; counter < remainder; counter++)
                    {
                        try
                        {
                            // A file that cannot be deleted is reported, and the loop moves on to
                            // the next one.
                            File.Delete(list[counter]); // remove file
                        }
                        catch (Exception ex)
                        {
                            MetroEventSource.Log.FunctionException(className, ex.Message, ex.StackTrace, "ProcessExistedLogFiles");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures of the directory scan itself are only written to the debug output.
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Preprocess the LogListener before each log writing.
        /// To check the date for creating the log file.
        /// To check the Listener exist or not.
        /// </summary>
        /// <param name="pageName">Page Name</param>
        /// <param name="now">Local Date Time</param>
        private static void PreProcessListener(string pageName, DateTime now)
        {
            // The day key sets both the file name and the day-change check, so each module starts
            // a new file at the first write after local midnight.
            var dateForFile = now.ToString("yyyyMMdd", EnUsCultureInfo);

            // The date check and the listener registration happen together under one lock, so two
            // threads cannot both register a listener for the same module.
            lock (DateLocker)
            {
                if (DateString != dateForFile)
                {
                    // The day has changed.
                    System.Diagnostics.Trace.Flush();

                    System.Diagnostics.Trace.Listeners.Remove(
                        new System.Diagnostics.DefaultTraceListener()
                        );

                    // Remove all Trace Listeners.
                    foreach (var listener in LogListenerReady.Keys)
                    {
                        try
                        {
                            // Remove with a string removes the listener whose Name matches;
                            // LogTraceListener uses the module as its Name.
                            System.Diagnostics.Trace.Listeners.Remove(listener);
                        }
                        catch (Exception ex)
                        {
                            MetroEventSource.Log.FunctionException(className, ex.Message, ex.StackTrace, "PreProcessListener");
                        }
                    }

                    // Clearing the map makes every module open a new file for the new day on its
                    // next write.
                    LogListenerReady.Clear();

                    // Update Date.
                    DateString = dateForFile;
                }

                // LogListenerReady lists the modules that already have a listener for the current
                // day; a repeat write for the same module skips creation.
                if (!LogListenerReady.ContainsKey(pageName))
                {
                    // The file is named "<pageName>_yyyyMMdd.log" in the log folder, which is the
                    // pattern that ProcessExistedLogFiles scans for.
                    var file = Path.Combine(
                            LogFolderFullPath,
                            pageName + "_" + dateForFile + ".log");

                    var traceListener = new LogTraceListener(pageName, file);
                    System.Diagnostics.Trace.Listeners.Add(traceListener);

                    LogListenerReady[pageName] = true;

                    // Pruning runs after the listener has opened today's file, so the scan
                    // normally sees today's file as the newest entry and keeps it.
                    ProcessExistedLogFiles(pageName, dateForFile);

                }

            }
        }

        #endregion LogMethods
        #endregion
    }
}
