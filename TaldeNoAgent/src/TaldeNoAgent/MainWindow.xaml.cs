using System.Windows;

namespace TaldeNoAgent
{
    /// <summary>
    /// Window created when the app is started by a toast click (-ToastActivated); it is not shown,
    /// the work is done in NotificationActivatorManager.OnActivated.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
