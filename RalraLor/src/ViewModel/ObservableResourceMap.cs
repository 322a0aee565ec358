/*
 * Serves localized strings to bindings through an indexer and tells them to read it again whenever
 * ResourceName changes. Before each read, the current thread's UI culture is set to
 * CultureResources.CurrentCulture if the two names differ, and the key is then looked up under
 * "_convert".
 */
using RalraLor.Common;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;

namespace RalraLor.ViewModel
{
    public class ObservableResourceMap : NotifyPropertyChanged
    {
        public string this[String key]
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name != new CultureInfo(CultureResources.CurrentCulture).Name)
                {
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(CultureResources.CurrentCulture);
                }
                return CultureResources.GetString("_convert", key);
            }
        }

        public String ResourceName { get => GetValue(() => ResourceName); set => SetValue(() => ResourceName, value); }

        public ObservableResourceMap(String resourceName)
        {
            // The handler is attached before ResourceName is set, so the initial assignment also
            // raises the indexer notice.
            this.PropertyChanged += OnPropertyChanged;
            ResourceName = resourceName;
        }

        public void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ResourceName")
            {
                OnResourceNameChanged(sender, e);
            }
        }

        public void OnResourceNameChanged(object sender, PropertyChangedEventArgs e)
        {
            // "Item[]" is the property name that data bindings use for an indexer, so every bound
            // key is fetched again.
            OnPropertyChanged("Item[]");
        }
    }

}
