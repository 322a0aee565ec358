/*
 * Describes Ukraine with Ukrainian as the language, as a lazily created shared Region.
 * RegionCode.GetRegionFromCode returns it for "uk", while RU_UA serves "ru-UA" for the same
 * country. The private constructor fills language codes, server, country and support names,
 * services and URLs.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class UK_UA : Region
    {
        private static UK_UA instance;

        public static UK_UA GetInstance()
        {
            if (instance == null)
            {
                instance = new UK_UA();
            }
            return instance;
        }

        /// <summary>
        /// Private, so GetInstance is the only creator. The language fields mix forms:
        /// _Bcp47LangCode is "uk", _LangTWO, _LangFour and _WebsiteLangTwo are "ua-ua",
        /// _BRIVERIAMessage is "ua-uk", and _WepLangCode and _RmaLangCode are "uk-ua" and "uk-UA".
        /// </summary>
        private UK_UA()
        {
            // Account Language
            //  App Use
            _Bcp47LangCode = RegionCode.UK_UA;

            //  Mixed
            _LangTWO = "ua-ua";

            //  WEP
            _BRIVERIAMessage = "ua-uk";

            // 説明文Language
            _LangFour = "ua-ua";

            // RepairServer
            _RepairServer = "AEU";

            // URL 廠商語系
            _ISO3CountryCode = "UKR";

            // RMA 廠商語系
            _RmaLangCode = "uk-UA";

            // Part
            _WebsiteLangTwo = "ua-ua";

            // Support
            _SupportParamCountry = "Ukraine (Ukranian)";
            _SupportParamCName = "Ukraine (Ukranian)";

            // WEP
            _WepLangCode = "uk-ua";

            // Six services, starting with ICR. LiveChat is not in this list.
            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.ICR,
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
            };

            // Unlike the other regions here, the template's {0} slot gets a two-part segment,
            // "ua-ua/".
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "ua-ua/");

            _RepairSurveyURL = "https://esurvey.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=uk_UA";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }
    }
}
