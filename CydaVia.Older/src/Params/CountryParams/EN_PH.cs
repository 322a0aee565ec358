/*
 * Holds the Philippines' region parameters in one object created on first call. The private
 * constructor runs base(), then assigns codes, seven support services, a survey link and the push
 * flag.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_PH:Region
    {
        private static EN_PH instance;
        public static EN_PH GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_PH();
            }
            return instance;
        }
        private EN_PH() : base()
        {
            this._Bcp47LangCode = "en-PH";
            this._LangTWO = "ph";
            this._BRIVERIAMessage = "ph";
            this._LangFour = "en-us";
            this._RepairServer = "AAS";
            this._ISO3CountryCode = "PHL";
            // The RMA language code keeps the country part ("en-PH"), while LangFour is "en-us".
            this._RmaLangCode = "en-PH";
            this._WebsiteLangTwo = "ph";
            this._SupportParamCountry = "Philippines";
            this._SupportParamCName = "Philippines";
            this._WepLangCode = "en-ph";

            // This is the same seven-service list that EN_MY and EN_SG use.
            this.SupportGroupProvidedServices = new List<TaldeNoService>() { TaldeNoService.LiveChat,TaldeNoService.ICR, TaldeNoService.ServiceCenter, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline };
            this._RepairSurveyURL = "https://esurvey.vendor.example/?id=18&code=e930b50e-b2ff-41e5-ba23-5a56d14742b8&lang=en_US";

            // No premium-care or RMA URL is assigned here, so those fields keep their Region
            // values.
            this._hasWepPushNotification = true;
        }
    }
}
