/*
 * Models one downloadable driver for a bound list. It holds identity and release details as plain
 * text, a download link with and without its query string, a description in plain, raw and inline
 * forms, and display state for download progress, buttons and the icon. The identity text
 * properties are plain setters with no change notification. The download and display properties
 * raise PropertyChanged under their own names. Through callEventCallback, callers can pass a file
 * path to subscribers of IconChangeEventHandler.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Documents;
using System.Text.RegularExpressions;
using System.Collections.ObjectModel;
using System.IO;

namespace LorneTor.LiveUpdatePage_v2.DriverToolPage.Model
{
    public class DriverInfo : System.ComponentModel.INotifyPropertyChanged, System.IDisposable
    {
        private string className = "DriverInfo"; // log class name
        private string driverName = "test1";
        private string driverType = "N/A";
        private string driverReleaseDate = "";
        private string version = "0.0.0.0";
        private string driverSize = "0MB";
        /// <summary>
        /// The link and its filtered form both start with the same placeholder text until they are
        /// set.
        /// </summary>
        private string uri = "https://www.vendor.example";
        private string uriFilterQueryString = "https://www.vendor.example";
        private string category = "Default Category";
        private Visibility isShowDownload = Visibility.Collapsed;
        /// <summary>
        /// This field is left at the enum default, Visibility.Visible, so the button shows unless a
        /// caller collapses it. isShowDownload and isHide start as Collapsed.
        /// </summary>
        private Visibility isShowButton;
        private bool isDownloadAvaliable = true;
        private Visibility isHide = Visibility.Collapsed;
        private string icon = "\uE70D";
        private string description = "";
        private string descriptionRaw = "";
        private System.Collections.ObjectModel.ObservableCollection<System.Windows.Documents.Inline> descriptionView = new System.Collections.ObjectModel.ObservableCollection<System.Windows.Documents.Inline>();
        private double downloadPercent;
        private string downloadBtnTxt;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        //Property
        public string Category
        {
            // The setters from Category through DriverSize store their field without raising
            // PropertyChanged, so bound views see new values only when they read them again.
            get { return category; }
            set
            {
                category = value;
            }
        }

        public string DriverName
        {
            get { return driverName; }
            set
            {
                driverName = value;
            }
        }

        public string DriverType
        {
            get { return driverType; }
            set
            {
                driverType = value;
            }
        }

        public string DriverReleaseDate
        {
            get { return driverReleaseDate; }
            set
            {
                // Callers must not pass null, because calling ToString on a null string throws
                // NullReferenceException. For any other string, ToString returns the same text.
                driverReleaseDate = value.ToString();
            }
        }

        public string Version
        {
            get { return version; }
            set
            {
                version = value;
            }
        }


        public string DriverSize
        {
            get { return driverSize; }
            set
            {
                driverSize = value;
            }
        }

        public string Uri
        {
            get { return uri; }
            // Uri raises PropertyChanged but does not update UriFilterQueryString, so that
            // property must be set on its own.
            set { uri = value; OnPropertyChanged("Uri"); }
        }

        public string UriFilterQueryString
        {
            get
            {
                return uriFilterQueryString;
            }
            set
            {
                try
                {
                    string item = value;
                    // Only the last path segment is searched for '?'. Example: for
                    // "dir/file.exe?x=1", GetFileName gives "file.exe?x=1" and index is 8, so the
                    // prefix "dir/" plus "file.exe" is stored as "dir/file.exe". When the query
                    // itself holds '/', as in "dir/f.exe?p=a/b", the last segment is "b", which
                    // has no '?', so the whole string is kept.
                    string filePath = Path.GetFileName(item);
                    int index = filePath.IndexOf("?");
                    if (index >= 0)
                    {
                        string pathWithoutFilename = item.Substring(0, item.Length - filePath.Length);
                        uriFilterQueryString = pathWithoutFilename + filePath.Substring(0, index);
                    }
                    else
                    {
                        uriFilterQueryString = item;
                    }
                }
                catch (Exception)
                {
                    // A null value arrives here because GetFileName returns null and IndexOf then
                    // throws, so null is stored. Any other exception also stores the value
                    // unchanged.
                    uriFilterQueryString = value;
                }
                OnPropertyChanged("UriFilterQueryString");
            }
        }

        public double DownloadPercent
        {
            get
            {
                return downloadPercent;
            }
            set
            {
                // The value is stored and announced as given, with no range check.
                downloadPercent = value;
                OnPropertyChanged("DownloadPercent");
            }
        }

        public Visibility IsShowDownload
        {
            get
            {
                return isShowDownload;
            }
            set
            {
                isShowDownload = value;
                OnPropertyChanged("IsShowDownload");
            }
        }

        public Visibility IsShowButton
        {
            get
            {
                return isShowButton;
            }
            set
            {
                isShowButton = value;
                OnPropertyChanged("IsShowButton");
            }
        }

        public bool IsDownloadAvaliable
        {
            get
            {
                return isDownloadAvaliable;
            }
            set
            {
                isDownloadAvaliable = value;
                OnPropertyChanged("IsDownloadAvaliable");
            }
        }

        public string Icon
        {
            get
            {
                return this.icon;
            }
            set
            {
                this.icon = value;
                OnPropertyChanged("Icon");
            }
        }

        public Visibility IsHide
        {
            get
            {
                return this.isHide;
            }
            set
            {
                this.isHide = value;
                OnPropertyChanged("IsHide");
            }
        }
        
        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                try
                {
                    string descriptionCopy = value;
                    // Same transform as the download log: breaks become newlines, then each
                    // tag is removed.
                    descriptionCopy = System.Text.RegularExpressions.Regex.Replace(descriptionCopy, "<br/>", "\n");
                    descriptionCopy = System.Text.RegularExpressions.Regex.Replace(descriptionCopy, "<.*?>", "");
                    this.description = descriptionCopy;
                }
                catch (Exception)
                {
                    // As in DriverDownloadLog, a null value lands here and is stored as null.
                    this.description = value;
                }
                OnPropertyChanged("Description");
            }
        }

        public string DescriptionRaw
        {
            get
            {
                return this.descriptionRaw;
            }
            set
            {
                this.descriptionRaw = value;
                OnPropertyChanged("DescriptionRaw");
            }
        }

        public ObservableCollection<System.Windows.Documents.Inline> DescriptionView
        {
            get
            {
                return this.descriptionView;
            }
            set
            {
                try
                {
                    ObservableCollection<System.Windows.Documents.Inline> descriptionViewCopy = value;
                    // The reference is stored as given, not copied.
                    this.descriptionView = descriptionViewCopy;
                }
                catch (Exception)
                {
                    this.descriptionView = value;
                }
                OnPropertyChanged("DescriptionView");
            }
        }

        /// <summary>
        /// TypeId and the two flags below are auto-properties and raise no PropertyChanged.
        /// </summary>
        public string TypeId
        {
            get;
            set;
        }

        public string DownloadBtnTxt
        {
            get
            {
                return downloadBtnTxt;
            }
            set
            {
                downloadBtnTxt = value;
                OnPropertyChanged("DownloadBtnTxt");
            }
        }

        public bool isLastestUpdatableDriver
        {
            get;
            set;
        }

        public bool isHaveDownloaded
        {
            get;
            set;
        }

        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // The null-conditional call reads the event once, so a handler removed between the
            // check and the call cannot cause a null reference.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public event EventHandler<DownloadPathEventArgs> IconChangeEventHandler;
        /// <summary>
        /// Wraps the path in DownloadPathEventArgs and raises IconChangeEventHandler with this
        /// driver as sender. With no subscribers, nothing happens.
        /// </summary>
        public void callEventCallback(string filePath) {
            var arg = new DownloadPathEventArgs(filePath);
            IconChangeEventHandler?.Invoke(this, arg);
        }

        public delegate void updateDriverDownloadStatus(bool isSuccessDownload);

        public DriverInfo()
        {

        }

        public override string ToString()
        {
            // With the default fields, the text starts with "test1 N/A " followed by the
            // placeholder link.
            return string.Format("{0} {1} {2}", driverName, driverType, uri);
        }

        public void Dispose()
        {
            try
            {
                // Only suppresses finalization; the fields and event subscribers stay in place.
                System.GC.SuppressFinalize(this);
            }
            catch (Exception)
            {

            }
        }
    }
}
