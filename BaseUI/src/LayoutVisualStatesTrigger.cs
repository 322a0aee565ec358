/*
 * Switches a FrameworkElement between named visual states as its width crosses thresholds. The
 * constructor copies optional width and state-name arrays over the defaults. TriggerInSizeChanged,
 * attached as a SizeChanged handler, picks the first threshold the new width exceeds and goes to
 * the matching state only when it differs from the last one applied.
 */
using System.Windows;

namespace BaseUI
{
    public class LayoutVisualStatesTrigger
    {
        public LayoutVisualStatesTrigger(int[] triggerWidths = null, string[] layoutTypes = null)
        {
            // A null or empty array keeps its default. Each array is replaced independently, so
            // layoutTypes must be at least as long as triggerWidths.
            if (triggerWidths != null && triggerWidths.Length > 0)
            {
                this.triggerWidths = new int[triggerWidths.Length];
                for (int i = 0; i < triggerWidths.Length; i++)
                {
                    this.triggerWidths[i] = triggerWidths[i];
                }
            }
            if (layoutTypes != null && layoutTypes.Length > 0)
            {
                this.layoutTypes = new string[layoutTypes.Length];
                for (int i = 0; i < layoutTypes.Length; i++)
                {
                    this.layoutTypes[i] = layoutTypes[i];
                }
            }
        }
        /// <summary>
        /// 依据资源功能区的大小切换状态
        /// </summary>
        public void TriggerInSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.WidthChanged)
            {
                FrameworkElement FE = sender as FrameworkElement;
                if (FE != null)
                {
                    // Widths are tested in order, so they must descend. With the defaults, a width
                    // of 800 fails 1600 and passes 640, giving Normal.
                    for(int i = 0; i < triggerWidths.Length; i++)
                    {
                        if(e.NewSize.Width > triggerWidths[i])
                        {
                            if(curLayoutType != layoutTypes[i])
                            {
                                VisualStateManager.GoToElementState(FE, layoutTypes[i], false);
                                curLayoutType = layoutTypes[i];
                            }
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Starts as "NONE", so the first width change that matches a threshold applies a state.
        /// </summary>
        string curLayoutType = "NONE";
        private int[] triggerWidths = new int[] { 1600, 640, 0 };
        private string[] layoutTypes = new string[] { "Full", "Normal", "Narrow" };
    }
}
