/*
 * Supplies France's region parameters through a single instance built on first call. The
 * constructor sets codes, six support services, a premium-care link, a French survey link and the
 * push flag. It also sets the Europe RMA endpoint.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class FR_FR:Region
    {
        private static FR_FR instance;
        public static FR_FR GetInstance()
        {
            if (instance == null)
            {
                instance = new FR_FR();
            }
            return instance;
        }
        private FR_FR() : base()
        {
            this._Bcp47LangCode = "fr-FR";
            this._LangTWO = "fr";
            this._BRIVERIAMessage = "fr";
            // The "fr-fr" value here is the same LangFour that FR_BE, FR_CH and FR_CA use.
            this._LangFour = "fr-fr";
            this._RepairServer = "AEU";
            this._ISO3CountryCode = "FRA";
            this._RmaLangCode = "fr-FR";
            this._WebsiteLangTwo = "fr";
            this._SupportParamCountry = "France";
            this._SupportParamCName = "France";

            this._WepLangCode = "fr-fr";

            // The list has six services, with ICR appended last and no ServiceCenter.
            this.SupportGroupProvidedServices = new List<TaldeNoService>() { TaldeNoService.LiveChat, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline,TaldeNoService.ICR };
            // "fr/" fills the premium-care template's {0} placeholder.
            this._PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "fr/");

            this._RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=fr_FR";
            this._hasWepPushNotification = true;
            // The RMA endpoint is read from the Europe key.
            this._RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }
    }
}
