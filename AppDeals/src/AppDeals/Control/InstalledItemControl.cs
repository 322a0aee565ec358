using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Markup;
using AppDeals.Utils;
using AppDeals.PageTemplate;
using GiftBox.Common;

namespace AppDeals.Control
{
    /// <summary>
    /// InstalledItemControl.xaml 的互動邏輯
    /// </summary>
    public sealed partial class InstalledItemControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InstalledItemControl"/> class.
        /// </summary>
        public InstalledItemControl()
        {
            // This control only loads its XAML and has no code-behind logic.
            this.InitializeComponent();
        }
    }
}
