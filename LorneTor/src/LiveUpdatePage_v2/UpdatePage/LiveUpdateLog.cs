/*
 * Holds one update-history entry for data binding. Name, Version, Datetime, Description and
 * IsSuccess are plain auto-properties and never raise PropertyChanged, so changes to them after
 * binding do not reach the UI. Icon, IsHide, IsShowSeperateLine and IconNarratorStr do notify when
 * set. The constructor tries to replace the default narrator text with a localized string from the
 * shared manager's resource loader.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;

namespace LorneTor.LiveUpdatePage_v2.UpdatePage
{
    public class LiveUpdateLog : IDisposable, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get; set; }
        public string Version { get; set; }
        public string Datetime { get; set; }
        public string Description { get; set; }
        public string IsSuccess { get; set; }
        /// <summary>
        /// Default glyph is a one-character string built from a code point; assigning Icon replaces
        /// it and notifies the view.
        /// </summary>
        private string icon = ((char)0xE70D).ToString();
        public string Icon
        {
            get
            {
                return icon;
            }
            set
            {
                icon = value;
                OnPropertyChanged("Icon");
            }
        }
        /// <summary>
        /// Starts Collapsed, so the bound element takes no layout space until something sets it to
        /// Visible.
        /// </summary>
        private Visibility isHide = Visibility.Collapsed;
        public Visibility IsHide
        {
            get
            {
                return isHide;
            }
            set
            {
                isHide = value;
                OnPropertyChanged("IsHide");
            }
        }

        /// <summary>
        /// Left at the enum default, Visibility.Visible, so the separator shows unless set
        /// otherwise.
        /// </summary>
        private Visibility isShowSeperateLine;
        public Visibility IsShowSeperateLine
        {
            get
            {
                return isShowSeperateLine;
            }
            set
            {
                isShowSeperateLine = value;
                OnPropertyChanged("IsShowSeperateLine");
            }
        }

        private string iconNarratorStr = "icon";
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
        /// <summary>
        /// Setters pass the property name as a literal, so renaming a property means updating its
        /// string too; CallerMemberName fills the name only when the argument is omitted.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName]string propertyName = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// Any failure in the lookup is swallowed, and IconNarratorStr keeps its default "icon".
        /// </summary>
        public LiveUpdateLog()
        {
            try
            {
                IconNarratorStr = LiveUpdateManager.Instance.resourceLoader.GetString("ArrowIconNarratorStr");
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Returns Name as is, which is null until Name is assigned.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
        /// <summary>
        /// Releases nothing; it only suppresses finalization for this instance.
        /// </summary>
        public void Dispose()
        {
            try
            {
                GC.SuppressFinalize(this);
            }
            catch (Exception)
            {
            }
        }
    }
}
