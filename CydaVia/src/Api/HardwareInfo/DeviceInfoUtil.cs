/*
 * Reads device details from the WinRT platform: the package's processor architecture, the
 * manufacturer and product name, and the device family and its version. The methods share no
 * state. All but the model getter wrap a value that is already known in a completed Task, so
 * awaiting them does no asynchronous work.
 */
using System;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.Security.ExchangeActiveSyncProvisioning;
using Windows.System;
using Windows.System.Profile;

namespace CydaVia.Api.HardwareInfo
{
    /// <summary>
    /// Device details sent to the message center when the device registers.
    /// </summary>
    public static class DeviceInfoUtil
    {
        public static Task<ProcessorArchitecture> GetProcessorArchitectureAsync()
        {
            return Task.FromResult(Package.Current.Id.Architecture);
        }

        public static Task<string> GetDeviceManufacturerAsync()
        {
            return Task.FromResult(new EasClientDeviceInformation().SystemManufacturer);
        }

        public static string GetDeviceModelAsync()
        {
            return new EasClientDeviceInformation().SystemProductName;
        }

        public static Task<string> GetDeviceCategoryAsync()
        {
            return Task.FromResult(AnalyticsInfo.VersionInfo.DeviceFamily);
        }

        /// <summary>
        /// The device family version as "major.minor.build.revision".
        /// </summary>
        public static Task<string> GetWindowsVersionAsync()
        {
            // DeviceFamilyVersion is a decimal string of a 64-bit value that holds four 16-bit
            // parts, highest first. A non-numeric string makes ulong.Parse throw.
            ulong v = ulong.Parse(AnalyticsInfo.VersionInfo.DeviceFamilyVersion);
            string version = string.Format("{0}.{1}.{2}.{3}", (v >> 48) & 0xFFFF, (v >> 32) & 0xFFFF, (v >> 16) & 0xFFFF, v & 0xFFFF);
            return Task.FromResult(version);
        }
    }
}
