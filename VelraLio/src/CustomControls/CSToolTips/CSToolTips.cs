/*
 * A tooltip that carries a ContentText string as a dependency property, so bindings and templates
 * can read it.
 */
using System.Windows;
using System.Windows.Controls;

namespace VelraLio.CustomControls.CSToolTips
{
    public class CSToolTips : ToolTip
    {
        /// <summary>
        /// The empty-string default means an unset tooltip returns "" from the getter, not null.
        /// </summary>
        public static readonly DependencyProperty ContentTextProperty = DependencyProperty.Register("ContentText", typeof(string), typeof(CSToolTips), new PropertyMetadata(string.Empty));
        #region===CLR Properties Wrappers===
        public string ContentText
        {
            get
            {
                return (string)GetValue(ContentTextProperty);
            }
            set
            {
                SetValue(ContentTextProperty, value);
            }
        }
        #endregion
    }
}
