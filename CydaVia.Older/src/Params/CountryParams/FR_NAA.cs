/*
 * Supplies one shared Region filled with the "fr-naa" settings. GetInstance builds it on the first
 * call and returns the cached object after that, so the constructor's URLGetter lookups run only
 * once.
 */
using CydaVia.Params.ICRParams;
using CydaVia.Params.LiveChatParams;
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class FR_NAA : Region
    {
        private static FR_NAA instance;

        public static FR_NAA GetInstance()
        {
            if (instance == null)
            {
                instance = new FR_NAA();
            }
            return instance;
        }

        private FR_NAA()
        {
            this._Bcp47LangCode = "fr-naa";
            _LangTWO = "fr";
            _BRIVERIAMessage = "nafr-fr";
            _LangFour = "fr-na";
            _RepairServer = "AEU";
            _ISO3CountryCode = "NAFR";
            // Set here, so MailLangCode yields "EGY" instead of falling back to the ISO3 value
            // "NAFR".
            _MailLangCode = "EGY";
            _RmaLangCode = "fr-na";
            _WebsiteLangTwo = "fr";
            _SupportParamCountry = "nafr-fr";
            _SupportParamCName = "Egypt";
            _WepLangCode = "fr-na";
            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.ServiceCenter,TaldeNoService.RepairProgress,TaldeNoService.TMSS,TaldeNoService.RegisterProduct,TaldeNoService.Hotline
            };
            // Argument 0 is "nafr-fr/", so the PremiumCarePolicyURL getter returns this formatted
            // value instead of its empty-argument fallback.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "nafr-fr/");
            _RepairSurveyURL = "https://esurvey.example/?id=17&code=SURVEY_CODE_17&lang=nafr_FR";
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }
    }
}
