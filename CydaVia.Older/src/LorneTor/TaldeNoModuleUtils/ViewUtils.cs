/*
 * Reads application-wide XAML resources by key and casts them: a null value becomes 0 or null, a
 * Style or brush lookup of another type yields null through as, and the double lookup unboxes
 * directly, so a resource stored as an int throws InvalidCastException.
 */
using CydaVia;
using Windows.UI.Xaml;

namespace LorneTor.TaldeNoModuleUtils
{
    public static class ViewUtils
    {
        private const string className = "ViewUtils";
        public static double GetDoubleInXAMLWithKey(string key)
        {
            object value = Windows.UI.Xaml.Application.Current.Resources[key];
            return value == null ? 0 : (double)value;
        }

        public static Windows.UI.Xaml.Style GetStyleInXAMLWithKey(string key)
        {
            object value = Windows.UI.Xaml.Application.Current.Resources[key];
            return value == null ? null : value as Windows.UI.Xaml.Style;
        }

        public static Windows.UI.Xaml.Media.SolidColorBrush GetSolidColorBrushInXAMLWithKey(string key)
        {
            object value = Windows.UI.Xaml.Application.Current.Resources[key];
            return value == null ? null : value as Windows.UI.Xaml.Media.SolidColorBrush;
        }
    }
}
