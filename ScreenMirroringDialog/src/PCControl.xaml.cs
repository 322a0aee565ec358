/*
 * Top-level dialog window created by App with a dialog type, optional data and the native parent
 * handle. On load it hooks its own window procedure, sets a localized title, hands the type and
 * data to the embedded BTPair panel, and shows the HID or permission panel when the type calls for
 * it. The hook then takes text commands from another process through WM_COPYDATA to close, restore
 * or reposition windows.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace ScreenMirroringDialog
{
    public partial class PCControl : System.Windows.Window
    {
        /// <summary>
        /// Fallback caption kept when the localized lookup throws.
        /// </summary>
        private string STR_DIALOG_CAPTION_NAME = "PC Control";
        public enum DialogType
        {
            None = 0,
            PCControl_Android = 1,
            PCControl_iOS = 2,
            BT_Connect_Success = 3,
            BT_Connect_Fail = 4,
            BT_Pair_Request = 5,
            BT_Pair_Result = 6,
            BTSetupConnectionFail = 7,
            BTSetupConnectionSuccess = 8,
            BTRadioOff = 9,
            HIDNotice = 10,
            AndroidPermissionNotice = 11,
        };

        IntPtr _hWndParent;
        DialogType _Type;
        string _Data;
        public PCControl(DialogType type, string data, IntPtr hWndParent)
        {
            _hWndParent = hWndParent;
            _Type = type;
            _Data = data;

            InitializeComponent();
        }

        private void PCControl_Window_Loaded(object sender, RoutedEventArgs e)
        {
            var windowHelper = new WindowInteropHelper(this);

            HwndSource hwndSource = HwndSource.FromHwnd(windowHelper.Handle);
            // The native handle exists only once the window is being shown, so the hook is added
            // on Loaded; in the constructor FromHwnd would find no source.
            hwndSource.AddHook(WndProc);

            try
            {
                STR_DIALOG_CAPTION_NAME = (string)FindResource("string15-16-1");
            }
            catch(Exception ex)
            {

            }

            Window_PCControl.Title = STR_DIALOG_CAPTION_NAME;
            PCControl_BTPair.Layout = _Type;

            if(!string.IsNullOrEmpty(_Data))
            {
                PCControl_BTPair.Data = _Data;
            }

            //HID dialog
            switch (_Type)
            {                
                case DialogType.HIDNotice:
                    {
                        // The HID panel is switched on only while still Hidden, so IsAndroid is
                        // assigned only the first time the panel is revealed.
                        if (PCControl_HIDNotice.Visibility == System.Windows.Visibility.Hidden)
                        {
                            PCControl_HIDNotice.Visibility = System.Windows.Visibility.Visible;
                            PCControl_HIDNotice.IsAndroid = _Data ==  "1"; // "1" for Android
                        }

                        break;
                    }
                case DialogType.AndroidPermissionNotice:
                    PCControl_AndroidPermissionNotice.Visibility = System.Windows.Visibility.Visible;
                    break;
            }
        }
        private void PCControl_Window_Closed(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Returns zero for every message and marks only WM_COPYDATA as handled; any exception
        /// inside is swallowed.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {
            
            try
            {
                if (msg == NativeMethods.WM_COPYDATA)
                {
                    handled = true;

                    NativeMethods.COPYDATASTRUCT cds = new NativeMethods.COPYDATASTRUCT();
                    cds = (NativeMethods.COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(NativeMethods.COPYDATASTRUCT));
                    // The text is read as a null-terminated ANSI string from lpData; cbData is not
                    // consulted, so the sender must include the terminator.
                    string strData = Marshal.PtrToStringAnsi(cds.lpData);
                    if (strData == "EXIT")
                    {
                        this.Close();
                    }
                    else if (strData == "SHOW_DIALOG")
                    {
                        // Restores and focuses this window, then moves the parent to (1,1);
                        // SWP_NOSIZE keeps its size and SWP_NOZORDER makes HWND_BROADCAST
                        // irrelevant as the insert-after value.
                        this.WindowState = WindowState.Normal;
                        this.Focus();
                        NativeMethods.SetWindowPos(this._hWndParent, NativeMethods.HWND_BROADCAST, 1, 1, 1, 1, NativeMethods.SWP_NOSIZE | NativeMethods.SWP_NOZORDER);
                    }
                    else if (strData == "MIN")
                    {
                        // Does nothing until a MAX command has stored a foreground window.
                        if (_hWndForeground != IntPtr.Zero)
                        {
                            // Without SWP_NOMOVE this also moves that window's top-left corner to
                            // (0,0) while showing it.
                            NativeMethods.SetWindowPos(_hWndForeground, IntPtr.Zero, 0, 0, 0, 0, NativeMethods.SWP_SHOWWINDOW | NativeMethods.SWP_NOSIZE | NativeMethods.SWP_NOZORDER);
                        }
                    }
                    else if (strData == "MAX")
                    {
                        // Remembers the current foreground window for the next MIN before moving
                        // the parent to (1,1).
                        _hWndForeground = NativeMethods.GetForegroundWindow();

                        NativeMethods.SetWindowPos(this._hWndParent, NativeMethods.HWND_BROADCAST, 1, 1, 1, 1, NativeMethods.SWP_NOSIZE | NativeMethods.SWP_NOZORDER);
                    }
                }
                else if (msg == NativeMethods.WM_SHOW_BT_PAIRING_CODE)
                {
                }
            }
            catch(Exception ex)
            {

            }

            return IntPtr.Zero;
        }



        /// <summary>
        /// Zero until the first MAX; later MAX commands overwrite it.
        /// </summary>
        private IntPtr _hWndForeground;

    }


}
