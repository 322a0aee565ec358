/*
 * Receives feature-setting objects and copies their lock and wake values into static fields of the
 * plugin, logging each update before storing it. UpdateControlSettings picks the handler by the
 * object's runtime type.
 */
using VelraLio;
using System;
using ContextSensingClient;
using WpfApp1.CydaVia;

namespace CalbeLor
{
    partial class HWSettingPlugin : IASUSPlugin, IDisposable
    {
        internal void UpdateControlSettings(FeatureSetting featureSetting)
        {
            // A null setting, or a setting of any other type, matches neither branch and is
            // silently ignored.
            if (featureSetting is LockFeatures)
            {
                UpdateLockFeatures((LockFeatures)featureSetting);
            }
            else if (featureSetting is WakeFeatures)
            {
                UpdateWakeFeatures((WakeFeatures)featureSetting);
            }
        }

        public static void UpdateLockFeatures(LockFeatures lockFeatures)
        {
            // The log shows the same scaled interval values that are stored below.
            MetroEventSource.Log.FunctionInner(ClassName, String.Format("WALEnabled = {0}, Dim[{1}], Lock[{2}]",
                                lockFeatures.WALEnabled ? "true" : "false",
                                lockFeatures.PreDimInterval / 1000,
                                lockFeatures.LockAfterDimInterval / 1000), "UpdateLockFeatures");

            g_bIntelWALEnable = lockFeatures.WALEnabled;
            // Both intervals are divided by 1000 before storing, so a PreDimInterval of 30000 is
            // stored as 30.
            g_nIntelWALDimTime = lockFeatures.PreDimInterval / 1000;
            g_nIntelWALLockTime = lockFeatures.LockAfterDimInterval / 1000;
        }

        public static void UpdateWakeFeatures(WakeFeatures wakeFeatures)
        {
            MetroEventSource.Log.FunctionInner(ClassName, String.Format("WOAEnabled = {0}",
                                wakeFeatures.WOAEnabled ? "true" : "false"), "UpdateWakeFeatures");

            // Only the WOA flag is copied from the wake settings.
            g_bIntelWOAEnable = wakeFeatures.WOAEnabled;
        }
    }
}
