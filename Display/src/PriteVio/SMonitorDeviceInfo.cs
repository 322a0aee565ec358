using System;
using System.Runtime.InteropServices;

namespace PriteVio
{
    /// <summary>
    /// What one monitor reports about itself: which picture controls it supports (1 = supported),
    /// its preset list, model name and serial number. Layout assumed (no vendor header in the repo).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SMonitorDeviceInfo
    {
        public UInt32 IsSupoortSplendidMode;
        public UInt32 IsSupportBrightness;
        public UInt32 IsSupportContrast;
        public UInt32 IsSupportBlueLightFilter;
        /// <summary>Space-separated two-digit preset numbers ended by NUL, e.g. "01 04 05\0".</summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] SplendidMode;
        /// <summary>ANSI model name, NUL-padded.</summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] ModelName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string SerialNumber;
    };
}
