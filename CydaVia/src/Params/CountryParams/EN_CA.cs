/*
 * Holds the English, Canada region as a single Region object created on first request. Its
 * constructor sets Canadian codes, five support services, a survey URL and the America RMA URL.
 */
using System.Collections.Generic;


namespace CydaVia.Params.CountryParams
{
    public class EN_CA : Region
    {
        private static EN_CA instance;

        public static EN_CA GetInstance()
        {
            if (instance is null)
            {
                instance = new EN_CA();
            }

            return instance;
        }

        private EN_CA() : base()
        {
            _RegionCodeID = "EN_CA";
            _PluginLanguageCode = "en-CA,en-US";
            _CultureInfoName = "en-CA";
            _Bcp47LangCode = "en-CA";
            _LangTWO = "ca-en";
            _BRIVERIAMessage = "ca-en";
            _LangFour = "en-us";
            // Canada's repair server is "AAM", which no other region in this set uses.
            _RepairServer = "AAM";
            _ISO3CountryCode = "CAN";
            _RmaLangCode = "en-CA";
            _WebsiteLangTwo = "ca-en";
            _SupportParamCountry = "Canada-en";
            _SupportParamCName = "Canada (English)";
            _WepLangCode = "en-ca";
            SupportGroupProvidedServices = new List<TaldeNoService>() {
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            // This survey link has no lang parameter, unlike the other regions' links, which end
            // with one such as lang=en_US.
            _RepairSurveyURL = "https://survey.vendor.example/?id=19&code=0849a723-2997-4764-bcb2-d8666053034e";

            _RmaURL = URLGetter.GetURL("URL_AmericaRmaApiURL");
        }
    }
}
