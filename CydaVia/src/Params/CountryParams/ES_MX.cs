/*
 * Holds the Spanish, Mexico region settings in a lazily created singleton. The constructor sets
 * the Mexican codes, the AAM server and seven services. It builds a "mx/" policy link, enables
 * push notification and takes the RMA address from the America key. The support names are assigned
 * after the URLs; no field reads another, so the order of assignments has no effect.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class ES_MX : Region
    {
        private static ES_MX instance = null;

        public static ES_MX GetInstance()
        {
            if (instance == null)
            {
                instance = new ES_MX();
            }
            return instance;
        }

        private ES_MX()
        {
            _RegionCodeID = "ES_MX";
            _PluginLanguageCode = "es-MX,es-ES";
            _CultureInfoName = "es-MX";
            _Bcp47LangCode = "es-MX";
            _LangTWO = "mx";
            _BRIVERIAMessage = "mx";
            _LangFour = "es-mx";
            _RepairServer = "AAM";
            _ISO3CountryCode = "MEX";
            _RmaLangCode = "es-MX";
            _WebsiteLangTwo = "mx";
            _WepLangCode = "es-mx";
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
            // "mx/" replaces the {0} placeholder in the shared policy template.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "mx/");
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=es_ES";
            _hasWepPushNotification = true;
            _SupportParamCName = "Mexico";
            _SupportParamCountry = "Mexico";
            _RmaURL = URLGetter.GetURL("URL_AmericaRmaApiURL");
            _S4LangCode = "ES";
        }
    }
}
