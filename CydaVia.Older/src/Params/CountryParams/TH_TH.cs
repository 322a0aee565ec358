/*
 * Describes Thailand as a lazily created shared Region returned by GetInstance.
 * RegionCode.GetRegionFromCode returns it for "th". The private constructor fills language codes,
 * the "AAS" repair server used by the Asian regions here, country and support names, services, and
 * premium care and survey URLs.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class TH_TH : Region
    {
        private static TH_TH instance;

        public static TH_TH GetInstance()
        {
            if (instance == null)
            {
                instance = new TH_TH();
            }
            return instance;
        }

        /// <summary>
        /// Private, so GetInstance is the only creator. No _RmaURL is assigned here, so that field
        /// keeps the value the Region base gives it.
        /// </summary>
        private TH_TH()
        {
            // Account Language
            //  App Use
            _Bcp47LangCode = RegionCode.TH;

            //  Mixed
            _LangTWO = "th";

            //  WEP
            _BRIVERIAMessage = "th";

            // 説明文Language
            _LangFour = "th-th";

            // RepairServer
            _RepairServer = "AAS";

            // URL 廠商語系
            _ISO3CountryCode = "THA";

            // RMA 廠商語系
            _RmaLangCode = "th-TH";

            // Part
            _WebsiteLangTwo = "th";

            // Support
            _SupportParamCountry = "Thailand";
            _SupportParamCName = "Thailand";
            // WEP
            _WepLangCode = "th-th";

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

            // The premium care template's {0} slot receives "th/".
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "th/");

            _RepairSurveyURL = "https://esurvey.example/?id=18&code=e930b50e-b2ff-41e5-ba23-5a56d14742b8&lang=th_TH";
            _hasWepPushNotification = true;
        }
    }
}
