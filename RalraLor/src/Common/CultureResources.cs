using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using RalraLor.Common.Navigation;
using RalraLor.CydaVia;

namespace RalraLor.Common
{
    /// <summary>
    /// Provides object instances to resource objects defined in this solution.
    /// </summary>
    public static class CultureResources
    {


        /// <summary>
        /// Cache of resource class instances keyed by the last segment of the type name. It is
        /// filled on the first read that finds it empty.
        /// </summary>
        private static Dictionary<string, object> localizationResources = new Dictionary<string, object>();
        public static Dictionary<string, object> LocalizationResources
        {
            // Only manifest resources with exactly four dot-separated segments qualify. For
            // example, "A.B.Strings.resources" gives type name "A.B.Strings" and key "Strings". If
            // none qualify, the scan repeats on every read.
            get
            {

                // populate resource dictionary if the resource library assembly is not already set or populated,
                if (localizationResources.Keys.Count == 0)
                {
                    // iterate through loaded resources.
                    foreach (var manifestResourceName in Assembly.GetExecutingAssembly().GetManifestResourceNames())
                    {
                        // full name without extension.
                        var fullname = manifestResourceName.Substring(0, manifestResourceName.LastIndexOf("."));
                        // name of type.
                        var name = fullname.Substring(fullname.LastIndexOf(".") + 1);
                        // name segment array.
                        var nameparts = manifestResourceName.Split('.');
                        // add the resource to the library, using its name as key.

                        if (!localizationResources.ContainsKey(fullname) && nameparts.Length == 4)
                        {
                            // Only a non-public parameterless constructor is looked up, so each
                            // qualifying type must declare one.
                            var resource = Type.GetType(fullname).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(new object[] { });
                            localizationResources.Add(name, resource);
                        }

                    }
                }
                return localizationResources;
            }
        }

        /// <summary>
        /// One ObjectDataProvider per resource key. An entry is null when finding or creating its
        /// provider failed.
        /// </summary>
        private static Dictionary<string, ObjectDataProvider> resourceDataProviders = new Dictionary<string, ObjectDataProvider>();
        public static Dictionary<string, ObjectDataProvider> ResourceDataProviders
        {
            get
            {
                PopulateDataProviders();
                return resourceDataProviders;
            }
        }
        /// <summary>
        /// Returns an instance of the specified resource object.
        /// </summary>
        /// <param name="resname">Name of the resource object.</param>
        /// <returns>InstanceObject of the specified resource</returns>
        public static object GetResource(String resname)
        {
            // Unknown names give null rather than throwing.
            if (LocalizationResources.ContainsKey(resname))
                return LocalizationResources[resname];
            return null;
        }


        /// <summary>
        /// Holds the mapped name produced by CheckUAPLang, not the raw system culture. Starts as
        /// "en-US".
        /// </summary>
        public static string CurrentCulture { get; set; } = "en-US";

        /// <summary>
        /// The UI culture is set before the providers refresh, so bindings reread strings in the
        /// new language. This affects only the calling thread. Only providers already in the
        /// dictionary are refreshed; if it is still empty, nothing refreshes.
        /// </summary>
        public static void ChangeCulture(CultureInfo culture)
        {
            MetroEventSource.Log.FunctionInner("CalveVioApp", "ChangeCulture Event current culture:"+ culture.ToString(), "ChangeCulture");
            string szCurrentCulture ;
            szCurrentCulture = CheckUAPLang(culture.ToString());
            MetroEventSource.Log.FunctionInner("CalveVioApp", "ChangeCulture Event after culture:" + szCurrentCulture, "ChangeCulture");
            
            CurrentCulture = szCurrentCulture;
            // CheckUAPLang passes unlisted names through unchanged, so GetCultureInfo throws
            // CultureNotFoundException for a name it cannot resolve.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(szCurrentCulture);

            for (int i = 0; i < resourceDataProviders.Keys.Count; i++)
            {
                var resource = InstantiateDataProvider(resourceDataProviders.ElementAt(i).Key);

                if (resource != null)
                    resource.Refresh();
            }
        }
        /// <summary>
        /// Shares each provider through Application.Current.Resources under the same key, so XAML
        /// lookups and this class use one instance. An existing application resource is reused
        /// rather than replaced.
        /// </summary>
        public static void PopulateDataProviders()
        {
            // populate resource dictionary if the resource library assembly is not already set or populated,
            if (resourceDataProviders.Keys.Count == 0)
            {
                // iterate through loaded resources.
                foreach (var manifestResourceName in Assembly.GetExecutingAssembly().GetManifestResourceNames())
                {
                    // full name without extension.
                    var fullname = manifestResourceName.Substring(0, manifestResourceName.LastIndexOf("."));
                    // name of type.
                    var name = fullname.Substring(fullname.LastIndexOf(".") + 1);
                    // name segment array.
                    var nameparts = manifestResourceName.Split('.');
                    // add the resource to the library, using its name as key.

                    if (!resourceDataProviders.ContainsKey(fullname) && nameparts.Length == 4)
                    {
                        // Any failure stores null here, and InstantiateDataProvider tries the
                        // lookup again later.
                        ObjectDataProvider resource = null;
                        try
                        {
                            if (Application.Current.Resources.Contains(name))
                            {
                                // An existing resource under this key must be an
                                // ObjectDataProvider; otherwise the cast throws and null is
                                // stored.
                                resource = (ObjectDataProvider)Application.Current.FindResource(name);
                            }
                            else
                            {
                                resource = new ObjectDataProvider();
                                resource.ObjectInstance = GetResource(name);
                                Application.Current.Resources.Add(name, resource);
                            }

                        }

                        catch
                        {
                            resource = null;
                        }

                        resourceDataProviders.Add(name, resource);

                    }
                }
            }

        }
        /// <summary>
        /// Returns null when either the resource or the property is missing. The value is read with
        /// a null target, so the key must name a static property.
        /// </summary>
        public static string GetString(string resourceName, string key)
        {
            string strOutput = null;
            object resource = GetResource(resourceName);
            if (resource != null)
            {
                PropertyInfo propertyinfo = resource.GetType().GetProperty(key);
                if (propertyinfo != null)
                {
                    strOutput = Convert.ToString(propertyinfo.GetValue(null, null));
                }
            }
            return strOutput;
        }

