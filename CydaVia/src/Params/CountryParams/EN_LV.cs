/*
 * Keeps the English, Latvia region settings in a single cached Region object. GetInstance creates
 * it once through the private constructor. That constructor assigns locale codes, the AEU repair
 * server, four support services and the URL values, so any later change to these values has to be
 * made here.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_LV : Region
    {
        private static EN_LV instance = null;

        public static EN_LV GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_LV();
            }
            return instance;
        }

        private EN_LV()
        {
            _RegionCodeID = "EN_LV";
            // Two comma-separated codes, the region's own followed by en-US.
            _PluginLanguageCode = "EN_LV,en-US";
            _CultureInfoName = "EN-LV";
            _Bcp47LangCode = "en-lv";
            _ProcessedBcp47LangCode = "en";
            _LangTWO = "lv";
            _BRIVERIAMessage = "lv";
            _LangFour = "en-lv";
            _RepairServer = "AEU";
            _ISO3CountryCode = "LVA";
            _RmaLangCode = "en-us";
            _WebsiteLangTwo = "lv-LV";
            _SupportParamCountry = "Latvia";
            _SupportParamCName = "Latvia";
            _WepLangCode = "en-lv";
            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.RepairProgress,
                TaldeNoService.ServiceCenter,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
            };
            // "lv/" fills the {0} placeholder of the shared policy template. This path segment
            // matches _FAQWebLangTwo, not _WebsiteLangTwo, which is "lv-LV".
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "lv/");
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";
            _hasWepPushNotification = false;
            _FAQWebLangTwo = "lv";
        }
    }
}
