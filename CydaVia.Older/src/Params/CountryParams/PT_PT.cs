/*
 * Keeps one lazily created Region for "pt-PT". GetInstance runs the private constructor once; it
 * sets literal codes and fetches the premium care and Europe RMA URLs through URLGetter.
 */
using System.Collections.Generic;
using CydaVia.Params.LiveChatParams;
using CydaVia.Params.ICRParams;

namespace CydaVia.Params.CountryParams
{
    public class PT_PT : Region
    {
        private static PT_PT instance;

        public static PT_PT GetInstance()
        {
            if (instance == null)
            {
                instance = new PT_PT();
            }
            return instance;
        }

        private PT_PT()
        {
            this._Bcp47LangCode = "pt-PT";
            _LangTWO = "pt";
            _BRIVERIAMessage = "pt";
            _LangFour = "pt-pt";
            _RepairServer = "AEU";
            _ISO3CountryCode = "PRT";
            // This equals the ISO3 code, so MailLangCode returns "PRT" either way.
            _MailLangCode = "PRT";
            _RmaLangCode = "pt-PT";
            _WebsiteLangTwo = "pt";
            _SupportParamCountry = "Portugal";
            _SupportParamCName = "Portugal";
            _WepLangCode = "pt-pt";
            // Seven services, with ServiceCenter first. mSupportGroupProvidedServices hands out
            // this same list.
            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.ServiceCenter, TaldeNoService.LiveChat, TaldeNoService.ICR, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline
            };
            // Argument 0 "pt/" makes PremiumCarePolicyURL return this formatted URL.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "pt/");
            _RepairSurveyURL = "https://esurvey.example/?id=17&code=SURVEY_CODE_17&lang=pt_PT";
            // Enables HasWepPushNotification.
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }
    }
}
