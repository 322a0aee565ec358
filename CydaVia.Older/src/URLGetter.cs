/*
 * Builds region-specific URLs from templates kept in the assembly's Urls resource. GetRegionURL
 * fetches a template through GetURL and fills its {0} with the current region's two-letter
 * language value. It then drops the /en segment for the en region and rewrites one host form,
 * logging entry and a return code along the way.
 */
using CydaVia.Params;
using System;
using System.Linq;
using System.Text;

namespace CydaVia
{
    public class URLGetter
    {
        private static string className = "URLGetter";
        private static System.Resources.ResourceManager m_ResourceManager = null;
        public static string GetRegionURL(string uid)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In);
            try
            {
                // GetURL runs twice, here and in the format call, so each lookup logs its own
                // entry and return events.
                if (!string.IsNullOrEmpty(GetURL(uid)))
                {
                    // A template like .../{0}/page with a LangTWO of de gives .../de/page. A
                    // template with other braces throws FormatException, which the catch turns
                    // into an empty string.
                    string url = string.Format(GetURL(uid), CountryParams.RegionCode.CurrentRegion.LangTWO);

                    if (CountryParams.RegionCode.Current == "en")
                    {
                        // Replace removes every occurrence, so .../en/page becomes .../page.
                        url = url.Replace("/en", "");
                    }

                    // Return code 0 marks a rewritten URL, 1 an unchanged one and 3 an exception.
                    if (url.Contains("https://www.vendor.example/cn/"))
                    {
                        url = url.Replace("www.vendor.example/cn", "cn.vendor.example");
                        MetroEventSource.Log.FunctionReturn(className, 0);
                        return url;
                    }
                    else
                    {
                        MetroEventSource.Log.FunctionReturn(className, 1);
                        return url;
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                MetroEventSource.Log.FunctionException(className, ex.Message, ex.StackTrace);
                MetroEventSource.Log.FunctionReturn(className, 3);
                return string.Empty;
            }
        }

        /// <summary>
        /// The ResourceManager is created once, on first use, over "CydaVia.Resources.Urls" in
        /// this assembly. GetString returns null for an unknown uid, which GetRegionURL treats as
        /// empty.
        /// </summary>
        public static string GetURL(string uid) 
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In);
            try
            {
                if (m_ResourceManager == null)
                {
                    System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                    m_ResourceManager = new System.Resources.ResourceManager("CydaVia.Resources.Urls", executingAssembly);
                }

                if (m_ResourceManager != null)
                {
                    MetroEventSource.Log.FunctionReturn(className, 0);
                    // GetString uses the current UI culture to pick a satellite resource when one
                    // exists.
                    return m_ResourceManager.GetString(uid);
                }
                else
                {
                    MetroEventSource.Log.FunctionReturn(className, 1);
                    return "";
                }
            }
            catch (Exception ex)
            {
                MetroEventSource.Log.FunctionException(className, ex.Message, ex.StackTrace);
                MetroEventSource.Log.FunctionReturn(className, 1);
                return string.Empty;
            }
        }

    }
}
