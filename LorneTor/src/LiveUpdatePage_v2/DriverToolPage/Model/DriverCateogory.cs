/*
 * Holds a category label, a driver type that defaults to "N/A", a list of DriverInfo entries and a
 * download percentage for binding. Only DownloadPercent raises PropertyChanged. Changes to
 * Category, DriverType or the list reference are not announced, so a bound view sees them only
 * when it reads them again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;

namespace LorneTor.LiveUpdatePage_v2.DriverToolPage.Model
{
    public class DriverCateogory : System.ComponentModel.INotifyPropertyChanged, System.IDisposable
    {
        private string className = "DriverCateogory";

        private string _categoryText;
        private string driverType = "N/A";
        private List<DriverInfo> briveriaDrivers = new List<DriverInfo>();
        private double downloadPercent;
        //Property
        public string Category
        {
            get { return _categoryText; }
            set { _categoryText = value; }
        }

        public string DriverType
        {
            get { return this.driverType; }
            set { this.driverType = value; }
        }

        public List<DriverInfo> BriveriaDrivers
        {
            get
            {
                return briveriaDrivers;
            }
            set
            {
                briveriaDrivers = value;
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
                downloadPercent = value;
                OnPropertyChanged("DownloadPercent");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public void Dispose()
        {
            try
            {
                // Dispose only suppresses finalization and leaves the driver list and the other
                // fields untouched.
                System.GC.SuppressFinalize(this);
            }
            catch (Exception)
            {

            }
        }

        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // The event field is read separately for the null check and for the call. If no name
            // is passed, CallerMemberName supplies the name of the calling member.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
