/*
 * Holds the United States parameters in one lazily created instance. Its constructor assigns
 * codes, seven support services, a premium-care link, a survey link and the America RMA endpoint.
 * It leaves the push flag at its Region value.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_US:Region
    {
        private static EN_US instance;
        public static EN_US GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_US();
            }
            return instance;
        }
        private EN_US() : base()
        {
            this._Bcp47LangCode = "en-US";
            this._LangTWO = "us";
            this._BRIVERIAMessage = "us";
            this._LangFour = "en-us";
            // Repair server "AAM" is shared with the Spanish-speaking American regions and FR_CA.
            this._RepairServer = "AAM";
            this._ISO3CountryCode = "USA";
            this._RmaLangCode = "en-US";
            this._WebsiteLangTwo = "us";
            this._SupportParamCountry = "USA";
            this._SupportParamCName = "USA";
            this._WepLangCode = "en-us";

            // The seven services here are the same as EN_MY's, but ICR is listed before LiveChat.
            this.SupportGroupProvidedServices = new List<TaldeNoService>() {TaldeNoService.ICR,TaldeNoService.LiveChat, TaldeNoService.ServiceCenter,
                                    TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline };
            this._PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "us/");
            // The survey link uses id 19, the same one FR_CA uses, and has no lang parameter.
            this._RepairSurveyURL = "https://esurvey.vendor.example/?id=19&code=0849a723-2997-4764-bcb2-d8666053034e";
            // The RMA endpoint comes from the America key.
            this._RmaURL = URLGetter.GetURL("URL_AmericaRmaApiURL");
        }
    }
}
