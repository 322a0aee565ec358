/*
 * Thin static wrappers over the app's local settings container. Setters store a value under a name
 * and overwrite any earlier value; getters read it back with fallbacks for missing keys.
 */
using Windows.Storage;

namespace CydaVia
{
    public class AppSettings
    {
        public static void SetConfiguration(string name, string value)
        {
            ApplicationData.Current.LocalSettings.Values[name] = value;
        }

        public static void SetConfiguration(string name, int value)
        {
            ApplicationData.Current.LocalSettings.Values[name] = value;
        }

        public static void SetConfiguration(string name, long value)
        {
            ApplicationData.Current.LocalSettings.Values[name] = value;
        }

        public static void SetConfiguration(string name, object value)
        {
            ApplicationData.Current.LocalSettings.Values[name] = value;
        }

        /// <summary>
        /// Returns 0 for a missing key. A stored value that is not a boxed int, such as a string or
        /// a long, makes the cast throw InvalidCastException.
        /// </summary>
        public static int GetConfiguration(string name)
        {
            if (ApplicationData.Current.LocalSettings.Values.ContainsKey(name))
            {
                return (int)ApplicationData.Current.LocalSettings.Values[name];
            }
            return 0;
        }

        public static object GetConfigurationObject(string name)
        {
            if (ApplicationData.Current.LocalSettings.Values.ContainsKey(name))
            {
                return ApplicationData.Current.LocalSettings.Values[name];

            }
            // A missing key yields a boxed int 0 rather than null, so a null check cannot tell a
            // missing key from a stored value.
            return 0;
        }

        public static bool ExistConfiguration(string name)
        {
            return ApplicationData.Current.LocalSettings.Values.ContainsKey(name);
        }
    }
}
