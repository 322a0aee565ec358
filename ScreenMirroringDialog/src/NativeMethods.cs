/*
 * Win32 constants and user32 imports used by the dialog window's message hook to read WM_COPYDATA
 * commands and to move windows.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;

namespace ScreenMirroringDialog
{
    internal static class NativeMethods
    {
        public const int WM_COPYDATA = 0x004A;

        public const int WM_SIZE = 0x05;
        public const int WM_USER = 0x0400;
        /// <summary>
        /// Lies in the WM_USER range: 0x0400 + 0x0402 = 0x0802.
        /// </summary>
        public const int WM_SHOW_BT_PAIRING_CODE = 0x0802;

        public static IntPtr HWND_BROADCAST = new IntPtr(0xFFFF);

        [DllImport("user32.dll", SetLastError = false, CharSet = CharSet.Unicode)]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("User32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);
        /// <summary>
        /// SetWindowPos flags: SWP_NOSIZE leaves cx and cy unused, and SWP_NOZORDER makes the call
        /// ignore hWndInsertAfter.
        /// </summary>
        public static uint SWP_SHOWWINDOW = 0x0040;
        public static uint SWP_NOSIZE = 0x0001;
        public static uint SWP_NOZORDER = 0x0004;


        [DllImport("USER32.DLL")]
        public static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// Sequential layout mirrors the native COPYDATASTRUCT: dwData is a sender value, and
        /// lpData points to a buffer of cbData bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public Int32 cbData;
            public IntPtr lpData;
        }

        [DllImport("User32.Dll")]
        public static extern int GetWindowRect(IntPtr hwnd, out RECT lpRect);

        /// <summary>
        /// Screen coordinates as filled in by GetWindowRect.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;        // x position of upper-left corner
            public int Top;         // y position of upper-left corner
            public int Right;       // x position of lower-right corner
            public int Bottom;      // y position of lower-right corner
        }
    }


}
