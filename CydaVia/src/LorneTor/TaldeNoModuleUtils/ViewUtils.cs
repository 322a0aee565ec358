/*
 * Looks up values by key in the application-wide resource dictionary and returns 0 or null when
 * the lookup yields null.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;

namespace LorneTor.TaldeNoModuleUtils
{
    public static class ViewUtils
    {
        private const string className = "ViewUtils";

        public static double GetDoubleInXAMLWithKey(string key)
        {
            var valueObj = Application.Current.Resources[key];
            if (valueObj != null)
            {
                // Direct unboxing cast: a resource that exists but is not a double, such as an
                // int, throws InvalidCastException.
                double value = (double)valueObj;
                return value;
            }
            return 0;
        }

        public static Style GetStyleInXAMLWithKey(string key)
        {
            object value = Application.Current.Resources[key];
            if (value != null)
            {
                // as returns null for a resource of another type, so callers get null both for a
                // missing key and for a wrong type.
                return value as Style;
            }
            return null;
        }

        public static SolidColorBrush GetSolidColorBrushInXAMLWithKey(string key)
        {
            object value = Application.Current.Resources[key];
            if (value != null)
            {
                return value as SolidColorBrush;
            }
            return null;
        }


    }
}
