using System;
using System.Runtime.InteropServices;

namespace PriteVio
{
    /// <summary>
    /// Identifies one physical monitor to BriveriaMonitorHelp.dll; every get/set call takes it by
    /// reference. The vendor header is not in the repo, so this layout is an assumption that must
    /// match the native side.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SMonitorIDInfo
    {
        /// <summary>HMONITOR of the display the monitor is attached to.</summary>
        public IntPtr hMonitor;
        /// <summary>Physical monitor handle used for the DDC/CI calls.</summary>
        public IntPtr hPhysicalMonitor;
        /// <summary>GDI device name, e.g. \\.\DISPLAY1.</summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string DeviceName;
    };
}
