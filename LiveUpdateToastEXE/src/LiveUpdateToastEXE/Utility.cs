/*
 * Manages per-day log files in a log folder under the app's local data folder. fileWrite appends
 * one line to the file for a given name and the current UTC date, creating folder and file as
 * needed; DeleteExpiredLogFiles removes files of two known prefixes older than seven days. Both
 * methods swallow every exception.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Windows.Storage;

namespace LiveUpdateToastEXE
{
    class Utility
    {
        /// <summary>
        /// 刪除超過七天的log檔
        /// </summary>
        /// <returns></returns>
        public static async Task DeleteExpiredLogFiles()
        {
            string[] fileNameList = new string[] { "SoftwareUpdate", "SoftwareUpdate_ErrorCode" };

            try
            {
                StorageFolder appData = ApplicationData.Current.LocalFolder;
                StorageFolder logFolder;
                try
                {
                    logFolder = await appData.GetFolderAsync("log");
                }
                catch (FileNotFoundException) { return; }

                try
                {
                    var directory = new DirectoryInfo(logFolder.Path);

                    foreach (var fileName in fileNameList)
                    {
                        // The pattern follows fileWrite's naming of prefix, underscore and date.
                        foreach (var file in directory.GetFiles(fileName + "_*.log"))
                        {
                            try
                            {
                                TimeSpan sp = new TimeSpan(DateTime.Now.Ticks - file.CreationTime.Ticks);
                                // Days counts whole days, so a file must be at least eight days
                                // old: an age of 7 days 23 hours gives Days = 7 and is kept.
                                if (sp.Days > 7)
                                {
                                    file.Delete();
                                }
                            }
                            catch (Exception) { }
                        }
                    }
                }
                catch (Exception) { }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// 寫 Log, 檔名為 FileName_日期.log
        /// </summary>
        /// <param name="message">要寫入的 Log 訊息</param>
        /// <param name="fileName">Log 檔名</param>
        /// <returns></returns>
        public static async Task fileWrite(string message, string fileName)
        {
            // Takes the UTC calendar date, so each UTC day starts a new file, named from the
            // prefix, an underscore, yyyyMMdd digits and .log.
            string file = string.Format("{0}_{1}.log", fileName, DateTime.UtcNow.Date.ToString("yyyyMMdd"));

            // Every exception is caught, so the returned task completes without fault and callers'
            // Wait does not throw from it.
            try
            {
                StorageFolder appData = ApplicationData.Current.LocalFolder;
                StorageFolder logFolder;
                try
                {
                    logFolder = await appData.GetFolderAsync("log");
                }
                catch (FileNotFoundException)
                {
                    logFolder = await appData.CreateFolderAsync("log");
                }

                var file1 = await logFolder.CreateFileAsync(file, CreationCollisionOption.OpenIfExists);
                using (Stream stream = await file1.OpenStreamForWriteAsync())
                using (StreamWriter sw = new StreamWriter(stream))
                {
                    // OpenIfExists keeps earlier content, and moving to the end before the
                    // writer's first write makes the line append instead of overwriting from the
                    // start.
                    stream.Seek(0, SeekOrigin.End);
                    sw.WriteLine(message);
                    sw.Flush();
                }
            }
            catch (Exception)
            { }
        }

    }
}
