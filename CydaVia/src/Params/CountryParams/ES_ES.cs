/*
 * Supplies the Spanish, Spain region settings as a single cached Region. The private constructor
 * assigns "es-ES" throughout the locale fields and the AEU server. It lists seven services with
 * ServiceCenter first, builds the "es/" policy link and enables push. It also uses the Europe RMA
 * address and S4 code "ES".
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class ES_ES : Region
    {
        private static ES_ES instance = null;

        public static ES_ES GetInstance()
        {
            if (instance == null)
            {
                instance = new ES_ES();
            }
            return instance;
        }

        private ES_ES()
        {
            _RegionCodeID = "ES_ES";
            // Both comma-separated entries are "es-ES", since the region's own code is also the
            // second code.
            _PluginLanguageCode = "es-ES,es-ES";
            _CultureInfoName = "es-ES";
            _Bcp47LangCode = "es-ES";
            _LangTWO = "es";
            _BRIVERIAMessage = "es";
            _LangFour = "es-es";
            _RepairServer = "AEU";
            _ISO3CountryCode = "ESP";
            _RmaLangCode = "es-ES";
            _WebsiteLangTwo = "es";
            _SupportParamCountry = "Spain";
            _SupportParamCName = "Spain";
            _WepLangCode = "es-es";
            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.ServiceCenter,
                TaldeNoService.LiveChat,
                TaldeNoService.ICR,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "es/");
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=es_ES";
            _hasWepPushNotification = true;
            // Europe RMA key here, while the Latin American Spanish regions use the America key.
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
            _S4LangCode = "ES";
        }
    }
}
