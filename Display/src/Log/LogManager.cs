/*
 * Appends timestamped lines to daily log files in a "log" folder under the app's local storage
 * folder, and deletes old files in the background. Log picks the target by level: Critical and
 * Exception go to the main prefix, ErrorCode to the error prefix, and None only when isDebug is
 * set. WriteCriticleLog lets one writer in at a time and finds and caches the folder on the first
 * write. CleanupLogFilesWithTask needs that cached folder, so it does nothing until a line has
 * been written, and it runs at most once per process.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Windows.Storage;

namespace Log
{
    internal class LogManager
    {
        static bool isCleanUp = false;
        static bool isDebug = false;
        static readonly string logFolder = "log";
        static readonly string logFileNamePrefix = "EvdaTro";
        static readonly string errorLogFileNamePrefix = "EvdaTro_ErrorCode";
        /// <summary>
        /// A one-slot semaphore: each write waits here, so at most one append runs at a time.
        /// </summary>
        static readonly SemaphoreSlim Locker = new SemaphoreSlim(1, 1);
        static StorageFolder uwpLocalFolder = null;
        static string uwpLogFolderPath = string.Empty;

        /// <summary>
        /// The order of the values matters: Log treats anything above None and below ErrorCode,
        /// that is Critical and Exception, as main-file entries.
        /// </summary>
        public enum LogLevel { None = 0, Critical, Exception, ErrorCode };

        public static void Log(string logMessage, LogLevel logLevel = LogLevel.None,
            [CallerMemberName] string memberName = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            try
            {
                var message = string.Format("[{0}][{1}]: {2}", memberName, sourceLineNumber, logMessage);

                if (logLevel == LogLevel.Exception)
                    message = "===== [Exception] ===== : " + message;
                else if (logLevel == LogLevel.ErrorCode)
                    message = "===== [ErrorCode] ===== : " + message;

                if (logLevel > LogLevel.None && logLevel < LogLevel.ErrorCode)
                    WriteCriticleLog(logFileNamePrefix, message);
                else if (logLevel == LogLevel.None && isDebug)
                    WriteCriticleLog(logFileNamePrefix, "[Debug]" + message);
                else if (logLevel == LogLevel.ErrorCode)
                    WriteCriticleLog(errorLogFileNamePrefix, message);
            }
            catch (Exception ex)
            {
                // Logging failures go only to the console and are never thrown to the caller.
                Console.WriteLine(ex.Message);
            }
        }

        public static void CleanupLogFilesWithTask()
        {
            // Returns at once; deletion runs on a pool thread and nothing waits for it.
            Task.Run(() =>
            {
                Log("Start", LogLevel.Critical);

                try
                {
                    if (isCleanUp == false && uwpLocalFolder != null)
                    {
                        // Set before scanning, so even a failed scan is not retried.
                        isCleanUp = true;

                        string folderPath = Path.Combine(uwpLocalFolder.Path, logFolder);
                        DirectoryInfo directory = new DirectoryInfo(folderPath);
                        string[] logFilenamePrefix = new string[2] { logFileNamePrefix, errorLogFileNamePrefix };

                        foreach (var item in logFilenamePrefix)
                        {
                            FileInfo[] infos = directory.GetFiles(item + "*.log");
                            foreach (var i in infos)
                            {
                                try
                                {
                                    // Age is counted from creation time, and Days is whole days,
                                    // so a file 7 days 23 hours old is kept and one 8 days old is
                                    // deleted.
                                    TimeSpan timeSpan = new TimeSpan(DateTime.Now.Ticks - i.CreationTime.Ticks);
                                    if (timeSpan.Days > 7)
                                    {
                                        // No level means None, so this line is written only in
                                        // debug mode.
                                        Log(string.Format("Delete \"{0}\", days = {1}", i.FullName, timeSpan.Days));
                                        i.Delete();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failure on one file is logged and the loop goes on to the
                                    // next.
                                    Log("Message = " + ex.Message + ", StackTrace = " + ex.StackTrace,
                                        LogLevel.Exception);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log("Message = " + ex.Message + ", StackTrace = " + ex.StackTrace,
                        LogLevel.Exception);
                }

                Log("End", LogLevel.Critical);
            });
        }

        /// <summary>
        /// async void, so Log returns before the line is written and callers cannot wait for it or
        /// see its errors.
        /// </summary>
        static async void WriteCriticleLog(string prefix, string logMessage)
        {
            // Time and file name are taken before waiting for the lock, so they reflect when Log
            // was called, not when the write happens.
            string logTime = string.Format("[{0:yyyy-MM-dd HH:mm:ss.fff}]", DateTime.Now);
            // One file per prefix per day, for example EvdaTro_20240131.log.
            string logFileName = string.Format("{0}_{1:yyyyMMdd}.log", prefix, DateTime.Now);
            await Locker.WaitAsync();
            try
            {
                if (uwpLocalFolder == null)
                {
                    // Resolved once under the lock and cached; the folder is created on first use
                    // if it is missing.
                    uwpLocalFolder = ApplicationData.Current.LocalFolder;
                    uwpLogFolderPath = Path.Combine(uwpLocalFolder.Path, logFolder);

                    if (!Directory.Exists(uwpLogFolderPath))
                        Directory.CreateDirectory(uwpLogFolderPath);
                }

                File.AppendAllText(Path.Combine(uwpLogFolderPath, logFileName), logTime + logMessage + "\n");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            // Runs after the catch, which swallows every exception, so the slot is freed even when
            // the append fails.
            Locker.Release();
        }
    }
}
