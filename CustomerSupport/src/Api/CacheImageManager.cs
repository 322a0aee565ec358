/*
 * Keeps a disk cache of downloaded images keyed by URL, in a "CustomerSupport" folder under the
 * app's local cache folder. The static constructor runs Initial, which creates that folder and
 * loads the saved URL-to-file map from a JSON list. DownloadImage writes the bytes to a new
 * GUID-named file, and WebDownloadImage records the pair and rewrites the whole list file.
 * GetImagePath answers lookups from the in-memory map.
 */
using CydaVia.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Storage;

namespace CustomerSupport.Api
{
    public class CacheImageManager
    {
        static StorageFolder CacheFolder = ApplicationData.Current.LocalCacheFolder;
        static string CSCachePath;
        const string ListFileName = "ImageCacheList.json";
        /// <summary>
        /// Maps each image URL to the full path of its cached file; it is filled from the list file
        /// at startup and updated after each download.
        /// </summary>
        static Dictionary<string, string> CacheImageMap = new Dictionary<string, string>();
        static string CacheListFilePath;
        static object CacheLock = new object();


        /// <summary>
        /// 讀取本機檔案
        /// </summary>
        public static void Initial()
        {
            try
            {
                CSCachePath = Path.Combine(CacheFolder.Path, "CustomerSupport");
                if (!Directory.Exists(CSCachePath))
                {
                    Directory.CreateDirectory(CSCachePath);
                }
                CacheListFilePath = Path.Combine(CSCachePath, ListFileName);
                // CacheListFilePath must be set before this call because LoadCacheList reads it.
                // On a first run the list file does not exist yet, so the read fails inside
                // LoadCacheList and the map stays empty.
                LoadCacheList();
            }
            catch (Exception ex)
            {
                FileLogger3.WriteLog(FileLogger3.Module_CustomerSupport, "CacheImageManager Initial :" + ex.Message + ", " + ex.StackTrace);
            }
        }

        /// <summary>
        /// The runtime runs this before any static member is first used, so the folder and map are
        /// ready before any lookup or download.
        /// </summary>
        static CacheImageManager()
        {
            Initial();
        }

        public static string GetImagePath(string Uri)
        {
            // Returns null both for an unknown URL and for a mapped file that no longer exists on
            // disk; the map entry is kept in the second case.
            if (CacheImageMap.ContainsKey(Uri))
            {
                var Path = CacheImageMap[Uri];
                if (File.Exists(Path))
                {
                    return Path;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 下載image到Cache目錄
        /// </summary>
        /// <param name="Uri"></param>
        /// <returns></returns>
        public static string DownloadImage(string Uri)
        {
            // A fresh GUID with no extension is used as the file name, so downloading a URL that
            // is already cached writes another file.
            Guid guid = Guid.NewGuid();
            string CacheFile = guid.ToString();
            CacheFile = Path.Combine(CSCachePath, CacheFile);
            try
            {
                CacheFile = WebDownloadImage(Uri, CacheFile);
            }
            catch (Exception)
            {
                // Any failure, whether network, empty data or file write, returns an empty string
                // rather than null.
                return "";
            }
            return CacheFile;
        }

        /// <summary>
        /// 下載image到Cache目錄
        /// </summary>
        /// <param name="Uri"></param>
        /// <param name="CacheFileName"></param>
        /// <returns></returns>
        public static string WebDownloadImage(string Uri, string CacheFileName)
        {
            var client = new System.Net.WebClient();
            byte[] Data = client.DownloadData(Uri);
            FileLogger3.WriteLog(FileLogger3.Module_CustomerSupport, "Download " + Uri + " to" + CacheFileName);
            // A zero-byte response counts as a missing image; DownloadImage turns this exception
            // into "".
            if (Data.Length == 0)
            {
                throw new Exception("Image for a product not found");
            }
            File.WriteAllBytes(CacheFileName, Data);
            // The map is only updated after the file has been written, so a failed write leaves no
            // entry.
            SaveCacheList(Uri, CacheFileName);
            return CacheFileName;
        }

        private static void SaveCacheList(string Uri, string CacheFileName)
        {
            try
            {
                FileLogger3.WriteLog(FileLogger3.Module_CustomerSupport, "Save Image Cache List " + CacheListFilePath);
                lock (CacheLock)
                {
                    // Each save serialises the entire map, for example
                    // {"CacheList":[{"URL":"…","CachePath":"…"}]}, replacing the previous file.
                    CacheImageMap[Uri] = CacheFileName;
                    JObject jData = new JObject();
                    var jCacheList = new JArray();
                    jData.Add("CacheList", jCacheList);
                    foreach (var ext in CacheImageMap)
                    {
                        jCacheList.Add(new JObject()
                            {
                                { "URL", ext.Key },
                                { "CachePath", ext.Value },
                            }
                        );
                    }
                    var ListString = jData.ToString();
                    File.WriteAllText(CacheListFilePath, ListString);
                }
            }
            catch (Exception ex)
            {
                // A failed save is only logged, so the download still returns its path even if the
                // list was not persisted.
                FileLogger3.WriteLog(FileLogger3.Module_CustomerSupport, "Save CacheList :" + ex.Message + ", " + ex.StackTrace);
            }
        }

        private static void LoadCacheList()
        {
            try
            {
                FileLogger3.WriteLog(FileLogger3.Module_CustomerSupport, "LoadCacheList " + CacheListFilePath);
                string ListString;
                lock (CacheLock)
                {
                    ListString = File.ReadAllText(CacheListFilePath);
                }
                var Cur = JObject.Parse(ListString);
                // If the "CacheList" key is missing, this is null and nothing is loaded.
                var MapList = (JArray)Cur["CacheList"];
                if (MapList != null)
                {
                    foreach (var ext in MapList)
                    {
                        var Url = (string)ext["URL"];
                        var FilePath = (string)ext["CachePath"];
                        // If the same URL appears twice in the list, the later entry wins.
                        CacheImageMap[Url] = FilePath;
                        FileLogger3.WriteLog(FileLogger3.Module_CustomerSupport, "Load Cache: " + Url + " " + FilePath);
                    }
                }
            }
            catch (Exception ex)
            {
                FileLogger3.WriteLog(FileLogger3.Module_CustomerSupport, "Image Cache List :" + ex.Message + ", " + ex.StackTrace);
            }
        }
    }
}
