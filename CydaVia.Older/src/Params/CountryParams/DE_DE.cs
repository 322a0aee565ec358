/*
 * Holds the Germany settings as one shared instance: GetInstance creates it on the first call and
 * returns the same object later. The constructor assigns the inherited language codes, repair
 * server, offered services and URLs.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class DE_DE : Region
    {
        private static DE_DE instance;
        public static DE_DE GetInstance()
        {
            if (instance == null)
            {
                instance = new DE_DE();
            }
            return instance;
        }

        private DE_DE()
        {
            _Bcp47LangCode = "de-DE";
            _LangTWO = "de";
            _BRIVERIAMessage = "de";
            _LangFour = "de-de";
            _RepairServer = "AEU";
            _ISO3CountryCode = "DEU";
            _RmaLangCode = "de-DE";
            _WebsiteLangTwo = "de";
            _SupportParamCountry = "Germany";
            _SupportParamCName = "Germany";
            _WepLangCode = "de-de";

            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.LiveChat,
                TaldeNoService.ICR,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
                TaldeNoService.ICR
            };
            // The policy URL is built only once, when the instance is first created, by putting
            // "de/" into the {0} placeholder of the configured template.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "de/");
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=de_DE";
            // This flag is set to true here, as it is in DE_CH and DA_DK.
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }


    }
}
