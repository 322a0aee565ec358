/*
 * Holds Nigeria's region parameters in one instance created on first request. The constructor sets
 * codes, five support services, a premium-care link built from a URLGetter template, a survey link
 * and the push flag.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_NG:Region
    {
        private static EN_NG instance;
        public static EN_NG GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_NG();
            }
            return instance;
        }
        private EN_NG() : base()
        {
            this._Bcp47LangCode = "en-NG";
            this._LangTWO = "ng";
            this._BRIVERIAMessage = "ng";
            // Both LangFour and RmaLangCode use the country form "en-ng" rather than "en-us".
            this._LangFour = "en-ng";
            this._RepairServer = "AEU";
            this._ISO3CountryCode = "NGA";
            this._RmaLangCode = "en-ng";
            this._WebsiteLangTwo = "ng";
            // The country parameter has a "-en" suffix, while the display name below is plain
            // "Nigeria", so the two fields can differ.
            this._SupportParamCountry = "Nigeria-en";
            this._SupportParamCName = "Nigeria";
            this._WepLangCode = "en-ng";
            // LiveChat is offered, but ICR and ServiceCenter are not.
            this.SupportGroupProvidedServices = new List<TaldeNoService>() { TaldeNoService.LiveChat, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline };
            // "ng/" is substituted into the premium-care template's {0} placeholder.
            this._PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "ng/");

            this._RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";
            this._hasWepPushNotification = true;
        }
    }
}
