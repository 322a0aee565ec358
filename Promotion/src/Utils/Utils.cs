/*
 * Holds constants for the Promotion plugin and helpers that write to its log. ERRORCODE packs a
 * module, function and detail number into one integer code. MiscUtils sends messages, error codes
 * and exceptions to FileLogger3 under the Promotion module. Each entry starts with the calling
 * member's name and line number, which the Caller attributes supply when the caller leaves them
 * out.
 */
using CydaVia.Utils;
using System;
using System.Runtime.CompilerServices;

namespace Promotion.Utils
{
    /// <summary>
    /// Constants shared by the plugin and its page: the host's style and theme numbers, and the
    /// commands child plugins send to this parent.
    /// </summary>
    public static class Define
    {
        public const int STYLE_WIN = 0;

        public static class THEME_WINDOW
        {
            public const int LIGHT = 0;
            public const int BLACK = 1;
        }

        public static class ParentPluginFunction
        {
            public const string ChildPluginRequestFullPage = "ChildPluginRequestFullPage";
            public const string ChildPluginRequestHalfPage = "ChildPluginRequestHalfPage";
            public const string FunctionFail = "FunctionFail";
            public const string SwitchMainUI = "SwitchMainUI";
            public const string RefreshParentPluginImage = "RefreshParentPluginImage";
            public const string IgnoringBackButton = "IgnoringBackButton";
            public const string GetPluginImage = "GetPluginImage";
        }
    }

    public static class ERRORCODE
    {
        public static int MODULE_CODE = 0x13;
        public static int FUNC_CONFIGUREFILEPARSE = 0x01;
        public static int FAIL_READCONFIGEMPTY_ERROR = 0x01;
        public static int FUNC_SUBPLUGINLOAD = 0x02;
        public static int FAIL_SUBPLUGINLOAD_ERROR = 0x01;

        public static int ErrorCode(int module, int func, int detail)
        {
            // The detail takes the low 8 bits, the function the next 12 bits and the module the
            // bits above. For example, ErrorCode(0x13, 0x02, 0x01) is 0x1300000 + 0x200 + 0x01 =
            // 0x1300201. A detail above 0xFF or a function above 0xFFF runs into the field above
            // it.
            return (module << 20) + (func << 8) + detail;
        }
    }

    /// <summary>
    /// Writes to the Promotion log of FileLogger3, prefixed with the caller and line.
    /// </summary>
    public static class MiscUtils
    {
        private static string ModuleName = FileLogger3.Module_Promotion;

        public static void WriteErrorCode(int ErrorCode, String message = null, [CallerMemberName] String callerName = "", [CallerLineNumber] int line = -1)
        {
            // The message follows the hex code with no separator. X2 only sets a minimum width, so
            // 0x1300201 prints all its digits.
            FileLogger3.WriteErrorCode(ModuleName, ErrorCode, string.Format("<{0}:{1}> ", callerName, line) + string.Format("0x{0:X2}", ErrorCode) + message);
        }

        public static void WriteUnhandleExceptionLog(Exception ex, string prefix = "", [CallerMemberName] String callerName = "", [CallerLineNumber] int line = -1)
        {
            // The caller name and line are passed on, so the entry shows the original caller
            // rather than this method.
            WriteExceptionLog(ex, "==UNHANDLED EXCEPTION==" + prefix, callerName, line);
        }

        public static void WritePromotionLog(String message, [CallerMemberName] String callerName = "", [CallerLineNumber] int line = -1)
        {
            // The line reads, for example, "<Initial:40> text".
            FileLogger3.WriteLog(ModuleName, String.Format("<{0}:{1}> {2}", callerName, line, message));
        }

        public static void WriteExceptionLog(Exception ex, string prefix = "", [CallerMemberName] String callerName = "", [CallerLineNumber] int line = -1)
        {
            FileLogger3.WriteExceptionLog(ModuleName, ex, String.Format("<{0}:{1}> {2}", callerName, line, prefix));
        }
    }
}
