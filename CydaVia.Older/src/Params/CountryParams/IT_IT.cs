/*
 * Lazily creates and caches the one Region carrying the "it-IT" settings. Every GetInstance call
 * after the first returns that stored object.
 */
using CydaVia.Params.ICRParams;
using CydaVia.Params.LiveChatParams;
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class IT_IT : Region
    {
        private static IT_IT instance;

        public static IT_IT GetInstance()
        {
            if (instance == null)
            {
                instance = new IT_IT();
            }
            return instance;
        }

        private IT_IT()
        {
            this._Bcp47LangCode = "it-IT";
            _LangTWO = "it";
            _BRIVERIAMessage = "it";
            _LangFour = "it-it";
            _RepairServer = "AEU";
            _ISO3CountryCode = "ITA";
            // No _MailLangCode is set here, so MailLangCode returns the ISO3 value "ITA".
            _RmaLangCode = "it-IT";
            _WebsiteLangTwo = "it";
            _SupportParamCountry = "Italy";
            _SupportParamCName = "Italy";
            _WepLangCode = "it-it";
            // The order written here is the order callers see through
            // mSupportGroupProvidedServices.
            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.LiveChat, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline, TaldeNoService.ICR
            };
            // _PremiumCarePolicyURL is not assigned, so PremiumCarePolicyURL formats the
            // URL_PremiumCarePolicyURL template with an empty argument.
            _RepairSurveyURL = "https://esurvey.example/?id=17&code=SURVEY_CODE_17&lang=it_IT";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }
    }
}
