/*
 * Defines the English, Bulgaria region as a Region object that GetInstance builds once and then
 * reuses. Its constructor sets codes, five support services, and the policy, survey and Europe RMA
 * URLs.
 */
using System.Collections.Generic;


namespace CydaVia.Params.CountryParams
{
    public class EN_BG : Region
    {
        private static EN_BG instance;

        public static EN_BG GetInstance()
        {
            if (instance is null)
            {
                instance = new EN_BG();
            }

            return instance;
        }

        private EN_BG() : base()
        {
            _RegionCodeID = "EN_BG";
            _PluginLanguageCode = "en,en-US";
            _CultureInfoName = "en";
            _Bcp47LangCode = "en-BG";
            _ProcessedBcp47LangCode = "en";
            // _LangTWO is uppercase "BG", while _BRIVERIAMessage and _WebsiteLangTwo use lowercase
            // "bg", so a case-sensitive comparison would treat these values as different.
            _LangTWO = "BG";
            _BRIVERIAMessage = "bg";
            _LangFour = "en-bg";
            _RepairServer = "AEU";
            _ISO3CountryCode = "BGR";
            _RmaLangCode = "en-bg";
            _WebsiteLangTwo = "bg";
            _SupportParamCountry = "Bulgaria";
            _SupportParamCName = "Bulgaria";
            _WepLangCode = "en-bg";
            SupportGroupProvidedServices = new List<TaldeNoService>() {
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            // The segment "bg/" fills {0} in the premium care template fetched by key.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "bg/");
            _RepairSurveyURL = "https://survey.vendor.example/?id=18&code=e930b50e-b2ff-41e5-ba23-5a56d14742b8&lang=en_US";
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }
    }
}
