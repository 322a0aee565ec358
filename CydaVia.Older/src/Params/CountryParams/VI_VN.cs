/*
 * Describes Vietnam as a lazily created shared Region returned by GetInstance.
 * RegionCode.GetRegionFromCode returns it for "vi". The private constructor fills language codes,
 * the "AAS" repair server, country and support names, services, and premium care and survey URLs.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class VI_VN : Region
    {
        private static VI_VN instance;

        public static VI_VN GetInstance()
        {
            if (instance == null)
            {
                instance = new VI_VN();
            }
            return instance;
        }

        /// <summary>
        /// Private, so GetInstance is the only creator. The two-letter fields use "vn", not the
        /// "vi" tag. No _RmaURL is assigned, so that field keeps the value the Region base gives
        /// it.
        /// </summary>
        private VI_VN()
        {
            // Account Language
            //  App Use
            _Bcp47LangCode = RegionCode.VN;

            //  Mixed
            _LangTWO = "vn";

            //  WEP
            _BRIVERIAMessage = "vn";

            // 説明文Language
            _LangFour = "vi-vn";

            // RepairServer
            _RepairServer = "AAS";

            // URL 廠商語系
            _ISO3CountryCode = "VNM";

            // RMA 廠商語系
            _RmaLangCode = "vi-VN";

            // Part
            _WebsiteLangTwo = "vn";

            // Support
            _SupportParamCountry = "Vietnam";
            _SupportParamCName = "Vietnam";

            // WEP
            _WepLangCode = "vi-vn";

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

            // The premium care template's {0} slot receives "vn/", matching _LangTWO.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "vn/");

            _RepairSurveyURL = "https://esurvey.example/?id=18&code=e930b50e-b2ff-41e5-ba23-5a56d14742b8&lang=vi_VN";

            _hasWepPushNotification = true;
        }
    }
}
