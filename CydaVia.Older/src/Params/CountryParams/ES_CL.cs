/*
 * Holds Chile's region settings in a single object built when first requested. The constructor
 * assigns Spanish codes, seven support services, a survey link, a hotline link and the America RMA
 * endpoint, and disables push.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class ES_CL:Region
    {
        private static ES_CL instance;
        public static ES_CL GetInstance()
        {
            if (instance == null)
            {
                instance = new ES_CL();
            }
            return instance;
        }
        private ES_CL() : base()
        {
            this._Bcp47LangCode = "es-CL";
            this._LangTWO = "cl";
            this._BRIVERIAMessage = "cl";
            this._LangFour = "es-cl";
            this._RepairServer = "AAM";
            this._ISO3CountryCode = "CHL";
            
            this._WebsiteLangTwo = "cl";
            this._WepLangCode = "es-cl";
            // RmaLangCode is the shared "es-LAM", as in ES_AR.
            this._RmaLangCode = "es-LAM";

            // This seven-service list is the same as ES_AR's, ES_MX's and ES_PE's.
            this.SupportGroupProvidedServices = new List<TaldeNoService>() { TaldeNoService.LiveChat, TaldeNoService.ICR, TaldeNoService.ServiceCenter, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline };
            this._RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=es_ES";
            // This is set to false explicitly, as in ES_AR and ES_PE.
            this._hasWepPushNotification = false;
            this._SupportParamCName = "Chile";
            this._SupportParamCountry = "Chile";
            // The same hotline link is used by the Argentina and Peru regions.
            this._HotlineURL = "https://www.vendor.example/latin/support/CallUs";
            // The RMA endpoint uses the America key.
            this._RmaURL = URLGetter.GetURL("URL_AmericaRmaApiURL");
        }
    }
}
