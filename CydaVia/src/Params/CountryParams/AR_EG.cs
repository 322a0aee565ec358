/*
 * Provides the Arabic, Egypt region settings as a single Region object created on first request,
 * whose private constructor overwrites the inherited fields with this region's codes, support
 * identifiers and six offered services.
 */
using System.Collections.Generic;


namespace CydaVia.Params.CountryParams
{
    public class AR_EG : Region
    {
        private static AR_EG instance;

        public static AR_EG GetInstance()
        {
            if (instance is null)
            {
                instance = new AR_EG();
            }

            return instance;
        }

        /// <summary>
        /// base() runs before these assignments, so any value Region's constructor sets for a field
        /// assigned below is replaced, while fields not assigned here, such as _RmaURL, keep
        /// Region's value.
        /// </summary>
        private AR_EG() : base()
        {
            _RegionCodeID = "AR_EG";
            _PluginLanguageCode = "ar-EG,ar-SA";
            _CultureInfoName = "ar-EG";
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
