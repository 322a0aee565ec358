/*
 * Holds the English-language United Arab Emirates settings as one instance created on the first
 * GetInstance call. Its repair server, ISO3 code and support country name match AR_AE, while its
 * language codes are English.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_AE : Region
    {
        private static EN_AE instance;
        public static EN_AE GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_AE();
            }
            return instance;
        }

        private EN_AE()
        {
            _Bcp47LangCode = "en-AE";
            _LangTWO = "ae-en";
            _BRIVERIAMessage = "ae-en";
            _LangFour = "en-us";
            _RepairServer = "AEU";
            _ISO3CountryCode = "ARE";
            _RmaLangCode = "en-us";
            _WebsiteLangTwo = "me-en";
            _SupportParamCountry = "Middle East-en";
            _SupportParamCName = "United Arab Emirates";
            _WepLangCode = "en-me";

            // Unlike AR_AE, this list offers no LiveChat. The constructor also sets no _RmaURL, so
            // that field keeps Region's value.
            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.ServiceCenter, 
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";
            _hasWepPushNotification = true;
        }


    }
}
