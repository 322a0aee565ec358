/*
 * Holds the French, Canada region settings in a singleton created on the first GetInstance call.
 * The constructor sets the Canadian French codes and the AAM server, and lists five services. It
 * assigns a literal survey link, the America RMA address and S4 code "FR". It sets neither a
 * policy URL nor the push flag, so both keep Region's values.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class FR_CA : Region
    {
        private static FR_CA instance = null;

        public static FR_CA GetInstance()
        {
            if (instance == null)
            {
                instance = new FR_CA();
            }
            return instance;
        }

        private FR_CA()
        {
            _RegionCodeID = "FR_CA";
            // The Canadian code comes first, then fr-FR.
            _PluginLanguageCode = "fr-CA,fr-FR";
            _CultureInfoName = "fr-CA";
            _Bcp47LangCode = "fr-CA";
            _LangTWO = "ca-fr";
            _BRIVERIAMessage = "ca-fr";
            _LangFour = "fr-fr";
            _RepairServer = "AAM";
            _ISO3CountryCode = "CAN";
            _RmaLangCode = "fr-CA";
            _WebsiteLangTwo = "ca-fr";
            _SupportParamCountry = "Canada";
            _SupportParamCName = "Canada (English)";
            _WepLangCode = "fr-ca";
            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline
            };
            _RepairSurveyURL = "https://esurvey.vendor.example/?id=19&code=0849a723-2997-4764-bcb2-d8666053034e";
            // The America RMA key matches the AAM repair server used for this region.
            _RmaURL = URLGetter.GetURL("URL_AmericaRmaApiURL");
            _S4LangCode = "FR";
        }
    }
}
