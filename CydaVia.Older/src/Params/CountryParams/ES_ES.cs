/*
 * Holds Spain's region parameters in one object created on first request. The constructor sets
 * codes, seven support services, a premium-care link, a survey link and the push flag. It also
 * sets the RMA endpoint from the Europe key.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class ES_ES:Region
    {
        private static ES_ES instance;
        public static ES_ES GetInstance()
        {
            if (instance == null)
            {
                instance = new ES_ES();
            }
            return instance;
        }
        private ES_ES() : base()
        {
            this._Bcp47LangCode = "es-ES";
            this._LangTWO = "es";
            this._BRIVERIAMessage = "es";
            this._LangFour = "es-es";
            // Repair server "AEU" matches the other European regions here, not the "AAM" of the
            // Latin-American Spanish regions.
            this._RepairServer = "AEU";
            this._ISO3CountryCode = "ESP";
            this._RmaLangCode = "es-ES";
            this._WebsiteLangTwo = "es";
            this._SupportParamCountry = "Spain";
            this._SupportParamCName = "Spain";
            this._WepLangCode = "es-es";

            // ServiceCenter comes first in this list, while the American Spanish regions put
            // LiveChat first.
            this.SupportGroupProvidedServices = new List<TaldeNoService>() { TaldeNoService.ServiceCenter, TaldeNoService.LiveChat, TaldeNoService.ICR, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline };
            // "es/" fills the premium-care template's {0} placeholder.
            this._PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "es/");

            this._RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=es_ES";
            this._hasWepPushNotification = true;
            // The RMA endpoint uses the Europe key.
            this._RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }
    }
}
