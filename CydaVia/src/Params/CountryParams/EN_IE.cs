/*
 * Holds the English, Ireland region as a single Region object created on first request. The
 * constructor sets Irish codes, four support services, and the policy and survey URLs, turns web
 * push on, and sets the Europe RMA URL.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_IE : Region
    {
        private static EN_IE instance;

        public static EN_IE GetInstance()
        {
            if (instance is null)
            {
                instance = new EN_IE();
            }

            return instance;
        }

        private EN_IE() : base()
        {
            _RegionCodeID = "EN_IE";
            _PluginLanguageCode = "en-IE,en-US";
            _CultureInfoName = "en-IE";
            _Bcp47LangCode = "en-IE";
            _LangTWO = "ie";
            _BRIVERIAMessage = "ie";
            _LangFour = "en-us";
            _RepairServer = "AEU";
            _ISO3CountryCode = "IRL";
            // _LangFour and _RmaLangCode are the generic "en-us", while the culture and BCP 47
            // fields are "en-IE".
            _RmaLangCode = "en-us";
            _WebsiteLangTwo = "ie";
            _SupportParamCountry = "Ireland";
            _SupportParamCName = "Ireland";
            _WepLangCode = "en-ie";
            SupportGroupProvidedServices = new List<TaldeNoService>() {
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            // The segment "ie/" matches _WebsiteLangTwo and fills {0} in the premium care
            // template.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "ie/");
            _RepairSurveyURL = "https://survey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }
    }
}
