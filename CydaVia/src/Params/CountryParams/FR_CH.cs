/*
 * Provides the French, Switzerland region as one cached object. The private constructor assigns
 * compound "ch-fr" codes, the "ECH" mail code, the AEU server and four services. It builds the
 * "ch-fr/" policy link and enables push notification. It also sets the Europe RMA address and S4
 * code "FR".
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class FR_CH : Region
    {
        private static FR_CH instance = null;

        public static FR_CH GetInstance()
        {
            if (instance == null)
            {
                instance = new FR_CH();
            }
            return instance;
        }

        private FR_CH()
        {
            _RegionCodeID = "FR_CH";
            _PluginLanguageCode = "fr-CH,fr-FR";
            _CultureInfoName = "fr-CH";
            _Bcp47LangCode = "fr-CH";
            _LangTWO = "ch-fr";
            _BRIVERIAMessage = "ch-fr";
            _LangFour = "fr-fr";
            _RepairServer = "AEU";
            _ISO3CountryCode = "CHF";
            _MailLangCode = "ECH";
            _RmaLangCode = "fr-CH";
            _WebsiteLangTwo = "ch-fr";
            _SupportParamCountry = "Switzerland-fr";
            _SupportParamCName = "Switzerland (French)";
            _WepLangCode = "fr-ch";
            // Four services. ServiceCenter is listed, while TMSS, which appears in the Belgian
            // list, is not.
            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            // The compound "ch-fr/" segment fills the template's {0} placeholder, so the policy
            // path carries both country and language.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "ch-fr/");
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=fr_FR";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
            _S4LangCode = "FR";
        }
    }
}
