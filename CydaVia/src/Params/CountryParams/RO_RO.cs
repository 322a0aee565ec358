/*
 * Holds the Romania settings as one shared Region object. The private constructor fills the
 * inherited Region fields with language codes, the offered support services and service URLs.
 * GetInstance creates the object on its first call and returns that same object afterwards.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class RO_RO : Region
    {
        private static RO_RO instance = null;

        public static RO_RO GetInstance()
        {
            if (instance == null)
            {
                instance = new RO_RO();
            }
            return instance;
        }

        private RO_RO()
        {
            _RegionCodeID = "RO_RO";
            // Two comma-separated codes; here both name the same culture.
            _PluginLanguageCode = "ro-RO,ro-RO";
            _CultureInfoName = "ro-RO";
            _Bcp47LangCode = "ro";
            _LangTWO = "ro";
            _BRIVERIAMessage = "ro-ro";
            _LangFour = "ro-ro";
            _RepairServer = "AEU";
            _ISO3CountryCode = "ROU";
            _MailLangCode = "ROU";
            _RmaLangCode = "ro-RO";
            _WebsiteLangTwo = "ro";
            _SupportParamCountry = "Romania";
            _SupportParamCName = "Romania";
            _WepLangCode = "ro-ro";
            SupportGroupProvidedServices = new List<TaldeNoService> { TaldeNoService.LiveChat, TaldeNoService.ICR, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline };
            // The shared policy URL template from URLGetter is formatted with this region's path
            // segment, "ro/".
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "ro/");
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=SURVEY_CODE_PLACEHOLDER&lang=en_US";
            _hasWepPushNotification = true;
            // RMA calls go to the Europe endpoint looked up through URLGetter.
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
            _S4LangCode = "RO";
        }
    }
}
