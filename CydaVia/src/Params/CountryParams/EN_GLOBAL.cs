/*
 * Supplies the English global region as a single Region object created on first request. It has
 * neutral "en" codes, a "global" site code, three support services, and fixed terms-of-use and
 * hotline URLs.
 */
using System.Collections.Generic;


namespace CydaVia.Params.CountryParams
{
    public class EN_GLOBAL : Region
    {
        private static EN_GLOBAL instance;

        public static EN_GLOBAL GetInstance()
        {
            if (instance is null)
            {
                instance = new EN_GLOBAL();
            }

            return instance;
        }

        private EN_GLOBAL() : base()
        {
            _RegionCodeID = "EN_GLOBAL";
            _PluginLanguageCode = "en,en-US";
            _CultureInfoName = "en";
            _Bcp47LangCode = "en";
            _LangTWO = "en";
            _BRIVERIAMessage = "global";
            _LangFour = "en-us";
            // It names the repair server "AAU", which EN_AU also uses, and the ISO3 code "USA".
            _RepairServer = "AAU";
            _ISO3CountryCode = "USA";
            _RmaLangCode = "en-us";
            _WebsiteLangTwo = "global";
            // _WepLangCode holds the literal "ignored" instead of a language code.
            _WepLangCode = "ignored";
            // Only TMSS, RegisterProduct and Hotline are listed, the shortest service list in this
            // set.
            SupportGroupProvidedServices = new List<TaldeNoService>() {
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            _BriveriaTermsOfUseNoticeURL = "https://www.vendor.example/Terms_of_Use_Notice_Privacy_Policy/OthersForum_Site";
            _HotlineURL = "https://www.vendor.example/support/CallUs";
        }
    }
}
