/*
 * Keeps the Finnish, Finland region settings in a singleton built on first request. The
 * constructor sets the Finnish locale codes, the AEU server and five services with no
 * ServiceCenter or LiveChat. It builds the "fi/" policy link, sets a Finnish-language survey link
 * and enables push. It also uses the Europe RMA address and S4 code "FI".
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class FI_FI : Region
    {
        private static FI_FI instance = null;

        public static FI_FI GetInstance()
        {
            if (instance == null)
            {
                instance = new FI_FI();
            }
            return instance;
        }

        private FI_FI()
        {
            _RegionCodeID = "FI_FI";
            _PluginLanguageCode = "fi-FI,fi-FI";
            _CultureInfoName = "fi-FI";
            // The BCP 47 tag is bare "fi", with no region subtag, while _CultureInfoName is
            // "fi-FI".
            _Bcp47LangCode = "fi";
            _LangTWO = "fi";
            _BRIVERIAMessage = "fi";
            _LangFour = "fi-FI";
            _RepairServer = "AEU";
            _ISO3CountryCode = "FIN";
            _RmaLangCode = "fi-FI";
            _WebsiteLangTwo = "fi";
            _SupportParamCountry = "Finland";
            _SupportParamCName = "Finland";
            _WepLangCode = "fi-fi";
            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.ICR,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            // "fi/" fills the placeholder in the template fetched under URL_PremiumCarePolicyURL.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "fi/");
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=fi_FI";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
            _S4LangCode = "FI";
        }
    }
}
