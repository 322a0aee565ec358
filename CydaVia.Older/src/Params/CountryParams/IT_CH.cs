/*
 * Builds the single Region for the "it-CH" settings on the first GetInstance call and hands back
 * the same object afterwards. During that first call the constructor reads two URL templates
 * through URLGetter.
 */
using CydaVia.Params.ICRParams;
using CydaVia.Params.LiveChatParams;
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class IT_CH : Region
    {
        private static IT_CH instance;

        public static IT_CH GetInstance()
        {
            if (instance == null)
            {
                instance = new IT_CH();
            }
            return instance;
        }

        private IT_CH()
        {
            this._Bcp47LangCode = "it-CH";
            // LangTWO is "ch-it", so MmPurchaseCountry yields "CH-IT" unless the current region is
            // EN_GB, and the Briveria terms and privacy links are formatted with "ch-it".
            _LangTWO = "ch-it";
            _BRIVERIAMessage = "ch-it";
            _LangFour = "it-it";
            _RepairServer = "AEU";
            _ISO3CountryCode = "CHE";
            _MailLangCode = "ECH";
            _RmaLangCode = "it-CH";
            _WebsiteLangTwo = "ch-it";
            _SupportParamCountry = "Switzerland-it";
            _SupportParamCName = "Switzerland (Italian)";
            _WepLangCode = "it-ch";
            // Only four services are listed, and callers of mSupportGroupProvidedServices receive
            // this very list object.
            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.ServiceCenter, TaldeNoService.RepairProgress, TaldeNoService.RegisterProduct, TaldeNoService.Hotline
            };
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "ch-it/");
            _RepairSurveyURL = "https://esurvey.example/?id=17&code=SURVEY_CODE_17&lang=it_IT";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }
    }
}
