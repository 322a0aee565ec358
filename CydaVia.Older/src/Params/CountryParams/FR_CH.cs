/*
 * Holds the French-language Switzerland parameters in one object created when first requested. The
 * constructor assigns codes, a mail language code, four support services, a premium-care link, a
 * French survey link and the push flag. It also sets the Europe RMA endpoint.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class FR_CH:Region
    {
        private static FR_CH instance;
        public static FR_CH GetInstance()
        {
            if (instance == null)
            {
                instance = new FR_CH();
            }
            return instance;
        }
        private FR_CH() : base()
        {
            this._Bcp47LangCode = "fr-CH";
            this._LangTWO = "ch-fr";
            this._BRIVERIAMessage = "ch-fr";
            this._LangFour = "fr-fr";
            this._RepairServer = "AEU";
            this._ISO3CountryCode = "CHE";
            // The mail language code here is "ECH"; FR_BE uses "FRB".
            this._MailLangCode = "ECH";
            this._RmaLangCode = "fr-CH";
            this._WepLangCode = "fr-ch";
            this._WebsiteLangTwo = "ch-fr";
            this._SupportParamCountry = "Switzerland-fr";
            this._SupportParamCName = "Switzerland (French)";

            // The four services include ServiceCenter but not TMSS, which the other regions here
            // list.
            this.SupportGroupProvidedServices = new List<TaldeNoService>() { TaldeNoService.ServiceCenter, TaldeNoService.RepairProgress, TaldeNoService.RegisterProduct, TaldeNoService.Hotline };
            // "ch-fr/" is substituted into the premium-care template's {0} placeholder.
            this._PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "ch-fr/");

            this._RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=fr_FR";

            this._hasWepPushNotification = true;
            // The RMA endpoint comes from the Europe key.
            this._RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }
    }
}
