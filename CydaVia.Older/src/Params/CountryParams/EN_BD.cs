/*
 * Holds the Bangladesh settings in one instance that GetInstance builds lazily and then reuses.
 * The private constructor fills the inherited Region fields with the "AAS" repair server, six
 * offered services, and the policy and survey URLs.
 */
namespace CydaVia.Params.CountryParams
{
    using System.Collections.Generic;

    public class EN_BD : Region
    {
        private static EN_BD instance;
        public static EN_BD GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_BD();
            }
            return instance;
        }

        private EN_BD()
        {
            _Bcp47LangCode = "en-BD";
            _LangTWO = "bd";
            _BRIVERIAMessage = "bd";
            _LangFour = "en-bd";
            _RepairServer = "AAS";
            _ISO3CountryCode = "BGD";
            _RmaLangCode = "en-BD";
            _WebsiteLangTwo = "bd";
            _SupportParamCountry = "Bangladesh-en";
            _SupportParamCName = "Bangladesh";
            _WepLangCode = "en-bd";

            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.LiveChat,
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "bd/");
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=18&code=e930b50e-b2ff-41e5-ba23-5a56d14742b8&lang=en_US";
            _hasWepPushNotification = true;
        }


    }
}
