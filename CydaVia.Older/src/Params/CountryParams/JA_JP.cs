/*
 * Supplies the single Region for the "ja" settings, created on the first GetInstance call. Its
 * constructor uses only literals, so building it needs no URLGetter lookup.
 */
using System.Collections.Generic;
using CydaVia.Params.ICRParams;
using CydaVia.Params.LiveChatParams;

namespace CydaVia.Params.CountryParams
{
    public class JA_JP : Region
    {
        private static JA_JP instance;

        public static JA_JP GetInstance()
        {
            if (instance == null)
            {
                instance = new JA_JP();
            }
            return instance;
        }

        private JA_JP()
        {
            this._Bcp47LangCode = "ja";
            // LangTWO "jp" drives MmPurchaseCountry ("JP") and the Briveria terms and privacy
            // links, while lookups keyed by Bcp47LangCode use "ja".
            _LangTWO = "jp";
            _BRIVERIAMessage = "jp";
            _LangFour = "ja-jp";
            _RepairServer = "AAS";
            _ISO3CountryCode = "JPN";
            _RmaLangCode = "ja-JP";
            _WebsiteLangTwo = "jp";
            _SupportParamCountry = "Japan";
            _SupportParamCName = "Japan";
            _WepLangCode = "ja-jp";
            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.LiveChat, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline, TaldeNoService.ICR
            };
            // No premium care or RMA URL is set, so those getters fall back to the
            // URL_PremiumCarePolicyURL template with an empty argument and to URL_GlobalRmaApiURL.
            _RepairSurveyURL = "https://esurvey.example/?id=18&code=SURVEY_CODE_18&lang=ja_JP";
            _hasWepPushNotification = true;
        }
    }
}
