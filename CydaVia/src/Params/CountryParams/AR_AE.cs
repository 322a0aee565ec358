/*
 * Supplies the Arabic, United Arab Emirates region as one shared Region object. GetInstance builds
 * it on the first call and returns that same object afterwards. The private constructor fills the
 * inherited fields with language codes, support identifiers, the list of offered support services
 * and service URLs; the RMA URL is resolved through URLGetter by key.
 */
using System.Collections.Generic;


namespace CydaVia.Params.CountryParams
{
    public class AR_AE : Region
    {
        private static AR_AE instance;

        /// <summary>
        /// Callers must go through here because the constructor is private, and every call after
        /// the first returns the object already stored in instance.
        /// </summary>
        public static AR_AE GetInstance()
        {
            if (instance is null)
            {
                instance = new AR_AE();
            }

            return instance;
        }

        private AR_AE() : base()
        {
            _RegionCodeID = "AR_AE";
            _PluginLanguageCode = "ar-AE,ar-SA";
            _CultureInfoName = "ar-AE";
            _Bcp47LangCode = "ar-AE";
            _LangTWO = "ae-ar";
            _BRIVERIAMessage = "ae-ar";
            _LangFour = "ar-AE";
            _RepairServer = "AEU";
            _ISO3CountryCode = "ARE";
            _RmaLangCode = "ar-AE";
            _FAQWebLangTwo = "ar";
            _WebsiteLangTwo = "me-ar";
            _SupportParamCountry = "Middle East-ar";
            _SupportParamCName = "United Arab Emirates";
            _WepLangCode = "ar-me";
            SupportGroupProvidedServices = new List<TaldeNoService>() {
                TaldeNoService.LiveChat,
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            _RepairSurveyURL = "https://survey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_GlobalRmaApiURL");

            _S4LangCode = "AR";
        }
    }
}
