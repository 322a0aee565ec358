/*
 * Tracks drivers whose download is in progress and records finished downloads in two places: a
 * bound UI list and an encrypted JSON log file under the roaming AppData folder. A shared lazily
 * created instance keeps an in-memory list of in-flight DriverInfo entries, matched by name and
 * version. setReference hands in the UI's ObservableCollection and a visibility callback, and must
 * run before UpdateDriverLogAsync. Each update passes through a one-slot semaphore, is prepended
 * to the collection, then awaits WriteDriverDownloadLog, which reads, decrypts, extends and
 * re-encrypts the whole file.
 */
using LorneTor.LiveUpdatePage_v2.DriverToolPage.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Windows.Data.Json;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Runtime.Serialization.Json;
using Windows.Web.Syndication;

namespace LorneTor.LiveUpdatePage_v2.Managers
{
    public class DriverDownloadManager : Interface.IitemDownloadManager
    {
        public static DriverDownloadManager Instance
        {
            get { return lazy.Value; }
        }
        private static Lazy<DriverDownloadManager> lazy = new Lazy<DriverDownloadManager>();




        private string className = "DriverDownloadManager";
        /// <summary>
        /// A plain List without locking; entries are matched by DriverName and Version, and
        /// addDownloadingDriver adds without checking for an existing match.
        /// </summary>
        private List<DriverInfo> downloadingQueue;
        private readonly string appFolderName = "SoftwareUpdate";
        private readonly string logFileName = "driverDownloadLogFile.json";
        private readonly string encLogFileName = "driverDownloadLogFileEnc.dat"; // New encrypted log file
        /// <summary>
        /// An initial count of 1 lets only one UpdateDriverLogAsync proceed at a time, so log-file
        /// reads and rewrites made through it never interleave.
        /// </summary>
        private SemaphoreSlim _updateSemaphore = null;

        private ObservableCollection<DriverDownloadLog> DriverDownloadLogListRef = null;
        private Action<Visibility> controlLogSectionVisibility = null;
        private Visibility logSectionVisibility = Visibility.Collapsed;

        public DriverDownloadManager()
        {
            downloadingQueue = new List<DriverInfo>();
            _updateSemaphore = new SemaphoreSlim(1);
        }

        public void setReference(ObservableCollection<DriverDownloadLog> logList, Action<Visibility> controlLogVisibility)
        {
            DriverDownloadLogListRef = logList;
            controlLogSectionVisibility = controlLogVisibility;
        }



