/*
 * Provides Argentina's parameters as one instance created on first call. The constructor assigns
 * Spanish codes, seven support services, a Spanish survey link, a Latin-American hotline link and
 * the America RMA endpoint, and turns push off.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class ES_AR:Region
    {
        private static ES_AR instance;
        public static ES_AR GetInstance()
        {
            if (instance == null)
            {
                instance = new ES_AR();
            }
            return instance;
        }
        private ES_AR() : base()
        {
            this._Bcp47LangCode = "es-AR";
            this._LangTWO = "ar";
            this._BRIVERIAMessage = "ar";
            this._LangFour = "es-ar";
            this._RepairServer = "AAM";
            this._ISO3CountryCode = "ARG";
            this._WebsiteLangTwo = "ar";

            this._WepLangCode = "es-ar";
            // The RMA language code is the shared "es-LAM" value, the same one ES_CL uses, not a
            // country form.
            this._RmaLangCode = "es-LAM";
            this.SupportGroupProvidedServices = new List<TaldeNoService>() { TaldeNoService.LiveChat, TaldeNoService.ICR, TaldeNoService.ServiceCenter, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline };
            // The survey link passes lang=es_ES, the same as the Spanish regions.
            this._RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=es_ES";
            // This is set to false explicitly.
            this._hasWepPushNotification = false;
            this._SupportParamCName = "Argentina";
            this._SupportParamCountry = "Argentina";
            // ES_CL and ES_PE use the same hotline link.
            this._HotlineURL = "https://www.vendor.example/latin/support/CallUs";
            // The RMA endpoint comes from the America key.
            this._RmaURL = URLGetter.GetURL("URL_AmericaRmaApiURL");
        }
    }
}
