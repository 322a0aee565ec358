namespace GiftBox.Common
{
    /// <summary>
    /// Numbers may be persisted or exchanged, so add new states at the end with new values.
    /// </summary>
    public enum AppStatus
    {
        NotInstalled = 0,
        Downloading = 1,
        Downloaded = 2,
        Installing = 3,
        Installed = 4,
        DownloadFailed = 5,
        InstallFailed = 6,
        Pending = 7,
        InstalledNoLaunch = 8,
        SignaturePass = 9,
        BadSignature = 10,
        NoSignature = 11,

        /// <summary>
        /// Names the store UI (AppDeals) uses for the service states above.
        /// </summary>
        STATUS_UNINSTALLED = NotInstalled,
        DOWNLOADING = Downloading,
        STATUS_IN_PROGRESS = Downloading,
        STATUS_DOWNLOADED = Downloaded,
        STATUS_INSTALLING = Installing,
        STATUS_INSTALLED = Installed,
        INSTALLED = Installed,
        installed = Installed,
        InstalledSame = Installed,
        LocalInstalled = Installed,
        STATUS_FAILED = DownloadFailed,
        STATUS_PENDING = Pending,
        STATUS_INSTALLED_SUCCEED = InstalledNoLaunch,

        /// <summary>
        /// States only the store UI sets: Invalid before any status is known, a paused download,
        /// an installed app with a newer version, and the local download steps, which form one
        /// range from LocalDownloading to SetDeviceOwnerDownfinish.
        /// </summary>
        Invalid = -1,
        STATUS_PAUSED = 12,
        Updatable = 13,
        update = Updatable,
        LocalDownloading = 14,
        SetDeviceOwnerDownfinish = 15,
    }
}
