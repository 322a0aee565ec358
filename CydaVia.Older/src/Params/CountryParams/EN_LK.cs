/*
 * Provides Sri Lanka's region parameters through a single instance that is created when first
 * requested. The constructor sets codes, five support services and a premium-care link, and turns
 * push notifications off.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_LK : Region
    {
        private static EN_LK instance;
        public static EN_LK GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_LK();
            }
            return instance;
        }
        private EN_LK() : base()
        {
            this._Bcp47LangCode = "en-LK";
            this._LangTWO = "lk";
            this._BRIVERIAMessage = "lk";
            this._LangFour = "en-us";
            this._RepairServer = "AAS";
            this._ISO3CountryCode = "LKA";
            this._WebsiteLangTwo = "lk";
            this._SupportParamCountry = "Sri Lanka";
            this._SupportParamCName = "Sri Lanka";
            this._WepLangCode = "en-lk";
            this._RmaLangCode = "en-LK";
            // The list has five services, with no LiveChat or ICR.
            this.SupportGroupProvidedServices = new List<TaldeNoService>() { TaldeNoService.ServiceCenter, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline };
            // The template from URLGetter gets "lk/" as its {0} value.
            this._PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "lk/");

            // This is set to false explicitly instead of being left at the Region value.
            this._hasWepPushNotification = false;

        }
    }
}
