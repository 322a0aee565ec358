using JalleMex.Collection.Recorder;
using System;
using System.Linq;
using System.Resources;

namespace JalleMex.Collection.Recorder
{
    /// <summary>
    /// This has the same signature as System.Threading.TimerCallback.
    /// </summary>
    delegate void TaskTimerCallback(object state);
}

namespace BusinessIntelligence.Collection
{
    /// <summary>
    /// These values are sent as tracking codes, so existing numbers must not be changed or reused;
    /// new behaviors go at the end.
    /// </summary>
    public enum BI_BEHAVIOR
    {
        Unknown = 0,

        /// <summary>
        /// Marks an action that was never set; the transmitter drops such events.
        /// </summary>
        NULL = -1,

        /// <summary>
        /// Show queue, without board.
        /// </summary>
        View = 1,

        /// <summary>
        /// Mouse over queue or board.
        /// </summary>
        Hover = 2,

        /// <summary>
        /// Click queue or button in board.
        /// </summary>
        Click = 3,

        /// <summary>
        /// Same action as Click, under the name the Win32 callers use.
        /// </summary>
        CLICK = Click,

        /// <summary>
        /// Download button click after queue show.
        /// </summary>
        Download = 4,

        /// <summary>
        /// Launch button click after queue show.
        /// </summary>
        Launch = 5,

        Login = 6,

        Logout = 7,

        FirstLaunch = 8,

        Relaunch = 9,

        Suspending = 10,

        InstallSuccess = 11,

        /// <summary>
        /// Used for timing events.
        /// </summary>
        Timing = 12,

        /// <summary>
        /// Used for exit all program.
        /// </summary>
        Exit = 13,

        /// <summary>
        /// Uninstall store UAP.
        /// </summary>
        UninstallUAP = 14,

        /// <summary>
        /// User enter specific page.
        /// </summary>
        EnterPage = 15,

        /// <summary>
        /// User exit specific page.
        /// </summary>
        ExitPage = 16,

        /// <summary>
        /// User/program enter certain function.
        /// </summary>
        EnterFunc = 17,

        /// <summary>
        /// User/program exit certain function.
        /// </summary>
        ExitFunc = 18,

        /// <summary>
        /// When program Error.
        /// </summary>
        ErrorLog = 19,

        /// <summary>
        /// When program return some information events.
        /// </summary>
        InfoLog = 20,

        /// <summary>
        /// Uninstall store .exe from app area #97.
        /// </summary>
        Uninstall = 21,

        /// <summary>
        /// Launch store.
        /// </summary>
        Active = 22,

        /// <summary>
        /// Modify install from discover or store card.
        /// </summary>
        Set = 23,

        /// <summary>
        /// When program return some debug information.
        /// </summary>
        DebugLog = 24,

        /// <summary>
        /// For BI platform.
        /// </summary>
        ACTION_INPUT = 25,
        /// <summary>
        /// The API outcome codes follow ACTION_INPUT and continue the sequence without a gap.
        /// </summary>
        APISuccess = 26,
        APIFail = 27,

    }

    //****************************************************//
    //               BI data type declare.                //
    //


    /// <summary>
    /// BIServer Type.
    /// </summary>
    public enum BIServerType
    {
        /// <summary>
        /// WW BI.
        /// </summary>
        WorldWide = 1,

        /// <summary>
        /// CN BI.
        /// </summary>
        China = 2
    }

    /// <summary>
    /// These values are not sequential; each name is tied to a fixed code, so entries must keep
    /// their exact values.
    /// </summary>
    public enum BITrackingProductTypes
    {
        /// <summary>
        /// Zero is the fallback when the product type cannot be matched.
        /// </summary>
        PRODUCT_TYPE_UNKNOWN = 0,                    // Unknown
        PRODUCT_TYPE_DESKTOP = 0x3,              // DESKTOP_PC_UNIT
        PRODUCT_TYPE_NOTEBOOK = 0x0a,                // NOTEBOOK
        PRODUCT_TYPE_ALL_IN_ONE = 0x0d,              // ALL_IN_ONE_PC
        PRODUCT_TYPE_TABLET = 0x1e,                  // TABLET
        PRODUCT_TYPE_CONVERTIBLE = 0x1f,             // CONVERTIBLE
        PRODUCT_TYPE_DETACHABLE = 0x20,              // DETACHABLE
    }

    /// <summary>
    /// Errors in BIHelper.
    /// </summary>
    public enum BIErrorCode
    {
        /// <summary>
        /// Success.
        /// </summary>
        Success = 0x0,

        /// <summary>
        /// Error argument.
        /// </summary>
        ArgumentError = 0x1,

        /// <summary>
        /// File is busy or unavailable.
        /// </summary>
        FileIoError = 0x3,

        /// <summary>
        /// Internet is busy or unavailable.
        /// </summary>
        InternetIoError = 0x4,

        /// <summary>
        /// BI Collection is not yet init.
        /// </summary>
        Uninit = 0x5,

        /// <summary>
        /// Names the Win32 callers use for Success and Uninit.
        /// </summary>
        BI_SUCCESS = Success,
        BI_NOT_INITIALIZED = Uninit,

    }


    /// <summary>
    /// These are explicit values for the two directions, with In as the zero default.
    /// </summary>
    public enum BIInAndOut
    {
        In = 0x0,

        Out = 0x1
    }
}
