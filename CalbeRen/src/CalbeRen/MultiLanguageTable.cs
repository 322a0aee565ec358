using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace CalbeRen
{
    /// <summary>
    /// Language codes for the language list of the debug and test modes.
    /// </summary>
    static class MultiLanguageTable
    {
        private static readonly string resourcePrefix = "CalbeRen.Lang.";
        private static readonly string resourceSuffix = ".Strings.resources";

        /// <summary>
        /// Every specific culture, so that the fallback of cultures without strings can be tried.
        /// </summary>
        public static List<string> AllLanguageList
        {
            get
            {
                return CultureInfo.GetCultures(CultureTypes.SpecificCultures).Select(c => c.Name).OrderBy(n => n).ToList();
            }
        }

        /// <summary>
        /// The cultures that ship strings: one "CalbeRen.Lang.&lt;culture&gt;.Strings" resource set each.
        /// </summary>
        public static List<string> LanguageTable
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetManifestResourceNames()
                    .Where(n => n.StartsWith(resourcePrefix) && n.EndsWith(resourceSuffix))
                    .Select(n => n.Substring(resourcePrefix.Length, n.Length - resourcePrefix.Length - resourceSuffix.Length).Replace('_', '-'))
                    .OrderBy(n => n).ToList();
            }
        }
    }
}
