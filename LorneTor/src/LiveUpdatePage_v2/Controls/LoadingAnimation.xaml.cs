using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace LorneTor.LiveUpdatePage_v2.Controls
{
    /// <summary>
    /// Small spinning busy icon, shown next to a button while its work runs. It spins only while
    /// the control is loaded.
    /// </summary>
    public partial class LoadingAnimation : UserControl
    {
        public LoadingAnimation()
        {
            InitializeComponent();
        }

        private void LoadingAnimation_Loaded(object sender, RoutedEventArgs e)
        {
            (this.FindResource("loadImgAnimation") as Storyboard)?.Begin(this, true);
        }

        private void LoadingAnimation_Unloaded(object sender, RoutedEventArgs e)
        {
            (this.FindResource("loadImgAnimation") as Storyboard)?.Stop(this);
        }
    }
}
