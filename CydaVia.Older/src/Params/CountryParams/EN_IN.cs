/*
 * Describes India as a lazily created single Region instance. Its constructor fills the inherited
 * fields with codes, a repair server code, seven support services and a push flag.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_IN:Region
    {
        private static EN_IN instance;
        public static EN_IN GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_IN();
            }
            return instance;
        }
        private EN_IN() : base()
        {
            this._Bcp47LangCode = "en-IN";
            this._LangTWO = "in";
            this._BRIVERIAMessage = "in";
            this._LangFour = "en-us";
            this._RepairServer = "AAS";
            this._ISO3CountryCode = "IND";
            // The RMA language code carries the country ("en-IN"), while LangFour stays at
            // "en-us".
            this._RmaLangCode = "en-IN";
            this._WebsiteLangTwo = "in";
            this._SupportParamCountry = "India";
            this._SupportParamCName = "India";
            this._WepLangCode = "en-in";

            // No premium-care, survey or RMA URL is assigned, so those fields keep whatever the
            // Region constructor left in them.
            this.SupportGroupProvidedServices = new List<TaldeNoService> { TaldeNoService.LiveChat,TaldeNoService.ICR, TaldeNoService.ServiceCenter, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline };
            this._hasWepPushNotification = true;
        }
    }
}
