/*
 * Provides the Spanish, Argentina region as a lazily created Region object. The private
 * constructor sets Argentine codes with es-ES as the second plugin code and the AAM repair server.
 * It also sets seven services, a literal hotline link, the America RMA address and the "ES" S4
 * code. No policy URL is assigned.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class ES_AR : Region
    {
        private static ES_AR instance = null;

        public static ES_AR GetInstance()
        {
            if (instance == null)
            {
                instance = new ES_AR();
            }
            return instance;
        }

        private ES_AR()
        {
            _RegionCodeID = "ES_AR";
            // The Argentine code comes first, then es-ES.
            _PluginLanguageCode = "es-AR,es-ES";
            _CultureInfoName = "es-AR";
            _Bcp47LangCode = "es-AR";
            _LangTWO = "ar";
            _BRIVERIAMessage = "ar";
            _LangFour = "es-ar";
            _RepairServer = "AAM";
            _ISO3CountryCode = "ARG";
            _WebsiteLangTwo = "ar";
            _WepLangCode = "es-ar";
            // "es-LAM" is shared with Chile, while the other Spanish regions use their own RMA
            // codes.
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
            _SupportParamCName = "Argentina";//For Create a new question by support parameters(argentina)
            _SupportParamCountry = "Argentina";//create new question(arg)
            // A literal hotline link, set only in some regions; the Chile and Peru constructors
            // assign the same string.
            _HotlineURL = "https://www.vendor.example/latin/support/CallUs";
            _RmaURL = URLGetter.GetURL("URL_AmericaRmaApiURL");
            _S4LangCode = "ES";
        }
    }
}
