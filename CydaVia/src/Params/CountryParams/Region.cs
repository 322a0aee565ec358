/*
 * Holds per-region settings (language and culture codes, country names, repair server, service
 * list and API endpoints) as protected fields that each concrete region's private constructor
 * overwrites, and exposes them through read-only properties. When a field is left empty, a
 * property falls back in one of three ways: it returns another field, it formats a URLGetter
 * template with the region's language, or it stores the URLGetter result in the field so later
 * reads skip the lookup. ICR and live-chat parameters are not stored; they are fetched from their
 * service singletons on every read, keyed by Bcp47LangCode.
 */
using CydaVia.Params.CountryParams;
using System.Collections.Generic;
using System.Net.Http;

namespace CydaVia.Params.CountryParams
{
    /// <summary>
    /// Field initializers here run before a subclass constructor body, so a value the subclass does
    /// not assign keeps the default given below; for example, S4LangCode stays "EN" for FR_NAA and
    /// IW_IL.
    /// </summary>
    public abstract class Region
    {
        protected string _RegionCodeID = "";
        protected string _PluginLanguageCode = "en,en-US";
        protected string _CultureInfoName = "en";
        protected string _Bcp47LangCode;
        protected string _ProcessedBcp47LangCode;
        protected string _LangTWO;
        protected string _BRIVERIAMessage;
        protected string _LangFour;
        protected string _RepairServer;
        protected string _ISO3CountryCode;
        protected string _RmaLangCode = "en-US";
        protected string _MailLangCode = "";
        protected string _FAQWebLangTwo;
        protected string _WebsiteLangTwo;
        protected string _SupportParamCountry;
        protected string _SupportParamCName;
        protected string _WepLangCode;

        /// <summary>
        /// An empty string here means "not set". The matching properties test it with IsNullOrEmpty
        /// or IsNullOrWhiteSpace and supply a fallback instead.
        /// </summary>
        protected string _BriveriaTermsOfUseNoticeURL = "";
        protected string _BriveriaPrivacyPolicyURL = "";
        protected string _PremiumCarePolicyURL = "";
        protected string _RepairSurveyURL = "";
        protected string _HotlineURL = "";

        protected string _SupportURL = "";
        protected string _MailBoxURL = "";
        protected string _RmaURL = "";
        protected string _S4LangCode = "EN";
        protected string _AccountURL = "";
        protected string _ProductURL = "";
        protected string _RedeemApiURL = "https://redeem.example:8443";
        protected string _EventSiteApiURL = "https://events.example/events";
        protected string _AscApiURL = "https://appservice.example:8020/api";
        protected string _MiddleGroundApiURL = "https://gateway.example/WEP/api";
        protected string _MMApiURL = "https://serviceshop.example/B2D/shop_wep";
        protected string _MessageApiURL = "https://messageapi.example/API/{0}";

        /// <summary>
        /// Left null unless a subclass assigns it; every region in this document builds a new list
        /// in its constructor.
        /// </summary>
        protected List<TaldeNoService> SupportGroupProvidedServices;

        protected bool _hasWepPushNotification = false;

        public string RegionCodeID { get { return _RegionCodeID; } }
        public string PluginLanguageCode { get { return _PluginLanguageCode; } }
        public string CultureInfoName { get { return _CultureInfoName; } }
        public string Bcp47LangCode { get { return _Bcp47LangCode; } }
        /// <summary>
        /// Falls back to the raw BCP 47 code when no processed one is set. FR_NAA returns "fr" from
        /// its processed field, while FR_FR sets none and returns "fr-FR".
        /// </summary>
        public string ProcessedBcp47LangCode { get { return string.IsNullOrWhiteSpace(_ProcessedBcp47LangCode) ? _Bcp47LangCode : _ProcessedBcp47LangCode; } }
        public string LangTWO { get { return _LangTWO; } }
        public string BRIVERIAMessage { get { return _BRIVERIAMessage; } }
        public string LangFour { get { return _LangFour; } }
        public string RepairServer { get { return _RepairServer; } }
        public string ISO3CountryCode { get { return _ISO3CountryCode; } }

        public string RmaLangCode { get { return _RmaLangCode; } }
        /// <summary>
        /// No region in this document sets _FAQWebLangTwo, so each of them returns WebsiteLangTwo
        /// here, e.g. "ch-it" for IT_CH.
        /// </summary>
        public string FAQWebsiteLang { get { return string.IsNullOrEmpty(_FAQWebLangTwo) ? _WebsiteLangTwo : _FAQWebLangTwo; } }
        public string WebsiteLangTwo { get { return _WebsiteLangTwo; } }
        public string SupportParamCountry { get { return _SupportParamCountry; } }
        public string SupportParamCName { get { return _SupportParamCName; } }
        public string WepLangCode { get { return _WepLangCode; } }

