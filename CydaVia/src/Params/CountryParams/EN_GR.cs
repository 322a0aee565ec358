/*
 * Provides the English, Greece region as one Region instance built on first use. It shares the
 * Greek country, site and support codes with EL_GR but gives English language codes.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_GR : Region
    {
        private static EN_GR instance;

        public static EN_GR GetInstance()
        {
            if (instance is null)
            {
                instance = new EN_GR();
            }

            return instance;
        }

        private EN_GR() : base()
        {
            _RegionCodeID = "EN_GR";
            _PluginLanguageCode = "en-GR,en-US";
            // _CultureInfoName is the neutral "en", while _Bcp47LangCode is "en-GR" and the
            // processed code reduces it back to "en".
            _CultureInfoName = "en";
            _Bcp47LangCode = "en-GR";
            _ProcessedBcp47LangCode = "en";
            _LangTWO = "gr";
            _BRIVERIAMessage = "gr";
            _LangFour = "en-us";
            _RepairServer = "AEU";
            _ISO3CountryCode = "GRC";
            _RmaLangCode = "en-us";
            _WebsiteLangTwo = "gr";
            _SupportParamCountry = "Greece";
            _SupportParamCName = "Greece";
            _WepLangCode = "en-gr";
            SupportGroupProvidedServices = new List<TaldeNoService>() {
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            // The segment "gr/" is the same one EL_GR passes, so both regions format the premium
            // care template the same way.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "gr/");
            _RepairSurveyURL = "https://survey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }
    }
}
