/*
 * Declares three nested delegate types that give callback signatures for the CustomerSupportRoot
 * control.
 */
namespace CustomerSupport
{
    /// <summary>
    /// Logic interaction for CustomerSupportRoot.xaml
    /// </summary>
    public partial class CustomerSupportRoot : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Received data arrives as a single JSON string.
        /// </summary>
        public delegate void EventHandlerReceiveProductsData(string jsonReceiveData);
        public delegate void EventHandlerReceiveUserProfileData();
        public delegate bool EventHandleBackFromSwith();
    }
}
