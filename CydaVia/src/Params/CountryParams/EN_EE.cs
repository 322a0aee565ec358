/*
 * Provides the English, Estonia region as a single Region object built on first request. The
 * constructor sets its codes, four support services, and policy and survey URLs, turns web push
 * off, and assigns _FAQWebLangTwo as the last step.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_EE : Region
    {
        private static EN_EE instance;

        public static EN_EE GetInstance()
        {
            if (instance is null)
            {
                instance = new EN_EE();
            }

            return instance;
        }

        private EN_EE() : base()
        {
            _RegionCodeID = "EN_EE";
            // The first plugin entry is written "EN_EE", the form of _RegionCodeID with an
            // underscore, while the second entry is the hyphenated "en-US".
            _PluginLanguageCode = "EN_EE,en-US";
            _CultureInfoName = "EN-EE";
            _Bcp47LangCode = "en-EE";
            _ProcessedBcp47LangCode = "en";
            _LangTWO = "ee";
            _BRIVERIAMessage = "ee";
            _LangFour = "en-ee";
            _RepairServer = "AEU";
            _ISO3CountryCode = "EST";
            _RmaLangCode = "en-us";
            _WebsiteLangTwo = "ee-EE";
            _SupportParamCountry = "Estonia";
            _SupportParamCName = "Estonia";
            _WepLangCode = "en-ee";
            SupportGroupProvidedServices = new List<TaldeNoService>() {
                TaldeNoService.RepairProgress,
                TaldeNoService.ServiceCenter,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "ee/");
            _RepairSurveyURL = "https://survey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";
            // Push notification is set to false explicitly here, whereas most regions in this set
            // assign true.
            _hasWepPushNotification =  false;
            _FAQWebLangTwo = "ee";
        }
    }
}
