/*
 * Holds the fixed settings for the zh-CN region as one shared Region object. GetInstance creates
 * it on the first call and returns that same object afterwards, and the private constructor stops
 * other code from making more. The constructor fills the inherited fields with language and
 * country codes, the support services offered, and service URLs, some written as literals and the
 * API endpoints looked up through URLGetter by key.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams {
    public class ZH_CN : Region {
        private static ZH_CN instance;

        public static ZH_CN GetInstance() {
            if (instance == null) {
                instance = new ZH_CN();
            }
            return instance;
        }

        private ZH_CN() {
            // Of the three Chinese regions, only this one sets _CultureInfoName.
            _CultureInfoName = "zh-CN";
            _Bcp47LangCode = "zh-Hans-CN";
            _LangTWO = "cn";
            _BRIVERIAMessage = "cn";
            _LangFour = "zh-cn";
            _RepairServer = "ACN";
            _ISO3CountryCode = "CHN";
            _RmaLangCode = "zh-CN";
            _WebsiteLangTwo = "cn";
            _SupportParamCountry = "China";
            _SupportParamCName = "China";
            _WepLangCode = "zh-cn";

            // ZH_CN has no RepairBooking entry; of these three regions, only ZH_TW offers it.
            SupportGroupProvidedServices = new List<TaldeNoService>() {
                TaldeNoService.LiveChat,
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
                TaldeNoService.ICR,
            };
            _BriveriaTermsOfUseNoticeURL = "https://www.vendor-cn.example/Terms_of_Use_Notice_Privacy_Policy/OthersForum_Site";
            _HotlineURL = "https://www.vendor-cn.example/support/hotline";
            _PremiumCarePolicyURL = "https://www.vendor-cn.example/support/Premium_Care/";


            // These endpoints come from URLGetter, not literals, and are resolved once, when the
            // single instance is first built.
            _MailBoxURL = URLGetter.GetURL("URL_ChinaMailBoxApiURL");
            _RmaURL = URLGetter.GetURL("URL_ChinaRmaApiURL");
            _AccountURL = URLGetter.GetURL("URL_ChinaAccountApiURL");
            _ProductURL = URLGetter.GetURL("URL_ChinaProductApiURL");
            _SupportURL = URLGetter.GetURL("URL_ChinaSupportApiURL");
            _hasWepPushNotification = true;
        }
    }
}
