/*
 * Appends timestamped lines to per-page daily log files named PageName_yyyyMMdd.log, kept in a
 * folder under the app's local data store. WriteLogAsync formats the line and asks GetLogName for
 * today's file name. GetLogName opens the folder on its first call. The first time it sees a page,
 * or when that page's date has changed, it calls ProcessExistedLogFiles to prune the page's older
 * files and then records the date in currentLogDates. The folder handle and the per-page date map
 * are static and shared by all callers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.Search;

namespace CydaVia
{
    public class FileLogger
    {
        private static string className = "FileLogger";

        private static object locker = new object();
        /// <summary>
        /// Read only when logFolder is first opened, so a name set through SetLogFolderName after
        /// the first log name request has no effect.
        /// </summary>
        private static string LogFolderName = "log";
        private static StorageFolder logFolder = null;

        public static string Module_Account = "MemberCenter";
        public static string Module_Setting = "Setting";
        public static string Module_CustomerSupport = "CustomerSupport";
        public static string Module_Tutorial = "Tutorial";
        public static string Module_MessageCenter = "MessageCenter";
        public static string Module_Api = "Api";

        /// <summary>
        /// The date string of the last log file used for each page
        /// </summary>
        private static Dictionary<string, string> currentLogDates = new Dictionary<string, string>();

        public static void SetLogFolderName(string folderName)
        {
            LogFolderName = folderName;
        }

        public async static Task ProcessExistedLogFiles(string PageName, string currentDate)
        {
            // Files are sorted by name, and each name is the page prefix plus a yyyyMMdd date, so
            // name order is date order with the oldest first.
            var queryOptions = new QueryOptions(CommonFileQuery.OrderByName, new List<string>() { ".log" });
            queryOptions.UserSearchFilter = PageName + "_*.log";
            IReadOnlyList<StorageFile> files = await logFolder.CreateFileQueryWithOptions(queryOptions).GetFilesAsync();

            //The log files update all the time.
            //We want to keep six lastest log files
            if (files.Count >= 7)
            {
                // Six files are kept, plus today's if it is already the newest. With 8 files and
                // the last dated today, removeCount is 8 - 6 - 1 = 1, so one file is deleted and
                // seven remain.
                int removeCount = files.Count - 6;
                if (files.Last().Name.Contains(currentDate))
                {
                    removeCount--;
                }

                // Deletion starts at the front of the sorted list, so the oldest dates go first.
                foreach (var idx in Enumerable.Range(0, removeCount))
                {
                    await files[idx].DeleteAsync(Windows.Storage.StorageDeleteOption.PermanentDelete);
                }
            }
        }

        public async static Task<string> GetLogName(string PageName)
        {
            if (logFolder == null)
            {
                logFolder = await ApplicationData.Current.LocalFolder.CreateFolderAsync(LogFolderName, CreationCollisionOption.OpenIfExists);
            }

            try
            {
                string currentDate = DateTime.Now.ToString("yyyyMMdd");
                string logName = PageName + "_" + currentDate + ".log";
                // Pruning runs at most once per page per day in this process; later calls on the
                // same date return the name at once.
                if (currentLogDates.ContainsKey(PageName))
                {
                    if (currentDate.Equals(currentLogDates[PageName]))
                    {
                        return logName;
                    }
                    else
                    {
                        //There is a new day
                        //Use the new Date going to process the existing log files.
                        await ProcessExistedLogFiles(PageName, currentDate);
                        currentLogDates[PageName] = currentDate;
                        return logName;
                    }
                }
                else
                {
                    await ProcessExistedLogFiles(PageName, currentDate);
                    currentLogDates[PageName] = currentDate;
                    return logName;
                }
            }
            catch (Exception ex)
            {
                MetroEventSource.Log.FunctionException(className, "Error when get Logname for " + PageName, ex.StackTrace);
                // An empty name makes WriteLogAsync skip the write.
                return "";
            }
        }

        /// <summary>
        /// Write to a log file
        /// </summary>
        public async static Task<bool> WriteLogAsync(string PageName, string LogInfor)
        {
            bool _ret = true;
            try
            {
                DateTime s = DateTime.Now;
                string WriteInfor = string.Format("[{0}] {1}\r\n",
                                                    s.ToString("yyyy/MM/dd HH:mm:ss"),
                                                    LogInfor);
                string logName = await GetLogName(PageName);

                // A failed name lookup yields an empty name, so nothing is appended; the method
                // returns false only when an exception reaches its own catch.
                if (!string.IsNullOrWhiteSpace(logName))
                {
                    // OpenIfExists creates the day's file on its first write and appends to it
                    // afterwards.
                    var file = await logFolder.CreateFileAsync(logName, CreationCollisionOption.OpenIfExists);
                    await FileIO.AppendTextAsync(file, WriteInfor);
                }
            }
            catch
            {
                _ret = false;
            }

            return _ret;
        }


    }
}
