using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CydaVia.Api;
using CydaVia.Api.MemberCenter;
using CydaVia.Params.CountryParams;
using Windows.Data.Json;

namespace CydaVia.Utils.BasicParameter
{
    /// <summary>
    /// Keeps the member-center country lists of the WW and the CN account server for the sign-up
    /// form. A list is fetched on first request; RegionListChangedHandler tells when one is replaced.
    /// </summary>
    public class BasicParameterManager
    {
        private const string ClassName = "BasicParameterManager";

        private static BasicParameterManager m_Instance = null;
        private static readonly object m_InstanceLock = new object();

        private readonly object m_ListLock = new object();
        private List<CountryCodeItem> m_WwCountryList = new List<CountryCodeItem>();
        private List<CountryCodeItem> m_CnCountryList = new List<CountryCodeItem>();

        public event RegionListChanged RegionListChangedHandler;

        private BasicParameterManager()
        {
        }

        public static BasicParameterManager GetInstance()
        {
            lock (m_InstanceLock)
            {
                if (m_Instance == null)
                {
                    m_Instance = new BasicParameterManager();
                }
                return m_Instance;
            }
        }

        /// <summary>
        /// Country list of the CN or the WW account server. Blocks while the first fetch runs; an
        /// unreachable server gives an empty list, and the next call tries again.
        /// </summary>
        public List<CountryCodeItem> GetCountryCodeList(bool isCN)
        {
            lock (m_ListLock)
            {
                List<CountryCodeItem> cached = isCN ? m_CnCountryList : m_WwCountryList;
                if (cached.Count > 0)
                {
                    return new List<CountryCodeItem>(cached);
                }
            }
            // Run on the pool so that a caller's synchronization context cannot dead-lock the wait.
            List<CountryCodeItem> fetched = Task.Run(() => FetchCountryCodeListAsync(isCN)).GetAwaiter().GetResult();
            if (fetched.Count > 0)
            {
                lock (m_ListLock)
                {
                    if (isCN)
                    {
                        m_CnCountryList = fetched;
                    }
                    else
                    {
                        m_WwCountryList = fetched;
                    }
                }
                RegionListChangedHandler?.Invoke(isCN, new List<CountryCodeItem>(fetched));
            }
            return new List<CountryCodeItem>(fetched);
        }

        /// <summary>
        /// WW list followed by the CN entries the WW list lacks (matched by countryabbr).
        /// </summary>
        public List<CountryCodeItem> GetFullCountryCodeList()
        {
            List<CountryCodeItem> full = GetCountryCodeList(false);
            foreach (CountryCodeItem item in GetCountryCodeList(true))
            {
                if (!full.Any(ww => ww.countryabbr == item.countryabbr))
                {
                    full.Add(item);
                }
            }
            return full;
        }

        private async Task<List<CountryCodeItem>> FetchCountryCodeListAsync(bool isCN)
        {
            List<CountryCodeItem> result = new List<CountryCodeItem>();
            try
            {
                Region region = isCN ? RegionCode.GetLangRegionForCn(RegionCode.Current)
                                     : RegionCode.GetRegionFromCode(RegionCode.GetRegionCodeForWw(RegionCode.Current));
                JsonArray countries = await ApiUtility.GetResults<JsonArray>(new RegionListApi(region));
                foreach (IJsonValue value in countries)
                {
                    if (value.ValueType == JsonValueType.Object)
                    {
                        result.Add(CountryCodeItem.FromJObject(Newtonsoft.Json.Linq.JObject.Parse(value.Stringify())));
                    }
                }
            }
            catch (Exception ex)
            {
                FileLogger3.WriteApiExceptionLog(ex, "Country list of " + (isCN ? "CN" : "WW"), ClassName + ":FetchCountryCodeListAsync");
            }
            return result;
        }

        /// <summary>
        /// The member-center country list asked from the account server of a given region.
        /// </summary>
        private class RegionListApi : GetRegionListFromBriveria
        {
            private readonly Region m_Region;

            public RegionListApi(Region region)
            {
                m_Region = region;
            }

            public override string GetApiUrl()
            {
                return string.Format(m_Region.AccountURL, MSGSetting.MSG_isDev) + URLGetter.GetURL("URL_GetUserDataByTicket");
            }
        }
    }
}
