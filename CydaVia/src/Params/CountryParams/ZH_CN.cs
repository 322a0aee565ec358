/*
 * Holds the mainland China settings as one shared Region object, created by the first GetInstance
 * call and reused afterwards. Besides the language codes and services, its constructor points most
 * service endpoints at China-specific addresses. Some of these are looked up by key through
 * URLGetter and some are written in directly.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class ZH_CN : Region
    {
        private static ZH_CN instance = null;

        public static ZH_CN GetInstance()
        {
            if (instance == null)
            {
                instance = new ZH_CN();
            }
            return instance;
        }

        private ZH_CN()
        {
            _RegionCodeID = "ZH_CN";
            _PluginLanguageCode = "zh-CN,zh-CN";
            _CultureInfoName = "zh-CN";
            _Bcp47LangCode = "zh-Hans-CN";
            _LangTWO = "cn";
            _BRIVERIAMessage = "cn";
            _LangFour = "zh-cn";
            // This region uses repair server ACN instead of AAS or AEU.
            _RepairServer = "ACN";
            _ISO3CountryCode = "CHN";
            _RmaLangCode = "zh-CN";
            _WebsiteLangTwo = "cn";
            _SupportParamCountry = "China";
            _SupportParamCName = "China";
            _WepLangCode = "zh-cn";
            SupportGroupProvidedServices = new List<TaldeNoService> { TaldeNoService.LiveChat, TaldeNoService.ServiceCenter, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline, TaldeNoService.ICR };
            _BriveriaTermsOfUseNoticeURL = "https://www.vendor-cn.example/Terms_of_Use_Notice_Privacy_Policy/OthersForum_Site";
            _HotlineURL = "https://www.vendor-cn.example/support/hotline";
            // These five endpoints come from URLGetter by China-specific keys, so their addresses
            // depend on how URLGetter resolves those keys.
            _MailBoxURL = URLGetter.GetURL("URL_ChinaMailBoxApiURL");
            _RmaURL = URLGetter.GetURL("URL_ChinaRmaApiURL");
            _AccountURL = URLGetter.GetURL("URL_ChinaAccountApiURL");
            _ProductURL = URLGetter.GetURL("URL_ChinaProductApiURL");
            _SupportURL = URLGetter.GetURL("URL_ChinaSupportApiURL");
            // The addresses that follow are written in directly and carry their own ports and
            // paths.
            _RedeemApiURL = "https://asc-cn-portal.vendor-cn.example:8443";
            _EventSiteApiURL = "https://www.vendor.example/events";
            _AscApiURL = "https://asc-appservice-01.vendor-cn.example:8020/api";
            _MiddleGroundApiURL = "https://ecgw.vendor-cn.example/WEP/api";
            _MMApiURL = "https://serviceshop.vendor.example/B2D/vendor_wep";
            // The {0} placeholder makes this a template that must be formatted with a value before
            // use.
            _MessageApiURL = "https://messageapi.vendor.example/API/{0}";
            _hasWepPushNotification = true;
            _S4LangCode = "簡中";
        }
    }
}
