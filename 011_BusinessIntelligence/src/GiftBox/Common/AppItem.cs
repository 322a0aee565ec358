using GiftBox.Backend.ProtoBufSerializer;
using GiftBox.Common.ProtoBufSerializer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GiftBox.Common
{
    /// <summary>
    /// Catalog entry for one app, with its localized texts, install state and dependencies; it is
    /// the JSON item exchanged with the software-manager service. UI bindings watch Status,
    /// ProgressPercentage and CurrentMuiData through property-change notifications.
    /// </summary>
    public class AppItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event EventHandler<AppStatus> AppStatusChangedEvent;
        /// <summary>
        /// Detaches every subscriber of AppStatusChangedEvent, so an item that outlives its page
        /// stops calling back into it.
        /// </summary>
        public void RemoveAppStatusChangedEvent() {
            if (AppStatusChangedEvent != null) {
                foreach (var d in AppStatusChangedEvent.GetInvocationList()) {
                    AppStatusChangedEvent -= (d as EventHandler<AppStatus>);
                }
            }
        }
        public string AppID { get; set; }
        public string DisplayName { get; set; }
        /// <summary>
        /// Name read out by screen readers; the store fills it from DisplayName when empty.
        /// </summary>
        public string narrator_name { get; set; }
        public string DownloadLink { get; set; }
        public string Category { get; set; }
        public string LaunchPath { get; set; }
        public string InstallFile { get; set; }
        public string InstallCommand { get; set; }
        public string UninstallCommand { get; set; }

        public string Version { get; set; }
        public string InstalledVersion { get; set; }

        public bool IsCarousel { get; set; }
        public bool IsExclusive { get; set; }
        public string ProductGuid { get; set; }
        /// <summary>
        /// Keyed by language code; SetLanguage relies on an "en" entry as the fallback.
        /// </summary>
        public Dictionary<string, AppItemMuiData> MuiDataTable { get; }
        public Application_Type AppType {get; set;}
        public Launch_Type  DisplayCondition {get; set;}
        public string exclude_series { get; set; }
        public string include_series { get; set; }
        public string exclude_product_type { get; set; }
        public string include_product_type { get; set; }
        public bool isReboot { get; set; } = false;
        public string ap_aumid { get; set; }
        public List<DependencyData> dependencyData { get; set; }
        public string wmi_method { get; set; }
        public string wmi_parameter { get; set; }
        public string wmi_return_value { get; set; }

        public string dt_version_guid { get; set; }
        public bool dt_version_display { get; set; }
        public string hardware_id { get; set; }
        public bool hardware_id_display { get; set; }

        public int sw_sys_appid { get; set; }
        public string app_sig { get; set; }

        public string current_affiliate_url = string.Empty;

        private int _progressPercentage;
        public int ProgressPercentage { get => _progressPercentage; set { _progressPercentage = value; OnPropertyChanged("ProgressPercentage"); } }

        public int InstallerExitCode { get; set; }

        private AppItemMuiData _currentMuiData;

        /// <summary>
        /// Raises a change notification only when a different instance is assigned.
        /// </summary>
        public AppItemMuiData CurrentMuiData
        {
            get => _currentMuiData; set {
                if (_currentMuiData != value)
                {
                    _currentMuiData = value;
                    OnPropertyChanged("CurrentMuiData");
                }
            }
        }

        private AppStatus _status;

        /// <summary>
        /// Subscribers get the event before bindings get the property-change notification. A
        /// repeated Downloading or Installing value is passed on as a progress tick; any other
        /// repeated status is dropped.
        /// </summary>
        public AppStatus Status {
            get => _status;
            set {
                if (_status != value)
                {
                    _status = value;
                    if (AppStatusChangedEvent != null)
                    { AppStatusChangedEvent.Invoke(this, _status); }

                    OnPropertyChanged("Status");
                    return;
                }
                else //Progress Update
                {
                    if (value == AppStatus.Downloading || (value == AppStatus.Installing && _status == value))
                    {
                        _status = value;
                        if (AppStatusChangedEvent != null)
                            AppStatusChangedEvent.Invoke(this, _status);

                        OnPropertyChanged("Status");
                    }
                }
            }
        }

        private int _downloadProgressPercentage;
        public event EventHandler<int> DownloadProgressPercentageChangedEvent;

        /// <summary>
        /// Raises only its own event, and only when the value changes.
        /// </summary>
        public int DownloadProgressPercentage
        {
            get => _downloadProgressPercentage;
            set
            {
                if (_downloadProgressPercentage != value)
                {
                    _downloadProgressPercentage = value;
                    if (DownloadProgressPercentageChangedEvent != null)
                        DownloadProgressPercentageChangedEvent.Invoke(this, _downloadProgressPercentage);
                }
            }
        }

        public AppItem()
        {
            MuiDataTable = new Dictionary<string, AppItemMuiData>();
        }

        /// <summary>
        /// Lookup order: the exact language key, then "en", then the first entry.
        /// </summary>
        public void SetLanguage(string language)
        {
            if (MuiDataTable.ContainsKey(language))
            {
                CurrentMuiData = MuiDataTable[language];
            }
            else if (MuiDataTable.ContainsKey("en"))
            {
                CurrentMuiData = MuiDataTable["en"];
            }
            else
            {
                CurrentMuiData = MuiDataTable.First().Value;
            }
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }

    /// <summary>
    /// Install request sent to the service: the item and the page it was started from.
    /// </summary>
    public class AppItemForBI
    {
        public AppItem installAppItem;
        public string biViewPage;
    }
}
