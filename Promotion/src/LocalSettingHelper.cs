/*
 * Reads and writes boolean flags in the application's local settings store, logging any exception
 * instead of rethrowing it.
 */
using System;
using Windows.ApplicationModel.Resources;
using Windows.Storage;

namespace Promotion
{
    class LocalSettingHelper
    {
        /// <summary>
        /// Returns false both when the key is absent and when reading fails, for example when the
        /// stored value is not a bool and the cast throws, so callers cannot tell a stored false
        /// from a missing value.
        /// </summary>
        public static bool GetBoolValueFromLocalSetting(string valueName)
        {
            try
            {
                Object value = ApplicationData.Current.LocalSettings.Values[valueName];
                if (value != null)
                {
                    return (bool)value;
                }
            }
            catch (Exception ex)
            {
                Utils.MiscUtils.WriteExceptionLog(ex, "", "GetBoolValueFromLocalSetting");
            }
            return false;
        }

        /// <summary>
        /// A failed write is only logged, so the caller is not told that the value was not stored.
        /// </summary>
        public static void SetBoolValueToLoaclSetting(string valueName, bool value)
        {
            try
            {
                ApplicationData.Current.LocalSettings.Values[valueName] = value;
            }
            catch (Exception ex)
            {
                Utils.MiscUtils.WriteExceptionLog(ex, "", "SetBoolValueToLoaclSetting");
            }
        }
    }
}
