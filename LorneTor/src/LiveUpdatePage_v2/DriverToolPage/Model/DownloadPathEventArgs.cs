/*
 * Event data that hands one file path to subscribers through a public field.
 */
using System;

namespace LorneTor.LiveUpdatePage_v2.DriverToolPage.Model
{
    public class DownloadPathEventArgs : EventArgs
    {
        public string fullPath;

        public DownloadPathEventArgs(string path)
        {
            fullPath = path;
        }
    }
}
