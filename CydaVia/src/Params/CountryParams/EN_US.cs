/*
 * Holds the English, United States region settings as one lazily created object. The private
 * constructor fills the locale codes and the AAM repair server, lists six services and builds the
 * policy link. It also assigns the survey link and takes the RMA address from the America key.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_US : Region
    {
        private static EN_US instance = null;

        public static EN_US GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_US();
            }
            return instance;
        }

        private EN_US()
        {
            _RegionCodeID = "EN_US";
            // Both comma-separated entries are "en-US", so the region code and the en-US entry
            // coincide here.
            _PluginLanguageCode = "en-US,en-US";
            _CultureInfoName = "en-US";
            _Bcp47LangCode = "en-US";
            _LangTWO = "us";
            _BRIVERIAMessage = "us";
            _LangFour = "en-us";
            _RepairServer = "AAM";
            _ISO3CountryCode = "USA";
            _RmaLangCode = "en-US";
            _WebsiteLangTwo = "us";
            _SupportParamCountry = "USA";
            _SupportParamCName = "USA";
            _WepLangCode = "en-us";
            // Six services. ICR is listed first, and TMSS is not included.
            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.ICR,
                TaldeNoService.LiveChat,
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
            };
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "us/");
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=19&code=0849a723-2997-4764-bcb2-d8666053034e";
            _RmaURL = URLGetter.GetURL("URL_AmericaRmaApiURL");
        }
    }
}
