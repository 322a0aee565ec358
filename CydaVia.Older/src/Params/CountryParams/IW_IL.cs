/*
 * Provides one cached Region filled with the "he" settings. The private constructor builds it on
 * the first GetInstance call.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class IW_IL : Region
    {
        private static IW_IL instance;

        public static IW_IL GetInstance()
        {
            if (instance == null)
            {
                instance = new IW_IL();
            }
            return instance;
        }

        private IW_IL()
        {
            this._Bcp47LangCode = "he";
            // LangTWO "il" differs from the BCP 47 code "he". The Briveria links and
            // MmPurchaseCountry ("IL") use "il", while the ICR and LiveChat lookups use "he".
            _LangTWO = "il";
            _BRIVERIAMessage = "il";
            _LangFour = "he-il";
            _RepairServer = "AEU";
            _ISO3CountryCode = "ISR";
            _RmaLangCode = "he-IL";
            _WebsiteLangTwo = "il";
            _SupportParamCountry = "Israel";
            _SupportParamCName = "Israel";
            _WepLangCode = "iw-il";
            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.LiveChat, TaldeNoService.ServiceCenter, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline, TaldeNoService.ICR
            };
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "il/");
            _RepairSurveyURL = "https://esurvey.example/?id=17&code=SURVEY_CODE_17&lang=en_US";
            _hasWepPushNotification = true;
            // The Europe RMA key replaces the empty base default, so RmaURL skips its
            // URL_GlobalRmaApiURL fallback.
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }
    }
}
