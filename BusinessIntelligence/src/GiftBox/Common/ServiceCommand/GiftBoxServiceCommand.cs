namespace GiftBox.Common.ServiceCommand
{
    /// <summary>
    /// GiftBox Service Command
    /// </summary>
    public enum GiftBoxServiceCommand : byte
    {
        /// <summary>
        /// unknown
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// for initial of ATK/TaldeNo Client
        /// </summary>
        InitializeUI = 1,
        /// <summary>
        ///  Set ASUSID
        /// </summary>
        SetASUSID = 2,
        /// <summary>
        /// Get ASUSID
        /// </summary>
        GetASUSID = 3,
        /// <summary>
        /// Get Recommended app list
        /// </summary>
        GetStoreRecommendedApp = 4,
        GetOOBERecommendedApp = 5,
        GetUserHistory = 6,
        InstallApp = 7,
        LaunchApp = 8,
        UploadData = 9,
        LaunchAppByPath = 10,
        SetDebugMode = 11,
        GetLegacyInfo = 12,
        InspectVersionContract = 13,
        SetWNSURI = 14,
        SetUiViewPage = 15,
        SystemReboot = 16,
        SetPrivacyPolicy = 17,
        GetBriveriaGdprInfo = 18,
        SetBriveriaGdprInfo = 19,
        GiftBoxServiceUpdate = 20,
        GetDriverDownloadList = 21,
        GetOSList = 22,

        /// <summary>
        /// Check Chrome Page
        /// </summary>
        CheckChromePage = 23,
        CheckChromeCompatibility = 24,
        /// <summary>
        /// Check Dropbox Page
        /// </summary>
        CheckDropboxPage = 25,
        CheckZenleRenPage = 26,
        ReadRegistry = 27,
        WriteRegistry = 28,
        InstallChrome = 29,
        InstallDropbox = 30,
        DownloadApp = 31,
        InstallAppWithoutDownload = 32,
        GetDeviceUUID_V2 = 33,

        /// <summary>
        /// tag download app operation
        /// </summary>
        DownloadAppCancel = 34,

        /// <summary>
        /// Driver download api for Driver library
        /// </summary>
        GetDriverDownloadListV2 = 35,

        /// <summary>
        /// Number 37 is skipped; leave it unused so an old peer never reads a different command
        /// from it.
        /// </summary>
        GetBIOSDownloadListV2 = 36,

        /// <summary>
        /// query app in Store by shopID
        /// </summary>
        GetStoreRecommendedAppV2 = 38,

        /// <summary>
        /// :DownloadApp with checksum and version.
        /// </summary>
        DownloadAppV2 = 39,

        /// <summary>
        /// Same as InstallAppWithoutDownload but with App ID and Checksum and Version
        /// </summary>
        InstallAppWithoutDownloadV2 = 40,

        GetStoreRecommendedApp4EShop = 41,

        /// <summary>
        /// Set apart at 100 from the sequential commands; new sequential commands should stay below
        /// it.
        /// </summary>
        CheckLiveUpdateSupport = 100,

        /// <summary>
        /// Names the LoopbackManager requests use for the commands above.
        /// </summary>
        EnableDebugMode = SetDebugMode,
        ReqGetASUSID = GetASUSID,
        SetAPPReqASUSID = SetASUSID,
        GetStoreRecommendApps = GetStoreRecommendedApp,
        GetASUSIDHistory = GetUserHistory,
        LaunchPathProcess = LaunchAppByPath,
        SetOpenPageAppCenterData = SetUiViewPage,
        SystemReborst = SystemReboot,
        UpgradeService = GiftBoxServiceUpdate,
        CheckChromeInstall = CheckChromePage,
        GetDefaultBrowserNeedToReset = CheckChromeCompatibility,
        CheckDropboxInstall = CheckDropboxPage,
        CheckZenleRenInstall = CheckZenleRenPage,
        DownloadOnly = DownloadApp,
        GetDeviceUUID = GetDeviceUUID_V2,
        APPGetStoreRecommendAppsV2 = GetStoreRecommendedAppV2,
        APPDownloadAppV2 = DownloadAppV2,
        APPInstallAppWithoutDownloadV2 = InstallAppWithoutDownloadV2,
        APPGetStoreRecommendApps4EShop = GetStoreRecommendedApp4EShop,
        CheckLiveUpdateSupported = CheckLiveUpdateSupport,

        /// <summary>
        /// Long-running commands that wait for their reply without a time limit; nothing in this
        /// client sends them yet.
        /// </summary>
        RetrieveAppPurchase = 42,
        CheckAppUpdate = 43,
        UninstallApp = 44,
    }
}
