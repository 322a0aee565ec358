/*
 * A window that shows one of several dialog panels and is switched between them through
 * WM_COPYDATA messages sent to its window handle. The constructor stores the starting dialog type,
 * optional text and a parent window handle, and Window_Loaded passes them to SetUILayout for the
 * first layout. OnSourceInitialized hooks WndProc, which reads a DIALOG_INFO from each copied
 * buffer, takes the dialog type from the low byte of wparam and calls SetUILayout again.
 * SetUILayout collapses every panel and shows the one for the type, except BTPairing, which only
 * hands its code to whichever platform panel is visible. After a platform panel gives way to
 * another type, the next WM_SIZE recenters the window over the parent.
 */
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Application = System.Windows.Application;
using Button = System.Windows.Controls.Button;
using Clipboard = System.Windows.Clipboard;
using DataFormats = System.Windows.DataFormats;
using DragEventArgs = System.Windows.DragEventArgs;
using Panel = System.Windows.Controls.Panel;
using Point = System.Windows.Point;
using UserControl = System.Windows.Controls.UserControl;

namespace ScreenMirroringDialog
{
    /// <summary>
    /// Interaction logic for PCControl.xaml
    /// </summary>
    public partial class PCControl : Window
    {
        /// <summary>
        /// Points at the most recently constructed window, because each constructor call overwrites
        /// it.
        /// </summary>
        public static PCControl Instance;

        /// <summary>
        /// Win32 size-change message number that WndProc matches to run the deferred recentering.
        /// </summary>
        private const int WM_SIZE = 0x0005;

        /// <summary>
        /// Parent window handle from the constructor; while it is zero, UpdateDialogPosition does
        /// nothing.
        /// </summary>
        IntPtr parentWindowHandle = IntPtr.Zero;
        /// <summary>
        /// Stays zero until the first WM_COPYDATA that passes the size check, so no recentering
        /// happens before that message.
        /// </summary>
        IntPtr currentWindowHandle = IntPtr.Zero;

        public PCControl(DialogType Dialog, string DialogData,IntPtr HWND)
        {
            CurrentDialog = Dialog;
            parentWindowHandle = HWND;
            InitializeComponent();
            Instance = this;

            // Null or empty DialogData leaves Data null, and Window_Loaded then passes null text
            // to SetUILayout.
            if (!string.IsNullOrEmpty(DialogData))
            {
                Data = DialogData;
            }
        }

        /// <summary>
        /// WndProc casts the low byte of wparam to this type, so the implicit numbering from 0 must
        /// match what the sender puts in wparam; a value above 10 matches no case, and SetUILayout
        /// then leaves every panel collapsed.
        /// </summary>
        public enum DialogType : byte
        {
            None = 0,
            PCControl_Android,
            PCControl_iOS,
            BTPairing,
            BT_Connect_Success,
            BT_Connect_Fail,
            BTRadioOff,
            BTSetupConnectionSuccess,
            BTSetupConnectionFail,
            HIDNotice,
            AndroidPermissionNotice
        }

        /// <summary>
        /// CurrentDialog already holds this type here, so the first layout never sets blChanged.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            DIALOG_INFO Info = new DIALOG_INFO();
            Info.wszData = Data;

            SetUILayout(CurrentDialog, Info);
        }
        /// <summary>
        /// Type of the last layout; SetUILayout compares against it before overwriting it.
        /// </summary>
        private DialogType CurrentDialog;
        /// <summary>
        /// Set when a platform panel is left for another type and cleared by the next WM_SIZE after
        /// it recenters.
        /// </summary>
        private bool blChanged = false;
        private string Data;       

