/*
 * Describes Romania as one shared Region object. GetInstance creates it on the first call and
 * hands back that same object on every later call. The private constructor fills fields of the
 * Region base: language codes for each subsystem, a repair server code, country and support names,
 * the offered services and several service URLs. RegionCode.GetRegionFromCode returns this
 * instance for the tag "ro".
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class RO_RO : Region
    {
        private static RO_RO instance;

        public static RO_RO GetInstance()
        {
            if (instance == null)
            {
                instance = new RO_RO();
            }
            return instance;
        }

        /// <summary>
        /// Private, so only GetInstance creates the object and every later caller reuses it. Among
        /// the regions here, only this one also sets _MailLangCode.
        /// </summary>
        private RO_RO()
        {
            // Account Language
            //  App Use
            _Bcp47LangCode = RegionCode.RO;

            //  Mixed
            _LangTWO = "ro";

            //  WEP
            _BRIVERIAMessage = "ro-ro";

            // 説明文Language
            _LangFour = "ro-ro";

            // RepairServer
            _RepairServer = "AEU";

            // URL 廠商語系
            _ISO3CountryCode = "ROU";

            // Mail 廠商語系
            _MailLangCode = "ROM";

            // RMA 廠商語系
            _RmaLangCode = "ro-RO";

            // Part
            _WebsiteLangTwo = "ro";

            // Support
            _SupportParamCountry = "Romania";
            _SupportParamCName = "Romania";

            // WEP
            _WepLangCode = "ro-ro";

            // TaldeNo Service Center
            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.LiveChat,
                TaldeNoService.ICR,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
            };

            // string.Format puts the "ro/" segment into the {0} slot of the template that
            // URLGetter returns. For example, a template "X{0}" gives "Xro/". It throws if the
            // template is null or malformed.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "ro/");

            _RepairSurveyURL = "https://esurvey.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";

            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }
    }
}
