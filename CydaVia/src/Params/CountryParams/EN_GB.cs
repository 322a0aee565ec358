/*
 * Defines the English, United Kingdom region as one shared Region instance. Its constructor sets
 * UK codes, six support services, and the policy and survey URLs, and turns web push notification
 * on.
 */
using System.Collections.Generic;


namespace CydaVia.Params.CountryParams
{
    public class EN_GB : Region
    {
        private static EN_GB instance;

        public static EN_GB GetInstance()
        {
            if (instance is null)
            {
                instance = new EN_GB();
            }

            return instance;
        }

        private EN_GB() : base()
        {
            _RegionCodeID = "EN_GB";
            _PluginLanguageCode = "en-GB,en-US";
            _CultureInfoName = "en-GB";
            _Bcp47LangCode = "en-GB";
            // The short codes use "uk" for _LangTWO, _BRIVERIAMessage and _WebsiteLangTwo, while
            // the culture and BCP 47 fields use "en-GB" and _WepLangCode uses "en-gb".
            _LangTWO = "uk";
            _BRIVERIAMessage = "uk";
            _LangFour = "en-us";
            _RepairServer = "AEU";
            _ISO3CountryCode = "GBR";
            _RmaLangCode = "en-us";
            _WebsiteLangTwo = "uk";
            _SupportParamCountry = "United Kingdom";
            _SupportParamCName = "United Kingdom";
            _WepLangCode = "en-gb";
            SupportGroupProvidedServices = new List<TaldeNoService>() {
                TaldeNoService.LiveChat,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
                TaldeNoService.ICR
            };
            // The "uk/" segment matches _WebsiteLangTwo and fills the {0} slot of the premium care
            // template.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "uk/");
            _RepairSurveyURL = "https://survey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";
            _hasWepPushNotification = true;
        }
    }
}
