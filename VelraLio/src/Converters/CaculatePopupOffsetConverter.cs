/*
 * Computes a horizontal popup offset from two bound widths, the control first and the boundary
 * second. With the parameter "LocateAtRight", the control's right edge lines up with the
 * boundary's right edge; any other parameter gives 0.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace VelraLio.Converters
{
    public class CaculatePopupOffsetConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double result = 0;

            string pattern = (string)parameter;
            double controlWidth = (double)value[0];
            double boundaryWidth = (double)value[1];

            if (pattern == "LocateAtRight")
            {
                // Example: a control 120 wide inside a boundary 300 wide gives 180. A control
                // wider than its boundary gives a negative offset.
                result = boundaryWidth - controlWidth;
            }

            return result;
        }
        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
