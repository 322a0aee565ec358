/*
 * Supplies the English-language Saudi Arabia parameters as a lazily created single instance. The
 * constructor sets codes, six support services, a premium-care link, a survey link and an RMA
 * endpoint taken from URLGetter.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_SA : Region
    {
        private static EN_SA instance;
        public static EN_SA GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_SA();
            }
            return instance;
        }
        private EN_SA() : base()
        {
            this._Bcp47LangCode = "en-SA";
            // The same "sa-en" value is assigned to LangTWO, the message code and WebsiteLangTwo.
            this._LangTWO = "sa-en";
            this._BRIVERIAMessage = "sa-en";
            this._LangFour = "en-us";
            this._RepairServer = "AEU";
            this._ISO3CountryCode = "SAU";
            this._RmaLangCode = "en-us";
            this._WebsiteLangTwo = "sa-en";
            this._SupportParamCountry = "Saudi Arabia-en";
            this._SupportParamCName = "Saudi Arabia (English)";
            // WepLangCode is the generic "en-us", not a country-specific code.
            this._WepLangCode = "en-us";
            this.SupportGroupProvidedServices = new List<TaldeNoService>() { TaldeNoService.LiveChat, TaldeNoService.ServiceCenter, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline };
            // "sa-en/" fills the {0} slot of the premium-care template.
            this._PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "sa-en/");
            this._RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";
            // The push flag is never assigned here, so it keeps the Region default; the RMA
            // endpoint uses the Europe key.
            this._RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }
    }
}
