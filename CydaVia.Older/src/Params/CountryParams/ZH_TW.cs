/*
 * Holds the Taiwan region settings as one Region object created lazily by GetInstance. Its service
 * list is the only one of the three Chinese regions that includes RepairBooking, and it sets no
 * API endpoint URLs itself.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams {
    public class ZH_TW : Region {
        private static ZH_TW instance;

        public static ZH_TW GetInstance() {
            if (instance == null) {
                instance = new ZH_TW();
            }
            return instance;
        }

        private ZH_TW() {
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

            SupportGroupProvidedServices = new List<TaldeNoService>() {
                TaldeNoService.LiveChat,
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.RepairBooking,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
                TaldeNoService.ICR,
            };
            // The looked-up value is used as a format template whose {0} slot gets "tw/"; a
            // template ending in "/{0}" would yield a URL ending in "/tw/". string.Format throws
            // FormatException if the template uses an index above 0.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "tw/");
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=21&code=8634153a-1a16-4d52-ae6b-b314fea7ca63";
            _hasWepPushNotification = true;
        }
    }
}
