/*
 * Builds the Spanish, Colombia region object once and caches it. The constructor sets the
 * Colombian locale codes, the AAM server, seven services, a "co/" policy link and the America RMA
 * address. Unlike Argentina, Chile and Peru, it assigns no hotline link and leaves the push flag
 * at Region's value.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class ES_CO : Region
    {
        private static ES_CO instance = null;

        public static ES_CO GetInstance()
        {
            if (instance == null)
            {
                instance = new ES_CO();
            }
            return instance;
        }

        private ES_CO()
        {
            _RegionCodeID = "ES_CO";
            _PluginLanguageCode = "es-CO,es-ES";
            _CultureInfoName = "es-CO";
            _Bcp47LangCode = "es-CO";
            _LangTWO = "co";
            _BRIVERIAMessage = "co";
            _LangFour = "es-co";
            _RepairServer = "AAM";
            _ISO3CountryCode = "COL";
            _RmaLangCode = "es-CO";
            _WebsiteLangTwo = "co";
            _WepLangCode = "es-co";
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
            // "co/" fills the template placeholder. The lookup happens during the first
            // GetInstance call.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "co/");
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=es_ES";
            _SupportParamCName = "Colombia";
            _SupportParamCountry = "Colombia";
            // The RMA address comes from the America key, matching the AAM repair server.
            _RmaURL = URLGetter.GetURL("URL_AmericaRmaApiURL");
            _S4LangCode = "ES";
        }
    }
}
