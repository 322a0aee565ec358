/*
 * Holds the Slovakia settings as one shared Region object. The private constructor fills the
 * inherited Region fields with language codes, offered services and service URLs. GetInstance
 * builds the object on its first call and returns that same object afterwards.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class SK_SK : Region
    {
        private static SK_SK instance = null;

        public static SK_SK GetInstance()
        {
            if (instance == null)
            {
                instance = new SK_SK();
            }
            return instance;
        }

        private SK_SK()
        {
            _RegionCodeID = "SK_SK";
            _PluginLanguageCode = "sk-SK,sk-SK";
            _CultureInfoName = "sk-SK";
            _Bcp47LangCode = "sk";
            _LangTWO = "sk";
            _BRIVERIAMessage = "sk";
            _LangFour = "sk-sk";
            _RepairServer = "AEU";
            _ISO3CountryCode = "SVK";
            _RmaLangCode = "sk-SK";
            _WebsiteLangTwo = "sk";
            _SupportParamCountry = "Slovakia";
            _SupportParamCName = "Slovakia";
            _WepLangCode = "sk-sk";
            // Neither ServiceCenter nor ICR is in this list of offered services.
            SupportGroupProvidedServices = new List<TaldeNoService> { TaldeNoService.LiveChat, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline };
            // The policy URL template is formatted with the "sk/" path segment.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "sk/");
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=SURVEY_CODE_PLACEHOLDER&lang=sk_SK";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
            _S4LangCode = "SK";
        }
    }
}
