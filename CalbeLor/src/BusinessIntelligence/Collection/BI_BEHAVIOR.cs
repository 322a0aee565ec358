/*
 * Numeric codes for tracked behaviors, numbered 0 to 24 with no gaps, from Unknown through
 * Debug_Log.
 */
namespace BusinessIntelligence.Collection
{
    public enum BI_BEHAVIOR
    {
        Unknown = 0,

        View = 1,

        Hover = 2,

        Click = 3,

        Download = 4,

        Launch = 5,

        Login = 6,

        Logout = 7,

        FirstLaunch = 8,

        Relaunch = 9,

        Suspending = 10,

        InstallSuccess = 11,

        Timing = 12,

        Exit = 13,

        UninstallUAP = 14,

        EnterPage = 15,

        ExitPage = 16,

        EnterFunc = 17,

        ExitFunc = 18,

        ErrorLog = 19,

        InfoLog = 20,

        // Uninstall analysis by BI system

        Uninstall = 21,

        // DAU analysis by BI system

        Active = 22,

        /// <summary>
        /// Set and Debug_Log take 23 and 24 after the two analysis entries, so the next new entry
        /// would need 25.
        /// </summary>
        Set = 23,

        Debug_Log = 24
    }
}