        /// <summary>
        /// With CharSet.Unicode the 32-character ByValTStr buffer takes 64 bytes, the size WndProc
        /// requires of each copied buffer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
        public struct DIALOG_INFO
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string wszData;
        }

        private void SetUILayout(DialogType Type,DIALOG_INFO Info)
        {
            // Only a change away from a platform panel raises the flag; for example Android
            // followed by BT_Connect_Fail sets it, and so does Android followed by BTPairing even
            // though that panel stays shown.
            if(CurrentDialog == DialogType.PCControl_Android || CurrentDialog == DialogType.PCControl_iOS)
            {
                if (Type != CurrentDialog)
                {
                    blChanged = true;
                }
            }                     

            // BTPairing changes no visibility; Android is tried first, and if neither platform
            // panel is visible the code is dropped.
            if (Type == DialogType.BTPairing)
            {
                if(Android.Visibility == Visibility.Visible)
                {
                    Android.SetPairingCode(Info.wszData);
                }
                else if(iOS.Visibility == Visibility.Visible)
                {
                    iOS.SetPairingCode(Info.wszData);
                }
                
            }
            else
            {
                // Collapsing all five panels first leaves only the one picked by the switch
                // visible.
                iOS.Visibility = Visibility.Collapsed;
                Android.Visibility = Visibility.Collapsed;
                BTPair.Visibility = Visibility.Collapsed;
                HID.Visibility = Visibility.Collapsed;
                AndroidPermission.Visibility = Visibility.Collapsed;

                switch (Type)
                {
                    case DialogType.PCControl_Android:
                        Android.Visibility = Visibility.Visible;
                        break;
                    case DialogType.PCControl_iOS:
                        iOS.Visibility = Visibility.Visible;
                        break;
                    // These BTPair cases share one panel and differ only in the type handed to its
                    // Layout property.
                    case DialogType.BT_Connect_Fail:
                        BTPair.Visibility = Visibility.Visible;
                        BTPair.Layout = Type;                        
                        break;
                    case DialogType.BT_Connect_Success:
                        BTPair.Visibility = Visibility.Visible;
                        BTPair.Layout = Type;                        
                        break;
                    case DialogType.BTSetupConnectionSuccess:
                        BTPair.Visibility = Visibility.Visible;
                        BTPair.Layout = Type;                        
                        break;
                    case DialogType.BTSetupConnectionFail:
						BTPair.Visibility = Visibility.Visible;
						// Empty text leaves BTPair's earlier Data in place.
						if (!string.IsNullOrEmpty(Info.wszData))
						{
							BTPair.Data = Info.wszData;
                        }
						BTPair.Layout = Type;
						break;
                    case DialogType.BTRadioOff:
                        BTPair.Visibility = Visibility.Visible;
                        BTPair.Layout = Type;
                        break;
                    case DialogType.HIDNotice:
                        // Only the text "1" (as App hands it) gives true, and other
                        // non-empty text gives false. Empty text keeps the earlier value.
                        if (!string.IsNullOrEmpty(Info.wszData))
                        {
                            HID.IsAndroid = String.Equals(Info.wszData, "1");
                        }
                        HID.Visibility = Visibility.Visible;
                        break;
                    case DialogType.AndroidPermissionNotice:
                        AndroidPermission.Visibility = Visibility.Visible;
                        break;

                }
            }

            // Updated last so the check at the top compares against the previous type; BTPairing
            // also becomes current here even though the shown panel is unchanged.
            CurrentDialog = Type;
        }

        // 更新对话框位置的方法
        public void UpdateDialogPosition()
        {
            // Centers this window over the parent while keeping its size, in screen coordinates
            // from GetWindowRect.
            if (parentWindowHandle != IntPtr.Zero)
            {
                // 获取父窗口的矩形区域
                NativeMethods.RECT parentRect;                
                NativeMethods.RECT dialogRect;

                NativeMethods.GetWindowRect(parentWindowHandle, out parentRect);


                // The window's own handle is only known after a WM_COPYDATA message has arrived.
                if (currentWindowHandle != IntPtr.Zero)
                {
                    // 获取对话框的矩形区域
                    NativeMethods.GetWindowRect(currentWindowHandle, out dialogRect);

                    // 获取对话框的宽高
                    int dialogWidth = dialogRect.Right - dialogRect.Left;
                    int dialogHeight = dialogRect.Bottom - dialogRect.Top;

                    // 计算父窗口的中心坐标
                    int parentCenterX = parentRect.Left + (parentRect.Right - parentRect.Left) / 2;
                    int parentCenterY = parentRect.Top + (parentRect.Bottom - parentRect.Top) / 2;

                    // 计算对话框的位置
                    int dialogX = parentCenterX - dialogWidth / 2;
                    // Integer halves: a parent from Left 100 to Right 900 centers at 500, and a
                    // 400-pixel-wide dialog then gets X = 300.
                    int dialogY = parentCenterY - dialogHeight / 2;

                    // 设置对话框的新位置,保持原有大小不变
                    NativeMethods.SetWindowPos(currentWindowHandle, IntPtr.Zero, dialogX, dialogY, dialogWidth, dialogHeight, NativeMethods.SWP_NOZORDER | NativeMethods.SWP_SHOWWINDOW);
                }
            }
        }
        /// <summary>
        /// The HWND exists once this runs, so the hook is added here rather than in the
        /// constructor.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // 添加钩子处理消息
            HwndSource source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            if (source != null)
            {
                source.AddHook(WndProc);
            }


        }

        /// <summary>
        /// Every message ends with handled false and a zero result, so WPF's own processing still
        /// runs after this hook.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam, ref bool handled)
        {
            switch (msg)
            {
                case WM_SIZE: // 窗口尺寸变化消息
                {
                    // Recenters once per change, so later resizes leave the window where it is.
                    if (blChanged)
                    {
                        UpdateDialogPosition();
                        blChanged = false;
                    }
                    break;
                }

                case NativeMethods.WM_COPYDATA: // 数据传递消息
                    {
                        NativeMethods.COPYDATASTRUCT cds = (NativeMethods.COPYDATASTRUCT)Marshal.PtrToStructure(lparam, typeof(NativeMethods.COPYDATASTRUCT));
                        // Rejects a null data pointer or a buffer smaller than DIALOG_INFO, which
                        // is 64 bytes.
                        if (cds.lpData == IntPtr.Zero || cds.cbData < Marshal.SizeOf(typeof(DIALOG_INFO)))
                        {
                            break;
                        }

                        // The text is read up to the first null character within the 32-character
                        // buffer.
                        DIALOG_INFO Info = Marshal.PtrToStructure<DIALOG_INFO>(cds.lpData);

                        if (currentWindowHandle == IntPtr.Zero)
                        {
                            // hwnd is this window's own handle, since the hook was added to its
                            // source.
                            currentWindowHandle = hwnd;
                        }
        
                        // Only the low byte of wparam counts: 0x109 becomes 9, which is HIDNotice.
                        SetUILayout((DialogType)(byte)wparam, Info);
                        break;
                    }
            }
            handled = false;
            return IntPtr.Zero;
        }

    }
}
