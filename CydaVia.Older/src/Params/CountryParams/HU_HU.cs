/*
 * Holds the "hu" settings as one lazily created Region. GetInstance constructs it on first use,
 * and the private constructor stops other code from making a second copy.
 */
using System.Collections.Generic;
using CydaVia.Params.ICRParams;
using CydaVia.Params.LiveChatParams;

namespace CydaVia.Params.CountryParams
{
    public class HU_HU : Region
    {
        private static HU_HU instance;

        public static HU_HU GetInstance()
        {
            if (instance == null)
            {
                instance = new HU_HU();
            }
            return instance;
        }

        private HU_HU()
        {
            this._Bcp47LangCode = "hu";
            _LangTWO = "hu";
            _BRIVERIAMessage = "hu";
            _LangFour = "hu-HU";
            _RepairServer = "AEU";
            // No _MailLangCode is set, so MailLangCode falls back to this value and returns "HUN".
            _ISO3CountryCode = "HUN";
            _RmaLangCode = "hu-HU";
            _WebsiteLangTwo = "hu";
            _SupportParamCountry = "Hungary";
            _SupportParamCName = "Hungary";
            _WepLangCode = "hu-hu";
            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.ICR, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline
            };
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "hu/");
            _RepairSurveyURL = "https://esurvey.example/?id=20&code=SURVEY_CODE_20";
            // Overrides the base default of false, so HasWepPushNotification reports true.
            _hasWepPushNotification = true;
            // Replaces the base's empty default, so RmaURL returns this Europe key's URL rather
            // than loading URL_GlobalRmaApiURL.
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }
    }
}
