/*
 * Builds and caches the English, New Zealand region object. The constructor sets the locale codes
 * and the AAU repair server. It leaves _ProcessedBcp47LangCode and _PremiumCarePolicyURL
 * unassigned, so they keep whatever Region gives them. It also takes the RMA address from the
 * global key.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_NZ : Region
    {
        private static EN_NZ instance = null;

        public static EN_NZ GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_NZ();
            }
            return instance;
        }

        private EN_NZ()
        {
            _RegionCodeID = "EN_NZ";
            _PluginLanguageCode = "en-NZ,en-US";
            _CultureInfoName = "en-NZ";
            _Bcp47LangCode = "en-NZ";
            _LangTWO = "nz";
            _BRIVERIAMessage = "nz";
            _LangFour = "en-us";
            _RepairServer = "AAU";
            _ISO3CountryCode = "NZL";
            _RmaLangCode = "en-us";
            _WebsiteLangTwo = "nz";
            _SupportParamCountry = "New Zealand";
            _SupportParamCName = "New Zealand";
            _WepLangCode = "en-nz";
            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
            };
            // Push notification is on. The RMA address is looked up under URL_GlobalRmaApiURL,
            // unlike the region-specific keys used elsewhere.
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=18&code=e930b50e-b2ff-41e5-ba23-5a56d14742b8&lang=en_US";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_GlobalRmaApiURL");
        }
    }
}
