/*
 * Holds the Russia settings as one shared Region object. The private constructor fills the
 * inherited Region fields with language codes, offered services and service URLs. GetInstance
 * builds the object on its first call and returns that same object afterwards.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class RU_RU : Region
    {
        private static RU_RU instance = null;

        public static RU_RU GetInstance()
        {
            if (instance == null)
            {
                instance = new RU_RU();
            }
            return instance;
        }

        private RU_RU()
        {
            _RegionCodeID = "RU_RU";
            // Two comma-separated codes, both the same culture for this region.
            _PluginLanguageCode = "ru-RU,ru-RU";
            _CultureInfoName = "ru-RU";
            _Bcp47LangCode = "ru";
            _LangTWO = "ru";
            _BRIVERIAMessage = "ru";
            _LangFour = "ru-ru";
            _RepairServer = "AEU";
            _ISO3CountryCode = "RUS";
            _RmaLangCode = "ru-RU";
            _WebsiteLangTwo = "ru";
            _SupportParamCountry = "Russia";
            _SupportParamCName = "Russia";
            _WepLangCode = "ru-ru";
            // The services offered here include ServiceCenter along with LiveChat and ICR.
            SupportGroupProvidedServices = new List<TaldeNoService> { TaldeNoService.LiveChat, TaldeNoService.ServiceCenter, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline, TaldeNoService.ICR };
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "ru/");
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=SURVEY_CODE_PLACEHOLDER&lang=ru_RU";
            _hasWepPushNotification = true;
            // RMA calls go to the Europe endpoint looked up through URLGetter.
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
            _S4LangCode = "RU";
        }
    }
}
