/*
 * Stores named text files in a "CustomerSupport" folder inside the app's local cache folder. The
 * static constructor resolves and creates that folder before the first instance is built. Load
 * returns the file's text, or an empty string when the file does not exist, and Save replaces the
 * whole file.
 */
using Windows.Storage;
using Windows.Storage.Streams;
using System.IO;
using CydaVia;

namespace CustomerSupport.Api
{
    class CacheFile
    {
        
        private static StorageFolder CacheFolder;
        private static string CSCachePath;
        private string CacheFileName;

        static CacheFile()
        {
            CacheFolder = ApplicationData.Current.LocalCacheFolder;
            CSCachePath = Path.Combine(CacheFolder.Path, "CustomerSupport");
            if (!Directory.Exists(CSCachePath))
            {
                Directory.CreateDirectory(CSCachePath);
            }
        }


        public CacheFile(string FileName)
        {
            // FileName is combined as given, so a rooted name replaces the cache folder path
            // entirely.
            CacheFileName = Path.Combine(CSCachePath, FileName);
        }

        public string Load()
        {
            
            if (!System.IO.File.Exists(CacheFileName))
            {
                return "";
            }
            return File.ReadAllText(CacheFileName);
        }

        public void Save(string context)
        {
            File.WriteAllText(CacheFileName, context);
        }
    }
}
