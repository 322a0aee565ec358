using System.Windows.Controls;

namespace AppDeals.Control
{
    /// <summary>
    /// Progress bar of the deploy button, shown while an app downloads. The service reports no
    /// percentage to it, so it runs as a moving (indeterminate) bar.
    /// </summary>
    public class MHProgressBar : ProgressBar
    {
        public MHProgressBar()
        {
            IsIndeterminate = true;
            Height = 4;
        }
    }
}
