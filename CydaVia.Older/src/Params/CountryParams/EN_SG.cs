/*
 * Provides Singapore's region settings through one object built on demand. The constructor assigns
 * codes, seven support services, a survey link and the push flag.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_SG:Region
    {
        private static EN_SG instance;
        public static EN_SG GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_SG();
            }
            return instance;
        }
        private EN_SG() : base()
        {
            // The BCP 47 tag keeps the country ("en-SG"), while the two-letter website and message
            // codes use "sg".
            this._Bcp47LangCode = "en-SG";
            this._LangTWO = "sg";
            this._BRIVERIAMessage = "sg";
            this._LangFour = "en-us";
            this._RepairServer = "AAS";
            this._ISO3CountryCode = "SGP";
            this._RmaLangCode = "en-SG";
            this._WebsiteLangTwo = "sg";
            this._SupportParamCountry = "Singapore";
            this._SupportParamCName = "Singapore";
            this._WepLangCode = "en-sg";

            // This is the same seven-entry service list that EN_MY and EN_PH use.
            this.SupportGroupProvidedServices = new List<TaldeNoService>() { TaldeNoService.LiveChat,TaldeNoService.ICR, TaldeNoService.ServiceCenter, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline };
            this._RepairSurveyURL = "https://esurvey.vendor.example/?id=18&code=e930b50e-b2ff-41e5-ba23-5a56d14742b8&lang=en_US";
            // No premium-care or RMA URL is set, so both keep what the Region constructor
            // assigned.
            this._hasWepPushNotification = true;
        }
    }
}
