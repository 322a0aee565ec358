/*
 * Wraps the Win32 private-profile functions so callers can read and write keys in one INI-format
 * file fixed at construction. The constructor first makes sure the file and its folder exist,
 * creating an empty UTF-16 file when needed, so later reads return defaults instead of failing.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace EvvaBex.Helpers
{
    class IniHelper
    {
        public string path;

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern bool WritePrivateProfileString(string section,
            string key,
            string val,
            string filePath);

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string section,
                string key,
                string def,
                StringBuilder retVal,
                int size,
                string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileInt(string section,
                string key,
                int def,
                string filePath);

        public IniHelper(string iniPath)
        {
            path = iniPath;

            // iniPath must contain a backslash, since the folder is everything before the last
            // one; for example "C:\A\b.ini" gives "C:\A".
            if (!File.Exists(path))
            {
                string folderPath = path.Substring(0, path.LastIndexOf(@"\"));

                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
                
                // Encoding.Unicode writes a UTF-16 byte-order mark at the start, which makes the
                // Unicode profile functions keep the file in UTF-16.
                new StreamWriter(path, false, Encoding.Unicode).Close();
                LogManager.Log($"Create Unicode file: {path}", LogManager.LogLevel.Critical);
            }
        }

        public void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, path);
        }

        public string IniReadStringValue(string Section, string Key)
        {
            StringBuilder temp = new StringBuilder(255);
            // At most 254 characters fit before the terminator, so longer values are cut off, and
            // a missing key yields an empty string.
            GetPrivateProfileString(Section, Key, "", temp, 255, path);
            return temp.ToString();
        }

        public int IniReadIntValue(string Section, string Key)
        {
            // A missing key returns the default 0, which looks the same as a stored 0.
            return GetPrivateProfileInt(Section, Key, 0, path);
        }

        /// <summary>
        /// Clean the specified section in an INI file.
        /// </summary>
        /// <param name="Section"></param>
        /// <returns></returns>
        public bool CleanSection(string Section)
        {
            // A null key makes WritePrivateProfileString delete the whole section with all its
            // keys; the result is only the API's success flag.
            if (WritePrivateProfileString(Section, null, null, path))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
