/*
 * View model for the download bar. It holds a collection of driver view models and a visibility
 * flag for the bar. Only IsShowBlackBar raises PropertyChanged; replacing DownloadedDriverList is
 * not reported to bindings, while additions and removals inside it are reported by
 * ObservableCollection. Dispose only suppresses finalization.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace LorneTor.LiveUpdatePage_v2.DriverToolPage.ViewModel
{
    public class DownloadBarVM : INotifyPropertyChanged, IDisposable
    {
        private ObservableCollection<DriverInfoVM> downloadedDriverList;

        /// <summary>
        /// The bar starts hidden until IsShowBlackBar is set.
        /// </summary>
        private Visibility isShowBlackBar = Visibility.Collapsed;

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<DriverInfoVM> DownloadedDriverList
        {
            get
            {
                return downloadedDriverList;
            }
            set
            {
                downloadedDriverList = value;
            }
        }

        public Visibility IsShowBlackBar
        {
            get
            {
                return isShowBlackBar;
            }
            set
            {
                isShowBlackBar = value;
                OnPropertyChanged("IsShowBlackBar");
            }
        }

        public DownloadBarVM()
        {
            // Starts with an empty collection, so bindings never see null unless the setter
            // assigns it.
            DownloadedDriverList = new ObservableCollection<DriverInfoVM>();
        }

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

        /// <summary>
        /// CallerMemberName fills in the caller's property name when no argument is given.
        /// IsShowBlackBar passes its name explicitly.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
