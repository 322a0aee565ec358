/*
 * Code-behind for the Dropbox page: it sets window-size breakpoints before building the UI and
 * binds to the app's main page view model. It also hides the root panel background on narrow
 * widths, and copies password-field edits into the current DropboxPageViewModel's form data.
 */
using System.Windows;
using VelraLio.CustomControls.PasswordField;
using VelraLio.CustomControls.TextField;
using RalraLor.CydaVia;
using RalraLor.Common;
using RalraLor.Common.UIComponents;
using static RalraLor.Common.LoopbackManager.LoopbackManager;
using Windows.Foundation.Metadata;

namespace RalraLor.Dropbox
{
    public partial class DropboxPage
    {
        private System.Windows.Media.Brush savedBackground;

        public DropboxPage()
        {
            // Set before InitializeComponent so the converter's thresholds are already in place
            // when the XAML loads.
            WindowSizeConverter.LargeState = 830;
            WindowSizeConverter.MediumState = 825;
            InitializeComponent();
            this.DataContext = CalveVioApp.Instance.MainPageViewModel;
        }

        private void DropboxWindow_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void DropboxWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The background is cleared below 825 and restored when the page widens again.
            if (this.ActualWidth < 825)
            {
                // The saved brush is replaced only by a non-null background, so repeated narrow
                // resizes keep the original brush.
                if (RootPanel.Background != null)
                    savedBackground = RootPanel.Background;
                RootPanel.Background = null;

            }
            else if (RootPanel.Background == null && savedBackground != null)
                RootPanel.Background = savedBackground;
        }

        /// <summary>
        /// PasswordField has no bindable Password, so each change is copied into its form entry.
        /// </summary>
        private void PasswordField_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // The cast assumes the current navigatable is a DropboxPageViewModel; any other type
            // throws InvalidCastException.
            var formDataSet = ((DropboxPageViewModel)CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable).FormDataSet;
            // Any sender other than PasswordBox is treated as the confirmation field.
            formDataSet[sender == PasswordBox ? "Password" : "ComfirmPassword"].Data = ((PasswordField)sender).Password;
        }
    }
}
