/*
 * Appends timestamped lines to one of three daily log files, chosen by a page name, and trims old
 * ones. WriteLogAsync takes a one-slot semaphore, asks GetLogName for the current
 * PageName_yyyyMMdd.log name, opens that file once per name and appends to it. GetLogName also
 * resolves the log folder once: it prefers a subfolder of the packaged app's local folder and
 * falls back to the executing assembly's directory when that lookup throws. DeleteTimeoutLogFile
 * reuses that folder, so it needs an earlier GetLogName call. Names, folder and opened files live
 * in static fields shared by all callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.Search;
using WpfApp1.CydaVia;

namespace WpfApp1.Log
{
    public class UWPLog
    {

        private static int TimeOutDays = 7;
        private static string LogFolderName = "log";
        private static string LogFileName = "";
        private static string OptLogFileName = "";
        private static string ErrLogFileName = "";
        /// <summary>
        /// True once the matching StorageFile field holds the file for the current name; GetLogName
        /// clears it when the name changes, so WriteLogAsync reopens the file.
        /// </summary>
        private static bool bLogFileGet = false;
        private static bool bOptLogFileGet = false;
        private static bool bErrLogFileGet = false;
        private static StorageFolder UWPLocalFolder;
        private static StorageFile UWPLogFile;
        private static StorageFile UWPOptLogFile;
        private static StorageFile UWPErrLogFile;
        /// <summary>
        /// Set before the local-folder lookup, so that lookup is tried at most once per process
        /// even when it throws.
        /// </summary>
        private static bool bGetLocalFolder = false;
        /// <summary>
        /// Records whether the packaged local folder was reached; the fallback path clears it.
        /// </summary>
        private static bool g_bRunInUWP = false;
        private static bool IsDeletingLogFile = false;
        private const string className = "UWPLog";

        /// <summary>
        /// Takes effect only before the first GetLogName call that builds a name, because the
        /// folder is resolved once and then kept in logFolder.
        /// </summary>
        public static void SetLogFolderName(string folderName)
        {
            LogFolderName = folderName;
        }
        public static void SetTimeoutDays(int day)
        {
            TimeOutDays = day;
        }
        private static StorageFolder logFolder;
        /// <summary>
        /// Returns the cached file name for one of the three known page names, rebuilding it when
        /// it is empty or lacks today's yyyyMMdd stamp. Any other page name leaves every cache
        /// alone and gets LogFileName back, which may be empty.
        /// </summary>
        public static async Task<string> GetLogName(string PageName)
        {
            string strHWSettings = "";
            DateTime currentTime = DateTime.Now;
            string dateFolder = currentTime.ToString("yyyyMMdd");

            bool bCreateFile = false;

            if (PageName == "HardwareSettings")
            {
                // For example, after midnight a cached HardwareSettings_ name with the previous
                // day's stamp no longer contains today's stamp, so a new name is made.
                if (LogFileName == "" || !LogFileName.Contains(PageName) ||  !LogFileName.Contains(dateFolder))
                {
                    bCreateFile = true;
                }
                 
            }

            if (PageName == "HWSettingsOpt")
            {
                if (OptLogFileName == "" || !OptLogFileName.Contains(PageName) || !OptLogFileName.Contains(dateFolder))
                {
                    bCreateFile = true; 
                }
            }

            if (PageName == "HardwareSettings_ErrorCode")
            {
                if (ErrLogFileName == "" || !ErrLogFileName.Contains(PageName) || !ErrLogFileName.Contains(dateFolder))
                {
                    bCreateFile = true;
                }
            }
            

            if (bCreateFile)
            {
                MetroEventSource.Log.FunctionInner(className, string.Format("Create File Be4 [{0}][{1}][{2}], [{3}][{4}]", LogFileName, OptLogFileName, ErrLogFileName, PageName, dateFolder));
                
                if (PageName == "HardwareSettings")
                {
                    LogFileName = PageName + "_" + currentTime.ToString("yyyyMMdd") + ".log";
                    // Clearing the flag makes WriteLogAsync open the new day's file instead of
                    // appending to the previous one.
                    bLogFileGet = false;
                }
                if (PageName == "HWSettingsOpt")
                {
                    OptLogFileName = PageName + "_" + currentTime.ToString("yyyyMMdd") + ".log";
                    bOptLogFileGet = false;
                }
                if (PageName == "HardwareSettings_ErrorCode")
                {
                    ErrLogFileName = PageName + "_" + currentTime.ToString("yyyyMMdd") + ".log";
                    bErrLogFileGet = false;
                }
                

                // UWP
                try
                {
                    if (!bGetLocalFolder)
                    {
                        bGetLocalFolder = true;
                        // ApplicationData.Current throws when the process runs without package
                        // identity, which sends control to the fallback below.
                        UWPLocalFolder = Windows.Storage.ApplicationData.Current.LocalFolder;
                        // OpenIfExists reuses an existing folder instead of failing, so restarts
                        // keep writing to the same place.
                        logFolder = await UWPLocalFolder.CreateFolderAsync(LogFolderName, CreationCollisionOption.OpenIfExists);
                    }
                    g_bRunInUWP = true;
                }
                catch (Exception exception) // not application (.exe)
                {
                    MetroEventSource.Log.FunctionException(className, exception.Message, exception.StackTrace + "[" + PageName + "]");
                    g_bRunInUWP = false;
                    MetroEventSource.Log.FunctionInner(className, PageName + ", be4 await");
                    // In the fallback, logs go straight into the executing assembly's directory,
                    // not into a subfolder named by LogFolderName.
                    logFolder = await StorageFolder.GetFolderFromPathAsync(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location));
                    MetroEventSource.Log.FunctionInner(className, PageName + ", after await, " + logFolder.Path);
                }
                
                MetroEventSource.Log.FunctionInner(className, string.Format("Create File after [{0}][{1}][{2}], [{3}][{4}]", LogFileName, OptLogFileName, ErrLogFileName, PageName, dateFolder));

            }//create log name

            // This is the result for a page name that matches none of the three branches below.
            strHWSettings = LogFileName;

            if (PageName == "HardwareSettings")
            {
                strHWSettings = LogFileName;
            }

            if (PageName == "HWSettingsOpt")
            {
                strHWSettings = OptLogFileName;
            }

            if (PageName == "HardwareSettings_ErrorCode")
            {
                strHWSettings = ErrLogFileName;
            }


            return strHWSettings;
        }

        /// <summary>
        /// A one-slot semaphore lets only one WriteLogAsync run its body at a time, across awaits,
        /// which a lock statement cannot contain; it guards the shared static names, flags and
        /// files.
        /// </summary>
        static readonly SemaphoreSlim Locker = new SemaphoreSlim(1, 1);
        public static async Task WriteLogAsync(string PageName, string LogInfor)
        {

            MetroEventSource.Log.FunctionInAndOut("UWPLog", InAndOut.In);
            // The wait sits outside the try, so the catch releases only a slot this call actually
            // holds.
            await Locker.WaitAsync();

            try
            {
                DateTime currentTime = DateTime.Now;
                // Each line has the form [yyyy/MM/dd HH:mm:ss.fff] text followed by CRLF, so one
                // call adds one line unless the text itself holds line breaks.
                string sTimeString = string.Format("[{0}] {1}\r\n", currentTime.ToString("yyyy/MM/dd HH:mm:ss.fff"), LogInfor);

                // GetLogName is called under the semaphore, so the name caches and flags it
                // updates are not raced by other writers.
                string strLogName = await GetLogName(PageName);


                // UWP
                if(PageName == "HardwareSettings" && !bLogFileGet)
                {
                    // OpenIfExists means a restart on the same day appends to that day's existing
                    // file.
                    UWPLogFile = await logFolder.CreateFileAsync(strLogName, CreationCollisionOption.OpenIfExists);
                    bLogFileGet = true;
                }
                if (PageName == "HWSettingsOpt" && !bOptLogFileGet)
                {
                    UWPOptLogFile = await logFolder.CreateFileAsync(strLogName, CreationCollisionOption.OpenIfExists);
                    bOptLogFileGet = true;
                }
                if (PageName == "HardwareSettings_ErrorCode" && !bErrLogFileGet)
                {
                    UWPErrLogFile = await logFolder.CreateFileAsync(strLogName, CreationCollisionOption.OpenIfExists);
                    bErrLogFileGet = true;
                }
                

                // Unknown page names match no branch, so nothing is written and no error is
                // raised.
                if (PageName == "HardwareSettings") { await FileIO.AppendTextAsync(UWPLogFile, sTimeString); }
                if (PageName == "HWSettingsOpt") { await FileIO.AppendTextAsync(UWPOptLogFile, sTimeString); }
                if (PageName == "HardwareSettings_ErrorCode") { await FileIO.AppendTextAsync(UWPErrLogFile, sTimeString); }

            }
            catch (Exception exception)
            {

                MetroEventSource.Log.FunctionException(className + PageName + LogInfor, exception.Message, exception.StackTrace);
                // The slot is released here because the return skips the release below.
                Locker.Release();
                return;
            }
            Locker.Release();

            MetroEventSource.Log.FunctionInAndOut("UWPLog", InAndOut.In);
        }


        /// <summary>
        /// As async void it cannot be awaited by callers, and its exceptions are handled only in
        /// its own catch. The first group checked is the passed PageName, then the two fixed names.
        /// Each group loses at most one file per call: with maxDayNum 7 and 9 matching files, only
        /// the oldest is deleted, leaving 8.
        /// </summary>
        public static async void DeleteTimeoutLogFile(string PageName, int maxDayNum)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In);
            try
            {
                // Guards against overlapping calls; this early return skips the exit trace.
                if (IsDeletingLogFile)
                    return;

                IsDeletingLogFile = true;

                QueryOptions queryoption = new QueryOptions(CommonFileQuery.OrderByName, new List<string> { ".log" });

                MetroEventSource.Log.FunctionInner(className, "Check File " + PageName );

                // The pattern follows GetLogName's PageName_yyyyMMdd.log names, whose date begins
                // with the year's leading 2.
                queryoption.UserSearchFilter = PageName + "_2*.log";
                var files = await logFolder.CreateFileQueryWithOptions(queryoption).GetFilesAsync();
                // Nothing is deleted until the count exceeds maxDayNum, so a group of exactly
                // maxDayNum files is left alone.
                if(files.Count > maxDayNum)
                {
                    
                    
                    DateTime oldestTime = files[0].DateCreated.DateTime;
                    string oldestFile = files[0].Path;
                    for (int i = 1; i < files.Count; i++)
                    {
                        DateTime checkTime = files[i].DateCreated.DateTime;
                        // The oldest file is chosen by creation time, not by name; because of >=,
                        // a tie moves the choice to the later file in the list.
                        if (DateTime.Compare(oldestTime, checkTime) >= 0)
                        {
                            oldestTime = checkTime;
                            oldestFile = files[i].Path;
                        }
                        
                            
                    }
                    if (oldestFile != "")
                    {
                        // The file is deleted through System.IO by path, not through the
                        // StorageFile API used for writing.
                        System.IO.File.Delete(oldestFile);
                        MetroEventSource.Log.FunctionInner(className, "Delete File " + oldestFile);
                    }
                   
                        
                    
                }

                // PageName is overwritten, so the last two groups are always the options and
                // error-code logs whatever was passed in; a passed HWSettingsOpt is checked twice.
                PageName = "HWSettingsOpt";
                MetroEventSource.Log.FunctionInner(className, "Check File " + PageName);
                queryoption.UserSearchFilter = PageName + "_2*.log";
                files = await logFolder.CreateFileQueryWithOptions(queryoption).GetFilesAsync();
                if (files.Count > maxDayNum)
                {


                    DateTime oldestTime = files[0].DateCreated.DateTime;
                    string oldestFile = files[0].Path;
                    for (int i = 1; i < files.Count; i++)
                    {
                        DateTime checkTime = files[i].DateCreated.DateTime;
                        if (DateTime.Compare(oldestTime, checkTime) >= 0)
                        {
                            oldestTime = checkTime;
                            oldestFile = files[i].Path;
                        }

                    }
                    if (oldestFile != "")
                    {
                        System.IO.File.Delete(oldestFile);
                        MetroEventSource.Log.FunctionInner(className, "Delete File " + oldestFile);
                    }


                }

                PageName = "HardwareSettings_ErrorCode";
                MetroEventSource.Log.FunctionInner(className, "Check File " + PageName);
                queryoption.UserSearchFilter = PageName + "_2*.log";
                files = await logFolder.CreateFileQueryWithOptions(queryoption).GetFilesAsync();
                if (files.Count > maxDayNum)
                {


                    DateTime oldestTime = files[0].DateCreated.DateTime;
                    string oldestFile = files[0].Path;
                    for (int i = 1; i < files.Count; i++)
                    {
                        DateTime checkTime = files[i].DateCreated.DateTime;
                        if (DateTime.Compare(oldestTime, checkTime) >= 0)
                        {
                            oldestTime = checkTime;
                            oldestFile = files[i].Path;
                        }
                    }
                    if (oldestFile != "")
                    {
                        System.IO.File.Delete(oldestFile);
                        MetroEventSource.Log.FunctionInner(className, "Delete File " + oldestFile);
                    }
                }

                queryoption = null;
                // The flag is cleared on success and in the catch, so a failed run does not block
                // later calls.
                IsDeletingLogFile = false;

            }
            catch(Exception exception)
            {
                MetroEventSource.Log.FunctionException(className, exception.Message, exception.StackTrace);
                IsDeletingLogFile = false;
                return;
            }
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out);

        }

    }
}
