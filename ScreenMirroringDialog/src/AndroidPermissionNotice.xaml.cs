/*
 * Shows a permission notice whose title, body and button texts are looked up from the merged
 * language dictionary when the control loads; pressing OK shuts down the whole application.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace ScreenMirroringDialog
{
    public partial class AndroidPermissionNotice : UserControl
    {
        public AndroidPermissionNotice()
        {
            InitializeComponent();
        }        

        private void PCControl_AndroidPermissionNotice_Loaded(object sender, RoutedEventArgs e)
        {
            // The texts are set on Loaded, which comes after App.Application_Startup has already
            // merged the language file.
            TitleName.Text = (string)FindResource("string15-31-52");
            Content.Text = (string)FindResource("string15-41-08");

            OKBtn.Content = (string)FindResource("string15-31-76");
        }

        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }
    }
}
