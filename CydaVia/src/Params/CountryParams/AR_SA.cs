/*
 * Defines the Arabic, Saudi Arabia region as a single Region object, created on first request and
 * reused afterwards. Its constructor sets the region's codes, offered support services and three
 * URLs.
 */
using System.Collections.Generic;


namespace CydaVia.Params.CountryParams
{
    public class AR_SA : Region
    {
        private static AR_SA instance;

        public static AR_SA GetInstance()
        {
            if (instance is null)
            {
                instance = new AR_SA();
            }

            return instance;
        }

        private AR_SA() : base()
        {
            _RegionCodeID = "AR_SA";
            _PluginLanguageCode = "ar-SA,ar-SA";
            _CultureInfoName = "ar-SA";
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
            SupportGroupProvidedServices = new List<TaldeNoService>() {
                TaldeNoService.LiveChat,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            // string.Format substitutes "sa-ar/" wherever the template fetched for this key holds
            // {0}. The segment is _WebsiteLangTwo with a trailing slash added.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "sa-ar/");
            _RepairSurveyURL = "https://survey.vendor.example/?id=17&code=2ad46307-0a55-4593-9356-a1e6572fd850&lang=en_US";
            // The RMA endpoint comes from the global key, as for the other Arabic regions that set
            // one, rather than the Europe key used by the European regions.
            _RmaURL = URLGetter.GetURL("URL_GlobalRmaApiURL");
        }
    }
}
