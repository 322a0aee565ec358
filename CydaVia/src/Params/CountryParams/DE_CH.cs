/*
 * Supplies the German, Switzerland region as a shared Region object created on first use. The
 * constructor sets region-specific codes, four support services, and the policy, survey and Europe
 * RMA URLs, and it reuses several German values.
 */
using System.Collections.Generic;


namespace CydaVia.Params.CountryParams
{
    public class DE_CH : Region
    {
        private static DE_CH instance;

        public static DE_CH GetInstance()
        {
            if (instance is null)
            {
                instance = new DE_CH();
            }

            return instance;
        }

        private DE_CH() : base()
        {
            _RegionCodeID = "DE_CH";
            _PluginLanguageCode = "de-CH,de-DE";
            _CultureInfoName = "de-CH";
            _Bcp47LangCode = "de-CH";
            _LangTWO = "ch-de";
            _BRIVERIAMessage = "ch-de";
            // _LangFour, _S4LangCode and the survey lang value repeat those of DE_DE (de-de, DE,
            // de_DE). The site, culture and RMA codes keep the Swiss ch/CH form.
            _LangFour = "de-de";
            _RepairServer = "AEU";
            _ISO3CountryCode = "CHE";
            // Unlike DE_DE, this region sets _MailLangCode, here to "ECH".
            _MailLangCode = "ECH";
            _RmaLangCode = "de-CH";
            _WebsiteLangTwo = "ch-de";
            _SupportParamCountry = "Switzerland-de";
            _SupportParamCName = "Switzerland (German)";
            _WepLangCode = "de-ch";
            SupportGroupProvidedServices = new List<TaldeNoService>() {
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "ch-de/");
            _RepairSurveyURL = "https://survey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=de_DE";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");

            _S4LangCode = "DE";
        }
    }
}