        public void addDownloadingDriver(DriverInfo driverInfo)
        {
            try
            {
                downloadingQueue.Add(driverInfo);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Also matches on description, unlike the DriverInfo overload; Find returns null when
        /// nothing matches.
        /// </summary>
        public DriverInfo getDownloadingDriver(string driverName, string version, string description)
        {
            try
            {
                return downloadingQueue.Find(e => e.DriverName == driverName && e.Version == version && e.Description == description);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public DriverInfo getDownloadingDriver(DriverInfo driverInfo)
        {
            try
            {
                // If driverInfo is null the lambda throws, and the catch turns that into a null
                // result.
                return downloadingQueue.Find(e => e.DriverName == driverInfo.DriverName && e.Version == driverInfo.Version);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void removeDownloadingDriver(DriverInfo driverInfo)
        {
            try
            {
                // Drops every entry with the same name and version, including duplicates added
                // earlier.
                downloadingQueue.RemoveAll(e => e.DriverName == driverInfo.DriverName && e.Version == driverInfo.Version);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// async void, so callers cannot await it; any exception inside is swallowed and the
        /// semaphore is still released in finally.
        /// </summary>
        public async void UpdateDriverLogAsync(DriverDownloadLog info)
        {

            if (info == null)
            {
                return;
            }

            if (_updateSemaphore != null) { await _updateSemaphore?.WaitAsync(); }

            try
            {
                // Index 0 keeps the newest download at the top, the same order
                // WriteDriverDownloadLog uses in the file.
                DriverDownloadLogListRef.Insert(0, info);
                // Task.Run with an async lambda returns the inner task, so this await lasts until
                // the file write finishes, before the semaphore is released.
                await Task.Run(() => { return WriteDriverDownloadLog(info); });



                // An item was just inserted, so Count is at least 1 here and the section becomes
                // Visible.
                logSectionVisibility = DriverDownloadLogListRef.Count == 0 ? Visibility.Collapsed : Visibility.Visible;

                if (DriverDownloadLogListRef.LastOrDefault() != null)
                {
                    // Only the bottom entry is changed to hide its separator; other entries keep
                    // their current IsShowSeperateLine.
                    DriverDownloadLogListRef.Last().IsShowSeperateLine = Visibility.Collapsed;
                }

                controlLogSectionVisibility.Invoke(logSectionVisibility);
            }
            catch (Exception)
            {

            }
            finally
            {
                if (_updateSemaphore != null) { _updateSemaphore?.Release(); }
            }
        }

        private string GetApplicationDataPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        }

        public async Task WriteDriverDownloadLog(DriverDownloadLog newLog)
        {
            LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, nameof(WriteDriverDownloadLog));

            try
            {
                string appFolder = Path.Combine(GetApplicationDataPath(), this.appFolderName);
                var isExist = Directory.Exists(appFolder);
                string path = Path.Combine(appFolder, encLogFileName);
                string decLogFile = string.Empty;

                // A new instance is built for each write, deriving its key again from the board
                // model name.
                AESEncryptManager aesEncryptManager = new AESEncryptManager();
                if (!isExist) Directory.CreateDirectory(appFolder);

                JsonArray log = new JsonArray();

                // OpenOrCreate yields an empty file on first use; Decrypt returns an empty string
                // for it, TryParse fails, and the log starts as an empty array.
                using (FileStream fs = File.Open(path, FileMode.OpenOrCreate, FileAccess.ReadWrite))
                using (StreamReader sr = new StreamReader(fs, Encoding.UTF8, false))
                {
                    string encryptedContent = sr.ReadToEnd();
                    decLogFile = aesEncryptManager.Decrypt(encryptedContent);

                    JsonArray.TryParse(decLogFile, out log);
                    if (log == null) log = new JsonArray();
                    sr.Close();
                }

                // Decrypt returns the literal ERROR when Base64 decoding or AES fails; the
                // unreadable file is then deleted and the write starts from the empty array set
                // above.
                if (decLogFile == "ERROR")
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, "Driver download log decrypt failed", "writeDriverDownloadLog");
                    File.Delete(path);
                }

                // The file is opened again to write the whole encrypted array from its start; this
                // method takes no lock of its own.
                using (FileStream fs = File.Open(path, FileMode.OpenOrCreate, FileAccess.ReadWrite))
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    JsonObject entry = new JsonObject();
                    entry["Name"] = JsonValue.CreateStringValue(newLog.Name);
                    entry["Version"] = JsonValue.CreateStringValue(newLog.Version);
                    entry["DownloadTime"] = JsonValue.CreateStringValue(newLog.DownloadTime);
                    entry["Size"] = JsonValue.CreateStringValue(newLog.Size);
                    entry["Description"] = JsonValue.CreateStringValue(newLog.DescriptionRaw);
                    entry["FileName"] = JsonValue.CreateStringValue(newLog.FileName);

                    // Newest entry first, e.g. an existing [A, B] becomes [new, A, B] before
                    // encryption.
                    log.Insert(0, entry);
                    string encryptedContent = aesEncryptManager.Encrypt(log.ToString());

                    await sw.WriteAsync(encryptedContent);
                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                // Any I/O or crypto failure is logged and swallowed, so callers cannot tell
                // whether the entry was saved.
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, "writeDriverDownloadLog", ex.StackTrace);
            }
            LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out, "writeDriverDownloadLog");
        }
    }
}
