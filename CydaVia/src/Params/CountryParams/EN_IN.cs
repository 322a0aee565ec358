/*
 * Defines the English, India region as one shared Region instance. The constructor sets Indian
 * codes, the "AAS" repair server and seven support services, and turns web push on.
 */
using System.Collections.Generic;


namespace CydaVia.Params.CountryParams
{
    public class EN_IN : Region
    {
        private static EN_IN instance;

        public static EN_IN GetInstance()
        {
            if (instance is null)
            {
                instance = new EN_IN();
            }

            return instance;
        }

        /// <summary>
        /// No survey, policy or RMA URL is assigned in this constructor, so those fields keep
        /// whatever Region's constructor sets.
        /// </summary>
        private EN_IN() : base()
        {
            _RegionCodeID = "EN_IN";
            _PluginLanguageCode = "en-IN,en-US";
            _CultureInfoName = "en-IN";
            _Bcp47LangCode = "en-IN";
            _LangTWO = "in";
            _BRIVERIAMessage = "in";
            _LangFour = "en-us";
            _RepairServer = "AAS";
            _ISO3CountryCode = "IND";
            _RmaLangCode = "en-IN";
            _WebsiteLangTwo = "in";
            _SupportParamCountry = "India";
            _SupportParamCName = "India";
            _WepLangCode = "en-in";
            // This list has seven distinct services, the most distinct entries of any region here,
            // and it includes LiveChat, ICR and ServiceCenter together.
            SupportGroupProvidedServices = new List<TaldeNoService>() {
                TaldeNoService.LiveChat,
                TaldeNoService.ICR,
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            _hasWepPushNotification = true;
        }
    }
}
