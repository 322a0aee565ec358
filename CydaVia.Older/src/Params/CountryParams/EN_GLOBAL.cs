/*
 * Builds the single parameter set for the global English site. GetInstance creates it on first use
 * and then hands back the same object. Its private constructor fills the inherited Region fields
 * with language codes, a repair server code, three support services and two fixed links.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public class EN_GLOBAL:Region
    {
        private static EN_GLOBAL instance;
        /// <summary>
        /// The first call stores the new object in the static field, and every later call returns
        /// that stored reference.
        /// </summary>
        public static EN_GLOBAL GetInstance()
        {
            if (instance == null)
            {
                instance = new EN_GLOBAL();
            }
            return instance;
        }
        /// <summary>
        /// The constructor is private, so GetInstance is the only way to get this region.
        /// </summary>
        private EN_GLOBAL() : base()
        {
            // This assignment runs after base(), so the culture name replaces anything the Region
            // constructor set.
            this._CultureInfoName = "en-001";
            this._Bcp47LangCode = "en";
            this._LangTWO = "en";
            this._BRIVERIAMessage = "global";
            this._LangFour = "en-us";
            this._RepairServer = "AAU";
            this._ISO3CountryCode = "";
            this._RmaLangCode = "en-us";
            this._WebsiteLangTwo = "global";
            this._WepLangCode = "global-Global";
            // Three services are listed; RepairProgress is not among them.
            this.SupportGroupProvidedServices = new List<TaldeNoService>() { TaldeNoService.TMSS,TaldeNoService.RegisterProduct,TaldeNoService.Hotline};
            this._BriveriaTermsOfUseNoticeURL = "https://www.vendor.example/Terms_of_Use_Notice_Privacy_Policy/OthersForum_Site";
            this._HotlineURL = "https://www.vendor.example/support/CallUs";
        }
    }
}
