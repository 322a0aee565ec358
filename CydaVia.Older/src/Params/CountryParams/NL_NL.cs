/*
 * Offers one shared Region for "nl-NL". The private constructor builds it when GetInstance is
 * first called, and the same object is returned after that.
 */
using System.Collections.Generic;
using CydaVia.Params.LiveChatParams;
using CydaVia.Params.ICRParams;

namespace CydaVia.Params.CountryParams
{
    public class NL_NL : Region
    {
        private static NL_NL instance;

        public static NL_NL GetInstance()
        {
            if (instance == null)
            {
                instance = new NL_NL();
            }
            return instance;
        }

        private NL_NL()
        {
            this._Bcp47LangCode = "nl-NL";
            // LangTWO "nl" feeds MmPurchaseCountry ("NL") and the Briveria terms and privacy URL
            // templates.
            _LangTWO = "nl";
            _BRIVERIAMessage = "nl";
            _LangFour = "nl-nl";
            _RepairServer = "AEU";
            // This is also what MailLangCode returns, "NLD", because _MailLangCode is not set.
            _ISO3CountryCode = "NLD";
            _RmaLangCode = "nl-NL";
            _WebsiteLangTwo = "nl";
            _SupportParamCountry = "Netherlands";
            _SupportParamCName = "Netherlands";
            _WepLangCode = "nl-nl";
            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.LiveChat, TaldeNoService.ICR, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline
            };
            // Template argument 0 is "nl/", so PremiumCarePolicyURL returns this value and not its
            // empty-argument fallback.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "nl/");
            _RepairSurveyURL = "https://esurvey.example/?id=17&code=SURVEY_CODE_17&lang=nl_NL";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }
    }
}
