/*
 * Holds the East Africa English settings as one lazily created instance, whose constructor assigns
 * the inherited Region fields once.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_EA : Region
    {

        private static EN_EA instance;
        public static EN_EA GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_EA();
            }
            return instance;
        }

        private EN_EA() {
            _Bcp47LangCode = "en-EA";
            _LangTWO = "ea";
            _BRIVERIAMessage = "ea";
            _LangFour = "en-us";
            _RepairServer = "AEU";
            // _ISO3CountryCode is "EAA" for the region as a whole, while _MailLangCode ("KEN") and
            // _SupportParamCName ("Kenya") name Kenya.
            _ISO3CountryCode = "EAA";
            _MailLangCode = "KEN";
            _RmaLangCode = "en-us";
            _WebsiteLangTwo = "aa";
            _FAQWebLangTwo = "aa";
            _SupportParamCountry = "East Africa";
            _SupportParamCName = "Kenya";
            _WepLangCode = "en-ea";

            // No _RmaURL is set for this region, so it keeps whatever Region assigns.
            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "ea/");
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";
            _hasWepPushNotification = true;
        }
    }
}
