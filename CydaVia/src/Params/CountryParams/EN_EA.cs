/*
 * Supplies the English, East Africa region as one Region instance created on first use. It maps
 * the region to Kenya for culture, ISO3, mail code and support country name, and sets five support
 * services plus policy and survey URLs.
 */
using System.Collections.Generic;


namespace CydaVia.Params.CountryParams
{
    public class EN_EA : Region
    {
        private static EN_EA instance;

        public static EN_EA GetInstance()
        {
            if (instance is null)
            {
                instance = new EN_EA();
            }

            return instance;
        }

        private EN_EA() : base()
        {
            _RegionCodeID = "EN_EA";
            _PluginLanguageCode = "en-KE,en-US";
            _CultureInfoName = "en-KE";
            _Bcp47LangCode = "en-EA";
            // The raw tag "en-EA" is paired with the Kenya tag "en-KE", the same value as
            // _CultureInfoName and the first plugin entry.
            _ProcessedBcp47LangCode = "en-KE";
            _LangTWO = "ea";
            _BRIVERIAMessage = "ea";
            _LangFour = "en-us";
            _RepairServer = "AEU";
            _ISO3CountryCode = "KEN";
            _MailLangCode = "KEN";
            _RmaLangCode = "en-us";
            // _WebsiteLangTwo and _FAQWebLangTwo are "aa", while the premium care segment below is
            // "ea/".
            _WebsiteLangTwo = "aa";
            _FAQWebLangTwo = "aa";
            _SupportParamCountry = "East Africa";
            _SupportParamCName = "Kenya";
            _WepLangCode = "en-ea";
            SupportGroupProvidedServices = new List<TaldeNoService>() {
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "ea/");
            _RepairSurveyURL = "https://survey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";
            _hasWepPushNotification = true;
        }
    }
}
