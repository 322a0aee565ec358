/*
 * Appends timestamped text to two daily log files in the app's local folder, one for general and
 * exception lines and one for error codes. Public writers format a line and hand it to a private
 * async void writer, so callers return before the text is on disk. Both writers share one
 * semaphore and the cached folder and file handles. CleanupLogFiles prunes old files once, but
 * only after some write has cached the local folder.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using Windows.Storage;

namespace RalraLor
{
    namespace CydaVia
    {
        internal class Logger
        {
            /// <summary>
            /// One slot shared by both writers, so only one file open or append runs at a time
            /// across both log files.
            /// </summary>
            static readonly SemaphoreSlim Locker = new SemaphoreSlim(1, 1);

            /// <summary>
            /// CallerMemberName and CallerLineNumber are filled in by the compiler with the
            /// caller's method name and line. The result is "time[method][line]: message" plus
            /// CRLF, with the time shown to milliseconds.
            /// </summary>
            public static void WriteLog(string message, [CallerMemberName] string FunctionName = null, [CallerLineNumber] int FunctionLine = 0)
            {
                WriteUWPLog(string.Format("{0}[{1}][{2}]: {3}\r\n",
                        DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss:fff", CultureInfo.InvariantCulture), FunctionName, FunctionLine, message));
            }

            /// <summary>
            /// Wraps one entry between two banner lines; an empty errorMessage shows as "&lt;&gt;".
            /// </summary>
            public static void WriteErrorLog(string title, string errorMessage = "", [CallerMemberName] string FunctionName = null, [CallerLineNumber] int FunctionLine = 0)
            {
                WriteUWPLog(string.Format("======================Exception======================\r\n{0}[{1}][{2}]: <{3}><{4}>\r\n======================Exception======================\r\n",
                        DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss:fff", CultureInfo.InvariantCulture), FunctionName, FunctionLine, title, errorMessage));
            }

            public static void WriteErrorCode(Error_Code_Type errorCode, string errorMessage = null)
            {
                // Casts to the underlying int and formats it as upper-case hexadecimal, so a value
                // of 255 would show as "0xFF".
                string hexErrorCodeNum = string.Format("0x{0:X}", (int)errorCode);

                // A null errorMessage formats as an empty string, so the line ends right after the
                // bracketed hex code.
                WriteUWPErrorCode(string.Format("[{0}][{1}]{2}\r\n",
                        DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss:fff", CultureInfo.InvariantCulture), hexErrorCodeNum, errorMessage));
            }

            /// <summary>
            /// The file name carries today's date, so the first write after midnight opens a new
            /// file. OpenIfExists appends to a file left by an earlier run on the same day.
            /// </summary>
            private static async void WriteUWPErrorCode(string msg)
            {
                await Locker.WaitAsync();

                try
                {
                    // create/open file
                    string LogFileErrorCodeNameTemp = string.Format("{0}_ErrorCode_{1:yyyyMMdd}.log", PluginName, DateTime.Now);

                    // Cached on the first write; CleanupLogFiles does nothing while this is still
                    // null.
                    if (LocalStorageFolder == null)
                    {
                        LocalStorageFolder = ApplicationData.Current.LocalFolder;
                    }

                    // Reopens when no file is cached yet or the date part of the name has changed;
                    // the comparison ignores case.
                    if (LocalStorageErrorCodeFile == null || string.Compare(LogFileErrorCodeName, LogFileErrorCodeNameTemp, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        LocalStorageErrorCodeFile = await LocalStorageFolder.CreateFileAsync(Path.Combine(LogFolderName, LogFileErrorCodeNameTemp), CreationCollisionOption.OpenIfExists);
                        LogFileErrorCodeName = LogFileErrorCodeNameTemp;
                    }

                    // write file
                    await FileIO.AppendTextAsync(LocalStorageErrorCodeFile, msg);
                }
                catch (Exception ex)
                {
                    // A failed file write is reported to the event source rather than to the log
                    // file that just failed.
                    MetroEventSource.Log.FunctionException("CalveVioApp", ex.Message, "Write UWP log Failed.");
                }

                // Released after the catch, so the next waiting writer can proceed even when this
                // write failed.
                Locker.Release();
            }

            /// <summary>
            /// Same flow as WriteUWPErrorCode, but on the general log file and its own cached name
            /// and handle.
            /// </summary>
            private static async void WriteUWPLog(string msg)
            {
                await Locker.WaitAsync();

                try
                {
                    // create/open file
                    string LogFileNameTemp = string.Format("{0}_{1:yyyyMMdd}.log", PluginName, DateTime.Now);

                    if (LocalStorageFolder == null)
                    {
                        LocalStorageFolder = ApplicationData.Current.LocalFolder;
                    }

                    if (LocalStorageFile == null || string.Compare(LogFileName, LogFileNameTemp, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        LocalStorageFile = await LocalStorageFolder.CreateFileAsync(Path.Combine(LogFolderName, LogFileNameTemp), CreationCollisionOption.OpenIfExists);
                        LogFileName = LogFileNameTemp;
                    }

                    // write file
                    await FileIO.AppendTextAsync(LocalStorageFile, msg);
                }
                catch (Exception ex)
                {
                    MetroEventSource.Log.FunctionException("CalveVioApp", ex.Message, "Write UWP log Failed.");
                }

                Locker.Release();
            }

            /// <summary>
            /// Runs at most once per process, through isCleanUp. It uses synchronous System.IO
            /// calls on the local folder's path.
            /// </summary>
            public static void CleanupLogFiles()
            {
                try
                {
                    if (!isCleanUp)
                    {
                        if (LocalStorageFolder != null)
                        {
                            DirectoryInfo info = new DirectoryInfo(Path.Combine(LocalStorageFolder.Path, LogFolderName));


                            // The general pattern "Hello*.log" also matches the
                            // "Hello_ErrorCode*.log" files, so their count is subtracted. For
                            // example, 10 matches with 3 error-code files gives logNum 7.
                            int logErrorCodeNum = info.GetFiles(PluginName + "_ErrorCode*.log").Length;
                            int logNum = info.GetFiles(PluginName + "*.log").Length - logErrorCodeNum;

                            //Log.Off的記錄檔最多7個
                            while (logNum > TimeOutDays)
                            {
                                FileInfo[] fileInfo = info.GetFiles(PluginName + "*.log");
                                try
                                {
                                    // Each deletion is logged through the async writer, which
                                    // finishes in the background.
                                    WriteUWPLog("Delete \"" + fileInfo[0].FullName + "\" \r\n");
                                    fileInfo[0].Delete();
                                    logNum--;
                                }
                                catch (Exception ex)
                                {
                                    WriteUWPLog("Message = " + ex.Message + ", StackTrace = " + ex.StackTrace + "\r\n");
                                    // Stops at the first failed deletion, so a file that cannot be
                                    // removed does not loop forever.
                                    break;
                                }
                            }

                            //Log.Error的記錄檔最多7個
                            while (logErrorCodeNum > TimeOutDays)
                            {
                                FileInfo[] fileInfo = info.GetFiles(PluginName + "_ErrorCode*.log");
                                try
                                {
                                    WriteUWPLog("Delete \"" + fileInfo[0].FullName + "\" \r\n");
                                    fileInfo[0].Delete();
                                    logErrorCodeNum--;
                                }
                                catch (Exception ex)
                                {
                                    WriteUWPLog("Message = " + ex.Message + ", StackTrace = " + ex.StackTrace + "\r\n");
                                    break;
                                }
                            }

                            //保留ErrorCode記錄檔對應到的Log
                            FileInfo[] errCodeLog = info.GetFiles(PluginName + "_ErrorCode*.log");
                            // Splitting "Hello_ErrorCode_yyyyMMdd.log" on '_' puts the date part
                            // at index 2, while "Hello_yyyyMMdd.log" puts it at index 1. An
                            // error-code file is kept only if a general log with the same date
                            // part exists.
                            FileInfo[] normalLog = info.GetFiles(PluginName + "*.log");

                            List<int> errCodeLogWaitToDelList = new List<int>();

                            // Reset after each error-code file, so one match does not carry over
                            // to the next file.
                            bool isExist = false;
                            for (int i = 0; i < errCodeLog.Length; i++)
                            {
                                string[] errCodeLogFileNameTemp = errCodeLog[i].Name.Split('_');

                                for (int j = 0; j < normalLog.Length; j++)
                                {
                                    string[] normalLogFileName = normalLog[j].Name.Split('_');

                                    if (errCodeLogFileNameTemp[2] == normalLogFileName[1])
                                    {
                                        isExist = true;
                                    }
                                }

                                if (isExist == false)
                                {
                                    errCodeLogWaitToDelList.Add(i);
                                }

                                isExist = false;
                            }

                            // One try covers every deletion, so the first failure skips the rest.
                            try
                            {
                                foreach (int index in errCodeLogWaitToDelList)
                                {
                                    WriteUWPLog("Delete \"" + errCodeLog[index].FullName + "\" \r\n");
                                    errCodeLog[index].Delete();
                                }
                            }
                            catch (Exception ex)
                            {
                                WriteUWPLog("Message = " + ex.Message + ", StackTrace = " + ex.StackTrace + "\r\n");
                            }

                            // Reached only if no exception escaped to the outer catch. Otherwise
                            // the flag stays false and a later call tries again.
                            isCleanUp = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    WriteUWPLog("Message = " + ex.Message + ", StackTrace = " + ex.StackTrace + " \r\n");
                }
            }

            /// <summary>
            /// Used as a file count: cleanup tries to keep this many files of each kind.
            /// </summary>
            private static int TimeOutDays = 7;
            private static string LogFolderName = "log";
            /// <summary>
            /// Empty until the first write, then compared with today's name to detect a change of
            /// day.
            /// </summary>
            private static string LogFileName = "";
            private static string LogFileErrorCodeName = "";
            /// <summary>
            /// Prefix for both file names and for the cleanup search patterns.
            /// </summary>
            private static string PluginName = "Hello";
            private static StorageFolder LocalStorageFolder = null;
            private static StorageFile LocalStorageFile = null;
            private static StorageFile LocalStorageErrorCodeFile = null;
            private static Boolean isCleanUp = false;
        }
    }
}
