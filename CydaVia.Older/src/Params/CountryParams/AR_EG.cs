/*
 * Holds the Arabic settings for Egypt in a single shared instance that GetInstance creates on
 * first use; the private constructor keeps other code from building a second one.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class AR_EG : Region
    {
        private static AR_EG instance;
        public static AR_EG GetInstance()
        {
            if (instance == null)
            {
                instance = new AR_EG();
            }
            return instance;
        }

        private AR_EG()
        {
            _Bcp47LangCode = "ar-EG";
            _LangTWO = "eg";
            _BRIVERIAMessage = "eg";
            _LangFour = "ar-eg";
            _RepairServer = "AEU";
            _ISO3CountryCode = "EGY";
            _RmaLangCode = "ar-eg";
            _WebsiteLangTwo = "eg";
            _SupportParamCountry = "Egypt";
            _SupportParamCName = "Egypt";
            _WepLangCode = "ar-eg";

            // Unlike AR_AE, this list has no ServiceCenter entry. The constructor also sets no
            // _RmaURL or _hasWepPushNotification, so those keep whatever value Region leaves in
            // them.
            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.LiveChat,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";
        }
    }
}
