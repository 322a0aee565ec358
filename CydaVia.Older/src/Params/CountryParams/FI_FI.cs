/*
 * Supplies Finland's region parameters as a single instance created on first call. The constructor
 * assigns codes, five support services, a premium-care link and a Finnish survey link. It also
 * enables push and takes the Europe RMA endpoint.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class FI_FI:Region
    {
        private static FI_FI instance;
        public static FI_FI GetInstance()
        {
            if (instance == null)
            {
                instance = new FI_FI();
            }
            return instance;
        }
        private FI_FI() : base()
        {
            // The BCP 47 tag is only the language, "fi", with no region part.
            this._Bcp47LangCode = "fi";
            this._LangTWO = "fi";
            this._BRIVERIAMessage = "fi";
            // LangFour uses an upper-case region ("fi-FI"), unlike the lower-case "fr-fr" or
            // "es-es".
            this._LangFour = "fi-FI";
            this._RepairServer = "AEU";
            this._ISO3CountryCode = "FIN";
            this._RmaLangCode = "fi-FI";
            this._WebsiteLangTwo = "fi";
            this._SupportParamCountry = "Finland";
            this._SupportParamCName = "Finland";

            this._WepLangCode = "fi-fi";

            // ICR is offered but LiveChat and ServiceCenter are not.
            this.SupportGroupProvidedServices = new List<TaldeNoService>() { TaldeNoService.ICR, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline };
            this._PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "fi/");

            // The survey link passes lang=fi_FI.
            this._RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=fi_FI";
            this._hasWepPushNotification = true;
            this._RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }
    }
}
