/*
 * Supplies the English, Australia region as a single Region object created on first use. The
 * constructor sets its codes, six support services, and the policy, survey and Australia RMA URLs.
 */
using System.Collections.Generic;


namespace CydaVia.Params.CountryParams
{
    public class EN_AU : Region
    {
        private static EN_AU instance;

        public static EN_AU GetInstance()
        {
            if (instance is null)
            {
                instance = new EN_AU();
            }

            return instance;
        }

        private EN_AU() : base()
        {
            _RegionCodeID = "EN_AU";
            _PluginLanguageCode = "en-AU,en-US";
            _CultureInfoName = "en-AU";
            _Bcp47LangCode = "en-AU";
            _LangTWO = "au";
            _BRIVERIAMessage = "au";
            _LangFour = "en-us";
            // The repair server code differs by area: "AAU" here and for EN_GLOBAL, "AEU" for the
            // European and Middle East regions, "AAS" for India and Bangladesh, and "AAM" for
            // Canada.
            _RepairServer = "AAU";
            _ISO3CountryCode = "AUS";
            _RmaLangCode = "en-AU";
            _WebsiteLangTwo = "au";
            _SupportParamCountry = "Australia";
            _SupportParamCName = "Australia";
            _WepLangCode = "en-au";
            SupportGroupProvidedServices = new List<TaldeNoService>() {
                TaldeNoService.ICR,
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "au/");
            // This survey link uses a different id and code from the European and Middle East
            // regions, and EN_BD and EN_BG use the same one.
            _RepairSurveyURL = "https://survey.vendor.example/?id=18&code=e930b50e-b2ff-41e5-ba23-5a56d14742b8&lang=en_US";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_AustraliaRmaApiURL");
        }
    }
}
