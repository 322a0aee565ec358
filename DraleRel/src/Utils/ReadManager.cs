/*
 * Keeps the ids of read items in a text file, one id per line, inside a cache folder set at
 * startup. SetLogFolderName must be called first, because the other two methods throw
 * NotInitializedException while the folder path is empty. SetItemsRead loads the current ids
 * through GetReadItems and appends only the ids not yet present, so the file only ever grows by
 * appending.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.IO;

namespace DraleRel.Utils
{
    class ReadManager
    {
        private static string ReadItemFileName = "ReadItems.txt";
        private static string CacheFolderFullPath = "";

        /// <summary>
        /// Set Cache File Folder, by user define, will auto create if not exist
        /// </summary>
        /// <param name="folderName">full path</param>
        internal static void SetLogFolderName(string folderName)
        {
            // The trailing backslash lets the file name be joined on directly. A folderName that
            // already ends in a backslash produces a doubled separator.
            CacheFolderFullPath = folderName + "\\";
            if (!Directory.Exists(CacheFolderFullPath))
            {
                Directory.CreateDirectory(CacheFolderFullPath);
            }
        }

        internal static void SetItemsRead(List<string> uids)
        {

            if (CacheFolderFullPath == "")
            {
                UWPLog.WriteLog("ReadManager.SetItemsRead Error: CacheFolderFullPath is empty", "DraleRel");
                throw new NotInitializedException();
            }
            if (!Directory.Exists(CacheFolderFullPath))
            {
                Directory.CreateDirectory(CacheFolderFullPath);
            }

            List<string> OldList = GetReadItems();
            List<string> NewList = new List<string>();

            //Add new item
            foreach (string uid in uids)
            {
                bool bFound = false;
                // The comparison is exact and case-sensitive and checks only against OldList, so
                // an id repeated within uids is written once for each time it appears. With a file
                // holding [a] and uids [a, b, b], b is appended twice.
                foreach (string id in OldList)
                {
                    if (uid == id)
                    {
                        bFound = true;
                        break;
                    }
                }
                if (!bFound)
                {
                    NewList.Add(uid);
                }
            }

            // Nothing is opened when every id is already recorded.
            if (NewList.Count > 0)
            {
                //Write File in append mode.
                StreamWriter sw = new System.IO.StreamWriter(
                    new FileStream(CacheFolderFullPath + ReadItemFileName, FileMode.OpenOrCreate)
                    );
                // OpenOrCreate starts at position 0, so seeking to the end makes the writes
                // append; without the seek, new ids would overwrite the start of the file.
                sw.BaseStream.Seek(0, SeekOrigin.End);
                foreach (string uid in NewList)
                {
                    sw.WriteLine(uid);
                }
                sw.Flush();
                sw.Close();
            }
        }

        internal static List<string> GetReadItems()
        {
            if (CacheFolderFullPath == "")
            {
                UWPLog.WriteLog("ReadManager.GetReadItems Error: CacheFolderFullPath is empty", "DraleRel");
                throw new NotInitializedException();
            }

            if (!Directory.Exists(CacheFolderFullPath) || !File.Exists(CacheFolderFullPath + ReadItemFileName))
            {
                return new List<string>();
            }

            System.IO.StreamReader objReader = new System.IO.StreamReader(CacheFolderFullPath + ReadItemFileName, System.Text.Encoding.Default);

            string sLine = "";
            List<string> rtn = new List<string>();

            while ((sLine = objReader.ReadLine()) != null)
            {
                // Blank and whitespace-only lines are dropped, so no empty id is returned. The
                // other lines keep their file order, duplicates included.
                if (!String.IsNullOrWhiteSpace(sLine))
                    rtn.Add(sLine);
            }
            objReader.Close();
            return rtn;
        }
    }
}
