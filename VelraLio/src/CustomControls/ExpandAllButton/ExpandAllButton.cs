/*
 * A button with an IsExpanded flag, false by default, held as a dependency property that styles
 * and bindings can read.
 */
using System.Windows;
using System.Windows.Controls;

namespace VelraLio.CustomControls.ExpandAllButton
{
    public class ExpandAllButton : Button
    {
        #region===ClR Properties Wrappers===
        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register("IsExpanded", typeof(bool), typeof(ExpandAllButton), new PropertyMetadata(false));
        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { 
                SetValue(IsExpandedProperty, value); }
        }
        #endregion
        #region===擴充方法===
        public ExpandAllButton()
            : base()
        {
            // Keys the default style to this type, so a style defined for ExpandAllButton is
            // applied instead of Button's.
            this.DefaultStyleKey = typeof(ExpandAllButton);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
        #endregion
    }
}
