/*
 * Describes Turkey as a lazily created shared Region returned by GetInstance.
 * RegionCode.GetRegionFromCode returns it for "tr". The private constructor fills language codes,
 * repair server, country and support names, services, and the premium care, survey and RMA URLs.
 * It leaves _hasWepPushNotification at the Region base's value.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class TR_TR : Region
    {
        private static TR_TR instance;

        public static TR_TR GetInstance()
        {
            if (instance == null)
            {
                instance = new TR_TR();
            }
            return instance;
        }

        /// <summary>
        /// Private, so GetInstance is the only creator. Every language field here is either "tr" or
        /// "tr-tr".
        /// </summary>
        private TR_TR()
        {
            // Account Language
            //  App Use
            _Bcp47LangCode = RegionCode.TR;

            //  Mixed
            _LangTWO = "tr";

            //  WEP
            _BRIVERIAMessage = "tr";

            // 説明文Language
            _LangFour = "tr-tr";

            // RepairServer
            _RepairServer = "AEU";

            // URL 廠商語系
            _ISO3CountryCode = "TUR";

            // RMA 廠商語系
            _RmaLangCode = "tr-TR";

            // Part
            _WebsiteLangTwo = "tr";

            // Support
            _SupportParamCountry = "Turkey";
            _SupportParamCName = "Turkey";

            // WEP
            _WepLangCode = "tr-tr";

            // Here the premium care URL is built before the service list. The two assignments do
            // not depend on each other, so their order does not matter. "tr/" fills the template's
            // {0} slot.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "tr/");
            // Seven services, including both ServiceCenter and ICR.
            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.LiveChat,
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
                TaldeNoService.ICR,
            };

            _RepairSurveyURL = "https://esurvey.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=tr_TR";

            // Repair URL
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }
    }
}
