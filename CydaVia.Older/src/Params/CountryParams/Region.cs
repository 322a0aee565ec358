/*
 * Holds per-locale support settings in protected fields that each subclass's constructor assigns,
 * and exposes them through read-only properties. Several getters add fallbacks: MailLangCode and
 * FAQWebsiteLang switch to another field when theirs is empty, and URL getters fill in values from
 * URLGetter templates looked up by key. The Hotline, Support, MailBox, Rma, Account and Product
 * results are stored back into their fields on first read, while the Briveria and premium care
 * links are rebuilt on each read. MmPurchaseCountry and HotlineURL consult the app-wide
 * RegionCode.CurrentRegion, and ICR and LiveChat data come from external lookups keyed by
 * Bcp47LangCode.
 */
using CydaVia.Params.ICRParams;
using CydaVia.Params.LiveChatParams;
using System;
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    public abstract class Region
    {
        protected string _Bcp47LangCode;
        public string CultureInfoName
        {
            get {
                return _CultureInfoName;
            }
        }
        /// <summary>
        /// The default "en-001" applies to any subclass that doesn't assign it; none of the regions
        /// here do.
        /// </summary>
        protected string _CultureInfoName = "en-001";

        public string Bcp47LangCode
        {
            get
            {
                return _Bcp47LangCode;
            }
        }
        protected string _LangTWO;
        /// <summary>
        /// 全部小寫
        /// </summary>
        public string LangTWO
        {
            get
            {
                return _LangTWO;
            }
        }

        protected string _BRIVERIAMessage;
        public string BRIVERIAMessage
        {
            get
            {
                return _BRIVERIAMessage;
            }
        }

        protected string _LangFour;
        public string LangFour
        {
            get
            {
                return _LangFour;
            }
        }

        protected string _RepairServer;

        /// <summary>
        /// 原廠維修系統用的Server，AEU /AAS / AAM三種之一
        /// </summary>
        public string RepairServer
        {
            get
            {
                return _RepairServer;
            }
        }

        protected string _ISO3CountryCode;
        public string ISO3CountryCode
        {
            get
            {
                return _ISO3CountryCode;
            }
        }

        public string RmaLangCode
        {
            get
            {
                return _RmaLangCode;
            }
        }
        /// <summary>
        /// The default "en-US" stays in effect when a subclass leaves it unset; every region here
        /// assigns its own value.
        /// </summary>
        protected string _RmaLangCode = "en-US";
        /// <summary>
        /// Used in FAQs
        /// </summary>
        public string FAQWebsiteLang
        {
            get
            {
                // A null or empty _FAQWebLangTwo falls back to _WebsiteLangTwo. The regions here
                // never set it, so NL_BE, for example, returns "be-nl".
                if (String.IsNullOrEmpty(_FAQWebLangTwo))
                {
                    return _WebsiteLangTwo;
                }
                return _FAQWebLangTwo;
            }
        }

        protected string _FAQWebLangTwo;

        public string WebsiteLangTwo
        {
            get
            {
                return _WebsiteLangTwo;
            }
        }
        protected string _WebsiteLangTwo;

        public string SupportParamCountry
        {
            get
            {
                return _SupportParamCountry;
            }
        }

        protected string _SupportParamCountry;

        public string SupportParamCName
        {
            get
            {
                return _SupportParamCName;
            }
        }
        protected string _SupportParamCName;


        public string WepLangCode
        {
            get
            {
                return _WepLangCode;
            }
        }
        protected string _WepLangCode;

        public string MailLangCode
        {
            get
            {
                // A null, empty or whitespace-only _MailLangCode falls back to the ISO3 code.
                // HU_HU gives "HUN", while FR_NAA, which sets "EGY", gives "EGY".
                if (string.IsNullOrWhiteSpace(_MailLangCode))
                {
                    return _ISO3CountryCode;
                }
                else
                    return _MailLangCode;
            }
        }

        protected string _MailLangCode = "";

        /// <summary>
        /// 定義某語系開啟專區登入頁後，該專區會有哪些可以使用與不能使用的功能
        /// </summary>
        protected List<TaldeNoService> SupportGroupProvidedServices;

        protected ICRLocationInfo _ICRLocationParams;

        protected LiveChatLocationInfo _LiveChatLocationParams;

        public List<TaldeNoService> mSupportGroupProvidedServices
        {
            // Returns the subclass's list object itself, so changes a caller makes persist in the
            // shared singleton. The result is null if a subclass never assigns the list.
            get { return SupportGroupProvidedServices; }
        }

        protected string _BriveriaTermsOfUseNoticeURL = "";

        /// <summary>
        /// 使用者條款連結
        /// </summary>
        public string BriveriaTermsOfUseNoticeURL
        {
            get
            {
                // Rebuilt on every read while the field stays empty. The template is formatted
                // with this instance's LangTWO, for example "pl" for PL_PL.
                if (String.IsNullOrEmpty(_BriveriaTermsOfUseNoticeURL))
                {
                    return String.Format(URLGetter.GetURL("URL_BriveriaTermsOfUseNoticeURL"), LangTWO);
                }
                return _BriveriaTermsOfUseNoticeURL;
            }
        }

        protected string _BriveriaPrivacyPolicyURL = "";

        /// <summary>
        /// 隱私權條款連結
        /// </summary>
        public string BriveriaPrivacyPolicyURL
        {
            get
            {
                // Uses the same scheme as the terms link, with the URL_BriveriaPrivacyPolicyURL
                // template and this instance's LangTWO; nothing is cached.
                if (String.IsNullOrEmpty(_BriveriaPrivacyPolicyURL))
                {
                    return String.Format(URLGetter.GetURL("URL_BriveriaPrivacyPolicyURL"), LangTWO);
                }
                return _BriveriaPrivacyPolicyURL;
            }
        }

        protected string _PremiumCarePolicyURL = "";

        /// <summary>
        /// 原廠延長保固服務說明服務條款連結
        /// </summary>
        public string PremiumCarePolicyURL
        {
            get
            {
                // Regions that leave the field empty (IT_IT, JA_JP, PT_BR) get the template
                // formatted with an empty string as argument 0. The result is not stored.
                if (String.IsNullOrEmpty(_PremiumCarePolicyURL))
                {
                    return String.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "");
                }
                return _PremiumCarePolicyURL;
            }
        }

        /// <summary>
        /// 返回相應的國家代碼
        /// </summary>
        public string MmPurchaseCountry
        {
            get
            {
                // This checks the globally current region, not this instance: while EN_GB is
                // current, every Region returns "GB". Otherwise LangTWO is upper-cased, so NL_BE
                // gives "BE-NL" and JA_JP gives "JP". _LangTWO must be set, because ToUpper on
                // null throws.
                if (RegionCode.CurrentRegion is EN_GB)
                    return "GB";
                else
                    return _LangTWO.ToUpper();
            }
        }

        /// <summary>
        /// ICR的Phone和Chat參數
        /// </summary>
        public ICRLocationInfo ICRLocationParams
        {
            get
            {
                // Fetched anew on each read from the ICRServiceParams singleton, keyed by
                // Bcp47LangCode; NO_NO, for example, is looked up as "nb" rather than its LangTWO
                // "no".
                return ICRServiceParams.GetInstance().GetCurrentICRInfo(this.Bcp47LangCode);
            }
        }

        /// <summary>
        /// LiveChat的Phone和Chat參數
        /// </summary>
        public LiveChatLocationInfo LiveChatLocationParams
        {
            get
            {
                // The same per-read lookup in LiveChat_ServiceParams, keyed by Bcp47LangCode, so
                // IW_IL is looked up as "he".
                return LiveChat_ServiceParams.Instance.FindCurrentLCInfo(this.Bcp47LangCode);
            }
        }

        /// <summary>
        /// 維修問題單的調查外部連結
        /// </summary>
        protected string _RepairSurveyURL = "";

        public string RepairSurveyURL
        {
            // A plain pass-through that stays empty unless the subclass assigned a survey link.
            get { return _RepairSurveyURL; }
        }

        protected string _HotlineURL = "";

        /// <summary>
        /// Hotline連結，未指定時依目前語系產生
        /// </summary>
        public string HotlineURL
        {
            get
            {
                // On the first read with an empty field, the template is formatted with the
                // current region's LangTWO (RegionCode.CurrentRegion, not this instance) and
                // stored. Later reads return that stored text even if the current region changes.
                if (String.IsNullOrEmpty(_HotlineURL))
                {
                    _HotlineURL = String.Format(URLGetter.GetURL("URL_HotlineURL"), RegionCode.CurrentRegion.LangTWO);
                    return _HotlineURL;
                }
                else
                    return _HotlineURL;
            }
        }

        /// <summary>
        /// Defaults to false; subclasses opt in by setting it in their constructors.
        /// </summary>
        protected bool _hasWepPushNotification = false;

        /// <summary>
        /// 開啟自家訊息推播服務功能
        /// </summary>
        public bool HasWepPushNotification
        {
            get
            {
                return _hasWepPushNotification;
            }
        }

        protected string _SupportURL = "";

        /// <summary>
        /// 支援服務Rest Api 利用BaseAddress，由於大概都一模一樣...所以乾脆挪到這裡來
        /// </summary>
       public  string SupportURL
        {
            get
            {
                // A null, empty or whitespace value triggers one URLGetter lookup whose result is
                // stored. Later reads reuse it, but if the lookup returned blank text it is
                // retried on the next read.
                if (string.IsNullOrWhiteSpace(_SupportURL))
                {
                    _SupportURL = URLGetter.GetURL("URL_GlobalSupportApiURL");
                }
                return _SupportURL;
            }
        }

        protected string _MailBoxURL = "";
        /// <summary>
        /// 信件盒Rest Api 利用BaseAddress，由於大概都一模一樣...所以乾脆挪到這裡來
        /// </summary>
        public string MailBoxURL
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_MailBoxURL))
                {
                    // Follows the same lazy load-and-store pattern as SupportURL, using the
                    // URL_GlobalMailBoxApiURL key.
                    _MailBoxURL = URLGetter.GetURL("URL_GlobalMailBoxApiURL");
                }
                return _MailBoxURL;
            }
        }

        protected string _RmaURL = "";
        /// <summary>
        /// 維修Rest Api 利用BaseAddress，由於大概都一模一樣...所以乾脆挪到這裡來
        /// </summary>
        public string RmaURL
        {
            get
            {
                // Regions that assign _RmaURL in their constructors, from the Europe or America
                // key, bypass this. ID_ID, JA_JP and KO_KR leave it empty and get
                // URL_GlobalRmaApiURL here.
                if (string.IsNullOrWhiteSpace(_RmaURL))
                {
                    _RmaURL = URLGetter.GetURL("URL_GlobalRmaApiURL");
                }
                return _RmaURL;
            }
        }

        protected string _AccountURL = "";

        /// <summary>
        /// 會員專區Rest Api 利用BaseAddress，由於大概都一模一樣...所以乾脆挪到這裡來
        /// </summary>
        public string AccountURL
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_AccountURL))
                {
                    // Loaded from URL_GlobalAccountApiURL on the first read with a blank field and
                    // kept afterwards.
                    _AccountURL = URLGetter.GetURL("URL_GlobalAccountApiURL");
                }
                return _AccountURL;
            }
        }

        protected string _ProductURL = ""; 
        public string ProductURL
        {
            get
            {
                // The same lazy pattern for the product API address. No region here presets
                // _ProductURL, so each loads URL_GlobalProductApiURL.
                if (string.IsNullOrWhiteSpace(_ProductURL))
                {
                    _ProductURL = URLGetter.GetURL("URL_GlobalProductApiURL");
                }
                return _ProductURL;
            }
        }
    }
}
