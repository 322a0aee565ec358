/*
 * Shows a loading animation with a caption whose text and visibility are bindable dependency
 * properties. The storyboard under one key in the control's own resources starts when the control
 * loads and stops when it unloads, so it runs only while the control is in a live visual tree.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace BaseUI.Control
{
    /// <summary>
    /// LoadingView.xaml 的互動邏輯
    /// </summary>
    public sealed partial class LoadingView : UserControl
    {
        /// <summary>
        /// Registered under the name LoadingTextContent to match the CLR wrapper; until it is set,
        /// the caption reads "NAN".
        /// </summary>
        public static readonly DependencyProperty LoadingTextProperty = DependencyProperty.Register("LoadingTextContent", typeof(string), typeof(LoadingView), new PropertyMetadata("NAN"));
        /// <summary>
        /// Empty metadata makes the default Visibility.Visible, the enum's zero value.
        /// </summary>
        public static readonly DependencyProperty LoadingTextVisibilityProperty = DependencyProperty.Register("LoadingTextVisibility", typeof(Visibility), typeof(LoadingView), new PropertyMetadata());

        public LoadingView()
        {
            this.InitializeComponent();
        }

        public string LoadingTextContent
        {
            get { return (string)GetValue(LoadingTextProperty); }
            set { SetValue(LoadingTextProperty, value); }
        }


        public Visibility LoadingTextVisibility
        {
            get { return (Visibility)GetValue(LoadingTextVisibilityProperty); }
            set { SetValue(LoadingTextVisibilityProperty, value); }
        }

        private void LoadingViewControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Needs a Storyboard stored under this key in the control's own Resources; otherwise
            // sb is null here.
            var sb = this.Resources["PRingImgAnimationKey"] as Storyboard;//宣告資源中的StoryBoard动画资源
            sb.Begin();//动画执行
        }

        private void LoadingViewControl_Unloaded(object sender, RoutedEventArgs e)
        {
            var sb = this.Resources["PRingImgAnimationKey"] as Storyboard;//宣告資源中的StoryBoard动画资源
            sb.Stop();//动画停止
        }
    }
}
