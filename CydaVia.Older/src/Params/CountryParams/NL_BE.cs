/*
 * Keeps one lazily built Region with the "nl-BE" settings. GetInstance constructs it once, and at
 * that point the constructor fetches the premium care and Europe RMA URLs from URLGetter.
 */
using CydaVia.Params.ICRParams;
using CydaVia.Params.LiveChatParams;
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class NL_BE : Region
    {
        private static NL_BE instance;

        public static NL_BE GetInstance()
        {
            if (instance == null)
            {
                instance = new NL_BE();
            }
            return instance;
        }

        private NL_BE()
        {
            this._Bcp47LangCode = "nl-BE";
            // With LangTWO "be-nl", MmPurchaseCountry gives "BE-NL" unless the current region is
            // EN_GB, and the Briveria links are formatted with "be-nl".
            _LangTWO = "be-nl";
            _BRIVERIAMessage = "be-nl";
            _LangFour = "nl-NL";
            _RepairServer = "AEU";
            _ISO3CountryCode = "BEL";
            // No _MailLangCode is set, so MailLangCode returns the ISO3 value "BEL".
            _RmaLangCode = "nl-BE";
            _WebsiteLangTwo = "be-nl";
            _SupportParamCountry = "Belgium-nl";
            _SupportParamCName = "Belgium (Dutch)";
            _WepLangCode = "nl-be";
            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.ICR, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline
            };
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "be-nl/");
            _RepairSurveyURL = "https://esurvey.example/?id=17&code=SURVEY_CODE_17&lang=nl_NL";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }
    }
}
