/*
 * Shows and hides a mask overlay whose text is a localized reboot message. Both calls queue their
 * work on the control's dispatcher at Send priority, so they can be called from any thread. An
 * exception raised while changing the UI is logged rather than passed to the caller.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using AppDeals.Resources;
using AppDeals.Utils;

namespace AppDeals.Control
{
    public partial class NoRpcControl : UserControl, IDisposable
    {
        /// <summary>
        /// 建構子
        /// </summary>
        public NoRpcControl()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 顯示
        /// </summary>
        public void Show()
        {
            // The UI culture is set on the calling thread before the resource is read, so the text
            // is looked up in Resource.Culture even when Show runs off the UI thread. The string
            // is captured here and only assigned inside the queued action.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(Resource.Culture.ToString());
            string rebootText = Resource.IDS_FuncErrInform_Reboot;

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    MaskText.Text = rebootText;
                    this.Visibility = Visibility.Visible;
                }
                catch (Exception ex)
                {
                    MiscUtils.WriteUnhandleExceptionLog(ex, "Dispatcher", "Show");

                }
            }), DispatcherPriority.Send);
        }

        /// <summary>
        /// 隱藏
        /// </summary>
        public void Hide()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    this.Visibility = Visibility.Collapsed;
                }
                catch (Exception ex)
                {
                    MiscUtils.WriteUnhandleExceptionLog(ex, "Dispatcher", "Hide");
                }
            }), DispatcherPriority.Send);
        }
    }
}
