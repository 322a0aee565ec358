/*
 * Gives New Zealand's region parameters as a single, lazily created instance. The constructor
 * assigns codes, five support services, a survey link and the push flag, and takes its RMA
 * endpoint from URLGetter.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_NZ:Region
    {
        private static EN_NZ instance;
        public static EN_NZ GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_NZ();
            }
            return instance;
        }
        private EN_NZ() : base()
        {
            this._Bcp47LangCode = "en-NZ";
            this._LangTWO = "nz";
            this._BRIVERIAMessage = "nz";
            this._LangFour = "en-us";
            // Uses repair server code "AAU", the same value the global region sets.
            this._RepairServer = "AAU";
            this._ISO3CountryCode = "NZL";
            this._RmaLangCode = "en-us";
            this._WebsiteLangTwo = "nz";
            this._SupportParamCountry = "New Zealand";
            this._SupportParamCName = "New Zealand";
            this._WepLangCode = "en-nz";
            // The list has five services and no LiveChat or ICR.
            this.SupportGroupProvidedServices = new List<TaldeNoService>() { TaldeNoService.ServiceCenter, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline };
            this._RepairSurveyURL = "https://esurvey.vendor.example/?id=18&code=e930b50e-b2ff-41e5-ba23-5a56d14742b8&lang=en_US";

            this._hasWepPushNotification = true;
            // The RMA endpoint is read from the Australia key, not the Europe or America key used
            // by other regions.
            this._RmaURL = URLGetter.GetURL("URL_AustraliaRmaApiURL");
        }
    }
}
