/*
 * Provides the single Region for the "id" settings, created on the first GetInstance call and
 * reused afterwards. Every value is a literal assigned in the constructor, with no URLGetter
 * lookup.
 */
using System.Collections.Generic;
using CydaVia.Params.LiveChatParams;
using CydaVia.Params.ICRParams;

namespace CydaVia.Params.CountryParams
{
    public class ID_ID : Region
    {
        private static ID_ID instance;

        public static ID_ID GetInstance()
        {
            if (instance == null)
            {
                instance = new ID_ID();
            }
            return instance;
        }

        private ID_ID()
        {
            this._Bcp47LangCode = "id";
            _LangTWO = "id";
            _BRIVERIAMessage = "id";
            _LangFour = "id-id";
            _RepairServer = "AAS";
            _ISO3CountryCode = "IDN";
            _RmaLangCode = "id-ID";
            _WebsiteLangTwo = "id";
            _SupportParamCountry = "Indonesia";
            _SupportParamCName = "Indonesia";
            _WepLangCode = "in-id";
            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.LiveChat, TaldeNoService.ServiceCenter, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline, TaldeNoService.ICR
            };
            // A fixed non-empty literal, so PremiumCarePolicyURL returns it as is and never
            // consults the URL_PremiumCarePolicyURL template.
            _PremiumCarePolicyURL = "https://www.vendor.example/id/Premium-Care/";
            _RepairSurveyURL = "https://esurvey.example/?id=18&code=SURVEY_CODE_18&lang=in_ID";
            // Push notifications are switched on. _RmaURL stays empty, so the first RmaURL read
            // loads URL_GlobalRmaApiURL and caches it in this instance.
            _hasWepPushNotification = true;
        }
    }
}
