/*
 * Holds Ireland's settings in one object built on demand. GetInstance creates it on the first call
 * and returns the stored reference afterwards. The constructor assigns country and language codes,
 * four support services, a push-notification flag and URLs.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_IE:Region
    {
        private static EN_IE instance;
        public static EN_IE GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_IE();
            }
            return instance;
        }
        private EN_IE() : base()
        {
            this._Bcp47LangCode = "en-IE";
            this._LangTWO = "ie";
            this._BRIVERIAMessage = "ie";
            this._LangFour = "en-us";
            this._RepairServer = "AEU";
            this._ISO3CountryCode = "IRL";
            this._RmaLangCode = "en-us";
            this._WebsiteLangTwo = "ie";
            this._SupportParamCountry = "Ireland";
            this._SupportParamCName = "Ireland";
            this._WepLangCode = "en-ie";

            // The list has the same four services as the Greek region and omits LiveChat, ICR and
            // ServiceCenter.
            this.SupportGroupProvidedServices = new List<TaldeNoService>() { TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline };
            // The premium-care template looked up by key goes through string.Format, with "ie/" as
            // its {0} argument.
            this._PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "ie/");
            this._RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";

            this._hasWepPushNotification = true;
            // The RMA endpoint comes from the same Europe key that EN_GR reads.
            this._RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }
    }
}
