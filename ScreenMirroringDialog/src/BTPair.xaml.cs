/*
 * Bluetooth result panel: assigning Layout picks the success or failure icon and fills the title,
 * body and OK button with localized strings for that dialog type. For the setup-failure type it
 * also reads Data as a numeric error code to choose a more specific message. The icon and
 * Cancel-button visibilities are dependency properties, so WPF change notification applies to
 * them, and the Loaded handler collapses the Cancel button. OK shuts down the application.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace ScreenMirroringDialog
{
    /// <summary>
    /// BTPair.xaml 的互動邏輯
    /// </summary>
    public partial class BTPair : UserControl
    {
        public BTPair()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Defaults to None, which matches no case in the Layout setter.
        /// </summary>
        public static readonly DependencyProperty LayoutProperty = DependencyProperty.Register("Layout", typeof(PCControl.DialogType), typeof(BTPair), new PropertyMetadata(PCControl.DialogType.None));
        public static readonly DependencyProperty CancelBtnVisibilityProperty = DependencyProperty.Register("CancelBtnVisibility", typeof(Visibility), typeof(BTPair), new PropertyMetadata(Visibility.Visible));
        public static readonly DependencyProperty SuccessIconVisibilityProperty = DependencyProperty.Register("SuccessIconVisibility", typeof(Visibility), typeof(BTPair), new PropertyMetadata(Visibility.Collapsed));
        public static readonly DependencyProperty FailIconVisibilityProperty = DependencyProperty.Register("FailIconVisibility", typeof(Visibility), typeof(BTPair), new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Read only by the BTSetupConnectionFail branch, at the moment Layout is assigned;
        /// changing Data afterwards does not redo the message.
        /// </summary>
        public string Data { get; set; }
        

        private void BTPair_Loaded(object sender, RoutedEventArgs e)
        {         
            // Overrides the Visible default each time the control loads.
            CancelBtnVisibility = Visibility.Collapsed;
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {

        }

        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            //[re-design BT dialog] Close dialog when clicking OK
            Application.Current.Shutdown();
        }

        public PCControl.DialogType Layout
        {
            get { return (PCControl.DialogType)GetValue(LayoutProperty); }
            // The switch runs only when this CLR setter is called; XAML or bindings that set
            // LayoutProperty directly through SetValue skip it.
            set
            {
                SetValue(LayoutProperty, value);
                
                // Types without a case, such as HIDNotice or AndroidPermissionNotice, leave the
                // icons and texts as they were.
                switch(value)
                {
                    case (PCControl.DialogType.BT_Connect_Success):
                        {
                            SuccessIconVisibility = Visibility.Visible;
                            FailIconVisibility = Visibility.Collapsed;

                            TitleName.Text = (string)FindResource("string15-34-08");
                            ContentName.Text = (string)FindResource("string15-34-09");
                            OKBtn.Content = (string)FindResource("string15-21-25");
                            break;
                        }
                    case (PCControl.DialogType.BT_Connect_Fail):
                        {
                            SuccessIconVisibility = Visibility.Collapsed;
                            FailIconVisibility = Visibility.Visible;

                            TitleName.Text = (string)FindResource("string15-24-17");
                            ContentName.Text = (string)FindResource("string15-25-60");
                            OKBtn.Content = (string)FindResource("string15-27-110");
                            break;
                        }
                    case (PCControl.DialogType.BTSetupConnectionSuccess):
                        {
                            SuccessIconVisibility = Visibility.Visible;
                            FailIconVisibility = Visibility.Collapsed;

                            // This layout shows only the success icon and the OK button; title and
                            // body are cleared.
                            TitleName.Text = string.Empty;
                            ContentName.Text = string.Empty;
                            OKBtn.Content = (string)FindResource("string15-21-25");
                            break;
                        }
                    case(PCControl.DialogType.BTSetupConnectionFail):
                        {
                            SuccessIconVisibility = Visibility.Collapsed;
                            FailIconVisibility = Visibility.Visible;

                            // Title and button are set before the try, so they stay even if
                            // parsing Data fails.
                            TitleName.Text = (string)FindResource("string15-25-59");
                            OKBtn.Content = (string)FindResource("string5-34-1");

                            try
                            {
                                // Generic failure text first; the checks below replace it only for
                                // recognised codes.
                                ContentName.Text = (string)FindResource("string15-20-14");
                                if (!string.IsNullOrEmpty(Data))
                                {
                                    // Non-numeric Data throws FormatException here, which the
                                    // empty catch absorbs, leaving the generic text.
                                    int _errorType = Convert.ToInt32(Data);
                                    // Six is matched exactly before the bit tests, although it has
                                    // both the 0x02 and 0x04 bits set.
                                    if (_errorType == 6)
                                    {
                                        //No bounding information or connection timeout
                                        ContentName.Text = (string)FindResource("string15-48-03");
                                        TitleName.Text = (string)FindResource("string15-49-5");
                                    }
                                    else if ((_errorType & 0x02) == 0x02)
                                    {
                                        //The device might go to sleep or go out of the location. 
                                        ContentName.Text = (string)FindResource("string15-48-02");
                                        // This branch is reached for any value other than 6 with
                                        // bit 0x02 set, e.g. 3 (3 & 2 = 2) or 7; bit 0x04 is
                                        // tested only when this bit is clear.
                                        TitleName.Text = (string)FindResource("string15-49-4");
                                    }
                                    else if ((_errorType & 0x04) == 0x04)
                                    {
                                        //Please make sure that the browser is enabled on your PC. 
                                        ContentName.Text = (string)FindResource("string15-48-01");
                                        // Reached for values with bit 0x04 but not 0x02, e.g. 4 or
                                        // 5 (5 & 2 = 0, 5 & 4 = 4); values such as 1 or 8 match
                                        // neither test and keep the generic text.
                                        TitleName.Text = (string)FindResource("string15-49-3");
                                    }

                                }
                            }
                            catch(Exception ex)
                            {

                            }
                            break;
                        }
                    case (PCControl.DialogType.BTRadioOff):
                        {
                            // Radio-off is shown with the failure icon and the same OK caption as
                            // BT_Connect_Fail.
                            SuccessIconVisibility = Visibility.Collapsed;
                            FailIconVisibility = Visibility.Visible;

                            TitleName.Text = (string)FindResource("string5-39");
                            ContentName.Text = (string)FindResource("string15-22-5");
                            OKBtn.Content = (string)FindResource("string15-27-110");
                            break;
                        }               
                }
            }
        }

        public Visibility CancelBtnVisibility
        {
            get { return (Visibility)GetValue(CancelBtnVisibilityProperty); }
            set { SetValue(CancelBtnVisibilityProperty, value); }
        }

        public Visibility SuccessIconVisibility
        {
            get { return (Visibility)GetValue(SuccessIconVisibilityProperty); }
            set { SetValue(SuccessIconVisibilityProperty, value); }
        }

        public Visibility FailIconVisibility
        {
            get { return (Visibility)GetValue(FailIconVisibilityProperty); }
            set { SetValue(FailIconVisibilityProperty, value); }
        }
    }
}
