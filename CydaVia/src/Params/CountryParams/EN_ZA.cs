/*
 * Keeps the English, South Africa region settings in a singleton built on first use. The private
 * constructor assigns the locale codes, the AEU server, seven services, the formatted policy link
 * and the survey link, and enables push notification. GetInstance returns that one object
 * afterwards.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_ZA : Region
    {
        private static EN_ZA instance = null;

        public static EN_ZA GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_ZA();
            }
            return instance;
        }

        private EN_ZA()
        {
            _RegionCodeID = "EN_ZA";
            _PluginLanguageCode = "en-ZA,en-US";
            _CultureInfoName = "en-ZA";
            _Bcp47LangCode = "en-ZA";
            _LangTWO = "za";
            _BRIVERIAMessage = "za";
            _LangFour = "en-za";
            _RepairServer = "AEU";
            _ISO3CountryCode = "ZAF";
            _RmaLangCode = "en-ZA";
            _WebsiteLangTwo = "za";
            _SupportParamCountry = "South Africa";
            _SupportParamCName = "South Africa";
            _WepLangCode = "en-za";
            // Seven services, with ICR placed last instead of second as in the Malaysia list.
            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.LiveChat,
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
                TaldeNoService.ICR,
            };
            // "za/" fills the {0} placeholder of the template looked up under
            // URL_PremiumCarePolicyURL.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "za/");
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";
            _hasWepPushNotification = true;
        }
    }
}
