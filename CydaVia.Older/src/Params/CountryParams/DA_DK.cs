/*
 * Holds the Danish market settings in a single instance that GetInstance creates on its first call
 * and reuses afterwards. Within this class, the private constructor is the one place those
 * inherited Region fields are assigned.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class DA_DK : Region
    {
        private static DA_DK instance;
        public static DA_DK GetInstance()
        {
            if (instance == null)
            {
                instance = new DA_DK();
            }
            return instance;
        }

        private DA_DK()
        {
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

            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.ICR,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            // string.Format puts "dk/" at the {0} placeholder of the configured policy URL, so a
            // template ending in "/{0}" gives a result ending in "/dk/".
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "dk/");
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=da_DK";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }


    }
}
