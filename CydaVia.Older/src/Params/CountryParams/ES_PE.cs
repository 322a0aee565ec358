/*
 * Holds Peru's region settings in one lazily created object. The constructor sets codes, seven
 * support services, a survey link, a hotline link and the America RMA endpoint, and turns push
 * off.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class ES_PE : Region
    {
        private static ES_PE instance;
        public static ES_PE GetInstance()
        {
            if (instance == null)
            {
                instance = new ES_PE();
            }
            return instance;
        }
        private ES_PE() : base()
        {
            this._Bcp47LangCode = "es-PE";
            this._LangTWO = "pe";
            this._BRIVERIAMessage = "pe";
            // LangFour is the country form "es-pe".
            this._LangFour = "es-pe";
            this._RepairServer = "AAM";
            this._ISO3CountryCode = "PER";
            this._WebsiteLangTwo = "pe";

            this._WepLangCode = "es-pe";
            this.SupportGroupProvidedServices = new List<TaldeNoService>() { TaldeNoService.LiveChat, TaldeNoService.ICR, TaldeNoService.ServiceCenter, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline };
            this._RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=es_ES";
            // This is set to false explicitly, matching ES_AR and ES_CL.
            this._hasWepPushNotification = false;
            this._SupportParamCName = "Peru";
            this._SupportParamCountry = "Peru";
            // ES_AR and ES_CL use the same hotline link.
            this._HotlineURL = "https://www.vendor.example/latin/support/CallUs";

            this._RmaURL = URLGetter.GetURL("URL_AmericaRmaApiURL");
            // The RMA language code is assigned last. Each line sets a different field, so the
            // order does not change the result; the value is "es-PE", not "es-LAM".
            this._RmaLangCode = "es-PE";
        }
    }
}
