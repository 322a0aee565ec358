/*
 * A tab item with a marker whose visibility and text are dependency properties. The marker is
 * hidden by default and its text defaults to "N". enableNewestMark and disableNewestMark switch
 * the marker between Visible and Collapsed and report whether the set succeeded. The constructor
 * points DefaultStyleKey at this type, so a style keyed by CustomTabItem supplies the look.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace VelraLio.CustomControls.CustomTabItem
{
    public class CustomTabItem : TabItem
    {
        #region===Static DependencyProperty===  
        /// <summary>
        /// Starts Collapsed, so the marker stays hidden and takes no space until enableNewestMark
        /// runs.
        /// </summary>
        public static readonly DependencyProperty N_markVisibilityProperty = DependencyProperty.Register("N_markVisibility", typeof(Visibility), typeof(CustomTabItem), new PropertyMetadata(Visibility.Collapsed));
        public static readonly DependencyProperty N_markTextProperty = DependencyProperty.Register("N_markText", typeof(string), typeof(CustomTabItem), new PropertyMetadata("N"));
        #endregion
        #region===CLR Properties Wrappers===  
        public Visibility N_markVisibility
        {
            get { return (Visibility)GetValue(N_markVisibilityProperty); }
            set { SetValue(N_markVisibilityProperty, value); }
        }
        public string N_markText
        {
            get { return (string)GetValue(N_markTextProperty); }
            set
            {
                SetValue(N_markTextProperty, value);
            }
        }
        #endregion
        #region===CLR Methods===
        /// <summary>
        /// Returns true once the value is set. If SetValue throws, for example when called from a
        /// thread other than the control's dispatcher thread, the message goes to the console and
        /// false is returned.
        /// </summary>
        public bool enableNewestMark()
        {
            try
            {
                this.N_markVisibility = Visibility.Visible;
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return false;
        }
        /// <summary>
        /// Mirror of enableNewestMark. Collapsed removes the marker from layout as well as hiding
        /// it.
        /// </summary>
        public bool disableNewestMark()
        {
            try
            {
                this.N_markVisibility = Visibility.Collapsed;
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return false;
        }
        #endregion
        #region===擴充方法===
        public CustomTabItem()
            : base()
        {
            // Without this line the control would pick up the plain TabItem style instead of one
            // keyed by CustomTabItem.
            this.DefaultStyleKey = typeof(CustomTabItem);
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
        #endregion
    }
}
