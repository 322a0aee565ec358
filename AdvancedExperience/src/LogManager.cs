/*
 * Writes diagnostic messages to per-day files under the app's local log folder and prunes old
 * ones. When a fixed ProgramData file exists, it writes them there as well. Log formats each
 * message and routes it by level: Critical and Exception go to the DallaBex daily file, ErrorCode
 * goes to the DallaBex_ErrorCode daily file, and None goes only to the ProgramData file.
 * WriteCriticleLog passes daily-file appends one at a time through a single-slot semaphore and
 * resolves the log folder on first use. CleanupLogFilesWithTask later reads that folder to trim
 * each prefix to its seven newest files.
 */
using System;
using System.Linq;
using Windows.Storage;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace AdvancedExperience
{
    class LogManager
    {
        static string path = "C:\\ProgramData\\";
        static string filename = path + "DallaBex.log";
        /// <summary>
        /// Evaluated once when the class is first used, so creating or deleting the file later does
        /// not change whether Log writes to it in this process.
        /// </summary>
        static bool isWriteLog = File.Exists(filename);

        /// <summary>
        /// Set when cleanup starts, so later calls to CleanupLogFilesWithTask do no deleting in
        /// this process.
        /// </summary>
        static bool isCleanUp = false;        
        static readonly string logFolder = "log";
        static readonly string logFileNamePrefix = "DallaBex";
        static readonly string errorLogFileNamePrefix = "DallaBex_ErrorCode";
        static readonly SemaphoreSlim Locker = new SemaphoreSlim(1, 1);

        static StorageFolder uwpLocalFolder = null;
        static string uwpLogFolderPath = string.Empty;

        /// <summary>
        /// Numeric order matters: Log treats values strictly between None and ErrorCode as
        /// critical.
        /// </summary>
        public enum LogLevel
        {
            None        = 0x00000000,
            Critical    = 0x00000001,
            Exception   = 0x00000002,
            ErrorCode   = 0x00000003,
        }

        public static void Log(string message,
            LogLevel logLevel = LogLevel.None,
            [CallerMemberName] string memberName = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            try
            {
                string msg = string.Format("[{0}][{1}][{2}]: {3}\n", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), memberName, sourceLineNumber, message);

                if (LogLevel.Exception == logLevel)
                {
                    msg = "=============== " + "Exception: " + msg + " ===============";
                }

                // Critical (1) and Exception (2) share the main daily file, and None (0) writes no
                // daily entry.
                if (logLevel > LogLevel.None && logLevel < LogLevel.ErrorCode)
                {
                    // Not awaited, so the append may finish after Log returns; its own errors are
                    // caught inside it.
                    WriteCriticleLog(logFileNamePrefix, msg);
                }
                else if (logLevel == LogLevel.ErrorCode)
                {
                    WriteCriticleLog(errorLogFileNamePrefix, msg);
                }

                // Every level, None included, also lands in the ProgramData file when that file
                // existed at startup.
                if (isWriteLog)
                {
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }

                    if (!File.Exists(filename))
                    {
                        using (StreamWriter writer = File.CreateText(filename))
                        {
                            writer.WriteLine(msg);
                            writer.Close();
                        }
                    }
                    else
                    {
                        using (StreamWriter writer = File.AppendText(filename))
                        {
                            writer.WriteLine(msg);
                            writer.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Being async void, callers cannot await it; the one-slot semaphore keeps appends from
        /// overlapping callers from running together.
        /// </summary>
        static async void WriteCriticleLog(string prefix, string msg)
        {
            await Locker.WaitAsync();

            try
            {
                // Daily file name, e.g. prefix DallaBex on 2024-03-05 gives DallaBex_20240305.log.
                string logFileName = string.Format("{0}_{1}.log", prefix, DateTime.Now.ToString("yyyyMMdd"));
                string logMsg = string.Format("{0}\n", msg);

                // The folder is resolved inside the lock, so only one caller creates the
                // directory.
                if (null == uwpLocalFolder)
                {
                    uwpLocalFolder = ApplicationData.Current.LocalFolder;
                    uwpLogFolderPath = Path.Combine(uwpLocalFolder.Path, logFolder);
                    if (!Directory.Exists(uwpLogFolderPath))
                    {
                        Directory.CreateDirectory(uwpLogFolderPath);
                    }
                }

                // AppendAllText creates the file if it is missing, so a new day starts a new file.
                File.AppendAllText(Path.Combine(uwpLogFolderPath, logFileName), msg);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            Locker.Release();
        }

        public static void CleanupLogFilesWithTask()
        {
            // Runs on the thread pool, and the caller returns without waiting for the deletions.
            Task.Run(() => {
                LogManager.Log("Start", LogLevel.Critical);

                try
                {
                    if (!isCleanUp)
                    {
                        // Set before any work, so a failed attempt is not retried in this process.
                        isCleanUp = true;
                        // Needs uwpLocalFolder set by an earlier daily-file write; if it is still
                        // null, the exception reaches the outer catch and cleanup ends.
                        var dir = new DirectoryInfo(Path.Combine(uwpLocalFolder.Path, logFolder));
                        foreach(var prefix in new string[] { logFileNamePrefix, errorLogFileNamePrefix})
                        {
                            int nError = 0;
                            // The DallaBex*.log pattern also matches DallaBex_ErrorCode files, so
                            // the first pass counts both kinds together.
                            var fileList = dir.GetFiles(prefix + "*.log").ToList();
                            fileList.Sort(delegate (FileInfo x, FileInfo y)
                            {
                                // The negated comparison sorts newest first, so Last() is the
                                // oldest remaining file.
                                return -x.CreationTime.CompareTo(y.CreationTime);
                            });
                            // Keeps the seven newest, so with ten files the oldest three are
                            // deleted. Three failures end the loop for that prefix, because a file
                            // that cannot be deleted stays last and would be tried again.
                            while (fileList.Count > 7 && nError < 3)
                            {
                                try
                                {
                                    LogManager.Log(string.Format("Delete \"{0}\", dateTime = {1}", fileList.Last().FullName, fileList.Last().CreationTime));
                                    fileList.Last().Delete();
                                    // The entry is dropped from the list only after a successful
                                    // delete, so a failure retries the same file.
                                    fileList.RemoveAt(fileList.Count - 1);
                                }
                                catch (Exception ex)
                                {
                                    LogManager.Log("Message = " + ex.Message + ", StackTrace = " + ex.StackTrace, LogLevel.Exception);
                                    ++nError;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogManager.Log("Message = " + ex.Message + ", StackTrace = " + ex.StackTrace, LogLevel.Exception);
                }

                LogManager.Log("End", LogLevel.Critical);
            });
        }
    }
}
