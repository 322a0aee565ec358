/*
 * Holds the data passed between app-install callers: event arguments that carry an app status and
 * an install progress, two V2 request payloads that pair a region with an AppItemForBI, a
 * region-only request for store recommendations, and a serializable app record copied from an
 * AppItem.
 */
using System;
using System.Runtime.Serialization;

namespace GiftBox.Common.API
{
    public class AppStatusChangedEventArgs : EventArgs
    {
        public AppStatus Status { get; private set; }

        public int InstallingProgressPercentage { get; private set; }

        /// <summary>
        /// Without a progress argument the percentage is set to 0.
        /// </summary>
        public AppStatusChangedEventArgs(AppStatus status)
        {
            Status = status;
            InstallingProgressPercentage = 0;
        }

        public AppStatusChangedEventArgs(AppStatus status, int progress)
        {
            Status = status;
            InstallingProgressPercentage = progress;
        }
    }

    /// <summary>
    /// The download request type below has the same two members.
    /// </summary>
    public class InstallAppWithoutDownloadV2RequestStruct
    {
        public string region { get; set; }

        public AppItemForBI appItem4BI { get; set; }
    }

    public class DownloadAppV2RequestStruct
    {
        public string region { get; set; }

        public AppItemForBI appItem4BI { get; set; }
    }

    public class GetStoreRecommendAppsV2RequestStruct
    {
        public string region { get; set; }
    }

    [DataContract]
    public class InstallRequestAppRecord
    {
        /// <summary>
        /// The serialized member name is the property name as spelled here, so renaming the
        /// property changes the contract.
        /// </summary>
        [DataMember]
        public string DisplsyName { get; set; }

        [DataMember]
        public string AppID { get; set; }

        [DataMember]
        public AppStatus Status { get; set; }

        [DataMember]
        public string IconPath { get; set; }

        [DataMember]
        public string RecommendTilePath { get; set; }

        /// <summary>
        /// The icon and tile paths are read from source.CurrentMuiData, so source and its
        /// CurrentMuiData must both be non-null or a NullReferenceException is thrown.
        /// </summary>
        public InstallRequestAppRecord(AppItem source)
        {
            AppID = source.AppID;
            DisplsyName = source.DisplayName;
            Status = source.Status;
            IconPath = source.CurrentMuiData.Icon;
            RecommendTilePath = source.CurrentMuiData.RecommendTile;
        }
    }
}
