/*
 * Describes Ukraine with Russian as the language, as a lazily created shared Region.
 * RegionCode.GetRegionFromCode returns it for "ru-UA", and UK_UA covers the Ukrainian-language tag
 * "uk" for the same country. The private constructor fills language codes, server, country and
 * support names, services and URLs.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class RU_UA : Region
    {
        private static RU_UA instance;

        public static RU_UA GetInstance()
        {
            if (instance == null)
            {
                instance = new RU_UA();
            }
            return instance;
        }

        /// <summary>
        /// Language fields here mix several forms: _Bcp47LangCode and _RmaLangCode both use
        /// RegionCode.RU_UA ("ru-UA"), _LangFour is "ru-RU", and the two-letter fields use "ua".
        /// </summary>
        private RU_UA()
        {
            // Account Language
            //  App Use
            _Bcp47LangCode = RegionCode.RU_UA;

            //  Mixed
            _LangTWO = "ua";

            //  WEP
            _BRIVERIAMessage = "ua";

            // 説明文Language
            _LangFour = "ru-RU";

            // RepairServer
            _RepairServer = "AEU";

            // URL 廠商語系
            _ISO3CountryCode = "UKR";

            // RMA 廠商語系
            _RmaLangCode = RegionCode.RU_UA;

            // Part
            _WebsiteLangTwo = "ua";

            // Support
            _SupportParamCountry = "Ukraine";
            // The C name differs from the country name only here. This gives this entry and UK_UA
            // different C names, although both use country "Ukraine" and ISO3 code "UKR".
            _SupportParamCName = "Ukraine (Russian)";

            // WEP
            _WepLangCode = "ru-ua";

            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.ICR,
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
            };

            // The premium care template's {0} slot gets "ua/", the same segment style as the
            // two-letter code.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "ua/");

            _RepairSurveyURL = "https://esurvey.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=ru_RU";

            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }
    }
}
