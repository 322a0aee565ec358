/*
 * Supplies the Arabic settings for the United Arab Emirates as one lazily created shared instance.
 * GetInstance builds it on the first call and returns that same object afterwards. The private
 * constructor fills the language codes, repair server, offered services and URLs inherited from
 * Region.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class AR_AE : Region
    {

        private static AR_AE instance;
        public static AR_AE GetInstance()
        {
            if (instance == null)
            {
                instance = new AR_AE();
            }
            return instance;
        }

        private AR_AE()
        {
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

            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.LiveChat,
                TaldeNoService.ServiceCenter, 
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };

            _RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";
            _hasWepPushNotification = true;
            // The value is read once, when the first GetInstance call runs this constructor, and
            // the cached instance keeps it afterwards.
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }


    }
}
