/*
 * Supplies region and language choices and the current web API region. RegionManager copies one of
 * three code-to-name maps from CountryParams.RegionCode into RegionItem lists ordered by display
 * name. It also keeps a selected index and a last WW region as plain static properties.
 * WebApiRegionManager is a lazily created single instance that stores the web API region as a
 * local setting and accepts only "CN" or "WW". It raises WebApiRegionChanged with the old and new
 * values when the region changes.
 */
namespace CydaVia.Utils
{
    #region Using directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CydaVia.Params;
    using Win32Utils;

    #endregion

    public static class RegionManager
    {
        private const String ClassName = "RegionManager";

        public static Int32 SelectedRegionIndex { get; set; }
        public static String LastWWRegion { get; set; }

        /// <summary>
        /// If enumerating the map throws, the catch returns the items gathered so far, still
        /// sorted, instead of failing.
        /// </summary>
        public static List<RegionItem> FindDialogSortedWWRegionList()
        {
            var list = new List<RegionItem>();
            try
            {
                foreach (var item in CydaVia.Params.CountryParams.RegionCode.DialogLanguageNameMap)
                {
                    // Each map key becomes the BCP-47 code and each map value becomes the display
                    // name used for sorting.
                    list.Add(new RegionItem { Bcp47Code = item.Key ,Name = item.Value});
                }
                // ReSharper disable once ConvertClosureToMethodGroup
                return list.OrderBy(x => x.Name).ToList();
            }
            catch (Exception)
            {
                // ReSharper disable once ConvertClosureToMethodGroup
                return list.OrderBy(x => x.Name).ToList();
            }
        }

        public static List<RegionItem> FindSortedWWRegionList()
        {
            var list = new List<RegionItem>();
            try
            {
                foreach (var item in CydaVia.Params.CountryParams.RegionCode.LanguageNameMap)
                {
                    list.Add(new RegionItem { Bcp47Code = item.Key, Name = item.Value });
                }
                // ReSharper disable once ConvertClosureToMethodGroup
                return list.OrderBy(x => x.Name).ToList();
            }
            catch (Exception)
            {
                // ReSharper disable once ConvertClosureToMethodGroup
                return list.OrderBy(x => x.Name).ToList();
            }
        }

        public static List<RegionItem> FindSortedCNLanguageList()
        {
            var list = new List<RegionItem>();

            try
            {
                foreach (var item in CydaVia.Params.CountryParams.RegionCode.CnLanguageNameMap)
                {
                    list.Add(new RegionItem { Bcp47Code = item.Key, Name = item.Value });
                }
                return list.OrderBy(x => x.Name).ToList();
            }
            catch (Exception)
            {
                return list.OrderBy(x => x.Name).ToList();
            }
        }
    }

    public class RegionItem
    {
        public String Name { get; set; }
        public String Bcp47Code { get; set; }
        /// <summary>
        /// Anything that renders the item through ToString shows its display name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

    public class WebApiRegionManager
    {
        private const String ClassName = "WebApiRegionManager";

        private static WebApiRegionManager m_Instance;
        public WebApiRegionChanged WebApiRegionChanged;

        private String m_CurrentWebApiRegion = String.Empty;

        private WebApiRegionManager()
        {
            // The cached region starts from the stored setting, which is the value
            // SetCurrentWebApiRegion compares against.
            m_CurrentWebApiRegion = GetCurrentWebApiRegion();
        }

        /// <summary>
        /// The single instance is created on the first call, and every later call returns that same
        /// object.
        /// </summary>
        public static WebApiRegionManager GetInstance()
        {
            if (m_Instance == null)
            {
                m_Instance = new WebApiRegionManager();
            }
            return m_Instance;
        }

        public String GetCurrentWebApiRegion()
        {
            // The setting is read afresh on each call rather than from the cached field. Any
            // stored value other than exactly "CN" or "WW" is reported as an empty string.
            String retValue = MiscUtils.GetLocalSettingStringValue("WebApiRegion");
            if (!String.IsNullOrWhiteSpace(retValue))
            {
                if (retValue == "CN" || retValue == "WW")
                {
                    return retValue;
                }
            }
            return String.Empty;
        }

        public void SetCurrentWebApiRegion(String webApiRegion)
        {
            // Locking the shared instance serializes concurrent changes; instances come only from
            // GetInstance, so m_Instance is already set here.
            lock (m_Instance)
            {
                String oldWebApiRegion = m_CurrentWebApiRegion;

                if (!String.IsNullOrWhiteSpace(webApiRegion))
                {
                    if (webApiRegion == "CN" || webApiRegion == "WW")
                    {
                        // The check is case-sensitive and uses the cached value. For example, with
                        // "WW" current, "cn" is ignored, "CN" saves and fires ("WW", "CN"), and a
                        // second "CN" does nothing.
                        if (webApiRegion != oldWebApiRegion)
                        {
                            // Save to DB
                            MiscUtils.SetLocalSettingValue("WebApiRegion", webApiRegion);

                            // Set current.
                            m_CurrentWebApiRegion = webApiRegion;

                            // Fire Event
                            if (WebApiRegionChanged != null)
                            {
                                // Handlers run synchronously while the lock is held, after the new
                                // value has been saved and cached.
                                WebApiRegionChanged(oldWebApiRegion, webApiRegion);
                            }
                        }
                    }
                }
                // End of if (!String.IsNullOrWhiteSpace
            }
            // End of lock
        }
    }
}
