/*
 * Defines a West Africa region that reuses several Nigeria values, as a cached Region object. The
 * constructor pairs "wa" website and message codes with the Nigeria ISO3 code, FAQ code and
 * support display name. It also fetches the policy template once and enables push notification.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_WA : Region
    {
        private static EN_WA instance = null;

        public static EN_WA GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_WA();
            }
            return instance;
        }

        private EN_WA()
        {
            _RegionCodeID = "EN_WA";
            _PluginLanguageCode = "en,en-US";
            _CultureInfoName = "en";
            // Note that this BCP 47 tag is "en-ML", while the CultureInfo name on the previous
            // line is plain "en".
            _Bcp47LangCode = "en-ML";
            _LangTWO = "wa";
            _BRIVERIAMessage = "wa";
            _LangFour = "en-us";
            _RepairServer = "AEU";
            _ISO3CountryCode = "NGA";
            _RmaLangCode = "en-us";
            _WebsiteLangTwo = "wa";
            // FAQ lookups use "ng", while _WebsiteLangTwo and the policy path segment use "wa".
            _FAQWebLangTwo = "ng";
            _SupportParamCountry = "West Africa";
            _SupportParamCName = "Nigeria";
            _WepLangCode = "en-wa";
            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
            };
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "wa/");
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";
            _hasWepPushNotification = true;
        }
    }
}
