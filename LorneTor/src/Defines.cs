namespace LorneTor
{
    /// <summary>
    /// Level of a log line written through LiveUpdateManager.MetroEventLogger.
    /// </summary>
    public enum LOG_LEVEL
    {
        DEBUG,
        INFO,
        ERROR,
        CRITICAL
    }

    /// <summary>
    /// Pages and dialogs of the plugin; LiveUpdateManager.directToNextState moves between them.
    /// </summary>
    public enum DIALGENUM
    {
        DLG_UPDATEDETAILS,
        DLG_DRIVERUPDATE,
        DLG_NOOINTERNETCONTROL,
        DLG_RPC_FAILED_PAGE,
        DLG_INVALID_SERVICE_VERSION_PAGE,
        DLG_NODOWNLOADEDAPPS,
        DLG_LOWBATTERY,
        DLG_CRITICAL_CONFIRMATION
    }

    /// <summary>
    /// Which variant LowBatteryDialog shows.
    /// </summary>
    public enum LOWBATTERY_DIALOG_FORMAT
    {
        LOWBATTERY_ONLY_CANCEL,
        LOWBATTERY_CANCEL_WITH_CONTINUE,
        NOADAPTER_ONLY_CANCEL,
        CRITICAL_UPDATE_CONFIRMATION,
        DOWNLOAD_BIOS_AS_CONFIRM,
        DOWNLOAD_BIOS_INSTALLER_CONFIRM,
        SELF_UPDATE_CONTINUE,
        LIVEUPDATE_CLOSE_APP_DIALOG
    }

    /// <summary>
    /// Generation of the live-update service, from its major version (1, 2, 3). The order
    /// matters: callers test "VER2 or later" with &gt;=.
    /// </summary>
    public enum SERVICE_VER
    {
        VER1,
        VER2,
        VER3
    }

    /// <summary>
    /// Callback of TaskSchedulerTimer.
    /// </summary>
    internal delegate void TaskTimerCallback(object state);
}
