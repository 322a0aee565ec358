/*
 * Provides the Spanish, Peru region as one cached Region object. The constructor sets the Peruvian
 * codes, the AAM server, seven services and a literal hotline link. It also sets the America RMA
 * address and RMA code "es-PE", and turns push notification off. No policy URL is assigned, so
 * that field keeps whatever Region sets.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class ES_PE : Region
    {
        private static ES_PE instance = null;

        public static ES_PE GetInstance()
        {
            if (instance == null)
            {
                instance = new ES_PE();
            }
            return instance;
        }

        private ES_PE()
        {
            _RegionCodeID = "ES_PE";
            _PluginLanguageCode = "es-PE,es-ES";
            _CultureInfoName = "es-PE";
            _Bcp47LangCode = "es-PE";
            _LangTWO = "pe";
            _BRIVERIAMessage = "pe";
            _LangFour = "es-pe";
            _RepairServer = "AAM";
            _ISO3CountryCode = "PER";
            _WebsiteLangTwo = "pe";
            _WepLangCode = "es-pe";
            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.LiveChat,
                TaldeNoService.ICR,
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=es_ES";
            _hasWepPushNotification = false;
            _SupportParamCName = "Peru";
            _SupportParamCountry = "Peru";
            _HotlineURL = "https://www.vendor.example/latin/support/CallUs";
            _RmaURL = URLGetter.GetURL("URL_AmericaRmaApiURL");
            // Assigned late in the constructor, but nothing here reads it, so its position does
            // not change the result.
            _RmaLangCode = "es-PE";
            _S4LangCode = "ES";
        }
    }
}
