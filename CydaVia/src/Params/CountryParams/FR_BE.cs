/*
 * Defines the French, Belgium region as a lazily created Region object. The private constructor
 * assigns compound "be-fr" codes, a mail language code, the AEU server and four services. It
 * builds the "be-fr/" policy link, enables push, and uses the Europe RMA address and S4 code "FR".
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class FR_BE : Region
    {
        private static FR_BE instance = null;

        public static FR_BE GetInstance()
        {
            if (instance == null)
            {
                instance = new FR_BE();
            }
            return instance;
        }

        private FR_BE()
        {
            _RegionCodeID = "FR_BE";
            _PluginLanguageCode = "fr-BE,fr-FR";
            _CultureInfoName = "fr-BE";
            _Bcp47LangCode = "fr-BE";
            _LangTWO = "be-fr";
            _BRIVERIAMessage = "be-fr";
            _LangFour = "fr-fr";
            _RepairServer = "AEU";
            _ISO3CountryCode = "BEL";
            // _MailLangCode is assigned only in the Belgian and Swiss French regions; elsewhere it
            // keeps Region's value.
            _MailLangCode = "FRB";
            _RmaLangCode = "fr-BE";
            _WebsiteLangTwo = "be-fr";
            _SupportParamCountry = "Belgium-fr";
            _SupportParamCName = "Belgium (French)";
            _WepLangCode = "fr-be";
            // Four services; ServiceCenter is not included.
            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "be-fr/");
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=fr_FR";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
            _S4LangCode = "FR";
        }
    }
}
