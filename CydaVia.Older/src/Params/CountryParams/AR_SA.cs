/*
 * Holds the Arabic Saudi Arabia settings as one shared instance made on the first GetInstance
 * call. The constructor fills the inherited Region fields, including URLs built from configured
 * values.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class AR_SA : Region
    {

        private static AR_SA instance;
        public static AR_SA GetInstance()
        {
            if (instance == null)
            {
                instance = new AR_SA();
            }
            return instance;
        }

        private AR_SA()
        {
            _Bcp47LangCode = "ar-SA";
            _LangTWO = "sa-ar";
            _BRIVERIAMessage = "sa-ar";
            _LangFour = "ar-SA";
            _RepairServer = "AEU";
            _ISO3CountryCode = "SAU";
            _RmaLangCode = "ar-SA";
            _WebsiteLangTwo = "sa-ar";
            _SupportParamCountry = "Saudi Arabia-ar";
            _SupportParamCName = "Saudi Arabia (Arabic)";
            _WepLangCode = "ar-sa";

            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.LiveChat,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            // The configured policy URL is used as a format string, so any {0} placeholder in it
            // becomes "sa-ar/". A placeholder with a higher index would make string.Format throw
            // FormatException.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "sa-ar/");
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }


    }
}
