/*
 * A user control for the Android panel. On load it fills its texts from resources and starts or
 * stops a ring animation according to its visibility at that moment. SetPairingCode replaces the
 * notice and progress parts with a pairing code, and the OK button shuts down the whole
 * application.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace ScreenMirroringDialog
{
    /// <summary>
    /// PCControl_Android.xaml 
    /// </summary>
    public partial class PCControl_Android : UserControl
    {
        /// <summary>
        /// Defaults to Visible, but the Loaded handler collapses it.
        /// </summary>
        public static readonly DependencyProperty CancelBtnVisibilityProperty =DependencyProperty.Register("CancelBtnVisibility", typeof(Visibility), typeof(PCControl_Android), new PropertyMetadata(Visibility.Visible));


        public Visibility CancelBtnVisibility
        {
            get
            {
                return (Visibility)GetValue(CancelBtnVisibilityProperty);
            }
            set
            {
                SetValue(CancelBtnVisibilityProperty, value);
            }
        }

        public PCControl_Android()
        {
            InitializeComponent();
        }

        private void PCControl_Android_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            CancelBtnVisibility = Visibility.Collapsed;
            // Texts come from the language dictionary merged into the application resources.
            TitleName.Text = (string)FindResource("PCControl_Title");
            Content1.Text = (string)FindResource("PCControl_Content1");
            Content2.Text = (string)FindResource("PCControl_Android_Content2");
            LoadingTextName.Text = (string)FindResource("PCControl_Loading");
            OKBtn.Content = (string)FindResource("string15-21-25");
            // Visibility is read only when Loaded fires, so a panel shown later by SetUILayout
            // does not start the animation from here.
            if (this.Visibility == Visibility.Visible)
            {
                Storyboard PRingImgAnimation = this.FindResource("PRingImgAnimation") as Storyboard;
                PRingImgAnimation.Begin();
            }
            else
            {
                Storyboard PRingImgAnimation = this.FindResource("PRingImgAnimation") as Storyboard;
                PRingImgAnimation.Stop();
            }
        }

        /// <summary>
        /// PCControl calls this for BTPairing while this panel is visible, hiding the notice and
        /// progress parts so only the code shows.
        /// </summary>
        public void SetPairingCode(string Code)
        {
            Notice.Visibility = Visibility.Collapsed;
            Progressing.Visibility = Visibility.Collapsed;
            PairingCode.Visibility = Visibility.Visible;
            PinCodeTextBlock.Text = Code;
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {

        }

        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            // Shutdown ends the whole application, not just this panel or its window.
            Application.Current.Shutdown();
        }
    }
}
