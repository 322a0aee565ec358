/*
 * Shows the service-error message: each Loaded applies the manager's current flow direction and
 * fills the text block from a resource string, while Unloaded does nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace LorneTor.LiveUpdatePage_v2.SubPage
{
    /// <summary>
    /// Interaction logic for ServiceFailedControl.xaml
    /// </summary>
    public partial class ServiceFailedControl : UserControl
    {
        private const String className = nameof(ServiceFailedControl);
        public ServiceFailedControl()
        {
            InitializeComponent();
            this.Loaded += ServiceFailedControl_Loaded;
            this.Unloaded += ServiceFailedControl_Unloaded;
        }

        private void ServiceFailedControl_Unloaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// There is no try/catch here, so an exception from the manager or resource loader
        /// propagates out of the Loaded event.
        /// </summary>
        private void ServiceFailedControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.FlowDirection = LiveUpdateManager.Instance.currentFlowDirection;
            ServiceFailedStr.Text = LiveUpdateManager.Instance.resourceLoader.GetString("LiveUpdateServiceErrBarStr");
        }
    }
}
