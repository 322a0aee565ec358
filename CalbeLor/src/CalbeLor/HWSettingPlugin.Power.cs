/*
 * Declares the Windows power enums the plugin uses: the platform role that
 * PowerDeterminePlatformRole returns, and the AC-line and battery bytes of SYSTEM_POWER_STATUS,
 * each member carrying its native number.
 */
using VelraLio;
using System;

namespace CalbeLor
{
    internal partial class HWSettingPlugin : IASUSPlugin, IDisposable
    {
        /// <summary>
        /// Platform role as PowerDeterminePlatformRole (PowrProf) returns it.
        /// </summary>
        public enum POWER_PLATFORM_ROLE
        {
            PlatformRoleUnspecified = 0,
            PlatformRoleDesktop = 1,
            PlatformRoleMobile = 2,
            PlatformRoleWorkstation = 3,
            PlatformRoleEnterpriseServer = 4,
            PlatformRoleSOHOServer = 5,
            PlatformRoleAppliancePC = 6,
            PlatformRolePerformanceServer = 7,
            PlatformRoleSlate = 8,
            PlatformRoleMaximum = 9
        }

        /// <summary>
        /// SYSTEM_POWER_STATUS.ACLineStatus (one byte).
        /// </summary>
        public enum ACLineStatus : byte
        {
            Offline = 0,
            Online = 1,
            Unknown = 255
        }

        /// <summary>
        /// SYSTEM_POWER_STATUS.BatteryFlag (one byte, bit flags).
        /// </summary>
        [Flags]
        public enum BatteryFlag : byte
        {
            High = 1,
            Low = 2,
            Critical = 4,
            Charging = 8,
            NoSystemBattery = 128,
            /// <summary>
            /// Unknown sets all eight bits, so a HasFlag or bitwise test for any other flag is also
            /// true when the status is unknown; compare for equality with Unknown first.
            /// </summary>
            Unknown = 255
        }
    }
}
