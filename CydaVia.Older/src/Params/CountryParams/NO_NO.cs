/*
 * Supplies the single Region holding the "nb" settings. GetInstance constructs it lazily and
 * caches it in a static field for later calls.
 */
using CydaVia.Params.ICRParams;
using CydaVia.Params.LiveChatParams;
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class NO_NO : Region
    {
        private static NO_NO instance;

        public static NO_NO GetInstance()
        {
            if (instance == null)
            {
                instance = new NO_NO();
            }
            return instance;
        }

        private NO_NO()
        {
            // The BCP 47 code "nb" is the key for the ICR and LiveChat lookups, while LangTWO "no"
            // builds the Briveria links and MmPurchaseCountry ("NO").
            this._Bcp47LangCode = "nb";
            _LangTWO = "no";
            _BRIVERIAMessage = "no";
            _LangFour = "nn-no";
            _RepairServer = "AEU";
            // MailLangCode falls back to this "NOR" because _MailLangCode keeps its empty default.
            _ISO3CountryCode = "NOR";
            _RmaLangCode = "no-NO";
            _WebsiteLangTwo = "no";
            _SupportParamCountry = "Norway";
            _SupportParamCName = "Norway";
            _WepLangCode = "no-no";
            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.ICR, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline
            };
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "no/");
            _RepairSurveyURL = "https://esurvey.example/?id=17&code=SURVEY_CODE_17&lang=nb_NO";
            // Turns on HasWepPushNotification.
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }
    }
}
