/*
 * Supplies the English Canada settings as a singleton built on the first GetInstance call. Its
 * constructor sends repairs to the "AAM" server and RMA calls to the URL_AmericaRmaApiURL key.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_CA : Region
    {
        private static EN_CA instance;
        public static EN_CA GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_CA();
            }
            return instance;
        }

        private EN_CA()
        {
            _Bcp47LangCode = "en-CA";
            _LangTWO = "ca-en";
            _BRIVERIAMessage = "ca-en";
            _LangFour = "en-us";
            _RepairServer = "AAM";
            _ISO3CountryCode = "CAN";
            _RmaLangCode = "en-CA";
            _WebsiteLangTwo = "ca-en";
            _SupportParamCountry = "Canada-en";
            _SupportParamCName = "Canada (English)";
            _WepLangCode = "en-ca";

            SupportGroupProvidedServices = new List<TaldeNoService>()
            {
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            // Unlike the other region classes' survey links, this one has no lang parameter. No
            // policy URL or push flag is set, so both keep Region's values.
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=19&code=0849a723-2997-4764-bcb2-d8666053034e";
            _RmaURL = URLGetter.GetURL("URL_AmericaRmaApiURL");
        }


    }
}
