using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace VelraLio
{
    /// <summary>
    /// Caculate popup's Horizontal offset depends on different RenderSize and designated TargetWindow's ActualWidth
    /// </summary>
    public class CaculatePopupOffset : IMultiValueConverter
    {
        #region Convert Data from Double to Double

        /// <summary>
        /// Convert Class include parts:
        /// 1. Convert the data from TrimmedControl and Window to logical parameter
        /// 2. Return the value of Horizontal offset to LightPopup
        /// </summary>
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Offset stays 0 unless the parameter asks for right alignment.
            double horizontalOffset = 0;
            string para = (string)parameter;
            // Both inputs are unboxed directly, so each binding must deliver a double; any other
            // type throws.
            double UIControlWidth = (double)value[0];
            double windowWidth = (double)value[1];

            ReturnFinalOffset(out horizontalOffset, para, UIControlWidth, windowWidth);

            return horizontalOffset;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region Return the final fixed Horizontal Offset.
        /// <summary>
        /// Return the final fixed Horizontal Offset.
        /// </summary>
        private static void ReturnFinalOffset(out double result, string para, double UIControlWidth, double windowWidth)
        {

            result = 0;

            // When parameters states "LocateAtRight", return the difference of widths between
            // main window and UI control.
            if (para == "LocateAtRight")
            {
                // Shifts the popup so its control lines up with the right edge of the window; a
                // window 800 wide and a control 200 wide give 600. The result is negative when the
                // control is wider than the window.
                result = windowWidth - UIControlWidth;
            }

        }
        #endregion

    }
}
