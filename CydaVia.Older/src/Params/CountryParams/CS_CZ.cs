/*
 * Supplies the Czech market settings through one lazily created instance. GetInstance builds it on
 * first use and returns it thereafter, while the private constructor fills the inherited Region
 * fields, the service list and the URLs.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    /// <summary>
    /// No access modifier is given, so the class is internal and only code in the same assembly can
    /// reach GetInstance.
    /// </summary>
    class CS_CZ : Region
    {

        private static CS_CZ instance;
        public static CS_CZ GetInstance()
        {
            if (instance == null)
            {
                instance = new CS_CZ();
            }
            return instance;
        }

        private CS_CZ()
        {
            _Bcp47LangCode = "cs";
            _LangTWO = "cz";
            _BRIVERIAMessage = "cz";
            _LangFour = "cs-cz";
            _RepairServer = "AEU";
            _ISO3CountryCode = "CZE";
            _RmaLangCode = "cs-CZ";
            _WebsiteLangTwo = "cz";
            _SupportParamCountry = "Czech";
            _SupportParamCName = "Czech";
            _WepLangCode = "cs-cz";

            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.LiveChat,
                TaldeNoService.ICR,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "cz/");
            // This survey link carries lang=cs_CZ, an underscore form, rather than the hyphenated
            // codes set above.
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=cs_CZ";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }



    }
}
