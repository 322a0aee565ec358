/*
 * Defines fifteen concrete regions, from FR_FR to PT_PT. Each is a lazily created singleton whose
 * private constructor overwrites the Region base fields with its own language codes, country
 * names, repair server, survey link and list of provided services. The constructors call
 * URLGetter, so a region's premium-care and RMA URLs are resolved on the first GetInstance call
 * for that region. Any field a constructor skips keeps the base default or falls through to a base
 * getter's fallback. Regions therefore differ as much in what they omit as in what they set.
 */
using CydaVia.Params.CountryParams;
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
    /// <summary>
    /// Sets every language field but no processed BCP 47 code, so ProcessedBcp47LangCode returns
    /// the raw "fr-FR".
    /// </summary>
    public class FR_FR : Region
    {
        /// <summary>
        /// Shared by every caller of GetInstance; it stays null until the first call.
        /// </summary>
        private static FR_FR instance;

        /// <summary>
        /// Creates the instance on the first call and returns the same object afterwards, so the
        /// service list and the URLs computed in the constructor are built only once.
        /// </summary>
        public static FR_FR GetInstance()
        {
            if (instance == null)
            {
                instance = new FR_FR();
            }

            return instance;
        }

        /// <summary>
        /// Private, so GetInstance is the only way to obtain an FR_FR. The base field initializers
        /// have already run when this body starts, which is why the assignments below replace
        /// defaults such as "en".
        /// </summary>
        private FR_FR()
        {
            _RegionCodeID = "FR_FR";
            _PluginLanguageCode = "fr-FR,fr-FR";
            _CultureInfoName = "fr-FR";
            _Bcp47LangCode = "fr-FR";
            _LangTWO = "fr";
            _BRIVERIAMessage = "fr";
            _LangFour = "fr-fr";
            _RepairServer = "AEU";
            _ISO3CountryCode = "FRA";
            _RmaLangCode = "fr-FR";
            _WebsiteLangTwo = "fr";
            _SupportParamCountry = "France";
            _SupportParamCName = "France";
            _WepLangCode = "fr-fr";

            // Six services, with both LiveChat and ICR. Callers reach this same list object
            // through mSupportGroupProvidedServices, so changes they make to it are seen by every
            // later caller.
            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.LiveChat,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
                TaldeNoService.ICR,
            };

            // Pre-formats the premium-care template with "fr/", so the base getter's
            // empty-argument fallback is never used for this region.
            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "fr/");
            _RepairSurveyURL = "https://esurvey.example/?id=17&code=SURVEY_CODE_17&lang=fr_FR";
            _hasWepPushNotification = true;
            // Replaces the base getter's lazily filled global RMA URL with the Europe one, as
            // HU_HU, IT_CH, IT_IT, NL_BE, NL_NL, NO_NO, PL_PL and PT_PT also do.
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
            _S4LangCode = "FR";
        }
    }

    /// <summary>
    /// The raw BCP 47 code "fr-naa" differs from the processed "fr", and the ISO3 and mail codes
    /// are "EGY"; only ProcessedBcp47LangCode sees the shorter form.
    /// </summary>
    public class FR_NAA : Region
    {
        private static FR_NAA instance;

        public static FR_NAA GetInstance()
        {
            if (instance == null)
            {
                instance = new FR_NAA();
            }

            return instance;
        }

        private FR_NAA()
        {
            _RegionCodeID = "FR_NAA";
            _PluginLanguageCode = "fr,fr-FR";
            _CultureInfoName = "fr";
            // ICRLocationParams and LiveChatLocationParams key their lookups on this raw value,
            // not on the processed "fr" set on the next line.
            _Bcp47LangCode = "fr-naa";
            _ProcessedBcp47LangCode = "fr";
            _LangTWO = "fr";
            _BRIVERIAMessage = "nafr-fr";
            _LangFour = "fr-na";
            _RepairServer = "AEU";
            _ISO3CountryCode = "EGY";
            // This is the same value the MailLangCode fallback would derive from _ISO3CountryCode,
            // so assigning it only matters if one of the two is edited later.
            _MailLangCode = "EGY";
            _RmaLangCode = "fr-na";
            _WebsiteLangTwo = "fr";
            _SupportParamCountry = "nafr-fr";
            _SupportParamCName = "Egypt";
            _WepLangCode = "fr-na";

            // Unlike FR_FR, this list has no LiveChat or ICR entry; it holds the same five
            // services as PT_BR.
            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
            };

            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "nafr-fr/");
            _RepairSurveyURL = "https://esurvey.example/?id=17&code=SURVEY_CODE_17&lang=nafr_FR";
            // Sets the global RMA URL explicitly, the same value the RmaURL getter would fetch if
            // this were left empty. No _S4LangCode or push flag is set, so S4LangCode stays "EN"
            // and HasWepPushNotification stays false.
            _RmaURL = URLGetter.GetURL("URL_GlobalRmaApiURL");
        }
    }

    public class HU_HU : Region
    {
        private static HU_HU instance;

        public static HU_HU GetInstance()
        {
            if (instance == null)
            {
                instance = new HU_HU();
            }

            return instance;
        }

        private HU_HU()
        {
            _RegionCodeID = "HU_HU";
            _PluginLanguageCode = "hu-HU,hu-HU";
            _CultureInfoName = "hu-HU";
            // The BCP 47 code is only "hu", while CultureInfoName is "hu-HU"; the ICR and
            // live-chat lookups use "hu".
            _Bcp47LangCode = "hu";
            _LangTWO = "hu";
            _BRIVERIAMessage = "hu";
            _LangFour = "hu-HU";
            _RepairServer = "AEU";
            _ISO3CountryCode = "HUN";
            _RmaLangCode = "hu-HU";
            _WebsiteLangTwo = "hu";
            _SupportParamCountry = "Hungary";
            _SupportParamCName = "Hungary";
            _WepLangCode = "hu-hu";

            // Same six services as FR_FR, listed in a different order.
            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.LiveChat,
                TaldeNoService.ICR,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
            };

            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "hu/");
            _RepairSurveyURL = "https://esurvey.example/?id=20&code=SURVEY_CODE_20";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
            _S4LangCode = "HU";
        }
    }

    public class ID_ID : Region
    {
        private static ID_ID instance;

        public static ID_ID GetInstance()
        {
            if (instance == null)
            {
                instance = new ID_ID();
            }

            return instance;
        }

        private ID_ID()
        {
            _RegionCodeID = "ID_ID";
            _PluginLanguageCode = "id-ID,id-ID";
            _CultureInfoName = "id-ID";
            _Bcp47LangCode = "id";
            _LangTWO = "id";
            _BRIVERIAMessage = "id";
            _LangFour = "id-id";
            _RepairServer = "AAS";
            _ISO3CountryCode = "IDN";
            _RmaLangCode = "id-ID";
            _WebsiteLangTwo = "id";
            _SupportParamCountry = "Indonesia";
            _SupportParamCName = "Indonesia";
            _WepLangCode = "in-id";

            // Seven services, combining LiveChat, ServiceCenter and ICR; IW_IL, KO_KR and PT_PT
            // have the same set.
            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.LiveChat,
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
                TaldeNoService.ICR,
            };

            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "id/");
            _RepairSurveyURL = "https://esurvey.example/?id=18&code=SURVEY_CODE_18&lang=in_ID";
            _hasWepPushNotification = true;
            // No _RmaURL is assigned, so RmaURL fetches the global URL on its first read and keeps
            // it in the field. JA_JP and KO_KR behave the same way.
            _S4LangCode = "ID";
        }
    }

    public class IT_CH : Region
    {
        private static IT_CH instance;

        public static IT_CH GetInstance()
        {
            if (instance == null)
            {
                instance = new IT_CH();
            }

            return instance;
        }

        private IT_CH()
        {
            _RegionCodeID = "IT_CH";
            _PluginLanguageCode = "it-CH,it-IT";
            _CultureInfoName = "it-CH";
            _Bcp47LangCode = "it-CH";
            // LangTWO holds a pair rather than a two-letter code. The Briveria URL templates
            // therefore receive "ch-it", and MmPurchaseCountry returns "CH-IT".
            _LangTWO = "ch-it";
            _BRIVERIAMessage = "ch-it";
            _LangFour = "it-it";
            _RepairServer = "AEU";
            _ISO3CountryCode = "CHI";
            // Set explicitly, so MailLangCode returns "ECH" rather than falling back to the ISO3
            // value "CHI".
            _MailLangCode = "ECH";
            _RmaLangCode = "it-CH";
            _WebsiteLangTwo = "ch-it";
            _SupportParamCountry = "Switzerland-it";
            _SupportParamCName = "Switzerland (Italian)";
            _WepLangCode = "it-ch";

            // Only four services, with no LiveChat, ICR or TMSS entry.
            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
            };

            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "ch-it/");
            _RepairSurveyURL = "https://esurvey.example/?id=17&code=SURVEY_CODE_17&lang=it_IT";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
            _S4LangCode = "IT";
        }
    }

    public class IT_IT : Region
    {
        private static IT_IT instance;

        public static IT_IT GetInstance()
        {
            if (instance == null)
            {
                instance = new IT_IT();
            }

            return instance;
        }

        private IT_IT()
        {
            _RegionCodeID = "IT_IT";
            _PluginLanguageCode = "it-IT,it-IT";
            _CultureInfoName = "it-IT";
            _Bcp47LangCode = "it-IT";
            _LangTWO = "it";
            _BRIVERIAMessage = "it";
            _LangFour = "it-it";
            _RepairServer = "AEU";
            _ISO3CountryCode = "ITA";
            _RmaLangCode = "it-IT";
            _WebsiteLangTwo = "it";
            _SupportParamCountry = "Italy";
            _SupportParamCName = "Italy";
            _WepLangCode = "it-it";

            // Same six services and order as FR_FR and PL_PL.
            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.LiveChat,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
                TaldeNoService.ICR,
            };

            // No premium-care URL is assigned in this constructor, so PremiumCarePolicyURL formats
            // the template with an empty string on each read.
            _RepairSurveyURL = "https://esurvey.example/?id=17&code=SURVEY_CODE_17&lang=it_IT";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
            _S4LangCode = "IT";
        }
    }

    public class IW_IL : Region
    {
        private static IW_IL instance;

        public static IW_IL GetInstance()
        {
            if (instance == null)
            {
                instance = new IW_IL();
            }

            return instance;
        }

        private IW_IL()
        {
            _RegionCodeID = "IW_IL";
            _PluginLanguageCode = "he-IL,he-IL";
            _CultureInfoName = "he-IL";
            // BCP 47 "he" and culture "he-IL" differ from the "il" used for LangTWO and
            // WebsiteLangTwo, so URL formatting uses "il" and MmPurchaseCountry returns "IL".
            _Bcp47LangCode = "he";
            _LangTWO = "il";
            _BRIVERIAMessage = "il";
            _LangFour = "he-il";
            _RepairServer = "AEU";
            _ISO3CountryCode = "ISR";
            _RmaLangCode = "he-IL";
            _WebsiteLangTwo = "il";
            _SupportParamCountry = "Israel";
            _SupportParamCName = "Israel";
            _WepLangCode = "iw-il";

            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.LiveChat,
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
                TaldeNoService.ICR,
            };

            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "il/");
            // The survey link carries lang=en_US rather than a code matching this region's other
            // language fields.
            _RepairSurveyURL = "https://esurvey.example/?id=17&code=SURVEY_CODE_17&lang=en_US";
            _hasWepPushNotification = true;
            // Global RMA URL set explicitly. With no _S4LangCode assignment, S4LangCode stays at
            // the base "EN".
            _RmaURL = URLGetter.GetURL("URL_GlobalRmaApiURL");
        }
    }

    public class JA_JP : Region
    {
        private static JA_JP instance;

        public static JA_JP GetInstance()
        {
            if (instance == null)
            {
                instance = new JA_JP();
            }

            return instance;
        }

        private JA_JP()
        {
            _RegionCodeID = "JA_JP";
            _PluginLanguageCode = "ja-JP,ja-JP";
            _CultureInfoName = "ja-JP";
            // BCP 47 is "ja" but LangTWO is "jp", so the ICR and live-chat lookups use "ja" while
            // MmPurchaseCountry returns "JP".
            _Bcp47LangCode = "ja";
            _LangTWO = "jp";
            _BRIVERIAMessage = "jp";
            _LangFour = "ja-jp";
            _RepairServer = "AAS";
            _ISO3CountryCode = "JPN";
            _RmaLangCode = "ja-JP";
            _WebsiteLangTwo = "jp";
            _SupportParamCountry = "Japan";
            _SupportParamCName = "Japan";
            _WepLangCode = "ja-jp";

            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.LiveChat,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
                TaldeNoService.ICR,
            };

            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "jp/");
            _RepairSurveyURL = "https://esurvey.example/?id=18&code=SURVEY_CODE_18&lang=ja_JP";
            _hasWepPushNotification = true;
            // No _RmaURL is set here, so the base getter falls back to the global URL and stores
            // it in the field.
            _S4LangCode = "JP";
        }
    }

    public class KO_KR : Region
    {
        private static KO_KR instance;

        public static KO_KR GetInstance()
        {
            if (instance == null)
            {
                instance = new KO_KR();
            }

            return instance;
        }

        private KO_KR()
        {
            _RegionCodeID = "KO_KR";
            _PluginLanguageCode = "ko-KR,ko-KR";
            _CultureInfoName = "ko-KR";
            _Bcp47LangCode = "ko";
            _LangTWO = "kr";
            _BRIVERIAMessage = "kr";
            _LangFour = "ko-kr";
            _RepairServer = "AAS";
            _ISO3CountryCode = "KOR";
            _RmaLangCode = "ko-KR";
            _WebsiteLangTwo = "kr";
            _SupportParamCountry = "Korea";
            _SupportParamCName = "Korea";
            _WepLangCode = "ko-kr";

            // Same seven services as ID_ID, with ICR moved up beside LiveChat.
            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.LiveChat,
                TaldeNoService.ICR,
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
            };

            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "kr/");
            _RepairSurveyURL = "https://esurvey.example/?id=18&code=SURVEY_CODE_18&lang=ko_KR";
            _hasWepPushNotification = true;
            _S4LangCode = "KR";
        }
    }

    public class NL_BE : Region
    {
        private static NL_BE instance;

        public static NL_BE GetInstance()
        {
            if (instance == null)
            {
                instance = new NL_BE();
            }

            return instance;
        }

        private NL_BE()
        {
            _RegionCodeID = "NL_BE";
            _PluginLanguageCode = "nl-BE,nl-NL";
            _CultureInfoName = "nl-BE";
            _Bcp47LangCode = "nl-BE";
            // As in IT_CH, LangTWO is a pair, so MmPurchaseCountry returns "BE-NL". LangFour is
            // "nl-NL" while PluginLanguageCode lists "nl-BE" first.
            _LangTWO = "be-nl";
            _BRIVERIAMessage = "be-nl";
            _LangFour = "nl-NL";
            _RepairServer = "AEU";
            _ISO3CountryCode = "BEL";
            _RmaLangCode = "nl-BE";
            _WebsiteLangTwo = "be-nl";
            _SupportParamCountry = "Belgium-nl";
            _SupportParamCName = "Belgium (Dutch)";
            _WepLangCode = "nl-be";

            // ICR without LiveChat; NO_NO has the same five services in the same order.
            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.ICR,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
            };

            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "be-nl/");
            _RepairSurveyURL = "https://esurvey.example/?id=17&code=SURVEY_CODE_17&lang=nl_NL";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
            _S4LangCode = "NL";
        }
    }

    public class NL_NL : Region
    {
        private static NL_NL instance;

        public static NL_NL GetInstance()
        {
            if (instance == null)
            {
                instance = new NL_NL();
            }

            return instance;
        }

        private NL_NL()
        {
            _RegionCodeID = "NL_NL";
            _PluginLanguageCode = "nl-NL,nl-NL";
            _CultureInfoName = "nl-NL";
            _Bcp47LangCode = "nl-NL";
            _LangTWO = "nl";
            _BRIVERIAMessage = "nl";
            _LangFour = "nl-nl";
            _RepairServer = "AEU";
            _ISO3CountryCode = "NLD";
            _RmaLangCode = "nl-NL";
            _WebsiteLangTwo = "nl";
            _SupportParamCountry = "Netherlands";
            _SupportParamCName = "Netherlands";
            _WepLangCode = "nl-nl";

            // Same six services as HU_HU, in the same order.
            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.LiveChat,
                TaldeNoService.ICR,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
            };

            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "nl/");
            _RepairSurveyURL = "https://esurvey.example/?id=17&code=SURVEY_CODE_17&lang=nl_NL";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
            _S4LangCode = "NL";
        }
    }

    public class NO_NO : Region
    {
        private static NO_NO instance;

        public static NO_NO GetInstance()
        {
            if (instance == null)
            {
                instance = new NO_NO();
            }

            return instance;
        }

        private NO_NO()
        {
            _RegionCodeID = "NO_NO";
            _PluginLanguageCode = "nb-NO,nb-NO";
            _CultureInfoName = "nb-NO";
            // The codes vary by field: BCP 47 "nb", culture "nb-NO", LangFour "nn-no", RmaLangCode
            // "no-NO" and LangTWO "no". Each consumer reads its own field, so changing one leaves
            // the others as they are.
            _Bcp47LangCode = "nb";
            _LangTWO = "no";
            _BRIVERIAMessage = "no";
            _LangFour = "nn-no";
            _RepairServer = "AEU";
            _ISO3CountryCode = "NOR";
            _RmaLangCode = "no-NO";
            _WebsiteLangTwo = "no";
            _SupportParamCountry = "Norway";
            _SupportParamCName = "Norway";
            _WepLangCode = "no-no";

            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.ICR,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
            };

            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "no/");
            _RepairSurveyURL = "https://esurvey.example/?id=17&code=SURVEY_CODE_17&lang=nb_NO";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
            _S4LangCode = "NO";
        }
    }

    public class PL_PL : Region
    {
        private static PL_PL instance;

        public static PL_PL GetInstance()
        {
            if (instance == null)
            {
                instance = new PL_PL();
            }

            return instance;
        }

        private PL_PL()
        {
            _RegionCodeID = "PL_PL";
            _PluginLanguageCode = "pl-PL,pl-PL";
            _CultureInfoName = "pl-PL";
            _Bcp47LangCode = "pl";
            _LangTWO = "pl";
            _BRIVERIAMessage = "pl";
            _LangFour = "pl-PL";
            _RepairServer = "AEU";
            _ISO3CountryCode = "POL";
            _RmaLangCode = "pl-PL";
            _WebsiteLangTwo = "pl";
            _SupportParamCountry = "Poland";
            _SupportParamCName = "Poland";
            _WepLangCode = "pl-pl";

            // Same six services and order as FR_FR and IT_IT.
            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.LiveChat,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
                TaldeNoService.ICR,
            };

            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "pl/");
            _RepairSurveyURL = "https://esurvey.example/?id=17&code=SURVEY_CODE_17&lang=pl_PL";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
            _S4LangCode = "PL";
        }
    }

    public class PT_BR : Region
    {
        private static PT_BR instance;

        public static PT_BR GetInstance()
        {
            if (instance == null)
            {
                instance = new PT_BR();
            }

            return instance;
        }

        private PT_BR()
        {
            _RegionCodeID = "PT_BR";
            _PluginLanguageCode = "pt-BR,pt-BR";
            _CultureInfoName = "pt-BR";
            _Bcp47LangCode = "pt-BR";
            _LangTWO = "br";
            _BRIVERIAMessage = "br";
            // LangFour is "pt-pt", the same value PT_PT uses, while this region's other codes use
            // "pt-BR" or "br".
            _LangFour = "pt-pt";
            _RepairServer = "AAM";
            _ISO3CountryCode = "BRA";
            _RmaLangCode = "pt-BR";
            _WebsiteLangTwo = "br";
            _SupportParamCountry = "Brazil";
            _SupportParamCName = "Brazil";
            _WepLangCode = "pt-br";

            // No LiveChat or ICR; same five services and order as FR_NAA.
            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.ServiceCenter,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
            };

            // No premium-care URL or push flag is set. The premium-care getter therefore formats
            // the template with an empty string, and HasWepPushNotification stays false.
            _RepairSurveyURL = "https://esurvey.example/?id=22&code=SURVEY_CODE_22";
            // The only region in this document that uses the America RMA URL.
            _RmaURL = URLGetter.GetURL("URL_AmericaRmaApiURL");
            _S4LangCode = "PT";
        }
    }

    public class PT_PT : Region
    {
        private static PT_PT instance;

        public static PT_PT GetInstance()
        {
            if (instance == null)
            {
                instance = new PT_PT();
            }

            return instance;
        }

        private PT_PT()
        {
            _RegionCodeID = "PT_PT";
            _PluginLanguageCode = "pt-PT,pt-PT";
            _CultureInfoName = "pt-PT";
            _Bcp47LangCode = "pt-PT";
            _LangTWO = "pt";
            _BRIVERIAMessage = "pt";
            _LangFour = "pt-pt";
            _RepairServer = "AEU";
            _ISO3CountryCode = "PRT";
            // Equal to _ISO3CountryCode, so MailLangCode returns "PRT" whether or not this is set.
            _MailLangCode = "PRT";
            _RmaLangCode = "pt-PT";
            _WebsiteLangTwo = "pt";
            _SupportParamCountry = "Portugal";
            _SupportParamCName = "Portugal";
            _WepLangCode = "pt-pt";

            // ServiceCenter comes first here; the set matches ID_ID, IW_IL and KO_KR.
            SupportGroupProvidedServices = new List<TaldeNoService>
            {
                TaldeNoService.ServiceCenter,
                TaldeNoService.LiveChat,
                TaldeNoService.ICR,
                TaldeNoService.RepairProgress,
                TaldeNoService.TMSS,
                TaldeNoService.RegisterProduct,
                TaldeNoService.Hotline,
            };

            _PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "pt/");
            _RepairSurveyURL = "https://esurvey.example/?id=17&code=SURVEY_CODE_17&lang=pt_PT";
            _hasWepPushNotification = true;
            _RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
            _S4LangCode = "PT";
        }
    }
}
