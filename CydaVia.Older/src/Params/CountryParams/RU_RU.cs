/*
 * Describes Russia as a lazily created shared Region object returned by GetInstance. The private
 * constructor fills the Region base's language codes, repair server, country and support names,
 * offered services and service URLs. RegionCode.GetRegionFromCode returns this instance for the
 * tag "ru". Unlike RO_RO, it sets no _MailLangCode.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class RU_RU : Region
    {
        private static RU_RU instance;

        public static RU_RU GetInstance()
        {
            if (instance == null)
            {
                instance = new RU_RU();
            }
            return instance;
        }

        /// <summary>
        /// Private, so GetInstance is the only way to obtain the object. The short codes differ in
        /// form: _BRIVERIAMessage is "ru", while _LangFour and _WepLangCode are "ru-ru".
        /// </summary>
        private RU_RU()
        {
            // Account Language
            //  App Use
            _Bcp47LangCode = RegionCode.RU;

            //  Mixed
            _LangTWO = "ru";

            //  WEP
            _BRIVERIAMessage = "ru";

            // 説明文Language
            _LangFour = "ru-ru";

            // RepairServer
            _RepairServer = "AEU";

            // URL 廠商語系
            _ISO3CountryCode = "RUS";

            // RMA 廠商語系
            _RmaLangCode = "ru-RU";

            // Part
            _WebsiteLangTwo = "ru";

            // Support
            _SupportParamCountry = "Russia";
            _SupportParamCName = "Russia";

            // WEP
            _WepLangCode = "ru-ru";

            // Lists the seven services this region offers, including ServiceCenter. Code that
            // reads SupportGroupProvidedServices sees exactly these entries in this order.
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

            // The "ru/" segment fills the {0} slot of the premium care template, so "X{0}" becomes
            // "Xru/".
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "ru/");

            _RepairSurveyURL = "https://esurvey.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=ru_RU";

            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }
    }
}
