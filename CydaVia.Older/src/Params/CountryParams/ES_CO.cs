/*
 * Supplies Colombia's region parameters as a lazily created single instance. The constructor
 * assigns codes, seven support services, a survey link and the America RMA endpoint.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class ES_CO:Region
    {
        private static ES_CO instance;
        public static ES_CO GetInstance()
        {
            if (instance == null)
            {
                instance = new ES_CO();
            }
            return instance;
        }
        private ES_CO() : base()
        {
            this._Bcp47LangCode = "es-CO";
            this._LangTWO = "co";
            this._BRIVERIAMessage = "co";
            this._LangFour = "es-co";
            this._RepairServer = "AAM";
            this._ISO3CountryCode = "COL";
            // The RMA language code is the country form "es-CO", not the shared "es-LAM".
            this._RmaLangCode = "es-CO";
            // The website code is "es", the same value ES_ES uses, and not "co".
            this._WebsiteLangTwo = "es";
            this._WepLangCode = "es-co";

            this.SupportGroupProvidedServices = new List<TaldeNoService>() { TaldeNoService.LiveChat, TaldeNoService.ICR, TaldeNoService.ServiceCenter, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline };
            // No push flag or hotline link is assigned after this, so both keep their Region
            // values.
            this._RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=es_ES";
            this._SupportParamCName = "Colombia";
            this._SupportParamCountry = "Colombia";

            // The RMA endpoint is read from the America key.
            this._RmaURL = URLGetter.GetURL("URL_AmericaRmaApiURL");
        }
    }
}
