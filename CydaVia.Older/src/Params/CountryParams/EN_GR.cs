/*
 * Supplies Greece's region parameters as one lazily created instance. The private constructor runs
 * the Region constructor first, then overwrites the inherited fields. It sets language and country
 * codes, four support services and a push flag. It also sets URLs, two of them resolved through
 * URLGetter keys.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_GR:Region
    {
        private static EN_GR instance;
        public static EN_GR GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_GR();
            }
            return instance;
        }
        /// <summary>
        /// GetInstance is the only caller, because the constructor is private.
        /// </summary>
        private EN_GR() : base()
        {
            this._Bcp47LangCode = "en-GR";
            this._LangTWO = "gr";
            this._BRIVERIAMessage = "gr";
            this._LangFour = "en-us";
            this._RepairServer = "AEU";
            this._ISO3CountryCode = "GRC";
            this._RmaLangCode = "en-us";
            this._WebsiteLangTwo = "gr";
            this._SupportParamCountry = "Greece";
            this._SupportParamCName = "Greece";
            this._WepLangCode = "en-gr";
            this.SupportGroupProvidedServices = new List<TaldeNoService>() { TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline };
            // The string found under the premium-care key is used as a format template, and "gr/"
            // fills its {0} placeholder.
            this._PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "gr/");
            this._RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";
            this._hasWepPushNotification = true;
            // The RMA endpoint is read from the Europe key.
            this._RmaURL= URLGetter.GetURL("URL_EuropeRmaApiURL");
        }
    }
}
