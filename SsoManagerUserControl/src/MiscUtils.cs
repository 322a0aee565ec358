/*
 * Writes account-module log lines that carry the calling member's name, which the compiler fills
 * in through CallerMemberName.
 */
using System;
using System.Runtime.CompilerServices;

namespace SsoManagerUserControl
{
    public static class MiscUtils
    {
        public static void WriteSsoLog(string message, [CallerMemberName] string callerName = "")
        {
            // Produces, for example, "<SsoManagerUserControl><LaunchButton_Click>message".
            CydaVia.Utils.FileLogger3.WriteLog(CydaVia.Utils.FileLogger3.Module_Account, "<SsoManagerUserControl><" + callerName + ">" + message);
        }

        public static void WriteSsoDebugLog(string message, [CallerMemberName] string callerName = "")
        {
        }

        public static void WriteSsoExceptionLog(Exception ex, string prefix = "", [CallerMemberName] string callerName = "")
        {
            CydaVia.Utils.FileLogger3.WriteLog(CydaVia.Utils.FileLogger3.Module_Account, "<SsoManagerUserControl><" + callerName + ">" + prefix + " :" + ex.Message);
            // The method recurses once per level of the InnerException chain, writing one line per
            // level with the same prefix and caller.
            if (ex.InnerException != null)
                WriteSsoExceptionLog(ex.InnerException, prefix, callerName);
        }
    }
}
