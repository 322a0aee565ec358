/*
 * Holds the English, Egypt region as a single Region object made on first request. It shares the
 * Egypt ISO3, site and support codes with AR_EG, and it sets six support services and a survey
 * URL.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_EG : Region
    {
        private static EN_EG instance;

        public static EN_EG GetInstance()
        {
            if (instance is null)
            {
                instance = new EN_EG();
            }

            return instance;
        }

        /// <summary>
        /// Fields not assigned here keep whatever Region's constructor gives them, because base()
        /// runs before these lines.
        /// </summary>
        private EN_EG() : base()
        {
            _RegionCodeID = "EN_EG";
            _PluginLanguageCode = "en-EG,en-US";
            // _CultureInfoName is "en-US" rather than an Egypt form, while _Bcp47LangCode keeps
            // "en-EG" and the processed code is plain "en".
            _CultureInfoName = "en-US";
            _Bcp47LangCode = "en-EG";
            _ProcessedBcp47LangCode = "en";
            _LangTWO = "eg";
            _BRIVERIAMessage = "eg";
            _LangFour = "en-eg";
            _RepairServer = "AEU";
            _ISO3CountryCode = "EGY";
            _RmaLangCode = "en-eg";
            _WebsiteLangTwo = "eg";
            _SupportParamCountry = "Egypt";
            _SupportParamCName = "Egypt";
            _WepLangCode = "en-eg";
            SupportGroupProvidedServices = new List<TaldeNoService>() {
                TaldeNoService.LiveChat,
                TaldeNoService.ICR,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            _RepairSurveyURL = "https://survey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";
        }
    }
}
