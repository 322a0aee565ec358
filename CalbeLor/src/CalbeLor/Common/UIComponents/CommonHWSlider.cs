using System.Windows.Controls;

namespace CalbeLor.Common.UIComponents
{
    /// <summary>
    /// The page's sliders (LUT scale, Splendid manual and eye care, desktop LED).
    /// </summary>
    public class CommonHWSlider : Slider
    {
    }
}
