/*
 * Provides the English, Nigeria region settings through a cached singleton. The first GetInstance
 * call constructs it; the constructor fills the inherited locale, server and support fields and
 * fetches the policy template once. Later calls reuse that object.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_NG : Region
    {
        private static EN_NG instance = null;

        public static EN_NG GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_NG();
            }
            return instance;
        }

        private EN_NG()
        {
            _RegionCodeID = "EN_NG";
            _PluginLanguageCode = "en-NG,en-US";
            _CultureInfoName = "en-NG";
            _Bcp47LangCode = "en-NG";
            _ProcessedBcp47LangCode = "en";
            _LangTWO = "ng";
            _BRIVERIAMessage = "ng";
            _LangFour = "en-ng";
            _RepairServer = "AEU";
            _ISO3CountryCode = "NGA";
            _RmaLangCode = "en-ng";
            _WebsiteLangTwo = "ng";
            // The two support names differ: the country parameter carries an "-en" suffix, while
            // the display name on the next line is plain "Nigeria".
            _SupportParamCountry = "Nigeria-en";
            _SupportParamCName = "Nigeria";
            _WepLangCode = "en-ng";
            // Five services. LiveChat is included, but ServiceCenter is not.
            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.LiveChat,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
            };
            // "ng/" fills the template's {0} placeholder.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "ng/");
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";
            _hasWepPushNotification = true;
        }
    }
}
