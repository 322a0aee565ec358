using System.Windows;
using System.Windows.Controls;

namespace Display
{
    /// <summary>
    /// Interaction logic for DialogWindow.xaml
    /// </summary>
    public partial class DialogWindow : Window
    {
        /// <summary>
        /// Hosts a single Frame named DlgFrame, into which dialog content is loaded.
        /// </summary>
        public DialogWindow()
        {
            InitializeComponent();
        }
    }
}
