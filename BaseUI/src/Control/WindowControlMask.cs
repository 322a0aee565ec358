/*
 * Keeps a borderless, transparent window laid over a given element of the application's main
 * window. Moves and resizes of the main window, the mask becoming visible, its first render, and
 * mouse or key input on it all call Relocation. Relocation copies the element's screen position
 * and size onto the window. The main-window handlers are removed when the mask closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BaseUI.Control
{
    /// <summary>
    /// WindowControlMask.xaml 的互動邏輯
    /// </summary>
    public partial class WindowControlMask : Window
    {
        private FrameworkElement attachedControl;

        /// <summary>
        /// Kept so Closed detaches from the same window the constructor subscribed to, even if
        /// Application.Current.MainWindow changes meanwhile.
        /// </summary>
        private Window mainWindow;

        public WindowControlMask(FrameworkElement attachedCtrl)
        {
            InitializeComponent();
            WindowStyle = WindowStyle.None;
            // As an owned window, the mask stays above the main window and minimizes with it.
            Owner = Application.Current.MainWindow;
            Topmost = false;
            ResizeMode = ResizeMode.NoResize;
            AllowsTransparency = true;
            ShowInTaskbar = false;

            attachedControl = attachedCtrl;
            mainWindow = Application.Current.MainWindow;
            mainWindow.LocationChanged += MainWindow_LocationChanged;
            mainWindow.SizeChanged += MainWindow_SizeChanged;
            Closed += WindowControlMask_Closed;
            PreviewMouseMove += WindowControlMask_PreviewMouseMove;
            PreviewMouseDown += WindowControlMask_PreviewMouseDown;
            PreviewKeyDown += WindowControlMask_PreviewKeyDown;
            IsVisibleChanged += WindowControlMask_IsVisibleChanged;
        }

        private void WindowControlMask_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                Relocation();
            }
        }

        /// <summary>
        /// Wired in the XAML: places the mask once its first frame is drawn.
        /// </summary>
        private void WindowControlMask_ContentRendered(object sender, EventArgs e)
        {
            Relocation();
        }

        private void MainWindow_LocationChanged(object sender, EventArgs e)
        {
            Relocation();
        }

        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Relocation();
        }

        private void WindowControlMask_Closed(object sender, EventArgs e)
        {
            mainWindow.LocationChanged -= MainWindow_LocationChanged;
            // Without this, the main window's events would keep the closed mask referenced and
            // keep calling Relocation on it.
            mainWindow.SizeChanged -= MainWindow_SizeChanged;
        }

        private void WindowControlMask_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Relocation();
        }

        private void WindowControlMask_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Relocation();
        }

        private void WindowControlMask_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            Relocation();
        }

        private void Relocation()
        {
            try
            {
                var source = PresentationSource.FromVisual(this);
                // Before the mask has a window handle there is no PresentationSource, so placement
                // waits for a later event.
                if (source != null)
                {
                    Point p = attachedControl.PointToScreen(new Point(0, 0));
                    // PointToScreen returns device pixels, but Top and Left take
                    // device-independent units; at 150% scaling, a screen point of (300, 150)
                    // becomes (200, 100).
                    Point relativePoint = source.CompositionTarget.TransformFromDevice.Transform(p);
                    Top = relativePoint.Y;
                    Left = relativePoint.X;
                    Width = attachedControl.ActualWidth;
                    Height = attachedControl.ActualHeight;
                }
            }
            catch (Exception) { }
        }
    }
}
