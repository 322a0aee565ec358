/*
 * Builds a relative image Uri by using the bound string as a format pattern. Slot {0} is filled
 * with this assembly's name and slot {1} with the converter parameter. Converting back returns the
 * Uri text.
 */
using System;
using System.Windows.Data;
using System.Reflection;
using System.Windows;

namespace VelraLio.Converters
{
    [ValueConversion(typeof(string), typeof(Uri))]
    public class ImageUriConverter : IValueConverter
    {
        /// <summary>
        /// Read by reflection once, when the type is first used, and shared by every converter
        /// instance.
        /// </summary>
        static string assemblyName = Assembly.GetExecutingAssembly().GetName().Name;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string s = value as string;

            string frontAssemblyName = parameter as string;

            Uri uri = new Uri(string.Format(s, assemblyName, frontAssemblyName), UriKind.Relative);

            if (uri != null)
                return uri;

            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ((Uri)value).ToString();
        }
    }
}
