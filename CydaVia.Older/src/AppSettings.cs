/*
 * Gives static, name-keyed access to the CydaViaProperty.Default settings object. Four setter
 * overloads store a value under a name. The getters first call ExistConfiguration, which scans the
 * declared settings properties by exact name, so reading an undeclared name yields 0 and never
 * reaches the indexer.
 */
using CydaVia.Properties;

namespace CydaVia
{
    /// <summary>
    /// Reads and writes named settings through CydaViaProperty.Default; the setters do not save.
    /// </summary>
    public class AppSettings
    {

        public static void SetConfiguration(string name, string value)
        {
            CydaViaProperty.Default[name] = value;
        }

        public static void SetConfiguration(string name, int value)
        {
            CydaViaProperty.Default[name] = value;
        }

        public static void SetConfiguration(string name, long value)
        {
            CydaViaProperty.Default[name] = value;
        }

        public static void SetConfiguration(string name, object value)
        {
            CydaViaProperty.Default[name] = value;
        }

        public static int GetConfiguration(string name)
        {
            if (ExistConfiguration(name))
            {
                // The stored value is unboxed to int, so a setting holding a long or string throws
                // InvalidCastException here; an undeclared name also returns 0, so the two cases
                // look alike.
                return (int)CydaViaProperty.Default[name];
            }
            else
            {
                return 0;
            }
        }

        public static object GetConfigurationObject(string name)
        {
            if (ExistConfiguration(name))
            {
                return CydaViaProperty.Default[name];
            }
            else
            {
                // For an undeclared name this returns a boxed int 0, not null.
                return 0;
            }
        }

        public static bool ExistConfiguration(string name)
        {
            // Linear scan over the declared properties using ordinal, case-sensitive string
            // equality.
            foreach (System.Configuration.SettingsProperty item in CydaViaProperty.Default.Properties)
            {
                if (item.Name == name) {
                    return true;
                }
            }
            return false;
        }
    }
}
