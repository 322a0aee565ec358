/*
 * Keyboard notice panel: IsAndroid chooses which keyboard image is visible and which second line
 * of text is shown, while the Loaded handler fills all texts and takes the second line from the
 * same flag, so that line matches the flag whether IsAndroid is set before or after loading. OK
 * shuts down the application.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace ScreenMirroringDialog
{
    public partial class HIDNotice : UserControl
    {
        public HIDNotice()
        {
            InitializeComponent();
        }

        //HID dialog will be shown before native phone process, xaml grid will be changed after apply connection call
        private bool _blAndroid = true;
        /// <summary>
        /// Defaults to Android when never assigned; any exception while updating the elements or
        /// looking up the string is swallowed, leaving the stored flag changed.
        /// </summary>
        public bool IsAndroid
        {
            get { return _blAndroid; }
            set
            {
                _blAndroid = value;
                try
                {
                    if (_blAndroid)
                    {
                        AndroidKeyboard.Visibility = System.Windows.Visibility.Visible;
                        iOSKeyboard.Visibility = System.Windows.Visibility.Collapsed;

                        Content2.Text = (string)FindResource("string15-41-03");
                    }
                    else
                    {
                        AndroidKeyboard.Visibility = System.Windows.Visibility.Collapsed;
                        iOSKeyboard.Visibility = System.Windows.Visibility.Visible;

                        Content2.Text = (string)FindResource("string15-41-04");

                    }
                }
                catch(Exception ex)
                {

                }
            }
        }

        private void HIDNotice_Loaded(object sender, RoutedEventArgs e)
        {
            TitleName.Text = (string)FindResource("string15-41-01");
            Content1.Text = (string)FindResource("string15-41-02");
            // Recomputed here from the field so a value assigned before Loaded keeps its text.
            Content2.Text = _blAndroid ? (string)FindResource("string15-41-03") : (string)FindResource("string15-41-04");

            OKBtn.Content = (string)FindResource("string15-21-25");
        }

        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }
    }
}
