/*
 * Gives the English, Bangladesh region as one shared Region instance. The constructor assigns the
 * neutral "en" as plugin and culture name, country-specific codes elsewhere, six support services,
 * and policy and survey URLs.
 */
using System.Collections.Generic;


namespace CydaVia.Params.CountryParams
{
    public class EN_BD : Region
    {
        private static EN_BD instance;

        public static EN_BD GetInstance()
        {
            if (instance is null)
            {
                instance = new EN_BD();
            }

            return instance;
        }

        private EN_BD() : base()
        {
            _RegionCodeID = "EN_BD";
            // The first plugin entry and _CultureInfoName are "en" rather than an "en-BD" form,
            // while _Bcp47LangCode keeps "en-BD" and the processed code reduces it to "en".
            _PluginLanguageCode = "en,en-US";
            _CultureInfoName = "en";
            _Bcp47LangCode = "en-BD";
            _ProcessedBcp47LangCode = "en";
            _LangTWO = "bd";
            _BRIVERIAMessage = "bd";
            _LangFour = "en-bd";
            // Repair requests go to "AAS", the same server as EN_IN.
            _RepairServer = "AAS";
            _ISO3CountryCode = "BGD";
            _RmaLangCode = "en-BD";
            _WebsiteLangTwo = "bd";
            _SupportParamCountry = "Bangladesh-en";
            _SupportParamCName = "Bangladesh";
            _WepLangCode = "en-bd";
            SupportGroupProvidedServices = new List<TaldeNoService>() {
                TaldeNoService.LiveChat,
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "bd/");
            _RepairSurveyURL = "https://survey.vendor.example/?id=18&code=e930b50e-b2ff-41e5-ba23-5a56d14742b8&lang=en_US";
            _hasWepPushNotification = true;
        }
    }
}
