/*
 * Builds the Danish, Denmark region as one Region object, which every GetInstance call after the
 * first returns. The constructor sets its codes, offered support services and the policy, survey
 * and Europe RMA URLs.
 */
using System.Collections.Generic;


namespace CydaVia.Params.CountryParams
{
    public class DA_DK : Region
    {
        private static DA_DK instance;

        public static DA_DK GetInstance()
        {
            if (instance is null)
            {
                instance = new DA_DK();
            }

            return instance;
        }

        private DA_DK() : base()
        {
            _RegionCodeID = "DA_DK";
            _PluginLanguageCode = "da-DK,da-DK";
            _CultureInfoName = "da-DK";
            // The BCP 47 value here is the bare language "da", while _CultureInfoName and
            // _RmaLangCode carry the full "da-DK" form.
            _Bcp47LangCode = "da";
            _LangTWO = "dk";
            _BRIVERIAMessage = "dk";
            _LangFour = "da-DK";
            _RepairServer = "AEU";
            _ISO3CountryCode = "DNK";
            _RmaLangCode = "da-DK";
            _WebsiteLangTwo = "dk";
            _SupportParamCountry = "Denmark";
            _SupportParamCName = "Denmark";
            _WepLangCode = "da-dk";
            SupportGroupProvidedServices = new List<TaldeNoService>() {
                TaldeNoService.ICR,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "dk/");
            _RepairSurveyURL = "https://survey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=da_DK";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");

            // _S4LangCode is "DA", the language part, not the "DK" used in _LangTWO.
            _S4LangCode = "DA";
        }
    }
}
