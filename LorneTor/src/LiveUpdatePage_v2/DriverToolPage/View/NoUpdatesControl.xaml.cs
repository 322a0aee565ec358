/*
 * Shows the "no updates" message. On Loaded it fills the title from a localized resource and gives
 * the icon the same text as its accessible name. If the resource loader fails, the error is logged
 * instead of thrown.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace LorneTor.LiveUpdatePage_v2.DriverToolPage.View
{
    /// <summary>
    /// NoUpdatesControl.xaml 的互動邏輯
    /// </summary>
    public partial class NoUpdatesControl : UserControl
    {
        private string className = "NoUpdatesControl";
        public NoUpdatesControl()
        {
            InitializeComponent();

            // Removing first is harmless on a new instance and guarantees a single Loaded
            // subscription.
            this.Loaded -= NoUpdatesControl_Loaded;
            this.Loaded += NoUpdatesControl_Loaded;
        }

        private void NoUpdatesControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                title.Text = LiveUpdateManager.Instance.resourceLoader.GetString("uid_noUpsTxt.Text");
                // The narrator reads the icon with the same message as the visible title.
                NoDriverIcon.SetValue(System.Windows.Automation.AutomationProperties.NameProperty, title.Text);
            }
            catch(Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, "NoUpdatesControl_Loaded", ex.StackTrace);
            }
        }
    }
}
