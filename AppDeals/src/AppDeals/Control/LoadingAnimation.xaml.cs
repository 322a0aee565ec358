/*
 * Starts the loadImgAnimation storyboard from the control's resources when the control loads and
 * stops it when the control unloads.
 */
using AppDeals.EventLog;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace AppDeals.Control
{
    /// <summary>
    /// Interaction logic for Loading.xaml
    /// </summary>
    public partial class LoadingAnimation : UserControl, IDisposable
    {
        public LoadingAnimation()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
            try
            {
                GC.SuppressFinalize(this);
            }
            catch (Exception)
            {
                
            }
        }

        private void LoadingAnimation_Loaded(object sender, RoutedEventArgs e)
        {
            // FindResource throws if the key is missing, and the cast gives null if the resource
            // is not a Storyboard.
            var sb = this.FindResource("loadImgAnimation") as Storyboard;
            sb.Begin();
        }

        private void LoadingAnimation_UnLoaded(object sender, RoutedEventArgs e)
        {
            var sb = this.FindResource("loadImgAnimation") as Storyboard;
            sb.Stop();
        }
    }
}
