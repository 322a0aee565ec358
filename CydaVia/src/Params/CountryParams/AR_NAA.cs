/*
 * Holds the Arabic North Africa region parameters as one shared Region instance, created on the
 * first GetInstance call. Its constructor fills the inherited fields, reusing Egypt's ISO3 code
 * and culture name while keeping its own web and support codes.
 */
using System.Collections.Generic;


namespace CydaVia.Params.CountryParams
{
    public class AR_NAA : Region
    {
        private static AR_NAA instance;

        public static AR_NAA GetInstance()
        {
            if (instance is null)
            {
                instance = new AR_NAA();
            }

            return instance;
        }

        private AR_NAA() : base()
        {
            _RegionCodeID = "AR_NAA";
            _PluginLanguageCode = "ar-EG,ar-SA";
            _CultureInfoName = "ar-EG";
            _Bcp47LangCode = "ar-naa";
            // The raw BCP 47 value "ar-naa" above is paired here with "ar-EG", the same value
            // given to _CultureInfoName, so code reading this field gets an Egypt culture tag.
            _ProcessedBcp47LangCode = "ar-EG";
            _LangTWO = "nafr-ar";
            _BRIVERIAMessage = "nafr-ar";
            _LangFour = "ar-nafr";
            _RepairServer = "AEU";
            _ISO3CountryCode = "EGY";
            _MailLangCode = "EGY";
            _RmaLangCode = "ar-nafr";
            _WebsiteLangTwo = "nafr-ar";
            _SupportParamCountry = "North Africa-ar";
            _SupportParamCName = "Egypt";
            _WepLangCode = "ar-na";
            _FAQWebLangTwo = "ar";
            SupportGroupProvidedServices = new List<TaldeNoService>() {
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            _RepairSurveyURL = "https://survey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";
            _RmaURL = URLGetter.GetURL("URL_GlobalRmaApiURL");
        }
    }
}
