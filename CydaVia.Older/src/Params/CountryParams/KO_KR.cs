/*
 * Creates on demand, and then reuses, the one Region configured for "ko". All its values are
 * literals assigned in the private constructor.
 */
using System.Collections.Generic;
using CydaVia.Params.ICRParams;
using CydaVia.Params.LiveChatParams;

namespace CydaVia.Params.CountryParams
{
    public class KO_KR : Region
    {
        private static KO_KR instance;

        public static KO_KR GetInstance()
        {
            if (instance == null)
            {
                instance = new KO_KR();
            }
            return instance;
        }

        private KO_KR()
        {
            this._Bcp47LangCode = "ko";
            _LangTWO = "kr";
            _BRIVERIAMessage = "kr";
            _LangFour = "ko-kr";
            _RepairServer = "AAS";
            _ISO3CountryCode = "KOR";
            _RmaLangCode = "ko-KR";
            _WebsiteLangTwo = "kr";
            _SupportParamCountry = "Korea";
            _SupportParamCName = "Korea";
            _WepLangCode = "ko-kr";
            // Seven services, with LiveChat and ICR listed first. mSupportGroupProvidedServices
            // returns this same list object.
            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.LiveChat, TaldeNoService.ICR, TaldeNoService.ServiceCenter, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline
            };
            // The value is non-empty, so PremiumCarePolicyURL returns this literal rather than
            // formatting a URLGetter template.
            _PremiumCarePolicyURL = "https://www.vendor.example/KR/support/FAQ/1041573";
            _RepairSurveyURL = "https://esurvey.example/?id=18&code=SURVEY_CODE_18&lang=ko_KR";
            // _RmaURL is left unset, so RmaURL loads URL_GlobalRmaApiURL on its first read and
            // keeps it.
            _hasWepPushNotification = true;
        }
    }
}
