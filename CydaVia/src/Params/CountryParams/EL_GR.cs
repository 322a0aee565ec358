/*
 * Provides the Greek, Greece region as a shared Region object created by the first GetInstance
 * call. Its constructor sets Greek codes, an English _LangFour, a fixed hotline URL, and the
 * policy, survey and Europe RMA URLs.
 */
using System.Collections.Generic;


namespace CydaVia.Params.CountryParams
{
    public class EL_GR : Region
    {
        private static EL_GR instance;

        public static EL_GR GetInstance()
        {
            if (instance is null)
            {
                instance = new EL_GR();
            }

            return instance;
        }

        private EL_GR() : base()
        {
            _RegionCodeID = "EL_GR";
            _PluginLanguageCode = "el-GR,el-GR";
            _CultureInfoName = "el-GR";
            _Bcp47LangCode = "el";
            _LangTWO = "gr";
            _BRIVERIAMessage = "gr";
            // _LangFour is "en-us" rather than a Greek code, the same value EN_GR uses, while
            // _RmaLangCode keeps "el-gr".
            _LangFour = "en-us";
            _RepairServer = "AEU";
            _ISO3CountryCode = "GRC";
            _RmaLangCode = "el-gr";
            _WebsiteLangTwo = "gr";
            _FAQWebLangTwo = "gr";
            _SupportParamCountry = "Greece";
            _SupportParamCName = "Greece";
            // _WepLangCode is the bare "gr", without the language prefix that EN_GR has in
            // "en-gr".
            _WepLangCode = "gr";
            SupportGroupProvidedServices = new List<TaldeNoService>() {
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            _HotlineURL = "https://www.vendor.example/support/CallUs/";
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "gr/");
            _RepairSurveyURL = "https://survey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }
    }
}
