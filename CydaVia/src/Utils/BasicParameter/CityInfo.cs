/*
 * Holds one city record: a state identifier, a city identifier and three language-suffixed name
 * fields. It is filled either through the positional constructor or by FromJObject from a parsed
 * JSON object.
 */
using System;
using Newtonsoft.Json.Linq;
namespace CydaVia.Utils.BasicParameter
{
    public class CityInfo
    {
        public CityInfo() { }
        public CityInfo(string sid, string cid, string cname_cn, string cname_tw, string cname_en)
        {
            state_id = sid;
            city_id = cid;
            city_name_cn = cname_cn;
            city_name_tw = cname_tw;
            city_name_en = cname_en;
        }

        public string state_id = string.Empty;
        public string city_id = string.Empty;
        public string city_name_cn = string.Empty;
        public string city_name_tw = string.Empty;
        public string city_name_en = string.Empty;

        public static CityInfo FromJObject(JObject jo)
        {
            CityInfo item = new CityInfo();
            try
            {
                // A key missing from jo yields null here, replacing the empty-string field
                // default.
                item.state_id = jo.Value<string>("state_id");
                item.city_id = jo.Value<string>("city_id");
                // All three name fields read the same city_name key, so they always end up holding
                // identical text.
                item.city_name_cn = jo.Value<string>("city_name");
                item.city_name_en = jo.Value<string>("city_name");
                item.city_name_tw = jo.Value<string>("city_name");
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return item;
        }
    }
}
