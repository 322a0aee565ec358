/*
 * Describes Slovakia as a lazily created shared Region returned by GetInstance.
 * RegionCode.GetRegionFromCode returns it for the tag "sk". The private constructor fills the
 * Region base's language codes, repair server, country and support names, offered services, a
 * premium care URL, a survey URL and the RMA URL.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class SK_SK : Region
    {
        private static SK_SK instance;

        public static SK_SK GetInstance()
        {
            if (instance == null)
            {
                instance = new SK_SK();
            }
            return instance;
        }

        /// <summary>
        /// Private, so GetInstance is the only creator. Two-letter fields use "sk", while _LangFour
        /// and _WepLangCode use "sk-sk".
        /// </summary>
        private SK_SK()
        {
            // Account Language
            //  App Use
            _Bcp47LangCode = RegionCode.SK;

            //  Mixed
            _LangTWO = "sk";

            //  WEP
            _BRIVERIAMessage = "sk";

            // 説明文Language
            _LangFour = "sk-sk";

            // RepairServer
            _RepairServer = "AEU";

            // URL 廠商語系
            _ISO3CountryCode = "SVK";

            // RMA 廠商語系
            _RmaLangCode = "sk-SK";

            // Part
            _WebsiteLangTwo = "sk";

            // Support
            _SupportParamCountry = "Slovakia";
            _SupportParamCName = "Slovakia";
            // WEP
            _WepLangCode = "sk-sk";

            // This region's list has neither ServiceCenter nor ICR. It has five services, starting
            // with LiveChat.
            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.LiveChat,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
            };

            // The premium care template's {0} slot receives "sk/", so "X{0}" becomes "Xsk/".
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "sk/");

            _RepairSurveyURL = "https://esurvey.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=sk_SK";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }
    }
}
