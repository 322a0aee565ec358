/*
 * Provides the German-language Swiss settings as a lazily created singleton. Its private
 * constructor assigns the inherited Region fields once, on the first GetInstance call.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class DE_CH : Region
    {
        private static DE_CH instance;
        public static DE_CH GetInstance()
        {
            if (instance == null)
            {
                instance = new DE_CH();
            }
            return instance;
        }

        private DE_CH()
        {
            _Bcp47LangCode = "de-CH";
            _LangTWO = "ch-de";
            _BRIVERIAMessage = "ch-de";
            // _LangFour uses "de-de" here, the same value DE_DE sets, even though _Bcp47LangCode
            // and _RmaLangCode name Switzerland.
            _LangFour = "de-de";
            _RepairServer = "AEU";
            _ISO3CountryCode = "CHE";
            _MailLangCode = "ECH";
            _RmaLangCode = "de-CH";
            _WebsiteLangTwo = "ch-de";
            _SupportParamCountry = "Switzerland-de";
            _SupportParamCName = "Switzerland (German)";
            _WepLangCode = "de-ch";

            // Unlike DE_DE's list, this one has no TMSS entry, and LiveChat and ICR are also
            // absent.
            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "ch-de/");
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=de_DE";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }


    }
}
