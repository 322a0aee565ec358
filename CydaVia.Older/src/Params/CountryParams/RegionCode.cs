/*
 * Maps BCP 47 language tags to per-country Region singletons and tracks which one the app is
 * using. String constants name each supported tag, and two lazily built dictionaries turn tags
 * into display names. GetRegionFromCode switches on a tag and returns that country's shared
 * instance, falling back to the global English one. The private Current setter is the only place
 * _Current changes: it resolves the Region, switches CultureInfo.CurrentCulture and raises
 * RegionChangedEvent. SetLangState picks the app language override or the user's first preferred
 * language, passes it through that setter, then saves the tag and the region's two-letter code to
 * local settings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Windows.Globalization;
using Windows.Storage;
using Windows.System.UserProfile;

namespace CydaVia.Params.CountryParams
{
    /// <summary>
    /// The constant values are the exact strings used as dictionary keys and switch labels. Both
    /// comparisons are ordinal and case-sensitive, so "EN-US" does not match US. Several
    /// repair-only constants share a value with an earlier one: en_AE with EN_AE, en_SA with EN_SA,
    /// ar_SA with AR_SA, and en_NG with NG. Only one name per value can therefore appear as a
    /// switch case or dictionary key.
    /// </summary>
    public static class RegionCode
    {
        /// <summary>
        /// NONE is not a key in either map and has no case in GetRegionFromCode. It therefore
        /// resolves to the global English region, and GetRegionNameFromCode gives it the global
        /// display name.
        /// </summary>
        public const string NONE = "None";

        /// <summary>
        /// 繁體中文 台灣
        /// </summary>
        public const string TW = "zh-Hant-TW";
        /// <summary>
        /// 简体中文 中國
        /// </summary>
        public const string CN = "zh-Hans-CN";
        /// <summary>
        /// Bahasa Indonesia/Indonesia
        /// </summary>
        public const string ID = "id";
        /// <summary>
        /// English/Malaysia
        /// </summary>
        public const string MY = "en-MY";
        /// <summary>
        /// 泰文 泰國
        /// </summary>
        public const string TH = "th";
        /// <summary>
        /// 越南文 越南
        /// </summary>
        public const string VN = "vi";
        /// <summary>
        /// English/Singapore
        /// </summary>
        public const string SG = "en-SG";
        /// <summary>
        /// English(United Kingdom)
        /// </summary>
        public const string GB = "en-GB";
        /// <summary>
        /// English(Australia)
        /// </summary>
        public const string AU = "en-AU";
        /// <summary>
        /// English(India)
        /// </summary>
        public const string IN = "en-IN";
        /// <summary>
        /// Russian(Russia)
        /// </summary>
        public const string RU = "ru";
        /// <summary>
        /// Türk(Turkey)
        /// </summary>
        public const string TR = "tr";
        /// <summary>
        /// Português(Brazil)
        /// </summary>
        public const string BR = "pt-BR";
        /// <summary>
        /// 日本語 日本
        /// </summary>
        public const string JP = "ja";
        /// <summary>
        /// Deutsch（Germany）
        /// </summary>
        public const string DE = "de-DE";
        /// <summary>
        /// Italiano / Italy
        /// </summary>
        public const string IT = "it-IT";
        /// <summary>
        /// Français / France
        /// </summary>
        public const string FR = "fr-FR";
        /// <summary>
        /// Portuguese / Portugal
        /// </summary>
        public const string PT = "pt-PT";
        /// <summary>
        /// Spanish / Spain
        /// </summary>
        public const string ES = "es-ES";
        /// <summary>
        /// 韓文 韓國
        /// </summary>
        public const string KR = "ko";
        /// <summary>
        /// English / Philippines
        /// </summary>
        public const string PH = "en-PH";
        /// <summary>
        /// 中文 香港
        /// </summary>
        public const string HK = "zh-Hant-HK";
        /// <summary>
        /// English / New Zealand
        /// </summary>
        public const string NZ = "en-NZ";
        /// <summary>
        /// English / Global
        /// </summary>
        public const string GLOBAL = "en";
        /// <summary>
        /// Russian / Ukraine
        /// </summary>
        public const string RU_UA = "ru-UA";
        /// <summary>
        /// English / Canada
        /// </summary>
        public const string EN_CA = "en-CA";
        /// <summary>
        /// French / Canada
        /// </summary>
        public const string FR_CA = "fr-CA";
        /// <summary>
        /// English / Greece
        /// </summary>
        public const string GR = "en-GR";
        /// <summary>
        /// English / Ireland
        /// </summary>
        public const string IE = "en-IE";
        /// <summary>
        /// Polish / Poland
        /// </summary>
        public const string PL = "pl";
        /// <summary>
        /// English / United States
        /// </summary>
        public const string US = "en-US";
        /// <summary>
        /// Deutsch / Switzerland
        /// </summary>
        public const string DE_CH = "de-CH";
        /// <summary>
        /// Français / Switzerland
        /// </summary>
        public const string FR_CH = "fr-CH";
        /// <summary>
        /// Italian / Switzerland
        /// </summary>
        public const string IT_CH = "it-CH";
        /// <summary>
        /// Nederlands / Netherlands
        /// </summary>
        public const string NL = "nl-NL";
        /// <summary>
        /// Norsk / Norway
        /// </summary>
        public const string NO = "nb";
        /// <summary>
        /// Dansk / Denmark
        /// </summary>
        public const string DK = "da";
        /// <summary>
        /// Magyar / Hungary
        /// </summary>
        public const string HU = "hu";
        /// <summary>
        /// Suomi / Finland
        /// </summary>
        public const string FI = "fi";
        /// <summary>
        /// Svenska / Sweden
        /// </summary>
        public const string SE = "sv-SE";

        /// <summary>
        /// Dutch / Belgium
        /// </summary>
        public const string NL_BE = "nl-BE";
        /// <summary>
        /// French / Belgium
        /// </summary>
        public const string FR_BE = "fr-BE";

        /// <summary>
        /// Čeština / Czech
        /// </summary>
        public const string CZ = "cs";
        /// <summary>
        /// Slovenský / Slovakia
        /// </summary>
        public const string SK = "sk";
        /// <summary>
        /// Român / Romania
        /// </summary>
        public const string RO = "ro";

        /// <summary>
        /// Ukrainian / Ukraine
        /// </summary>
        public const string UK_UA = "uk";

        /// <summary>
        /// UAE-English / Dubai*
        /// </summary>
        public const string EN_AE = "en-AE";
        /// <summary>
        /// Arabic / Dubai
        /// </summary>
        public const string AR_AE = "ar-AE";

        /// <summary>
        /// English / Saudi Arabia*
        /// </summary>
        public const string EN_SA = "en-SA";
        /// <summary>
        /// Arabic / Saudi Arabia
        /// </summary>
        public const string AR_SA = "ar-SA";

        /// <summary>
        /// Israel
        /// </summary>
        public const string IL = "he";

        /// <summary>
        /// Arabic / Egypt
        /// </summary>
        public const string EG = "ar-EG";

        /// <summary>
        /// English / Bangladesh
        /// </summary>
        public const string BD = "en-BD";

        /// <summary>
        /// English / Nigeria
        /// </summary>
        public const string NG = "en-NG";

        /// <summary>
        /// Español/Mexico
        /// </summary>
        public const string MX = "es-MX";

        /// <summary>
        /// English / Bulgaria
        /// </summary>
        public const string BG = "en-BG";

        /// <summary>
        /// Español / Colombia
        /// </summary>
        public const string CO = "es-CO";

        /// <summary>
        /// English / East Africa
        /// </summary>
        public const string EA = "en-EA";

        /// <summary>
        /// Español / Peru
        /// </summary>
        public const string PE = "es-PE";

        /// <summary>
        /// Español / Chile
        /// </summary>
        public const string CL = "es-CL";

        /// <summary>
        /// Español / Argentina
        /// </summary>
        public const string AR = "es-AR";

        /// <summary>
        /// Arabic / North Africa
        /// </summary>
        public const string AR_NAA = "ar-naa";
        /// <summary>
        /// Francais / North Africa
        /// </summary>
        public const string FR_NA = "fr-naa";

        /// <summary>
        /// South Africa
        /// </summary>
        public const string ZA = "en-ZA";
        /// <summary>
        /// West Africa/Mali
        /// </summary>
        public const string EN_WA = "en-ML";

        /// <summary>
        /// Sri Lanka
        /// </summary>
        public const string LK = "en-LK";

        /// <summary>
        /// Greece
        /// </summary>
        public const string EL_GR = "el";

        #region Repairing only

        /// <summary>
        /// Kenya
        /// </summary>
        public const string en_KE = "en-KE";

        /// <summary>
        /// Uganda
        /// </summary>
        public const string en_UG = "en-UG";

        /// <summary>
        /// Tanzania
        /// </summary>
        public const string en_TZ = "en-TZ";

        /// <summary>
        /// Zimbabwe
        /// </summary>
        public const string en_ZW = "en-ZW";

        /// <summary>
        /// UAE
        /// </summary>
        public const string en_AE = "en-AE";

        /// <summary>
        /// English(SA)
        /// </summary>
        public const string en_SA = "en-SA";

        /// <summary>
        /// Arabic(SA)
        /// </summary>
        public const string ar_SA = "ar-SA";

        /// <summary>
        /// Nigeria
        /// </summary>
        public const string en_NG = "en-NG";
        #endregion

        /// <summary>
        /// Backing store for LanguageNameMap. It stays null until the getter first runs.
        /// </summary>
        private static Dictionary<string, string> _LanguageNameMap;
        /// <summary>
        /// Backing store for RepairCenterRegionMap. It stays null until the getter first runs.
        /// </summary>
        private static Dictionary<string, string> _RepairCenterRegionMap;

        /// <summary>
        /// Display name for each selectable tag, for example "de-DE" gives "Deutsch / Germany". It
        /// is built on first read and reused after that. Callers receive the live dictionary, so
        /// any change they make is seen by every later reader.
        /// </summary>
        public static Dictionary<string, string> LanguageNameMap
        {
            get
            {
                // The map is filled only while the backing field is null. Dictionary.Add throws
                // ArgumentException on a repeated key, so each constant added below must have a
                // distinct value.
                if (_LanguageNameMap == null)
                {
                    _LanguageNameMap = new Dictionary<string, string>();
                    _LanguageNameMap.Add(TW, "中文 / 繁體");
                    _LanguageNameMap.Add(CN, "中文 / 简体");
                    _LanguageNameMap.Add(ID, "Bahasa Indonesia / Indonesia");
                    _LanguageNameMap.Add(MY, "English / Malaysia");
                    _LanguageNameMap.Add(TH, "ไทย / Thailand");
                    _LanguageNameMap.Add(VN, "Vietnanmese / Vietnam");
                    _LanguageNameMap.Add(SG, "English / Singapore");
                    _LanguageNameMap.Add(GB, "English / United Kingdom");
                    _LanguageNameMap.Add(AU, "English / Australia");
                    _LanguageNameMap.Add(IN, "English / India");
                    _LanguageNameMap.Add(RU, "Русский / Russia");
                    _LanguageNameMap.Add(TR, "Türk / Turkey");
                    _LanguageNameMap.Add(BR, "Português / Brazil");
                    _LanguageNameMap.Add(JP, "日本語 / Japan");
                    _LanguageNameMap.Add(DE, "Deutsch / Germany");
                    _LanguageNameMap.Add(IT, "Italiano / Italy");
                    _LanguageNameMap.Add(FR, "Français / France");
                    _LanguageNameMap.Add(PT, "Português / Portugal");
                    _LanguageNameMap.Add(ES, "Español / Spain");
                    _LanguageNameMap.Add(KR, "한국의 / Korea");
                    _LanguageNameMap.Add(PH, "English / Philippines");
                    _LanguageNameMap.Add(HK, "中文 / 香港");
                    _LanguageNameMap.Add(NZ, "English / New Zealand");
                    // GLOBAL must stay in this map. GetRegionNameFromCode reads
                    // LanguageNameMap[GLOBAL] inside its catch block, where a missing key would
                    // throw out of the method.
                    _LanguageNameMap.Add(GLOBAL, "English / Global");

                    // Both Ukrainian tags are keys, "ru-UA" here and "uk" further down. They are
                    // distinct strings, so Add accepts both.
                    _LanguageNameMap.Add(RU_UA, "Русский / Ukraine");
                    _LanguageNameMap.Add(EN_CA, "English / Canada-en");
                    _LanguageNameMap.Add(FR_CA, "Français / Canada-fr");
                    _LanguageNameMap.Add(GR, "English / Greece");
                    _LanguageNameMap.Add(EL_GR, "Ελληνικά / Greece");
                    _LanguageNameMap.Add(IE, "English / Ireland");
                    _LanguageNameMap.Add(PL, "Polski / Poland");
                    _LanguageNameMap.Add(US, "English / USA");
                    _LanguageNameMap.Add(DE_CH, "Deutsch / Switzerland-de");
                    _LanguageNameMap.Add(FR_CH, "Français / Switzerland-fr");
                    _LanguageNameMap.Add(IT_CH, "Italiano / Switzerland-it");
                    _LanguageNameMap.Add(NL, "Nederlands / Netherlands");
                    _LanguageNameMap.Add(NO, "Norsk / Norway");
                    _LanguageNameMap.Add(DK, "Dansk / Denmark");
                    _LanguageNameMap.Add(HU, "Magyar / Hungary");
                    _LanguageNameMap.Add(FI, "Suomi / Finland");
                    _LanguageNameMap.Add(SE, "Svenska / Sweden");

                    // Only the UAE English and Arabic tags are listed here. EN_SA, AR_SA and EG
                    // have regions in GetRegionFromCode but no display name, so name lookups for
                    // them fall back to the global name.
                    _LanguageNameMap.Add(EN_AE, "English / Middle East-en");
                    _LanguageNameMap.Add(AR_AE, "العربية / Middle East-ar");

                    _LanguageNameMap.Add(NL_BE, "Nederlands / Belgium-nl");
                    _LanguageNameMap.Add(FR_BE, "Français / Belgium-fr");
                    _LanguageNameMap.Add(CZ, "Čeština / Czech");
                    _LanguageNameMap.Add(SK, "Slovenský / Slovakia");
                    _LanguageNameMap.Add(RO, "Român / Romania");

                    _LanguageNameMap.Add(UK_UA, "Український / Ukraine");

                    _LanguageNameMap.Add(IL, "עברית / Israel");
                    _LanguageNameMap.Add(BD, "Bangladesh / Bangladesh-en");
                    _LanguageNameMap.Add(NG, "Nigeria / Nigeria-en");
                    _LanguageNameMap.Add(MX, "Español / Mexico");
                    _LanguageNameMap.Add(CO, "Español / Colombia");
                    _LanguageNameMap.Add(BG, "English / Bulgaria");
                    _LanguageNameMap.Add(EA, "English / East Africa");
                    _LanguageNameMap.Add(AR_NAA, "العربية / North Africa");
                    _LanguageNameMap.Add(FR_NA, "Français / North Africa");
                    _LanguageNameMap.Add(ZA, "English / South Africa");
                    _LanguageNameMap.Add(EN_WA, "English / West Africa");
                    _LanguageNameMap.Add(LK, "English / Sri Lanka");

                    _LanguageNameMap.Add(AR, "Español / Argentina");
                    _LanguageNameMap.Add(CL, "Español / Chile");
                    _LanguageNameMap.Add(PE, "Español / Peru");
                }

                // Every read after the first returns this same instance without rebuilding it.
                return _LanguageNameMap;
            }
        }

        /// <summary>
        /// A second tag-to-name map built the same lazy way as LanguageNameMap, with a smaller set
        /// of keys.
        /// </summary>
        public static Dictionary<string, string> RepairCenterRegionMap
        {
            get
            {
                if (_RepairCenterRegionMap == null)
                {
                    // Shared keys carry the same display strings as in LanguageNameMap. Several
                    // keys are absent: GB, JP, DE, IT, FR, GLOBAL, GR, EL_GR, IE, PL, NL, the
                    // Nordic, Belgian, Czech, Slovak and Romanian tags, and also NG, LK, AR, CL
                    // and PE. A lookup of any of these keys in this map throws
                    // KeyNotFoundException.
                    _RepairCenterRegionMap = new Dictionary<string, string>();
                    _RepairCenterRegionMap.Add(TW, "中文 / 繁體");
                    _RepairCenterRegionMap.Add(CN, "中文 / 简体");
                    _RepairCenterRegionMap.Add(ID, "Bahasa Indonesia / Indonesia");
                    _RepairCenterRegionMap.Add(MY, "English / Malaysia");
                    _RepairCenterRegionMap.Add(TH, "ไทย / Thailand");
                    _RepairCenterRegionMap.Add(VN, "Vietnanmese / Vietnam");
                    _RepairCenterRegionMap.Add(SG, "English / Singapore");
                    _RepairCenterRegionMap.Add(AU, "English / Australia");
                    _RepairCenterRegionMap.Add(IN, "English / India");
                    _RepairCenterRegionMap.Add(RU, "Русский / Russia");
                    _RepairCenterRegionMap.Add(TR, "Türk / Turkey");
                    _RepairCenterRegionMap.Add(BR, "Português / Brazil");
                    _RepairCenterRegionMap.Add(PT, "Português / Portugal");
                    _RepairCenterRegionMap.Add(ES, "Español / Spain");
                    _RepairCenterRegionMap.Add(KR, "한국의 / Korea");
                    _RepairCenterRegionMap.Add(PH, "English / Philippines");
                    _RepairCenterRegionMap.Add(HK, "中文 / 香港");
                    _RepairCenterRegionMap.Add(NZ, "English / New Zealand");

                    _RepairCenterRegionMap.Add(RU_UA, "Русский / Ukraine");
                    _RepairCenterRegionMap.Add(EN_CA, "English / Canada-en");
                    _RepairCenterRegionMap.Add(FR_CA, "Français / Canada-fr");
                    _RepairCenterRegionMap.Add(US, "English / USA");
                    _RepairCenterRegionMap.Add(DE_CH, "Deutsch / Switzerland-de");
                    _RepairCenterRegionMap.Add(FR_CH, "Français / Switzerland-fr");
                    _RepairCenterRegionMap.Add(IT_CH, "Italiano / Switzerland-it");
                    _RepairCenterRegionMap.Add(EN_AE, "English / Middle East-en");
                    _RepairCenterRegionMap.Add(AR_AE, "العربية / Middle East-ar");

                    _RepairCenterRegionMap.Add(UK_UA, "Український / Ukraine");
                    _RepairCenterRegionMap.Add(IL, "עברית / Israel");
                    _RepairCenterRegionMap.Add(BD, "Bangladesh / Bangladesh-en");

                    _RepairCenterRegionMap.Add(MX, "Español / Mexico");
                    _RepairCenterRegionMap.Add(CO, "Español / Colombia");
                    _RepairCenterRegionMap.Add(BG, "English / Bulgaria");
                    _RepairCenterRegionMap.Add(EA, "English / East Africa");
                    _RepairCenterRegionMap.Add(AR_NAA, "العربية / North Africa");
                    _RepairCenterRegionMap.Add(FR_NA, "Français / North Africa");
                    _RepairCenterRegionMap.Add(ZA, "English / South Africa");
                    _RepairCenterRegionMap.Add(EN_WA, "English / West Africa");
                }

                // Reuses the instance built on the first read.
                return _RepairCenterRegionMap;
            }
        }

        /// <summary>
        /// 透過RegionCode取得該RegionCode對應的語系名稱
        /// </summary>
        /// <param name="regionCode">RegionCode</param>
        /// <returns></returns>
        public static string GetRegionNameFromCode(string regionCode)
        {
            // The indexer throws KeyNotFoundException for an unknown tag and ArgumentNullException
            // for null, and both end up in the catch. For example, "ar-EG" has a region but no
            // entry, so the call logs and returns "English / Global".
            try
            {
                // Depend on the key
                return LanguageNameMap[regionCode];
            }
            catch (Exception ex)
            {
                // Logs the class name, exception message, stack trace and method name before
                // returning the fallback.
                MetroEventSource.Log.FunctionException("RegionCode", ex.Message, ex.StackTrace, "GetRegionNameFromCode");
                return LanguageNameMap[GLOBAL];
            }
        }

        /// <summary>
        /// Word Region
        /// </summary>
        public delegate void OnRegionChanged(Region OldRegion, Region NewRegion);

        /// <summary>
        /// Region已被更改時會觸發此事件
        /// </summary>
        public static event OnRegionChanged RegionChangedEvent;

        /// <summary>
        /// Tag last passed to the setter. It is null until the first SetLangState or UpdateRegion
        /// call. After that it is never null or empty, because the setter replaces those with
        /// GLOBAL.
        /// </summary>
        private static string _Current;
        /// <summary>
        /// Anyone can read it, but only this class can set it. The value may be a tag with no
        /// Region of its own: "de-AT" stays "de-AT" here while CurrentRegion becomes the global
        /// English region.
        /// </summary>
        public static string Current
        {
            get { return _Current; }
            // Every assignment runs the whole sequence below and raises RegionChangedEvent. This
            // happens even when the old and new regions are the same singleton, for example when
            // setting "ru" while already on "ru".
            private set
            {
                // Resolved from the previous tag before it is overwritten. On the first assignment
                // _Current is null, which matches no case, so handlers receive the global English
                // instance as the old region.
                Region oldRegion = GetRegionFromCode(_Current);
                // Null or empty input becomes "en". Any other value, known or not, is stored
                // unchanged.
                _Current = String.IsNullOrEmpty(value) ? GLOBAL : value;
                // Refreshed here, so the lazy path in the CurrentRegion getter only runs before
                // the first assignment.
                _CurrentRegion = GetRegionFromCode(_Current);
                // Uses the Region's own culture name, not the raw tag. new CultureInfo throws
                // CultureNotFoundException for an unrecognised name; in that case _Current and
                // _CurrentRegion have already changed and the event is not raised.
                CultureInfo.CurrentCulture = new CultureInfo(_CurrentRegion.CultureInfoName);

                // Fire the event
                RegionChangedEvent?.Invoke(oldRegion, _CurrentRegion);
            }
        }

        /// <summary>
        /// 更新State儲存的Language Code
        /// </summary>
        public static void SetLangState()
        {
            // An empty override means the app follows the system language list. Languages[0] is
            // the user's most preferred entry, such as "en-US", and is passed through as it is.
            if (String.IsNullOrEmpty(ApplicationLanguages.PrimaryLanguageOverride))
            {
                // 讀取系統語系
                Current = GlobalizationPreferences.Languages[0];
            }
            else
            {
                // An exact, case-sensitive comparison with "ar-EG". The override itself is
                // rewritten, not just the local value, so later reads of PrimaryLanguageOverride
                // return "ar-naa" as well.
                if (ApplicationLanguages.PrimaryLanguageOverride == EG)
                {
                    //Because ID of WEP of EN-EG & AR-EG are ar-naa.
                    ApplicationLanguages.PrimaryLanguageOverride = RegionCode.AR_NAA;
                }
                // 讀取預覆蓋語系
                Current = ApplicationLanguages.PrimaryLanguageOverride;
            }

            // Runs after Current is set, so both stored values describe the new state. For
            // example, an override of "ro" stores "ro" under CurrentLangCode and RO_RO's LangTWO
            // under CurrentLangTwo.
            ApplicationData.Current.LocalSettings.Values["CurrentLangCode"] = Current;
            // CurrentRegion already holds the region the setter just resolved, so this reads no
            // stale value.
            ApplicationData.Current.LocalSettings.Values["CurrentLangTwo"] = CurrentRegion.LangTWO;
        }

        /// <summary>
        /// Public route to the private setter, with the same culture change and event. Unlike
        /// SetLangState, it writes nothing to LocalSettings and leaves the language override alone.
        /// Null or empty input becomes GLOBAL.
        /// </summary>
        public static void UpdateRegion(string bcp47Lang)
        {
            Current = bcp47Lang;
        }

        /// <summary>
        /// Before any assignment to Current, this resolves from a null tag and returns the global
        /// English region, then caches it. After that, the setter keeps _CurrentRegion in step with
        /// Current.
        /// </summary>
        public static Region CurrentRegion
        {
            get
            {
                if (_CurrentRegion == null)
                {
                    _CurrentRegion = GetRegionFromCode(Current);
                }

                return _CurrentRegion;
            }
        }

        /// <summary>
        /// Cached Region for Current. It is set by the setter, or lazily by the CurrentRegion
        /// getter.
        /// </summary>
        private static Region _CurrentRegion;

        /// <summary>
        /// Returns the shared singleton for an exact tag match, so repeated calls with one tag give
        /// the same object. Any unmatched tag falls to the default and gives the global English
        /// region: null, NONE, or repair-only tags such as "en-KE".
        /// </summary>
        public static Region GetRegionFromCode(String regionCode)
        {
            // Writes an entry log on every call, including each call made from the Current setter.
            MetroEventSource.Log.FunctionInAndOut("RegionCode", InAndOut.In, "GetRegionFromCode");

            // A switch on a string compares ordinally and sends null to default without throwing.
            switch (regionCode)
            {
                case TW:
                    return ZH_TW.GetInstance();
                case CN:
                    return ZH_CN.GetInstance();
                case ID:
                    return ID_ID.GetInstance();
                case MY:
                    return EN_MY.GetInstance();
                case TH:
                    return TH_TH.GetInstance();
                case VN:
                    return VI_VN.GetInstance();

                case SG:
                    return EN_SG.GetInstance();
                case GB:
                    return EN_GB.GetInstance();
                case AU:
                    return EN_AU.GetInstance();
                case IN:
                    return EN_IN.GetInstance();
                case RU:
                    return RU_RU.GetInstance();
                case TR:
                    return TR_TR.GetInstance();
                case BR:
                    return PT_BR.GetInstance();
                case JP:
                    return JA_JP.GetInstance();
                case DE:
                    return DE_DE.GetInstance();
                case IT:
                    return IT_IT.GetInstance();
                case FR:
                    return FR_FR.GetInstance();
                case PT:
                    return PT_PT.GetInstance();
                case ES:
                    return ES_ES.GetInstance();
                case KR:
                    return KO_KR.GetInstance();
                case PH:
                    return EN_PH.GetInstance();
                case HK:
                    return ZH_HK.GetInstance();
                case NZ:
                    return EN_NZ.GetInstance();
                // GLOBAL and the default branch both return EN_GLOBAL, so "en" and unknown tags
                // give the same object.
                case GLOBAL:
                    return EN_GLOBAL.GetInstance();

                case RU_UA:
                    // Qualified with the namespace because inside RegionCode the bare name RU_UA
                    // means the string constant, not the class. The other CountryParams-prefixed
                    // cases below need this for the same reason.
                    return CountryParams.RU_UA.GetInstance();
                case EN_CA:
                    return CountryParams.EN_CA.GetInstance();
                case FR_CA:
                    return CountryParams.FR_CA.GetInstance();
                case GR:
                    return EN_GR.GetInstance();
                case EL_GR:
                    return CountryParams.EL_GR.GetInstance();
                case IE:
                    return EN_IE.GetInstance();
                case PL:
                    return PL_PL.GetInstance();
                case MX:
                    return ES_MX.GetInstance();
                case CO:
                    return ES_CO.GetInstance();
                case US:
                    return EN_US.GetInstance();
                case DE_CH:
                    return CountryParams.DE_CH.GetInstance();
                case FR_CH:
                    return CountryParams.FR_CH.GetInstance();
                case IT_CH:
                    return CountryParams.IT_CH.GetInstance();
                case NL:
                    return NL_NL.GetInstance();
                case NO:
                    return NO_NO.GetInstance();
                case DK:
                    return DA_DK.GetInstance();
                case HU:
                    return HU_HU.GetInstance();
                case FI:
                    return FI_FI.GetInstance();
                case SE:
                    return SV_SE.GetInstance();

                case EN_AE:
                    return CountryParams.EN_AE.GetInstance();
                case AR_AE:
                    return CountryParams.AR_AE.GetInstance();
                // EN_SA and AR_SA have regions here but no entry in either name map.
                case EN_SA:
                    return CountryParams.EN_SA.GetInstance();
                case AR_SA:
                    return CountryParams.AR_SA.GetInstance();

                case NL_BE:
                    return CountryParams.NL_BE.GetInstance();
                case FR_BE:
                    return CountryParams.FR_BE.GetInstance();
                case CZ:
                    return CS_CZ.GetInstance();
                case SK:
                    return SK_SK.GetInstance();
                case UK_UA:
                    return CountryParams.UK_UA.GetInstance();
                case RO:
                    return RO_RO.GetInstance();

                case IL:
                    return IW_IL.GetInstance();
                // Maps "ar-EG" to AR_EG. SetLangState rewrites an "ar-EG" override to AR_NAA
                // first, so this case is only reached through UpdateRegion or when the system's
                // first language is "ar-EG".
                case EG:
                    return AR_EG.GetInstance();
                case BD:
                    return EN_BD.GetInstance();
                case NG:
                    return EN_NG.GetInstance();

                case ZA:
                    return EN_ZA.GetInstance();
                case BG:
                    return EN_BG.GetInstance();
                case EA:
                    return EN_EA.GetInstance();
                case EN_WA:
                    return CountryParams.EN_WA.GetInstance();
                case FR_NA:
                    return FR_NAA.GetInstance();
                case AR_NAA:
                    return CountryParams.AR_NAA.GetInstance();
                case LK:
                    return EN_LK.GetInstance();
                case PE:
                    return ES_PE.GetInstance();
                case CL:
                    return ES_CL.GetInstance();
                case AR:
                    return ES_AR.GetInstance();

                // Covers null, NONE, the en-KE, en-UG, en-TZ and en-ZW tags, and any tag not
                // listed above.
                default:
                    return EN_GLOBAL.GetInstance();
            }
        }
    }
}
