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
        NoSignature = 11
    }
}
