/*
 * Holds the Taiwan settings as one shared Region object. The private constructor fills the
 * inherited Region fields, and GetInstance builds the object on its first call and returns it
 * afterwards.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class ZH_TW : Region
    {
        private static ZH_TW instance = null;

        public static ZH_TW GetInstance()
        {
            if (instance == null)
            {
                instance = new ZH_TW();
            }
            return instance;
        }

        private ZH_TW()
        {
            _RegionCodeID = "ZH_TW";
            _PluginLanguageCode = "zh-TW,zh-TW";
            _CultureInfoName = "zh-TW";
            _Bcp47LangCode = "zh-Hant-TW";
            _LangTWO = "tw";
            _BRIVERIAMessage = "tw";
            _LangFour = "zh-tw";
            _RepairServer = "AAS";
            _ISO3CountryCode = "TWN";
            _RmaLangCode = "zh-TW";
            _WebsiteLangTwo = "tw";
            _SupportParamCountry = "Taiwan";
            _SupportParamCName = "Taiwan";
            _WepLangCode = "zh-tw";
            // Only this region's list includes RepairBooking.
            SupportGroupProvidedServices = new List<TaldeNoService> { TaldeNoService.LiveChat, TaldeNoService.ServiceCenter, TaldeNoService.RepairProgress, TaldeNoService.RepairBooking, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline, TaldeNoService.ICR };
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "tw/");
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=21&code=SURVEY_CODE_PLACEHOLDER";
            _hasWepPushNotification = true;
            // No _RmaURL is assigned, so Region's value for it applies.
            _S4LangCode = "繁中";
        }
    }
}
