using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using WpfApp1.CydaVia;

namespace CalbeLor.Common
{
    /// <summary>
    /// Culture and string lookup for the plugin's own string resources (CalbeLor.Resources.*, e.g.
    /// "_convert"), so a key can be read by name in the language last set by ChangeCulture.
    /// </summary>
    public static class CultureResources
    {
        private const string ClassName = "HwAdjustPage_CultureResources";

        /// <summary>
        /// Name of the culture strings are read in. Starts as "en-US".
        /// </summary>
        public static string CurrentCulture { get; set; } = "en-US";

        private static CultureInfo culture;

        /// <summary>
        /// Sets the culture every later GetString reads in.
        /// </summary>
        public static void ChangeCulture(CultureInfo cultureInfo)
        {
            MetroEventSource.Log.FunctionInner(ClassName, "ChangeCulture to " + cultureInfo, "ChangeCulture");
            culture = cultureInfo;
            CurrentCulture = cultureInfo.Name;
        }

        /// <summary>
        /// Returns the string under key in the resource named resourceName (a class of
        /// CalbeLor.Resources), or null when the resource or the key is unknown.
        /// </summary>
        public static string GetString(string resourceName, string key)
        {
            Type resourceType = typeof(CultureResources).Assembly.GetType("CalbeLor.Resources." + resourceName);
            if (resourceType == null)
            {
                return null;
            }
            PropertyInfo managerProperty = resourceType.GetProperty("ResourceManager", BindingFlags.Public | BindingFlags.Static);
            ResourceManager manager = managerProperty?.GetValue(null) as ResourceManager;
            return manager?.GetString(key, culture);
        }
    }
}
