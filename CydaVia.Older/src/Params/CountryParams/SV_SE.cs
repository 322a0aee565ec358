/*
 * Describes Sweden as a lazily created shared Region returned by GetInstance.
 * RegionCode.GetRegionFromCode returns it for "sv-SE". The private constructor fills the Region
 * base's language codes, repair server, country and support names, offered services, a premium
 * care URL, a survey URL and the RMA URL.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class SV_SE : Region
    {
        private static SV_SE instance;

        public static SV_SE GetInstance()
        {
            if (instance == null)
            {
                instance = new SV_SE();
            }
            return instance;
        }

        /// <summary>
        /// Fields use three forms of the code: _Bcp47LangCode and _RmaLangCode both come from
        /// RegionCode.SE ("sv-SE"), the two-letter fields use "se", and _LangFour and _WepLangCode
        /// use "sv-se".
        /// </summary>
        private SV_SE()
        {
            // Account Language
            //  App Use
            _Bcp47LangCode = RegionCode.SE;

            //  Mixed
            _LangTWO = "se";

            //  WEP
            _BRIVERIAMessage = "se";

            // 説明文Language
            _LangFour = "sv-se";

            // RepairServer
            _RepairServer = "AEU";

            // URL 廠商語系
            _ISO3CountryCode = "SWE";

            // RMA 廠商語系
            _RmaLangCode = RegionCode.SE;

            // Part
            _WebsiteLangTwo = "se";

            // Support
            _SupportParamCountry = "Sweden";
            _SupportParamCName = "Sweden";
            // WEP
            _WepLangCode = "sv-se";

            // Five services, starting with ICR. LiveChat and ServiceCenter are not in this list.
            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.ICR,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
            };

            // The premium care template's {0} slot receives "se/", matching the two-letter field
            // rather than the "sv" language code.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "se/");

            _RepairSurveyURL = "https://esurvey.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=sv_SE";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }
    }
}
