/*
 * Holds the Hong Kong region settings as a single Region object that GetInstance creates on first
 * use. It sets no _CultureInfoName, and it assigns only _RmaURL of the API endpoints, which ZH_CN
 * assigns through URLGetter, leaving the others unset here.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams {
    public class ZH_HK : Region {
        private static ZH_HK instance;

        public static ZH_HK GetInstance() {
            if (instance == null) {
                instance = new ZH_HK();
            }
            return instance;
        }

        private ZH_HK() {
            _Bcp47LangCode = "zh-Hant-HK";
            _LangTWO = "hk";
            _BRIVERIAMessage = "hk";
            // Hong Kong shares the "zh-tw" four-letter code with ZH_TW, although its other
            // language codes are Hong Kong specific.
            _LangFour = "zh-tw";
            _RepairServer = "AAS";
            _ISO3CountryCode = "HKG";
            _RmaLangCode = "zh-HK";
            _WebsiteLangTwo = "hk";
            _SupportParamCountry = "Hong Kong";
            _SupportParamCName = "Hong Kong";
            _WepLangCode = "zh-hk";

            SupportGroupProvidedServices = new List<TaldeNoService>() {
                TaldeNoService.LiveChat,
                TaldeNoService.ICR,
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
            };
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=20&code=54e1155e-2259-4589-8b09-da2eeb6b0e48";

            _hasWepPushNotification = true;
            // This reuses ZH_CN's RMA key, so both regions resolve the same RMA endpoint.
            _RmaURL = URLGetter.GetURL("URL_ChinaRmaApiURL");
        }
    }
}
