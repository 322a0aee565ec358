/*
 * Lazily builds and caches the one Region for "pl". The constructor runs on the first GetInstance
 * call, fills the base fields and reads two URL templates from URLGetter.
 */
using CydaVia.Params.ICRParams;
using CydaVia.Params.LiveChatParams;
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class PL_PL : Region
    {
        private static PL_PL instance;

        public static PL_PL GetInstance()
        {
            if (instance == null)
            {
                instance = new PL_PL();
            }
            return instance;
        }

        private PL_PL()
        {
            this._Bcp47LangCode = "pl";
            _LangTWO = "pl";
            _BRIVERIAMessage = "pl";
            _LangFour = "pl-PL";
            _RepairServer = "AEU";
            // MailLangCode returns "POL" from here, since no _MailLangCode is assigned.
            _ISO3CountryCode = "POL";
            _RmaLangCode = "pl-PL";
            _WebsiteLangTwo = "pl";
            _SupportParamCountry = "Poland";
            _SupportParamCName = "Poland";
            _WepLangCode = "pl-pl";
            // Six services are listed. The list is reachable as mSupportGroupProvidedServices and
            // is shared by all callers of this singleton.
            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.LiveChat, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline, TaldeNoService.ICR
            };
            // Formats the template with "pl/" as argument 0, which replaces the base getter's
            // empty-argument fallback.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "pl/");
            _RepairSurveyURL = "https://esurvey.example/?id=17&code=SURVEY_CODE_17&lang=pl_PL";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }
    }
}
