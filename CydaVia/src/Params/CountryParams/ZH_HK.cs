/*
 * Holds the Hong Kong settings as one shared Region object. The private constructor fills the
 * inherited Region fields, and GetInstance builds the object on its first call and returns it
 * afterwards.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class ZH_HK : Region
    {
        private static ZH_HK instance = null;

        public static ZH_HK GetInstance()
        {
            if (instance == null)
            {
                instance = new ZH_HK();
            }
            return instance;
        }

        private ZH_HK()
        {
            _RegionCodeID = "ZH_HK";
            // The second code is zh-TW, and _LangFour below is also zh-tw, so parts of this region
            // use the Taiwan values.
            _PluginLanguageCode = "zh-HK,zh-TW";
            _CultureInfoName = "zh-HK";
            _Bcp47LangCode = "zh-Hant-HK";
            _LangTWO = "hk";
            _BRIVERIAMessage = "hk";
            _LangFour = "zh-tw";
            _RepairServer = "AAS";
            _ISO3CountryCode = "HKG";
            _RmaLangCode = "zh-HK";
            _WebsiteLangTwo = "hk";
            _SupportParamCountry = "Hong Kong";
            _SupportParamCName = "Hong Kong";
            _WepLangCode = "zh-hk";
            SupportGroupProvidedServices = new List<TaldeNoService> { TaldeNoService.LiveChat, TaldeNoService.ICR, TaldeNoService.ServiceCenter, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline };
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=20&code=SURVEY_CODE_PLACEHOLDER";
            _hasWepPushNotification = true;
            // Uses the global RMA endpoint; _PremiumCarePolicyURL and _S4LangCode are left
            // unassigned.
            _RmaURL = URLGetter.GetURL("URL_GlobalRmaApiURL");
        }
    }
}
