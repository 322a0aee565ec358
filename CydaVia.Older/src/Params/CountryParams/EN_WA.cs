/*
 * Supplies the West Africa English parameters as a single instance created on first request. The
 * constructor sets codes, an FAQ language code, five support services, a premium-care link, a
 * survey link and the push flag.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_WA : Region
    {
        private static EN_WA instance;
        public static EN_WA GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_WA();
            }
            return instance;
        }
        private EN_WA() : base()
        {
            // The BCP 47 tag is "en-ML", while the other codes use "wa".
            this._Bcp47LangCode = "en-ML";
            this._LangTWO = "wa";
            this._BRIVERIAMessage = "wa";
            this._LangFour = "en-us";
            this._RepairServer = "AEU";
            // The ISO3 code is the same "NGA" value that EN_NG sets.
            this._ISO3CountryCode = "NGA";
            this._RmaLangCode = "en-us";
            this._WebsiteLangTwo = "wa";
            // EN_WA assigns FAQWebLangTwo; the other regions here leave it unassigned.
            this._FAQWebLangTwo = "en";
            this._SupportParamCountry = "West Africa";
            // The display name matches EN_NG's, while the country parameter is "West Africa".
            this._SupportParamCName = "Nigeria";
            this._WepLangCode = "en-wa";
            this.SupportGroupProvidedServices = new List<TaldeNoService>() { TaldeNoService.ServiceCenter, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline };
            // "wa/" fills the premium-care template's {0} placeholder.
            this._PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "wa/");

            this._RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";
            this._hasWepPushNotification = true;
        }
    }
}
