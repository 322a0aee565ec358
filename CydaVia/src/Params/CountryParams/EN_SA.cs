/*
 * Supplies the English-language variant for Saudi Arabia as a single cached Region object. The
 * constructor assigns compound "sa-en" codes for the message, website and policy values, the AEU
 * repair server, six services and the Europe RMA address. The push flag is not assigned and stays
 * at Region's value.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_SA : Region
    {
        private static EN_SA instance = null;

        public static EN_SA GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_SA();
            }
            return instance;
        }

        private EN_SA()
        {
            _RegionCodeID = "EN_SA";
            _PluginLanguageCode = "en,en-US";
            _CultureInfoName = "en";
            _Bcp47LangCode = "en-SA";
            // The two-letter fields here hold "sa-en", which combines country and language. The
            // same string is passed as the policy path segment below.
            _LangTWO = "sa-en";
            _BRIVERIAMessage = "sa-en";
            _LangFour = "en-us";
            _RepairServer = "AEU";
            _ISO3CountryCode = "SAU";
            _RmaLangCode = "en-us";
            _WebsiteLangTwo = "sa-en";
            _SupportParamCountry = "Saudi Arabia-en";
            _SupportParamCName = "Saudi Arabia (English)";
            _WepLangCode = "en-us";
            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.LiveChat,
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
            };
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "sa-en/");
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";
            // The RMA address comes from the Europe key, and the repair server is AEU.
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }
    }
}
