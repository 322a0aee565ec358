/*
 * Looks up URL templates by key in the embedded CydaVia.Resources.Urls resources and localizes
 * them for the current region. GetURL creates one shared ResourceManager on first use and returns
 * the string for the key. GetRegionURL fills placeholder {0} of that template with the region's
 * two-letter language code and then adjusts the host and path. Both methods return an empty string
 * instead of throwing.
 */
using CydaVia.Params;
using System;
using System.Reflection;
using System.Resources;

namespace CydaVia
{
    public class URLGetter
    {
        private static string className = "CydaVia:URLGetter";

        /// <summary>
        /// Created on the first GetURL call and reused by every later lookup.
        /// </summary>
        private static ResourceManager m_ResourceManager = null;
        
        public static string GetRegionURL(string uid)
        {
            try
            {
                // A missing key gives null from GetString, which this treats the same as an empty
                // template and returns empty.
                if (!string.IsNullOrEmpty(GetURL(uid)))
                {
                    // A template with braces that String.Format cannot parse throws a
                    // FormatException, which is caught below and yields an empty string.
                    string url = String.Format(GetURL(uid), CountryParams.RegionCode.CurrentRegion.LangTWO);

                    // For the "en" region every "/en" in the URL is removed, so a template that
                    // fills to ".../en/support" becomes ".../support".
                    if (CountryParams.RegionCode.Current == "en")
                    {
                        url = url.Replace("/en", "");
                    }

                    // The "cn" path form of the site is rewritten to the separate cn host; any
                    // other URL is returned as formatted.
                    if (url.Contains("https://www.briveria.com/cn/"))
                    {
                        var newurl = url.Replace("www.briveria.com/cn", "www.briveria.com.cn");
                        MetroEventSource.Log.FunctionInner(className, newurl, "GetRegionURL");
                        return newurl;
                    }
                    else
                    {
                        MetroEventSource.Log.FunctionInner(className, url, "GetRegionURL");
                        return url;
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "GetRegionURL");
                return string.Empty;
            }
        }

        public static string GetURL(string uid)
        {
            try
            {
                if (m_ResourceManager == null)
                {
                    Assembly resourceAssembly = Assembly.GetExecutingAssembly();
                    m_ResourceManager = new ResourceManager("CydaVia.Resources.Urls", resourceAssembly);
                }
                if (m_ResourceManager != null)
                {
                    // ResourceManager.GetString returns null when the key is not in the resources.
                    return m_ResourceManager.GetString(uid);
                }
                else
                {
                    return "";
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "GetURL");
                return string.Empty;
            }
        }
    }
}
