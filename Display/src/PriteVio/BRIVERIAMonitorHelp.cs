/*
 * Declares the native monitor-control functions that the display code calls through platform
 * invoke. The first two use stdcall and Unicode; the rest use DllImport defaults and marshal their
 * bool result as one byte. Setters pass new values by value; getters write into uint variables the
 * caller passes by ref.
 */
using System.Runtime.InteropServices;

namespace PriteVio
{
    /// <summary>
    /// P/Invoke entry points into BriveriaMonitorHelp.dll; every call identifies its monitor
    /// through an SMonitorIDInfo passed by reference.
    /// </summary>
    public class BRIVERIAMonitorHelp
    {
        #region Briveria interface
        /// <summary>
        /// Fills the caller's array structure in place and returns nothing.
        /// </summary>
        [DllImport("BriveriaMonitorHelp.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern void EnumPhysicalMonitorInfo(ref SMonitorInfoArray pMonitorInfoArray);
        /// <summary>
        /// This bool result has no MarshalAs, so the default four-byte Win32 BOOL marshalling
        /// applies, unlike the one-byte results below.
        /// </summary>
        [DllImport("BriveriaMonitorHelp.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern bool IsSupportASUSVCPProtocol(ref SMonitorIDInfo pMonitorIDInfo);


        /// <summary>
        /// UnmanagedType.I1 reads the native return as a single byte, where zero is false and any
        /// other value is true.
        /// </summary>
        [DllImport("BriveriaMonitorHelp.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetPhysicalMonitorBrightness(ref SMonitorIDInfo pMonitorIDInfo, uint brightness);
        [DllImport("BriveriaMonitorHelp.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetPhysicalMonitorBrightness(ref SMonitorIDInfo pMonitorIDInfo, ref uint pBrightness);
        [DllImport("BriveriaMonitorHelp.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetPhysicalMonitorSplendidMode(ref SMonitorIDInfo pMonitorIDInfo, uint mode);
        [DllImport("BriveriaMonitorHelp.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetPhysicalMonitorSplendidMode(ref SMonitorIDInfo pMonitorIDInfo, ref uint pMode);
        [DllImport("BriveriaMonitorHelp.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetPhysicalMonitorColorTemp(ref SMonitorIDInfo pMonitorIDInfo, uint colorTemp);
        [DllImport("BriveriaMonitorHelp.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetPhysicalMonitorColorTemp(ref SMonitorIDInfo pMonitorIDInfo, ref uint pColorTemp);
        /// <summary>
        /// Custom color temperature takes red, green and blue as three separate uint values; the
        /// getter below fills the same three through refs.
        /// </summary>
        [DllImport("BriveriaMonitorHelp.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetPhysicalMonitorColorTempUserCustom(ref SMonitorIDInfo pMonitorIDInfo, uint r, uint g, uint b);
        [DllImport("BriveriaMonitorHelp.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetPhysicalMonitorColorTempUserCustom(ref SMonitorIDInfo pMonitorIDInfo, ref uint pR, ref uint pG, ref uint pB);

        [DllImport("BriveriaMonitorHelp.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetPhysicalMonitorContrast(ref SMonitorIDInfo pMonitorIDInfo, uint contrast);
        [DllImport("BriveriaMonitorHelp.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetPhysicalMonitorContrast(ref SMonitorIDInfo pMonitorIDInfo, ref uint pContrast);
        [DllImport("BriveriaMonitorHelp.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetPhysicalMonitorSaturation(ref SMonitorIDInfo pMonitorIDInfo, uint saturation);
        [DllImport("BriveriaMonitorHelp.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetPhysicalMonitorSaturation(ref SMonitorIDInfo pMonitorIDInfo, ref uint pSaturation);
        [DllImport("BriveriaMonitorHelp.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetPhysicalMonitorBlueLightFilter(ref SMonitorIDInfo pMonitorIDInfo, uint level);
        /// <summary>
        /// Returns the current level and the upper bound together, matching the two blue-filter
        /// values DisplayInfoVw keeps.
        /// </summary>
        [DllImport("BriveriaMonitorHelp.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetPhysicalMonitorBlueLightFilter(ref SMonitorIDInfo pMonitorIDInfo, ref uint pCurrentLevel, ref uint pMaxLevel);
        /// <summary>
        /// Takes only the monitor identity; there is no value to pass.
        /// </summary>
        [DllImport("BriveriaMonitorHelp.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetPhysicalMonitorRestoreFactoryDefaults(ref SMonitorIDInfo pMonitorIDInfo);

        #endregion        
    }
}
