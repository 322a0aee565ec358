/*
 * Binding converter that gives the width left for a CSButton's content once the button's
 * horizontal padding, and its image width and image margins when it has an image, are taken off. A
 * button with no content, a null value or any other type gives 0, and ConvertBack yields null.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace BaseUI.Control
{
    public class CSButtonContentWidthConverter : IValueConverter
    {
        #region Comverter implementation
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null produces the integer 0, not a double.
            if (value == null) { 

                return 0; 
                
            }
            // An exact type check, so subclasses of CSButton fall through to 0.
            if (value.GetType() == typeof(CSButton))
            {
                CSButton b = (CSButton)value;
                return CaculateWidth(b);
            }
            return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
        #endregion

        #region Calculate method
        private double CaculateWidth(CSButton btn)
        {
            if (btn.HasContent)
            {
                if (btn.HasImage)
                {
                    // Width 120, padding 8 + 8, image 16 and image margins 4 + 4 leave 80. A
                    // button whose Width is unset (NaN) gives NaN.
                    return btn.Width - btn.Padding.Left - btn.Padding.Right - btn.ImgWidth - btn.ImageMargin.Left - btn.ImageMargin.Right;
                }
                else
                {
                    return btn.Width - btn.Padding.Left - btn.Padding.Right;
                }
            }
            // A button without content reserves no width for it.
            return 0;
        }
        #endregion
    }
}
