/*
 * Supplies Malaysia's region settings as one lazily built object. The private constructor runs
 * base() first, then assigns codes, seven support services, a survey link and the push flag.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_MY:Region
    {
        private static EN_MY instance;
        public static EN_MY GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_MY();
            }
            return instance;
        }
        private EN_MY() : base()
        {
            this._Bcp47LangCode = "en-MY";
            this._LangTWO = "my";
            this._BRIVERIAMessage = "my";
            // LangFour is "my-my" here, unlike EN_SG and EN_PH, which use "en-us".
            this._LangFour = "my-my";
            this._RepairServer = "AAS";
            this._ISO3CountryCode = "MYS";
            this._RmaLangCode = "en-MY";
            this._WebsiteLangTwo = "my";
            this._SupportParamCountry = "Malaysia";
            this._SupportParamCName = "Malaysia";
            this._WepLangCode = "en-my";

            // The list has seven services, including LiveChat, ICR and ServiceCenter.
            this.SupportGroupProvidedServices = new List<TaldeNoService>() { TaldeNoService.LiveChat,TaldeNoService.ICR, TaldeNoService.ServiceCenter, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline };
            // The survey link uses id 18, the same as the New Zealand, Philippines and Singapore
            // regions.
            this._RepairSurveyURL = "https://esurvey.vendor.example/?id=18&code=e930b50e-b2ff-41e5-ba23-5a56d14742b8&lang=en_US";

            this._hasWepPushNotification = true;
        }
    }
}
