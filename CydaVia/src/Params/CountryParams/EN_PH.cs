/*
 * Holds the English, Philippines region settings in a lazily created singleton. The private
 * constructor assigns the locale and country codes, the AAS repair server, seven support services,
 * a literal survey link and the push flag. No policy link or RMA address is assigned, so those
 * fields keep Region's values.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_PH : Region
    {
        private static EN_PH instance = null;

        public static EN_PH GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_PH();
            }
            return instance;
        }

        private EN_PH()
        {
            _RegionCodeID = "EN_PH";
            // Region code first, then en-US, separated by a comma.
            _PluginLanguageCode = "en-PH,en-US";
            _CultureInfoName = "en-PH";
            _Bcp47LangCode = "en-PH";
            _LangTWO = "ph";
            _BRIVERIAMessage = "ph";
            _LangFour = "en-us";
            _RepairServer = "AAS";
            _ISO3CountryCode = "PHL";
            _RmaLangCode = "en-PH";
            _WebsiteLangTwo = "ph";
            _SupportParamCountry = "Philippines";
            _SupportParamCName = "Philippines";
            _WepLangCode = "en-ph";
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
