/*
 * Holds the English, United Arab Emirates region as one Region instance made on first request. It
 * shares the ISO3 code and _SupportParamCName with AR_AE but uses English language, site and
 * support codes.
 */
using System.Collections.Generic;


namespace CydaVia.Params.CountryParams
{
    public class EN_AE : Region
    {
        private static EN_AE instance;

        public static EN_AE GetInstance()
        {
            if (instance is null)
            {
                instance = new EN_AE();
            }

            return instance;
        }

        private EN_AE() : base()
        {
            _RegionCodeID = "EN_AE";
            _PluginLanguageCode = "en-AE,en-US";
            _CultureInfoName = "en-AE";
            _Bcp47LangCode = "en-AE";
            // The raw tag "en-AE" stays in _Bcp47LangCode, and this processed form reduces it to
            // plain "en".
            _ProcessedBcp47LangCode = "en";
            _LangTWO = "ae-en";
            _BRIVERIAMessage = "ae-en";
            _LangFour = "en-us";
            _RepairServer = "AEU";
            _ISO3CountryCode = "ARE";
            // _RmaLangCode is the generic "en-us" rather than an Emirates-specific code, as in
            // several other English regions here.
            _RmaLangCode = "en-us";
            _WebsiteLangTwo = "me-en";
            _SupportParamCountry = "Middle East-en";
            _SupportParamCName = "United Arab Emirates";
            _WepLangCode = "en-me";
            SupportGroupProvidedServices = new List<TaldeNoService>() {
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            _RepairSurveyURL = "https://survey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";
            _hasWepPushNotification = true;
        }
    }
}
