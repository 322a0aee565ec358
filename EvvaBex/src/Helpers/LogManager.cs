/*
 * Appends timestamped lines to one file per day, named EvvaBex_yyyyMMdd.log, in a log folder under
 * the app's local data folder, and trims old files in the background. Log builds each line from
 * the caller's member name and line number. It passes only the Critical and Exception levels to
 * WriteCriticleLog, which serializes appends through a one-slot semaphore. The first write
 * resolves the folder path, and the cleanup reuses it.
 */
using System;
using System.Threading;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Linq;
using Windows.Storage;

namespace EvvaBex.Helpers
{
    class LogManager
    {
        public enum LogLevel
        {
            None = 0,
            Critical = 1,
            Exception = 2
        }

        private static bool isCleanUp = false;
        private static readonly string logFileNamePrefix = @"EvvaBex";
        private static readonly SemaphoreSlim Locker = new SemaphoreSlim(1, 1);
        private  static string logFolderPath = @"log";
        private static string fullLogFolderPath = string.Empty;


        public static void Log(string logMessage, LogLevel logLevel = LogLevel.None, [CallerMemberName] string memberName = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            try
            {
                string log = $"[{memberName}][{sourceLineNumber}]: {logMessage}";
                if (logLevel == LogLevel.Exception)
                    log = $"===== [Exception] ===== : {log}";

                // The default level, None, is formatted but never written.
                if ((LogLevel.None < logLevel) && (logLevel <= LogLevel.Exception))
                    WriteCriticleLog(logFileNamePrefix, log);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Cleanup log files beyond the newest 7 asynchronously
        /// </summary>
        public static void CleanupLogFilesWithTask()
        {
            Task.Run(() =>
            {
                Log("Start", LogLevel.Critical);

                try
                {
                    // This flag makes the cleanup run only once per process.
                    if (!isCleanUp)
                    {
                        isCleanUp = true;
                        // Only an earlier write sets this path; while it is still empty, the
                        // DirectoryInfo constructor throws and the outer catch logs the exception.
                        DirectoryInfo directoryInfo = new DirectoryInfo(fullLogFolderPath);

                        foreach (var file in new string[] { logFileNamePrefix })
                        {
                            int exceptionCount = default;
                            var fileInfoList = directoryInfo.GetFiles(file + "*" + ".log").ToList();
                            // Sorts newest first by creation time, so the loop below deletes from
                            // the end, oldest first; with 10 matching files, three are deleted and
                            // seven remain.
                            fileInfoList.Sort((x, y) => -x.CreationTime.CompareTo(y.CreationTime));
                            // A failed delete leaves the file in the list to be tried again, so
                            // the cap of three failures ends the loop even if a file stays locked.
                            while (fileInfoList.Count > 7 && exceptionCount < 3)
                            {
                                try
                                {
                                    Log($"Delete \"{fileInfoList.Last().FullName}\", dateTime = {fileInfoList.Last().CreationTime}");
                                    fileInfoList.Last().Delete();
                                    fileInfoList.RemoveAt(fileInfoList.Count - 1);
                                }
                                catch (Exception ex)
                                {
                                    Log($"Message = {ex.Message}, StackTrace = {ex.StackTrace}", LogManager.LogLevel.Exception);
                                    exceptionCount++;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log($"Message = {ex.Message}, StackTrace = {ex.StackTrace}", LogManager.LogLevel.Exception);
                }

                Log("End", LogLevel.Critical);
                return;
            });
        }

        private static async void WriteCriticleLog(string prefix, string logMessage)
        {
            // Time and file name are taken before waiting for the lock, so each line keeps its
            // call time and goes to the file for the day it was requested.
            var logTime = $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}]";
            var logFileName = $"{prefix}_{DateTime.Now:yyyyMMdd}.log";

            await Locker.WaitAsync();
            try
            {
                // The path is resolved once, inside the lock, so two concurrent first writes
                // cannot both build it or both create the folder.
                if(fullLogFolderPath == string.Empty)
                {
                    fullLogFolderPath = Path.Combine(ApplicationData.Current.LocalFolder.Path, logFolderPath);
                    if (!Directory.Exists(fullLogFolderPath))
                    {
                        Directory.CreateDirectory(fullLogFolderPath);
                    }
                }

                File.AppendAllText(Path.Combine(fullLogFolderPath, logFileName), logTime + logMessage + "\n");
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
            Locker.Release();
        }
    }
}
