/*
 * Shows a loading ring with a localized caption. Begin sets the thread's UI culture and the
 * caption text, then queues starting the PRingImgAnimation storyboard and making the control
 * visible. Stop queues stopping the storyboard and collapsing the control. Both queue their work
 * on the control's dispatcher at Send priority, and any exception there is logged instead of
 * propagating.
 */
using AppDeals.EventLog;
using System;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace AppDeals.Control
{
    /// <summary>
    /// Interaction logic for LoadingControl.xaml
    /// </summary>
    public sealed partial class LoadingControl : UserControl, IDisposable
    {
        public LoadingControl()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
            System.GC.SuppressFinalize(this);
        }

        public void Begin()
        {
            // Matches the thread's UI culture to Resource.Culture before the caption is read
            // below.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(AppDeals.Resources.Resource.Culture.ToString());
            Loading.Text = AppDeals.Resources.Resource.Loading;
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    var sb = this.FindResource("PRingImgAnimation") as Storyboard;
                    // Passing true makes the storyboard controllable, which Stop(this) needs to
                    // stop it later.
                    sb.Begin(this, true);

                    this.Visibility = System.Windows.Visibility.Visible;
                }
                catch (Exception ex)
                {
                    AppDeals.Utils.MiscUtils.WriteUnhandleExceptionLog(ex, "Dispatcher", "Begin");
                }
            }), System.Windows.Threading.DispatcherPriority.Send);
        }

        public void Stop()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    var sb = this.FindResource("PRingImgAnimation") as Storyboard;
                    sb.Stop(this);

                    this.Visibility = System.Windows.Visibility.Collapsed;
                }
                catch(Exception ex)
                {
                    AppDeals.Utils.MiscUtils.WriteUnhandleExceptionLog(ex, "Dispatcher", "Stop");
                }
            }), System.Windows.Threading.DispatcherPriority.Send);
        }
    }
}
