/*
 * Provides Mexico's parameters through a single instance built on demand. The constructor assigns
 * codes, seven support services, a survey link and the America RMA endpoint, and enables push
 * notifications.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class ES_MX:Region
    {
        private static ES_MX instance;
        public static ES_MX GetInstance()
        {
            if (instance == null)
            {
                instance = new ES_MX();
            }
            return instance;
        }
        private ES_MX() : base()
        {
            this._Bcp47LangCode = "es-MX";
            this._LangTWO = "mx";
            this._BRIVERIAMessage = "mx";
            this._LangFour = "es-mx";
            this._RepairServer = "AAM";
            this._ISO3CountryCode = "MEX";
            // The RMA language code is the country form "es-MX", not the shared "es-LAM".
            this._RmaLangCode = "es-MX";
            this._WebsiteLangTwo = "mx";

            this._WepLangCode = "es-mx";
            // The list has seven services, with LiveChat first.
            this.SupportGroupProvidedServices = new List<TaldeNoService>() { TaldeNoService.LiveChat, TaldeNoService.ICR, TaldeNoService.ServiceCenter, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline };
            this._RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=es_ES";
            // Unlike ES_AR, ES_CL and ES_PE, push is turned on here.
            this._hasWepPushNotification = true;
            this._SupportParamCName = "Mexico";
            this._SupportParamCountry = "Mexico";

            // No hotline link is assigned, so that field keeps its Region value.
            this._RmaURL = URLGetter.GetURL("URL_AmericaRmaApiURL");
        }
    }
}
