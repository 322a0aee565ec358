/*
 * Holds one entry of a driver download history for binding: name, version, time, size and file
 * name as plain text, a description in three forms, an icon with its narrator text, and two
 * visibility flags. Setting Description strips markup to plain text, while DescriptionRaw and
 * DescriptionView keep exactly what they are given. Every property with an explicit setter raises
 * PropertyChanged under its own name. The constructor loads the icon's narrator text from the
 * shared resource loader.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Collections.ObjectModel;
using System.Collections.Concurrent;
using System.Windows.Documents;

namespace LorneTor.LiveUpdatePage_v2.DriverToolPage.Model
{
    public class DriverDownloadLog : System.ComponentModel.INotifyPropertyChanged, System.IDisposable
    {
        /// <summary>
        /// These auto-properties raise no PropertyChanged, so a bound view will not refresh when
        /// they change after binding.
        /// </summary>
        public string Name { get; set; }
        public string Version { get; set; }
        public string DownloadTime { get; set; }
        public string Size { get; set; }
        public string FileName { get; set; }
        private string description = "";
        private string descriptionRaw = "";
        private System.Collections.ObjectModel.ObservableCollection<System.Windows.Documents.Inline> descriptionView = new System.Collections.ObjectModel.ObservableCollection<System.Windows.Documents.Inline>();
        private string icon = "\uE70D";
        private Visibility isHide = Visibility.Collapsed;
        private string iconNarratorStr = "icon";
        /// <summary>
        /// This field is left at the enum default, Visibility.Visible, whereas isHide starts as
        /// Collapsed.
        /// </summary>
        private Visibility isShowSeperateLine;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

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
                    // Only the exact text "<br/>" becomes a newline. Forms such as "<br />" or
                    // "<BR/>" get no newline and are then removed as ordinary tags.
                    descriptionCopy = System.Text.RegularExpressions.Regex.Replace(descriptionCopy, "<br/>", "\n");
                    // The pattern is lazy: for "a<b>c<d>e" each tag is removed on its own,
                    // leaving "ace".
                    descriptionCopy = System.Text.RegularExpressions.Regex.Replace(descriptionCopy, "<.*?>", "");
                    this.description = descriptionCopy;
                }
                catch (Exception)
                {
                    // A null value makes Regex.Replace throw, so null is stored as given and still
                    // announced.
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
                    // The given collection reference is stored as is and no new collection is
                    // built, so later edits by the caller show up here.
                    this.descriptionView = descriptionViewCopy;
                }
                catch (Exception)
                {
                    this.descriptionView = value;
                }
                OnPropertyChanged("DescriptionView");
            }
        }

        public Visibility IsShowSeperateLine
        {
            get
            {
                return this.isShowSeperateLine;
            }
            set
            {
                this.isShowSeperateLine = value;
                OnPropertyChanged("IsShowSeperateLine");
            }
        }

        public string IconNarratorStr
        {
            get
            {
                return iconNarratorStr;
            }
            set
            {
                iconNarratorStr = value;
                OnPropertyChanged("IconNarratorStr");
            }
        }

        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public override string ToString()
        {
            // Returns Name alone, which is null until it is set.
            return Name;
        }

        public DriverDownloadLog()
        {
            try
            {
                // If the manager, its loader or the lookup fails, the exception is dropped and the
                // narrator text stays "icon". Setting the property here raises PropertyChanged,
                // but no handler can be attached yet.
                this.IconNarratorStr = LiveUpdateManager.Instance.resourceLoader.GetString("ArrowIconNarratorStr");
            }
            catch (Exception)
            {

            }
        }

        public void Dispose()
        {
            try
            {
                // Only suppresses finalization; the description collection and the other fields
                // are left as they are.
                System.GC.SuppressFinalize(this);
            }
            catch (Exception)
            {

            }
        }
    }

}
