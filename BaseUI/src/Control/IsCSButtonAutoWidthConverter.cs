using System;
using System.Windows.Data;
using System.Globalization;

namespace BaseUI.Control
{
    public class IsCSButtonAutoWidthConverter : IValueConverter
    {
        #region Convetor implementation
        /// <summary>
        /// A button counts as sizing itself only when both Width (NaN) and MaxWidth (infinity) are unset; null
        /// and other types also give true.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return true;
            }
            if (value.GetType() == typeof(CSButton))
            {
                CSButton b = (CSButton)value;
                if (!double.IsNaN(b.Width) || !double.IsPositiveInfinity(b.MaxWidth))
                {
                    return false;
                }
            }
            return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
        #endregion


    }
}
