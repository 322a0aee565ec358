/*
 * Overlay window that keeps itself laid over one control of the main window. It is borderless,
 * transparent, owned by the main window and hidden from the taskbar. Relocation copies the
 * control's screen position and size onto the window. It reruns when the main window moves or
 * resizes, when the mask becomes visible, and on each mouse move, mouse press or key press over
 * the mask.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Point = System.Windows.Point;
using Color = System.Windows.Media.Color;
using CustomerSupport.Utils;
using CydaVia;
using System.Windows.Input;

namespace CustomerSupport.Dialog
{
    /// <summary>
    /// WindowControlMask.xaml 的互動邏輯
    /// </summary>
    public partial class WindowControlMask : Window
    {
        FrameworkElement attachedControl = null;

        public WindowControlMask(FrameworkElement attachedCtrl)
        {
            InitializeComponent();
            WindowStyle = WindowStyle.None;
            Owner = Application.Current.MainWindow;
            Topmost = false;
            ResizeMode = ResizeMode.NoResize;
            // WindowStyle is set to None above because WPF allows a transparent window only
            // without a standard frame, and both must be set before the window is shown.
            AllowsTransparency = true;
            ShowInTaskbar = false;
            attachedControl = attachedCtrl;

            Application.Current.MainWindow.LocationChanged += (innerSender, innerArgs) =>
            {
                Relocation();
            };

            Application.Current.MainWindow.SizeChanged += (sender, e) =>
            {
                Relocation();
            };

            PreviewMouseMove += WindowControlMask_PreviewMouseMove;
            PreviewMouseDown += WindowControlMask_PreviewMouseDown;
            PreviewKeyDown += WindowControlMask_PreviewKeyDown;
            IsVisibleChanged += WindowControlMask_IsVisibleChanged;
        }

        private void WindowControlMask_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the change to visible is handled; hiding leaves the position as it was.
            if ((Boolean)e.NewValue == true)
            {
                Relocation();
            }
        }

        private void WindowControlMask_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            Relocation();
        }
        private void WindowControlMask_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Relocation();
        }
        private void WindowControlMask_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Relocation();
        }

        private void Relocation()
        {
            try
            {
                PresentationSource source = PresentationSource.FromVisual(this);
                // FromVisual is null until the window has a presentation source, so calls made
                // before it is shown change nothing.
                if (source != null)
                {
                    System.Windows.Point p = attachedControl.PointToScreen(new Point(0, 0));
                    // PointToScreen returns device pixels, but Top and Left are device-independent
                    // units; at 150% scaling a control at pixel (300, 150) puts the window at
                    // (200, 100).
                    System.Windows.Point relativePoint = source.CompositionTarget.TransformFromDevice.Transform(p);
                    Top = relativePoint.Y;
                    Left = relativePoint.X;
                    Width = attachedControl.ActualWidth;
                    Height = attachedControl.ActualHeight;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
