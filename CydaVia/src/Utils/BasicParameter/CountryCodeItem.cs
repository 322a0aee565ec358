/*
 * Represents one country entry: codes, a local name, a survey address, a time zone, a mobile code
 * and two opt-in flags. An entry is built positionally, copied from another item, or read from a
 * JSON object by FromJObject. On the JSON path, country_local is also normalised by stripping
 * quote and line-break characters from its ends.
 */
using Newtonsoft.Json.Linq;
using System;
namespace CydaVia.Utils.BasicParameter
{
    public class CountryCodeItem
    {
        public CountryCodeItem() { }
        public CountryCodeItem(string cabbr, string c, string clocal, string sURL, string tz, bool cedm, bool doptin, string mcode, string c2d)
        {
            countryabbr = cabbr;
            country = c;
            country_local = clocal;
            SurveyURL = sURL;
            TimeZone = tz;
            checkEDM = cedm;
            double_opt_in = doptin;
            mobile_code = mcode;
            Country_2D = c2d;
        }

        /// <summary>
        /// Copies all nine fields one by one, so the new item shares the same string references. A
        /// null item throws NullReferenceException on the first read.
        /// </summary>
        public CountryCodeItem(CountryCodeItem item)
        {
            countryabbr = item.countryabbr;
            country = item.country;
            country_local = item.country_local;
            SurveyURL = item.SurveyURL;
            TimeZone = item.TimeZone;
            checkEDM = item.checkEDM;
            double_opt_in = item.double_opt_in;
            mobile_code = item.mobile_code;
            Country_2D = item.Country_2D;
        }


        public bool checkEDM;
        public bool double_opt_in;

        public string countryabbr = string.Empty;
        public string country = string.Empty;
        public string country_local = string.Empty;
        public string SurveyURL = string.Empty;
        public string TimeZone = string.Empty;
        public string mobile_code = string.Empty;
        public string Country_2D = string.Empty;

        public static CountryCodeItem FromJObject(JObject jo)
        {
            CountryCodeItem item = new CountryCodeItem();

            try
            {
                item.countryabbr = jo.Value<string>("countryabbr");
                item.country = jo.Value<string>("country");
                item.country_local = jo.Value<string>("country_local");

                // The guard keeps Trim from running on null and leaves whitespace-only values
                // unchanged.
                if (!string.IsNullOrWhiteSpace(item.country_local))
                {
                    // Each pass removes only its own character from both ends, in quote, LF, CR
                    // order. Traced: "abc" in quotes becomes abc after this pass. abc followed by
                    // CR LF is untouched here, loses LF in the second pass and CR in the third,
                    // ending as abc.
                    item.country_local = item.country_local.Trim('\"');
                    item.country_local = item.country_local.Trim('\n');
                    item.country_local = item.country_local.Trim('\r');
                }

                item.SurveyURL = jo.Value<string>("SurveyURL");
                item.TimeZone = jo.Value<string>("TimeZone");
                // An absent bool key reads as false, and a value that cannot convert to bool
                // throws out of this method.
                item.checkEDM = jo.Value<bool>("checkEDM");
                item.double_opt_in = jo.Value<bool>("double_opt_in");
                item.mobile_code = jo.Value<string>("mobile_code");
                item.Country_2D = jo.Value<string>("Country_2D");
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return item;
        }
    }
}
