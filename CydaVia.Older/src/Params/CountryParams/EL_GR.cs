/*
 * Supplies the Greek market settings through a lazily built singleton. The private constructor
 * assigns the inherited Region fields once, on the first GetInstance call.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EL_GR : Region
    {
        private static EL_GR instance;
        public static EL_GR GetInstance()
        {
            if (instance == null)
            {
                instance = new EL_GR();
            }
            return instance;
        }

        private EL_GR()
        {
            _Bcp47LangCode = "el";
            _LangTWO = "gr";
            _BRIVERIAMessage = "gr";
            _LangFour = "en-us";
            _RepairServer = "AEU";
            _ISO3CountryCode = "GRC";
            _RmaLangCode = "el-gr";
            _WebsiteLangTwo = "el";
            _FAQWebLangTwo = "gr";
            _SupportParamCountry = "Greece";
            _SupportParamCName = "Greece";
            _WepLangCode = "gr";

            // C# allows the trailing comma in this initializer and it adds no element, so the list
            // holds four services.
            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
            };

            // _HotlineURL gets a fixed address here rather than one read through URLGetter. None
            // of the other region classes alongside this one assign it.
            _HotlineURL  = "https://www.vendor.example/support/CallUs/";
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "gr/");
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }


    }
}
