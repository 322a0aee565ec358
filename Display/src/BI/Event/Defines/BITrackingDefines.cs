/*
 * Defines two integer enums for event tracking: product types with fixed hexadecimal values, and
 * behaviors numbered in sequence from 0 to 24.
 */
namespace BI.Event.Defines
{
    public enum BITrackingProductTypes
    {
        /// <summary>
        /// Unknown is 0, so a default or unset value of this enum reads as unknown.
        /// </summary>
        PRODUCT_TYPE_UNKNOWN = 0x0,
        PRODUCT_TYPE_DESKTOP = 0x0003,
        PRODUCT_TYPE_NOTEBOOK = 0x000A,
        PRODUCT_TYPE_ALL_IN_ONE = 0x000D,
        PRODUCT_TYPE_TABLET = 0x001E,
        PRODUCT_TYPE_CONVERTIBLE = 0x001F,
        PRODUCT_TYPE_DETACHABLE = 0x0020,
    };

    public enum BI_BEHAVIOR
    {
        /// <summary>
        /// Unknown is 0, so a default BI_BEHAVIOR value reads as Unknown rather than as a real
        /// action.
        /// </summary>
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
        Uninstall = 21,
        Active = 22,
        Set = 23,
        Debug_Log = 24,
    }
}
