/*
 * A bar control with a close action and a horizontally scrolling panel. A mouse-up on the close
 * button calls utm.closeDownloadedItemBar. Mouse-wheel movement over the panel becomes left or
 * right line scrolling. Exceptions in both handlers are logged at CRITICAL level.
 */
using VelraLio;
using LorneTor.LiveUpdatePage_v2.DriverToolPage.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LorneTor.LiveUpdatePage_v2.DriverToolPage.View
{
    /// <summary>
    /// DownloadBlackbar.xaml 的互動邏輯
    /// </summary>
    public partial class DownloadBlackbar : UserControl
    {
        public DownloadBlackbar()
        {
            InitializeComponent();
        }

        private void CloseBtn_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // The bar is closed through utm rather than by this control.
                LiveUpdateManager.Instance.utm.closeDownloadedItemBar();
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL,"DownloadBlackbar", ex.Message, "CloseBtn_MouseUp", ex.StackTrace, 37);
            }
        
        }

        /// <summary>
        /// A positive Delta (wheel forward, for example +120) scrolls one line left; zero or a
        /// negative Delta scrolls one line right.
        /// </summary>
        private void StackPanel_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            try
            {
                // If the sender is not a StackPanel, the cast yields null and the resulting
                // exception is caught and logged below.
                StackPanel stackPanel = sender as StackPanel;
                if (e.Delta > 0)
                {
                    // Move to left
                    stackPanel.LineLeft();
                }
                else
                {
                    // Move to right
                    stackPanel.LineRight();
                }
                // A handled preview event stops the paired MouseWheel event from reaching other
                // handlers, such as an enclosing ScrollViewer that would otherwise scroll
                // vertically.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL,"DownloadBlackbar", ex.Message, "StackPanel_PreviewMouseWheel", ex.StackTrace, 59);
            }

        }
    }
}
