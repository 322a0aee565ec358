/*
 * A WPF page with two buttons that reports which one was pressed as an integer code through a
 * delegate its owner assigns, and follows the application-wide right-to-left setting when it is
 * built.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Display
{
    /// <summary>
    /// FactoryResetInform.xaml 的互動邏輯
    /// </summary>
    public partial class FactoryResetInform : Page
    {
        public FactoryResetInform()
        {
            InitializeComponent();

            // The direction is read once in the constructor, so a later change to
            // MainWindow.g_FlowDirect does not reach a page that already exists.
            if (MainWindow.g_FlowDirect == FlowDirection.RightToLeft)
            {
                this.FlowDirection = FlowDirection.RightToLeft;
            }
        }

        public delegate void BtnClickDelegate(int btnType);
        /// <summary>
        /// Assigned by the page's owner: the first button passes 0 and CancelBtn passes 1; while
        /// unset, clicks do nothing.
        /// </summary>
        public BtnClickDelegate BtnClickEvent;

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BtnClickEvent?.Invoke(0);
            }
            catch (Exception exc)
            {
                // Exceptions thrown by the owner's handler are logged here rather than passed on
                // to WPF.
                Log.LogManager.Log("Message = " + exc.Message + ", StackTrace = " + exc.StackTrace, Log.LogManager.LogLevel.Exception, "Button_Click");
            }
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BtnClickEvent?.Invoke(1);
            }
            catch (Exception exc)
            {
                Log.LogManager.Log("Message = " + exc.Message + ", StackTrace = " + exc.StackTrace, Log.LogManager.LogLevel.Exception, "CancelBtn_Click");
            }
        }
    }
}
