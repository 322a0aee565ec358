/*
 * Holds the settings for Russian-language use in Ukraine as one shared Region object. The private
 * constructor builds it on the first GetInstance call, and later calls reuse it. Ukrainian country
 * values are combined with Russian language values.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class RU_UA : Region
    {
        private static RU_UA instance = null;

        public static RU_UA GetInstance()
        {
            if (instance == null)
            {
                instance = new RU_UA();
            }
            return instance;
        }

        private RU_UA()
        {
            _RegionCodeID = "RU_UA";
            // The first code is ru-UA and the second is ru-RU.
            _PluginLanguageCode = "ru-UA,ru-RU";
            _CultureInfoName = "ru-UA";
            _Bcp47LangCode = "ru-UA";
            // A separate bare language code, "ru", is kept next to the full ru-UA tag.
            _ProcessedBcp47LangCode = "ru";
            _LangTWO = "ua";
            _BRIVERIAMessage = "ua";
            _LangFour = "ru-RU";
            _RepairServer = "AEU";
            _ISO3CountryCode = "UKR";
            _RmaLangCode = "ru-UA";
            _WebsiteLangTwo = "ua";
            _SupportParamCountry = "Ukraine";
            _SupportParamCName = "Ukraine (Russian)";
            _WepLangCode = "ru-ua";
            SupportGroupProvidedServices = new List<TaldeNoService> { TaldeNoService.ICR, TaldeNoService.ServiceCenter, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline };
            // Uses the same "ua-ua/" policy segment as UK_UA.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "ua-ua/");
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=SURVEY_CODE_PLACEHOLDER&lang=ru_RU";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
            _S4LangCode = "RU";
        }
    }
}
