/*
 * Provides the French-language Canada parameters as a lazily created single instance. The
 * constructor assigns codes, five support services, a survey link and the America RMA endpoint,
 * and leaves the push flag at its Region value.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class FR_CA:Region
    {
        private static FR_CA instance;
        public static FR_CA GetInstance()
        {
            if (instance == null)
            {
                instance = new FR_CA();
            }
            return instance;
        }
        private FR_CA() : base()
        {
            this._Bcp47LangCode = "fr-CA";
            this._LangTWO = "ca-fr";
            this._BRIVERIAMessage = "ca-fr";
            // LangFour is "fr-fr", the same value the European French regions use.
            this._LangFour = "fr-fr";
            this._RepairServer = "AAM";
            this._ISO3CountryCode = "CAN";
            this._RmaLangCode = "fr-CA";
            this._WepLangCode = "fr-ca";
            this._WebsiteLangTwo = "ca-fr";
            this._SupportParamCountry = "Canada";
            // This display name and the country parameter are separate fields.
            this._SupportParamCName = "Canada (English)";

            // The list has five services, including ServiceCenter but not LiveChat or ICR.
            this.SupportGroupProvidedServices = new List<TaldeNoService>() { TaldeNoService.ServiceCenter, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline };

            // The survey link uses id 19, shared with EN_US, and has no lang parameter.
            this._RepairSurveyURL = "https://esurvey.vendor.example/?id=19&code=0849a723-2997-4764-bcb2-d8666053034e";
            this._RmaURL = URLGetter.GetURL("URL_AmericaRmaApiURL");
        }
    }
}