        /// <summary>
        /// Callers pass keys already in the dictionary. A null entry is looked up again in the
        /// application resources, and null is returned if that lookup throws.
        /// </summary>
        private static ObjectDataProvider InstantiateDataProvider(string resource)
        {
            try
            {
                if (ResourceDataProviders.ContainsKey(resource) && ResourceDataProviders[resource] == null)
                    ResourceDataProviders[resource] = (ObjectDataProvider)Application.Current.FindResource(resource);
            }
            catch
            {
                return null;
            }
            return ResourceDataProviders[resource];
        }


        /// <summary>
        /// Collapses regional variants to one culture per language, for example "fr-CA" to "fr-FR"
        /// and "es-MX" to "es-ES". Names not listed are returned unchanged, e.g. "de-DE". Matching
        /// is exact and case-sensitive.
        /// </summary>
        public static string CheckUAPLang(string currentCulture)
        {
            string output;

            /*English*/
            switch (currentCulture)
            {
                case "en-AU": //English(Australia)
                case "en-BD": //English(Bangladesh)
                case "en-CA": //English(Canada)
                case "en-GR": //English(Greece)
                case "en-IN": //English(India)
                case "en-IE": //English(Ireland)
                case "en-MY": //English(Malaysia)
                case "en-AE": //English(Maktoob(UAE))
                case "en-NZ": //English(New Zealand)
                case "en-NG": //English(Nigeria)
                case "en-PH": //English(Philippines)
                case "en-SA": //English(Saudi Arabia)
                case "en-SG": //English(Singapore)
                case "en-GB": //English(United Kingdom)
                case "en-US": //English(United States)
                    output = "en-US";
                    break;

                /*French*/
                case "fr-BE": //French(Belgium)
                case "fr-CA": //French(Canada)
                case "fr-FR": //French(France)
                case "fr-CH": //French(Switzerland)
                case "fr-LU": //French(Luxembourg)
                case "fr-MC": //French(Monaco)
                    output = "fr-FR";
                    break;

                /*Dutch*/
                case "nl-BE": //Dutch(Belgium)
                case "nl-NL": //Dutch(Netherlands)
                    output = "nl-NL";
                    break;

                /*Taiwan & Hong Kong*/
                case "zh-Hant-TW": //Chinese Traditional(Taiwan)
                case "zh-Hant-HK": //Chinese Traditional(Hong Kong)
                case "zh-HK": //Chinese Cantonese(Hong Kong)
                    output = "zh-TW";
                    break;

                /*China*/
                case "zh-Hans-CN": //Chinese Simplified(PRC)                
                    output = "zh-CN";
                    break;

                /*Arabic*/
                case "ar-EG": //Arabic(Egypt)
                case "ar-AE": //Arabic(U.A.E.)
                case "ar-SA": //Arabic(Saudi Arabia)
                case "ar-DZ": //Arabic(Algeria)
                case "ar-BH": //Arabic(Bahrain)
                case "ar-IQ": //Arabic(Iraq)
                case "ar-JQ": //Arabic(Jordan)
                case "ar-KW": //Arabic(Kuwait)
                case "ar-LB": //Arabic(Lebanon)
                case "ar-LY": //Arabic(Libya)
                case "ar-MA": //Arabic(Morocco)
                case "ar-OM": //Arabic(Oman)
                case "ar-QA": //Arabic(Qatar)
                case "ar-SY": //Arabic(Syria)
                case "ar-TN": //Arabic(Tunisia)
                case "ar-YE": //Arabic(Yemen)
                case "ar": //Arabic(General)
                    output = "ar-SA";
                    break;

                /*Italian*/
                case "it-IT"://Italian(Italy)
                case "it-CH"://Italian(Switzerland)
                    output = "it-IT";
                    break;
                /*Spanish*/
                case "es-ES"://Spanish(Spain)
                case "es-MX"://Spanish(Mexico)
                case "es-AR"://Spanish(Argentina)
                case "es-BO"://Spanish(Bolivia)
                case "es-CL"://Spanish(Chile)
                case "es-CO"://Spanish(Columbia)
                case "es-CR"://Spanish(Costa Rica)
                case "es-DO"://Spanish(Dominican Republic)
                case "es-EC"://Spanish(Ecuador)
                case "es-SV"://Spanish(El Salvador)
                case "es-GT"://Spanish(Guatemala)
                case "es-HN"://Spanish(Honduras)
                case "es-NI"://Spanish(Nicaragua)
                case "es-PA"://Spanish(Panama)
                case "es-PY"://Spanish(Paraguay)
                case "es-PE"://Spanish(Peru)
                case "es-PR"://Spanish(Puerto Rico)
                case "es-US"://Spanish(United States)
                case "es-UY"://Spanish(Uruguay)
                case "es-VE": //Spanish(Venezuela)
                    output = "es-ES";
                    break;

                /* Sweden and Finland are the same*/
                case "sv-SE":
                case "sv-FI":
                    output = "sv-SE";
                    break;


                /* Default */
                default:
                    output = currentCulture;
                    break;
            }
            return output;
        }


    }
}
