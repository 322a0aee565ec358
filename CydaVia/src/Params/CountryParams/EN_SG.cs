/*
 * Builds the English, Singapore region singleton on its first request. The constructor sets the
 * locale codes, the AAS server and seven services. It also sets a literal survey link and enables
 * push notification. It does not assign a policy URL, so that field keeps its inherited value.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_SG : Region
    {
        private static EN_SG instance = null;

        /// <summary>
        /// The null check means the constructor runs only on the first call; every later call
        /// returns the same object.
        /// </summary>
        public static EN_SG GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_SG();
            }
            return instance;
        }

        private EN_SG()
        {
            _RegionCodeID = "EN_SG";
            _PluginLanguageCode = "en-SG,en-US";
            _CultureInfoName = "en-SG";
            _Bcp47LangCode = "en-SG";
            _LangTWO = "sg";
            _BRIVERIAMessage = "sg";
            _LangFour = "en-us";
            _RepairServer = "AAS";
            _ISO3CountryCode = "SGP";
            _RmaLangCode = "en-SG";
            _WebsiteLangTwo = "sg";
            _SupportParamCountry = "Singapore";
            _SupportParamCName = "Singapore";
            _WepLangCode = "en-sg";
            // Seven services; this list matches the Malaysia and Philippines lists.
            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.LiveChat,
                TaldeNoService.ICR,
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
            };
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=18&code=e930b50e-b2ff-41e5-ba23-5a56d14742b8&lang=en_US";
            _hasWepPushNotification = true;
        }
    }
}
