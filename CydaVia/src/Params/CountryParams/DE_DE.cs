/*
 * Defines the German, Germany region settings as one Region instance created on first request. Its
 * constructor assigns the inherited language, site, support and URL fields for this country.
 */
using System.Collections.Generic;


namespace CydaVia.Params.CountryParams
{
    public class DE_DE : Region
    {
        private static DE_DE instance;

        public static DE_DE GetInstance()
        {
            if (instance is null)
            {
                instance = new DE_DE();
            }

            return instance;
        }

        private DE_DE() : base()
        {
            _RegionCodeID = "DE_DE";
            _PluginLanguageCode = "de-DE,de-DE";
            _CultureInfoName = "de-DE";
            _Bcp47LangCode = "de-DE";
            _LangTWO = "de";
            _BRIVERIAMessage = "de";
            _LangFour = "de-de";
            _RepairServer = "AEU";
            _ISO3CountryCode = "DEU";
            _RmaLangCode = "de-DE";
            _WebsiteLangTwo = "de";
            _SupportParamCountry = "Germany";
            _SupportParamCName = "Germany";
            _WepLangCode = "de-de";
            // The initializer adds entries in the order written, and a List keeps repeats, so this
            // list holds seven entries, with ICR in both the second and the last position.
            SupportGroupProvidedServices = new List<TaldeNoService>() {
                TaldeNoService.LiveChat,
                TaldeNoService.ICR,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
                TaldeNoService.ICR
            };
            // The "de/" segment is _WebsiteLangTwo with a slash added, and it fills the {0} slot
            // of the template URLGetter returns for the premium care key.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "de/");
            _RepairSurveyURL = "https://survey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=de_DE";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");

            _S4LangCode = "DE";
        }
    }
}
