/*
 * Defines the English, Malaysia region as a lazily built singleton derived from Region. The
 * private constructor sets the locale and country codes, selects the AAS repair server and lists
 * seven support services. It also builds the policy and survey links and turns on the
 * push-notification flag.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_MY : Region
    {
        private static EN_MY instance = null;

        public static EN_MY GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_MY();
            }
            return instance;
        }

        private EN_MY()
        {
            _RegionCodeID = "EN_MY";
            _PluginLanguageCode = "en-MY,en-US";
            _CultureInfoName = "en-MY";
            _Bcp47LangCode = "en-MY";
            _ProcessedBcp47LangCode = "en";
            _LangTWO = "my";
            _BRIVERIAMessage = "my";
            _LangFour = "my-my";
            _RepairServer = "AAS";
            _ISO3CountryCode = "MYS";
            _RmaLangCode = "en-MY";
            _WebsiteLangTwo = "my";
            _SupportParamCountry = "Malaysia";
            _SupportParamCName = "Malaysia";
            _WepLangCode = "en-my";
            // Seven services, in the order written. LiveChat and ICR are included here but are
            // absent from the Sri Lanka list.
            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.LiveChat,
                TaldeNoService.ICR,
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
            };
            // The shared template is formatted with "my/", the same value as _WebsiteLangTwo.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "my/");
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=18&code=e930b50e-b2ff-41e5-ba23-5a56d14742b8&lang=en_US";
            _hasWepPushNotification = true;
        }
    }
}
