/*
 * Writes timestamped lines to one log file per page name per day and prunes old files. WriteLog
 * picks a folder (the one that was set, else the app's local data folder, else local application
 * data, each with a log subfolder), asks GetLogName for the file name and appends one line.
 * GetLogName caches the last name, and whenever the page or the date changes it calls
 * DeleteTimeoutLogFile. That removes the single oldest file for the page once the page's files
 * number TimeOutDays or more. Write and prune errors are swallowed.
 */
using System;
using System.Linq;
using System.IO;
using System.Globalization;

namespace DraleRel.Utils
{
    class UWPLog
    {
        /// <summary>
        /// Used as a file count, the number of a page's log files at which pruning starts.
        /// </summary>
        private static int TimeOutDays = 7;
        private static string LogFileName = "";
        private static bool IsDeletingLogFile = false;

        private static string LogFolderFullPath = "";

        internal static void SetLogFolderName(string folderName)
        {
            LogFolderFullPath = folderName + "\\";
        }

        internal static void SetTimeoutDays(int day)
        {
            TimeOutDays = day;
        }

        internal static string GetLogName(string PageName)
        {
            var now = DateTime.Now;
            var ci = CultureInfo.CreateSpecificCulture("en-US");
            var Date = now.ToString("yyyyMMdd", ci);
            // One cached name serves all pages, so alternating page names rebuild it and run
            // pruning at every switch. The name is PageName, an underscore, the yyyyMMdd date and
            // ".log".
            if ((LogFileName == "") || !LogFileName.Contains(PageName) || !LogFileName.Contains(Date))
            {
                LogFileName = PageName + "_" + now.ToString("yyyyMMdd", ci) + ".log";
                // Pruning runs before WriteLog creates the folder or the new file, so on a first
                // run GetFiles fails and the catch only clears the flag.
                DeleteTimeoutLogFile(PageName, TimeOutDays);
            }
            return LogFileName;
        }

        internal static void WriteLog(string LogInfor, string PageName = "DraleRel")
        {
            try
            {
                var ci = CultureInfo.CreateSpecificCulture("en-US");
                if (LogFolderFullPath == "")
                {
                    try
                    {
                        LogFolderFullPath = Windows.Storage.ApplicationData.Current.LocalFolder.Path + "\\log\\";
                    }
                    catch
                    {
                        // Used when the app-data call throws.
                        LogFolderFullPath = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\log\\";
                    }
                }
                var now = DateTime.Now;
                var logtext = string.Format("[{0}] {1}", now.ToString("yyyy/MM/dd HH:mm:ss", ci), LogInfor);
                var fn = GetLogName(PageName);
                if (!Directory.Exists(LogFolderFullPath))
                {
                    Directory.CreateDirectory(LogFolderFullPath);
                }
                StreamWriter sw = new System.IO.StreamWriter(
                    new FileStream(LogFolderFullPath + fn, FileMode.OpenOrCreate, FileAccess.Write)
                    );
                // Seeking to the end turns OpenOrCreate into an append. Each call opens and closes
                // the file, so no handle stays open between lines.
                sw.BaseStream.Seek(0, SeekOrigin.End);
                sw.WriteLine(logtext);
                sw.Flush();
                sw.Close();
            }
            catch
            {
            }

        }
        internal static void WriteDebugLog(string LogInfor, string PageName = "DraleRel")
        {
            try
            {
            }
            catch
            {
            }

        }
        internal static void DeleteTimeoutLogFile(string PageName, int maxDayNum)
        {
            try
            {
                // The flag makes a nested or overlapping call return at once while a prune is
                // running, and both the normal path and the catch reset it.
                if (IsDeletingLogFile)
                    return;
                IsDeletingLogFile = true;
                string[] files;
                files = Directory.GetFiles(LogFolderFullPath, PageName + "_*.log", System.IO.SearchOption.TopDirectoryOnly);
                // Deletes one file per call, so with maxDayNum 7 and 8 matching files one is
                // removed and 7 remain. The oldest is chosen by creation time, and on a tie the
                // later file in the array wins because of <=.
                if (files.Length >= maxDayNum)
                {
                    FileInfo fi1 = new FileInfo(files[0]);
                    var oldDateTimeInfo = fi1.CreationTime;
                    var oldestName = files[0];
                    for (var i = 1; i < files.Length; i++)
                    {
                        FileInfo fi = new FileInfo(files[i]);
                        if (DateTime.Compare(fi.CreationTime, oldDateTimeInfo) <= 0)
                        {
                            oldestName = files[i];
                            oldDateTimeInfo = fi.CreationTime;
                        }
                    }
                    File.Delete(oldestName);
                }
                IsDeletingLogFile = false;
            }
            catch
            {
                IsDeletingLogFile = false;
            }
        }
    }
}
