using System;
using System.Runtime.InteropServices;

namespace PriteVio
{
    /// <summary>
    /// Filled in place by EnumPhysicalMonitorInfo: MonitorCount entries of three parallel arrays,
    /// entry i of each describing the same monitor. Layout assumed (no vendor header in the repo).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SMonitorInfoArray
    {
        public const int MaxMonitorCount = 16;

        public UInt32 MonitorCount;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxMonitorCount)]
        public SMonitorIDInfo[] IdInfo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxMonitorCount)]
        public SMonitorDeviceInfo[] DeviceInfo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxMonitorCount)]
        public SMonitorDisplayInfo[] DisplayInfo;
    };
}
