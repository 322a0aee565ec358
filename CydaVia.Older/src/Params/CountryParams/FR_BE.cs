/*
 * Holds the French-language Belgium parameters in one object built on demand. The constructor sets
 * codes, including a mail language code, four support services, a premium-care link, a French
 * survey link and the push flag. It also sets the Europe RMA endpoint.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class FR_BE:Region
    {
        private static FR_BE instance;
        public static FR_BE GetInstance()
        {
            if (instance == null)
            {
                instance = new FR_BE();
            }
            return instance;
        }
        private FR_BE() : base()
        {
            this._Bcp47LangCode = "fr-BE";
            this._LangTWO = "be-fr";
            this._BRIVERIAMessage = "be-fr";
            // LangFour is "fr-fr", shared with France, while the RMA code is "fr-BE".
            this._LangFour = "fr-fr";
            this._RepairServer = "AEU";
            this._ISO3CountryCode = "BEL";
            // This region and FR_CH assign _MailLangCode; the others here leave it unassigned.
            this._MailLangCode = "FRB";
            this._RmaLangCode = "fr-BE";
            this._WebsiteLangTwo = "be-fr";
            this._SupportParamCountry = "Belgium-fr";
            this._SupportParamCName = "Belgium (French)";
            this._WepLangCode = "fr-be";

            // Only four services are listed, with no LiveChat, ICR or ServiceCenter.
            this.SupportGroupProvidedServices = new List<TaldeNoService>() { TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline };
            // "be-fr/" fills the premium-care template's {0} placeholder.
            this._PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "be-fr/");

            this._RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=fr_FR";

            this._hasWepPushNotification = true;
            this._RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }
    }
}
