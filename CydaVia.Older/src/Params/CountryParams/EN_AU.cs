/*
 * Supplies the Australia settings as a lazily created singleton. The constructor assigns the
 * inherited Region fields, sending repairs to the "AAU" server and RMA calls to the
 * URL_AustraliaRmaApiURL key rather than URL_EuropeRmaApiURL.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_AU : Region
    {
        private static EN_AU instance;
        public static EN_AU GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_AU();
            }
            return instance;
        }

        private EN_AU() {
            _Bcp47LangCode = "en-AU";
            _LangTWO = "au";
            _BRIVERIAMessage = "au";
            _LangFour = "en-us";
            _RepairServer = "AAU";
            _ISO3CountryCode = "AUS";
            _RmaLangCode = "en-AU";
            _WebsiteLangTwo = "au";
            _SupportParamCountry = "Australia";
            _SupportParamCName = "Australia";
            _WepLangCode = "en-au";

            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.ICR,
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "au/");
            // This survey link has different id and code values from the Europe and Middle East
            // classes; EN_BD and EN_BG use the same link.
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=18&code=e930b50e-b2ff-41e5-ba23-5a56d14742b8&lang=en_US";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_AustraliaRmaApiURL");
        }
    }
}
