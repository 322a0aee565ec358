/*
 * Supplies the United Kingdom settings through one instance that GetInstance creates on the first
 * call and returns afterwards. The private constructor fills the inherited Region fields.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_GB : Region
    {

        private static EN_GB instance;
        public static EN_GB GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_GB();
            }
            return instance;
        }

        private EN_GB()
        {
            _Bcp47LangCode = "en-GB";
            _LangTWO = "uk";
            _BRIVERIAMessage = "uk";
            _LangFour = "en-us";
            _RepairServer = "AEU";
            _ISO3CountryCode = "GBR";
            // _RmaLangCode uses the generic "en-us" rather than an en-GB form, and _LangFour does
            // the same.
            _RmaLangCode = "en-us";
            _WebsiteLangTwo = "uk";
            _SupportParamCountry = "United Kingdom";
            _SupportParamCName = "United Kingdom";
            _WepLangCode = "en-gb";

            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.LiveChat,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
                TaldeNoService.ICR,
            };
            // No _RmaURL is assigned in this constructor, so that field keeps Region's value.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "uk/");
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";
            _hasWepPushNotification = true;
        }

    }
}