        /// <summary>
        /// An empty or whitespace value falls back to the ISO3 code. FR_FR keeps the default "" and
        /// gets "FRA", while IT_CH sets "ECH" and gets that instead.
        /// </summary>
        public string MailLangCode { get { return string.IsNullOrWhiteSpace(_MailLangCode) ? _ISO3CountryCode : _MailLangCode; } }
        /// <summary>
        /// Unlike SupportURL below, the formatted result is not written back, so each read calls
        /// URLGetter and string.Format again, with LangTWO filling {0}.
        /// </summary>
        public string BriveriaTermsOfUseNoticeURL { get { return string.IsNullOrEmpty(_BriveriaTermsOfUseNoticeURL) ? string.Format(URLGetter.GetURL("URL_BriveriaTermsOfUseNoticeURL"), this.LangTWO) : _BriveriaTermsOfUseNoticeURL; } }
        public string BriveriaPrivacyPolicyURL { get { return string.IsNullOrEmpty(_BriveriaPrivacyPolicyURL) ? string.Format(URLGetter.GetURL("URL_BriveriaPrivacyPolicyURL"), this.LangTWO) : _BriveriaPrivacyPolicyURL; } }
        /// <summary>
        /// The fallback passes an empty string for {0}, whereas most regions pre-format the
        /// template in their constructor with a segment such as "fr/". IT_IT and PT_BR set none and
        /// land here on every read.
        /// </summary>
        public string PremiumCarePolicyURL { get { return string.IsNullOrEmpty(_PremiumCarePolicyURL) ? string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "") : _PremiumCarePolicyURL; } }
        /// <summary>
        /// Tests the application's current region, not this instance, so any Region returns "GB"
        /// while EN_GB is current. Otherwise this region's LangTWO is upper-cased: "br" gives "BR"
        /// and "ch-it" gives "CH-IT". A null _LangTWO would throw here.
        /// </summary>
        public string MmPurchaseCountry
        {
            get
            {
                if (RegionCode.CurrentRegion is EN_GB)
                {
                    return "GB";
                }

                return this._LangTWO.ToUpper();
            }
        }
        public string RepairSurveyURL { get { return _RepairSurveyURL; } }
        public string HotlineURL
        {
            get
            {
                // The first read formats and stores the URL. The language comes from
                // RegionCode.CurrentRegion rather than this instance, and the stored value is kept
                // even if the current region changes later.
                if (string.IsNullOrEmpty(_HotlineURL))
                {
                    _HotlineURL = string.Format(URLGetter.GetURL("URL_HotlineURL"), RegionCode.CurrentRegion.LangTWO);
                    return _HotlineURL;
                }
                else
                {
                    return _HotlineURL;
                }
            }
        }

        public bool HasWepPushNotification { get { return _hasWepPushNotification; } }

        /// <summary>
        /// The assignment inside the conditional stores the global URL in the field, so only the
        /// first read of an empty field calls URLGetter. Regions that set their own URL in the
        /// constructor never reach it. MailBoxURL, RmaURL, AccountURL and ProductURL follow the
        /// same pattern.
        /// </summary>
        public string SupportURL { get { return string.IsNullOrWhiteSpace(_SupportURL) ? _SupportURL = URLGetter.GetURL("URL_GlobalSupportApiURL") : _SupportURL; } }
        public string MailBoxURL { get { return string.IsNullOrWhiteSpace(_MailBoxURL) ? _MailBoxURL = URLGetter.GetURL("URL_GlobalMailBoxApiURL") : _MailBoxURL; } }
        public string RmaURL { get { return string.IsNullOrWhiteSpace(_RmaURL) ? _RmaURL = URLGetter.GetURL("URL_GlobalRmaApiURL") : _RmaURL; } }
        public string S4LangCode { get { return _S4LangCode; } }
        public string AccountURL { get { return string.IsNullOrWhiteSpace(_AccountURL) ? _AccountURL = URLGetter.GetURL("URL_GlobalAccountApiURL") : _AccountURL; } }
        public string ProductURL { get { return string.IsNullOrWhiteSpace(_ProductURL) ? _ProductURL = URLGetter.GetURL("URL_GlobalProductApiURL") : _ProductURL; } }
        /// <summary>
        /// These endpoints come only from the field initializers above; no region in this document
        /// overrides them.
        /// </summary>
        public string RedeemApiURL { get { return _RedeemApiURL; } }
        public string EventSiteApiURL { get { return _EventSiteApiURL; } }
        public string AscApiURL { get { return _AscApiURL; } }
        public string MiddleGroundApiURL { get { return _MiddleGroundApiURL; } }
        public string MMApiURL { get { return _MMApiURL; } }
        /// <summary>
        /// Returned with its {0} placeholder still unformatted.
        /// </summary>
        public string MessageApiURL { get { return _MessageApiURL; } }

        /// <summary>
        /// The services the region's support group provides (live chat, ICR, TMSS...). Returns the
        /// list itself, not a copy.
        /// </summary>
        public List<TaldeNoService> mSupportGroupProvidedServices { get { return SupportGroupProvidedServices; } }
        /// <summary>
        /// ICR phone and chat parameters, looked up by the region's BCP 47 code on each read.
        /// </summary>
        public ICRParams.ICRLocationInfo ICRLocationParams { get { return ICRParams.ICRServiceParams.GetInstance().GetCurrentICRInfo(this.Bcp47LangCode); } }
        /// <summary>
        /// Live-chat phone and chat parameters, looked up by the region's BCP 47 code on each read.
        /// </summary>
        public LiveChatParams.LiveChatLocationInfo LiveChatLocationParams { get { return LiveChatParams.LiveChat_ServiceParams.Instance.FindCurrentLCInfo(this.Bcp47LangCode); } }

    }
}
