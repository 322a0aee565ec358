/*
 * Provides the Bulgarian settings through a lazily created shared instance. The first GetInstance
 * call runs the private constructor, which assigns the inherited Region fields, and later calls
 * return that object.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    /// <summary>
    /// Bulgaria market. It uses the AEU repair server, the Europe RMA endpoint and survey id 18.
    /// </summary>
    public class EN_BG : Region
    {
        private static EN_BG instance;
        public static EN_BG GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_BG();
            }
            return instance;
        }

        private EN_BG()
        {
            _Bcp47LangCode = "en-BG";
            _LangTWO = "BG";
            _BRIVERIAMessage = "bg";
            _LangFour = "en-bg";
            _RepairServer = "AEU";
            _ISO3CountryCode = "BGR";
            _RmaLangCode = "en-bg";
            _WebsiteLangTwo = "bg";
            _SupportParamCountry = "Bulgaria";
            _SupportParamCName = "Bulgaria";
            _WepLangCode = "en-bg";

            // This list has five services and no LiveChat. _hasWepPushNotification is not set, so
            // it keeps Region's value.
            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            // string.Format puts "bg/" in the {0} placeholder of the configured template.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "bg/");
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=18&code=e930b50e-b2ff-41e5-ba23-5a56d14742b8&lang=en_US";
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }

    }
}
