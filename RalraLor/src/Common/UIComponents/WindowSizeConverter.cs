/*
 * Binding converter that maps a width value to a size bucket: above LargeState gives 1, above
 * MediumState gives 2, above NarrowState gives 3, otherwise null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
namespace RalraLor.Common.UIComponents
{
    public class WindowSizeConverter : IValueConverter
    {
        /// <summary>
        /// These thresholds are static and writable, so changing one affects every converter
        /// instance.
        /// </summary>
        public static int LargeState = 830;
        public static int MediumState = 825;
        public static int NarrowState =0;    
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            if (value == null)
            {
                // A null input gives false rather than a bucket number.
                return false;
            }
            double intValue;
            // try switching to a number
            var successful = double.TryParse(value.ToString(), out intValue);
            // Parsing uses the thread's culture, not the culture argument, and text that is not a
            // number throws.
            if (!successful)
            {
                throw new InvalidOperationException("The value could not be converted to an integer");
            }
            // The tests run from largest to smallest, so 828 fails the first, passes the second
            // and gives 2.
            if (intValue > LargeState) return 1;
            if (intValue > MediumState) return 2;
            if (intValue > NarrowState)
            {
                return 3;

            }
            // Zero and negative widths fall through to null.
            return null;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
