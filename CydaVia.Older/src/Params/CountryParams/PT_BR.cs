/*
 * Provides the single Region for "pt-BR", created on the first GetInstance call and reused
 * afterwards.
 */
using System.Collections.Generic;
using CydaVia.Params.LiveChatParams;
using CydaVia.Params.ICRParams;

namespace CydaVia.Params.CountryParams
{
    public class PT_BR : Region
    {
        private static PT_BR instance;

        public static PT_BR GetInstance()
        {
            if (instance == null)
            {
                instance = new PT_BR();
            }
            return instance;
        }

        private PT_BR()
        {
            this._Bcp47LangCode = "pt-BR";
            _LangTWO = "br";
            _BRIVERIAMessage = "br";
            _LangFour = "pt-pt";
            _RepairServer = "AAM";
            _ISO3CountryCode = "BRA";
            _RmaLangCode = "pt-BR";
            _WebsiteLangTwo = "br";
            _SupportParamCountry = "Brazil";
            _SupportParamCName = "Brazil";
            _WepLangCode = "pt-br";
            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.ServiceCenter, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline
            };
            // No _PremiumCarePolicyURL and no push flag are set. PremiumCarePolicyURL therefore
            // uses the empty-argument template, and HasWepPushNotification stays false.
            _RepairSurveyURL = "https://esurvey.example/?id=22&code=SURVEY_CODE_22";
            // This is filled from the URL_AmericaRmaApiURL key at construction. RmaURL falls back
            // to URL_GlobalRmaApiURL only if that lookup returns blank text.
            _RmaURL = URLGetter.GetURL("URL_AmericaRmaApiURL");
        }
    }
}
