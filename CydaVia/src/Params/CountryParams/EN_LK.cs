/*
 * Holds the fixed settings for the English, Sri Lanka region as one shared Region object.
 * GetInstance builds it on the first call and returns that same object afterwards. The private
 * constructor fills the inherited fields after Region's own constructor has run, so these values
 * replace any the base sets.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_LK : Region
    {
        private static EN_LK instance = null;

        public static EN_LK GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_LK();
            }
            return instance;
        }

        private EN_LK()
        {
            _RegionCodeID = "EN_LK";
            _PluginLanguageCode = "en,en-US";
            _CultureInfoName = "en";
            _Bcp47LangCode = "en-LK";
            _ProcessedBcp47LangCode = "en";
            _LangTWO = "lk";
            _BRIVERIAMessage = "lk";
            _LangFour = "en-us";
            _RepairServer = "AAS";
            _ISO3CountryCode = "LKA";
            _WebsiteLangTwo = "lk";
            _SupportParamCountry = "Sri Lanka";
            _SupportParamCName = "Sri Lanka";
            _WepLangCode = "en-lk";
            _RmaLangCode = "en-LK";
            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
            };
            // string.Format puts "lk/" in place of the {0} placeholder in the template fetched
            // under URL_PremiumCarePolicyURL. The lookup runs only once, when the instance is
            // first built.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "lk/");
            _hasWepPushNotification = false;
        }
    }
}
