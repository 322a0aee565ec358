/*
 * Multi-value converter for a popup offset: with the parameter "LocateAtRight" it subtracts the
 * first bound double from the second, with any other parameter it yields 0, and converting back is
 * not supported.
 */
using System;
using System.Windows.Data;

namespace BaseUI.Utils
{
    public class CaculatePopupOffset : System.Windows.Data.IMultiValueConverter
    {
        public object Convert(object[] value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double offset = 0;
            string mode = (string)parameter;
            double distance = (double)value[0];
            double availableWidth = (double)value[1];
            if (mode == "LocateAtRight")
            {
                // E.g. availableWidth 300 and distance 120 give an offset of 180.
                offset = availableWidth - distance;
            }
            return offset;
        }

        public object[] ConvertBack(object value, System.Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
