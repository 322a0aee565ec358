/*
 * Plain holder for per-country language, URL, website and country-code fields.
 */
namespace CustomerSupport.Api.ExpressCode
{
    public class ExpressServerInfo
    {
        public string Language;
        public string URL;
        public string Website;
        public string Country;
        public string CountryThree;

    }
}
