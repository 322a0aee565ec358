/*
 * Describes an Arabic-language North Africa market as a lazily built singleton: GetInstance
 * returns the one instance, whose constructor fills the region fields inherited from Region.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class AR_NAA : Region
    {
        private static AR_NAA instance;
        public static AR_NAA GetInstance()
        {
            if (instance == null)
            {
                instance = new AR_NAA();
            }
            return instance;
        }

        private AR_NAA()
        {
            _Bcp47LangCode = "ar-naa";
            _LangTWO = "nafr-ar";
            _BRIVERIAMessage = "nafr-ar";
            _LangFour = "ar-nafr";
            _RepairServer = "AEU";
            _ISO3CountryCode = "ARE";
            // _MailLangCode is set alongside _ISO3CountryCode but holds a different code, so the
            // two fields are not interchangeable for this region.
            _MailLangCode = "EGY";
            _RmaLangCode = "ar-nafr";
            _WebsiteLangTwo = "nafr-ar";
            _SupportParamCountry = "North Africa-ar";
            _SupportParamCName = "Egypt";
            _WepLangCode = "ar-na";
            _FAQWebLangTwo = "ar";

            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";
            // Uses the same Europe RMA key as AR_AE and AR_SA.
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
        }
    }
}
