/*
 * Holds the Spanish, Chile region settings in a singleton created by the first GetInstance call.
 * The constructor mirrors Argentina's layout. It uses Chilean codes, the AAM server, seven
 * services and the shared "es-LAM" RMA code. It also sets a literal hotline link, the America RMA
 * address and S4 code "ES", and turns push notification off.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class ES_CL : Region
    {
        private static ES_CL instance = null;

        public static ES_CL GetInstance()
        {
            if (instance == null)
            {
                instance = new ES_CL();
            }
            return instance;
        }

        private ES_CL()
        {
            _RegionCodeID = "ES_CL";
            _PluginLanguageCode = "es-CL,es-ES";
            _CultureInfoName = "es-CL";
            _Bcp47LangCode = "es-CL";
            // "cl" is used for both _LangTWO and _BRIVERIAMessage.
            _LangTWO = "cl";
            _BRIVERIAMessage = "cl";
            _LangFour = "es-cl";
            _RepairServer = "AAM";
            _ISO3CountryCode = "CHL";
            _WebsiteLangTwo = "cl";
            _WepLangCode = "es-cl";
            // Same RMA language code as Argentina, not a Chile-specific one.
            _RmaLangCode = "es-LAM";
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
            _SupportParamCName = "Chile";//For Create a new question by support parameters(chi)
            _SupportParamCountry = "Chile";//For create new question
            _HotlineURL = "https://www.vendor.example/latin/support/CallUs";
            _RmaURL = URLGetter.GetURL("URL_AmericaRmaApiURL");
            _S4LangCode = "ES";
        }
    }
}
