using System.Windows.Controls;

namespace LorneTor.LiveUpdatePage_v2.Controls
{
    /// <summary>
    /// Page-sized busy indicator, shown over a page while its view model loads.
    /// </summary>
    public partial class PageLoadingAanimation : UserControl
    {
        public PageLoadingAanimation()
        {
            InitializeComponent();
        }
    }
}
