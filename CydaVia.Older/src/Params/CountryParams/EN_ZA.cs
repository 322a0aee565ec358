/*
 * Holds South Africa's region parameters in one lazily built object. The constructor assigns
 * codes, seven support services, a premium-care link, a survey link and the push flag.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_ZA:Region
    {
        private static EN_ZA instance;
        public static EN_ZA GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_ZA();
            }
            return instance;
        }
        private EN_ZA() : base()
        {
            this._Bcp47LangCode = "en-ZA";
            this._LangTWO = "za";
            this._BRIVERIAMessage = "za";
            // LangFour and the RMA code both carry the country ("en-za", "en-ZA") instead of
            // "en-us".
            this._LangFour = "en-za";
            this._RepairServer = "AEU";
            this._ISO3CountryCode = "ZAF";
            this._RmaLangCode = "en-ZA";
            this._WebsiteLangTwo = "za";
            this._SupportParamCountry = "South Africa";
            this._SupportParamCName = "South Africa";
            this._WepLangCode = "en-za";
            // The list has seven services, with ICR appended last rather than placed near
            // LiveChat.
            this.SupportGroupProvidedServices = new List<TaldeNoService>() { TaldeNoService.LiveChat, TaldeNoService.ServiceCenter, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline, TaldeNoService.ICR };
            // The premium-care template gets "za/" as its {0} argument.
            this._PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "za/");
            this._RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";

            // No RMA URL is set, so it keeps the Region value while push notifications are
            // enabled.
            this._hasWepPushNotification = true;
        }
    }
}
