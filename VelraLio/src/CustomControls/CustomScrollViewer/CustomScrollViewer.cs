using System.Windows.Controls;

namespace VelraLio.CustomControls.CustomScrollViewer
{
    /// <summary>
    /// The shared scroll viewer of the plugins. Callers use only ScrollViewer members
    /// (Content, VerticalScrollBarVisibility, ScrollChanged, ScrollToVerticalOffset), and it
    /// keeps the ScrollViewer style and template, since it does not set its own DefaultStyleKey.
    /// </summary>
    public class CustomScrollViewer : ScrollViewer
    {
    }
}
