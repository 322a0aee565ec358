/*
 * Describes one installable app: its identity, install and uninstall commands, versions, include
 * and exclude series and product-type strings, dependencies, and display data per language in
 * MuiDataTable. SetLanguage chooses CurrentMuiData from that table, so entries must be added
 * before it is called. Status and progress updates reach listeners through PropertyChanged and two
 * custom events, and each status update raises AppStatusChangedEvent before PropertyChanged.
 */
using RalraLor.Common;
using GiftBox.Backend.ProtoBufSerializer;
using GiftBox.Common.ProtoBufSerializer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GiftBox.Common
{
    public class AppItem : NotifyPropertyChanged
    {
        public event EventHandler<AppStatus> AppStatusChangedEvent;
        /// <summary>
        /// Detaches every handler from AppStatusChangedEvent. The loop can unsubscribe while it
        /// iterates because GetInvocationList returns a separate array. Afterwards the event is
        /// null, so Status updates notify only PropertyChanged listeners.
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
        /// Get-only: the constructor creates the one dictionary, and callers fill it with entries
        /// keyed by language, "en" being the fallback that SetLanguage looks for.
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
        #region Advject

        private int _progressPercentage;
        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public int ProgressPercentage { get => _progressPercentage; set { _progressPercentage = value; OnPropertyChanged("ProgressPercentage"); } }


        public int InstallerExitCode { get; set; }

        private AppItemMuiData _currentMuiData;

        public AppItemMuiData CurrentMuiData
        {
            get => _currentMuiData; set {
                // AppItemMuiData overrides no equality here, so this compares references: a
                // different object with equal content still notifies.
                if (_currentMuiData != value)
                {
                    _currentMuiData = value;
                    OnPropertyChanged("CurrentMuiData");
                }
            }
        }

        private AppStatus _status;

        public AppStatus Status {
            get => _status;
            set {

                // A real change stores the value, raises AppStatusChangedEvent and then
                // PropertyChanged, and returns before the repeat branch.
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
                    // Here value already equals _status, so the test reduces to Downloading or
                    // Installing. Assigning Downloading again re-raises both notifications as a
                    // progress tick, while repeating any other status is ignored.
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

        public int DownloadProgressPercentage
        {
            get => _downloadProgressPercentage;
            set
            {
                // Only a changed value raises the event: setting 40, 40 and then 55 gives two
                // events. This setter raises no PropertyChanged.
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
        /// Tries the exact key (default, case-sensitive comparison, so "EN" misses "en"), then
        /// "en", then the first entry. For example, a table with "en" and "ja" given "fr" selects
        /// "en".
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
                // On an empty MuiDataTable, First throws InvalidOperationException.
                CurrentMuiData = MuiDataTable.First().Value;
            }
        }
        #endregion
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
