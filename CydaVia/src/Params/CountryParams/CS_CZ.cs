/*
 * Gives the Czech region parameters through a single Region instance created on first use. The
 * constructor sets language and country codes, offered support services, the policy, survey and
 * Europe RMA URLs, and a two-letter uppercase _S4LangCode.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    /// <summary>
    /// The class is declared without an access modifier, so it is internal and GetInstance can be
    /// reached only from inside this assembly.
    /// </summary>
    class CS_CZ : Region
    {
        private static CS_CZ instance;

        public static CS_CZ GetInstance()
        {
            if (instance is null)
            {
                instance = new CS_CZ();
            }

            return instance;
        }

        private CS_CZ() : base()
        {
            _RegionCodeID = "CS_CZ";
            _PluginLanguageCode = "cs-CZ,cs-CZ";
            _CultureInfoName = "cs-CZ";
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
            SupportGroupProvidedServices = new List<TaldeNoService>() {
                TaldeNoService.LiveChat,
                TaldeNoService.ICR,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "cz/");
            // The lang parameter of this survey link names this region's culture in underscore
            // form (cs_CZ), unlike the hyphenated codes above.
            _RepairSurveyURL = "https://survey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=cs_CZ";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");

            _S4LangCode = "CZ";
        }
    }
}
