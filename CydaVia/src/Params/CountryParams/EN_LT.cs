/*
 * Supplies the English, Lithuania region settings through one lazily created instance. The first
 * GetInstance call runs the private constructor, which assigns every locale, server and support
 * value and performs the URL lookups. Later calls return the cached object unchanged.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_LT : Region
    {
        private static EN_LT instance = null;

        public static EN_LT GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_LT();
            }
            return instance;
        }

        private EN_LT()
        {
            _RegionCodeID = "EN_LT";
            // Two comma-separated codes: the region's own code first, then en-US.
            _PluginLanguageCode = "EN-LT,en-US";
            _CultureInfoName = "EN-LT";
            _Bcp47LangCode = "en-LT";
            _ProcessedBcp47LangCode = "en";
            _LangTWO = "lt-LT";
            _BRIVERIAMessage = "lt";
            _LangFour = "en-lt";
            _RepairServer = "AEU";
            _ISO3CountryCode = "LTU";
            _RmaLangCode = "en-us";
            _WebsiteLangTwo = "lt";
            _SupportParamCountry = "Lithuania";
            _SupportParamCName = "Lithuania";
            _WepLangCode = "lt-LT";
            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.RepairProgress,
                TaldeNoService.ServiceCenter,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline

            };
            // Only the policy link comes from the shared template, with "lt/" as the argument. The
            // survey link on the next line is a literal string.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "lt/");
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";
            _hasWepPushNotification = false;
        }
    }
}
