/*
 * Holds the app's region codes as string constants and resolves any code to a shared region object
 * through GetRegionFromCode, which falls back to the global English region for a code it does not
 * recognise. The private Current setter is the only code that assigns the current code. It
 * normalises the code through that lookup, applies the region's language and culture, writes four
 * local-settings values and then raises RegionChangedEvent, all under a one-slot semaphore.
 * SetLangState restores the stored state at start-up, and UpdateRegion changes it later. Lazily
 * built dictionaries supply display names, and two tables translate codes between the
 * simplified-Chinese set and the worldwide set, using the previous region and the installed UI
 * culture as hints.
 */
using CydaVia.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Windows.Globalization;
using Windows.Storage;

namespace CydaVia.Params.CountryParams
{
    /// <summary> 區域代碼 </summary>
    public static class RegionCode
    {
        #region - Static Fields -

        /// <summary> 語系變更時的等待項目 </summary>
        private static SemaphoreSlim RegionCurrentChangeSemaphore = new SemaphoreSlim(1);
        /// <summary> 區域代碼對語言名稱的 map </summary>
        /// <remarks>包含括弧評論和速版可用區域</remarks>
        private static Dictionary<string, string> _DialogLanguageNameMap;
        /// <summary> 區域代碼對語言名稱的 map </summary>
        /// <remarks>不包含括弧評論和速版可用區域</remarks>
        private static Dictionary<string, string> _LanguageNameMap;
        /// <summary>区域代码对语言名称的 map (THINKASUS)</summary>
        private static Dictionary<string, string> _CnLanguageNameMap;
        /// <summary> 無區域代碼 </summary>
        public const string NONE = "None";
        /// <summary> 台灣區域代碼 </summary>
        public const string TW = "zh-Hant-TW";
        /// <summary> 中國區域代碼 </summary>
        public const string CN = "zh-Hans-CN";
        /// <summary> 印尼區域代碼 </summary>
        public const string ID = "id";
        /// <summary> 馬來西亞區域代碼 </summary>
        public const string MY = "en-MY";
        /// <summary> 泰國區域代碼 </summary>
        public const string TH = "th";
        /// <summary> 越南區域代碼 </summary>
        public const string VN = "vi";
        /// <summary> 新加坡區域代碼 </summary>
        public const string SG = "en-SG";
        /// <summary> 英國區域代碼 </summary>
        public const string GB = "en-GB";
        /// <summary> 澳洲區域代碼 </summary>
        public const string AU = "en-AU";
        /// <summary> 印度區域代碼 </summary>
        public const string IN = "en-IN";
        /// <summary> 俄羅斯區域代碼 </summary>
        public const string RU = "ru";
        /// <summary> 土耳其區域代碼 </summary>
        public const string TR = "tr";
        /// <summary> 巴西區域代碼 </summary>
        public const string BR = "pt-BR";
        /// <summary> 日本區域代碼 </summary>
        public const string JP = "ja";
        /// <summary> 德國區域代碼 </summary>
        public const string DE = "de-DE";
        /// <summary> 義大利區域代碼 </summary>
        public const string IT = "it-IT";
        /// <summary> 法國區域代碼 </summary>
        public const string FR = "fr-FR";
        /// <summary> 葡萄牙區域代碼 </summary>
        public const string PT = "pt-PT";
        /// <summary> 西班牙區域代碼 </summary>
        public const string ES = "es-ES";
        /// <summary> 韓國區域代碼 </summary>
        public const string KR = "ko";
        /// <summary> 菲律賓區域代碼 </summary>
        public const string PH = "en-PH";
        /// <summary> 香港區域代碼 </summary>
        public const string HK = "zh-Hant-HK";
        /// <summary> 紐西蘭區域代碼 </summary>
        public const string NZ = "en-NZ";
        /// <summary> Global 區域代碼 </summary>
        public const string GLOBAL = "en";

        /// <summary> 加拿大英文區域代碼  </summary>
        public const string EN_CA = "en-CA";
        /// <summary> 加拿大法文區域代碼 </summary>
        public const string FR_CA = "fr-CA";
        /// <summary> 希臘英文區域代碼 </summary>
        public const string GR = "en-GR";
        /// <summary> 希臘區域代碼 </summary>
        public const string EL_GR = "el";
        /// <summary> 愛爾蘭區區域代碼  </summary>
        public const string IE = "en-IE";
        /// <summary> 波蘭區域代碼  </summary>
        public const string PL = "pl";
        /// <summary> 美國區域代碼  </summary>
        public const string US = "en-US";
        /// <summary> 瑞士德文區域代碼  </summary>
        public const string DE_CH = "de-CH";
        /// <summary> 瑞士法文區域代碼  </summary>
        public const string FR_CH = "fr-CH";
        /// <summary> 瑞士義大利文區域代碼 </summary>
        public const string IT_CH = "it-CH";
        /// <summary> 荷蘭區域代碼  </summary>
        public const string NL = "nl-NL";
        /// <summary> 挪威區域代碼  </summary>
        public const string NO = "nb";
        /// <summary> 丹麥區域代碼  </summary>
        public const string DK = "da";
        /// <summary> 匈牙利區域代碼  </summary>
        public const string HU = "hu";
        /// <summary> 芬蘭區域代碼  </summary>
        public const string FI = "fi";
        /// <summary> 瑞典區域代碼 </summary>
        public const string SE = "sv-SE";
        /// <summary> 中東英文區域代碼 </summary>
        public const string EN_AE = "en-AE";
        /// <summary> 中東阿拉伯區域代碼 </summary>
        public const string AR_AE = "ar-AE";
        /// <summary> 沙烏地阿拉伯英文區域代碼 </summary>
        public const string EN_SA = "en-SA";
        /// <summary> 沙烏地阿拉伯阿拉伯區域代碼 </summary>
        public const string AR_SA = "ar-SA";
        /// <summary> 比利時荷文區域代碼  </summary>
        public const string NL_BE = "nl-BE";
        /// <summary> 比利時法文區域代碼  </summary>
        public const string FR_BE = "fr-BE";
        /// <summary> 捷克區域代碼  </summary>
        public const string CZ = "cs";
        /// <summary> 斯洛伐克區域代碼  </summary>
        public const string SK = "sk";
        /// <summary> 羅馬尼亞區域代碼 </summary>
        public const string RO = "ro";
        /// <summary> 烏克蘭區域代碼  </summary>
        public const string UK_UA = "uk";
        /// <summary> 以色列區域代碼  </summary>
        public const string IL = "he";
        /// <summary> 埃及阿拉伯區域代碼  </summary>
        public const string EG = "ar-EG";
        /// <summary> 埃及英文區域代碼 </summary>
        public const string EN_EG = "en-EG";
        /// <summary> 孟加拉英文區域代碼  </summary>
        public const string BD = "en-BD";
        /// <summary> 奈及利亞區域代碼  </summary>
        public const string NG = "en-NG";
        /// <summary> 墨西哥西班牙區域代碼 </summary>
        public const string MX = "es-MX";
        /// <summary> 保加利亞區域代碼  </summary>
        public const string BG = "en-BG";
        /// <summary> 哥倫比亞區域代碼  </summary>
        public const string CO = "es-CO";
        /// <summary> 東歐區域代碼  </summary>
        public const string EA = "en-EA";
        /// <summary> 祕魯區域代碼  </summary>
        public const string PE = "es-PE";
        /// <summary> 智利區域代碼  </summary>
        public const string CL = "es-CL";
        /// <summary> 阿根廷區域代碼  </summary>
        public const string AR = "es-AR";
        /// <summary> 北非阿拉伯區域代碼 </summary>
        public const string AR_NAA = "ar-naa";
        /// <summary> 北非法文區域代碼  </summary>
        public const string FR_NA = "fr-naa";
        /// <summary> 南非區域代碼  </summary>
        public const string ZA = "en-ZA";
        /// <summary> 西非英文區域代碼 </summary>
        public const string EN_WA = "en-ML";
        /// <summary> 斯里蘭卡區域代碼 </summary>
        public const string LK = "en-LK";
        /// <summary> 肯亞英文區域代碼 </summary>
        public const string en_KE = "en-KE";
        /// <summary> 烏干達英文區域代碼 </summary>
        public const string en_UG = "en-UG";
        /// <summary> 坦尚尼亞英文區域代碼 </summary>
        public const string en_TZ = "en-TZ";
        /// <summary> 辛巴威英文區域代碼 </summary>
        public const string en_ZW = "en-ZW";
        /// <summary> 阿拉伯聯合大公國英文區域代碼 </summary>
        public const string en_AE = "en-AE";
        /// <summary> 沙烏地阿拉伯英文區域代碼 </summary>
        public const string en_SA = "en-SA";
        /// <summary> 沙烏地阿拉伯阿拉伯區域代碼</summary>
        public const string ar_SA = "ar-SA";
        /// <summary> 奈及利亞英文區域代碼 </summary>
        public const string en_NG = "en-NG";
        /// <summary> 拉脫維亞英文區域代碼 </summary>
        public const string LV = "en-lv";
        /// <summary> 立陶宛英文區域代碼 </summary>
        public const string LT = "en-LT";
        /// <summary> 愛沙尼亞英文區域代碼 </summary>
        public const string EE = "en-EE";
        /// <summary> 烏克蘭 </summary>
        public const string RU_UA = "ru-UA";
        #endregion - Static Fields -


        #region - Event -
        /// <summary> 當 region 不同時 </summary>
        public delegate void OnRegionChanged(Region OldRegion, Region NewRegion);

        /// <summary>
        /// Raised by the Current setter after the new code has been applied and persisted, with a
        /// null old region on the first assignment. Handlers run synchronously while the setter
        /// still holds its one-slot semaphore, so a handler that calls UpdateRegion on the same
        /// call path blocks on that semaphore. Exceptions thrown by handlers are caught and logged
        /// by the setter.
        /// </summary>
        public static event OnRegionChanged RegionChangedEvent;


        #endregion - Event -

        #region - Static Properties -


        /// <summary> 區域代碼對語言名稱的 map </summary>
        /// <remarks>包含括弧評論和速版可用區域</remarks>
        public static Dictionary<string, string> DialogLanguageNameMap
        {
            // Built on first read and cached in the static field, so later reads return the same
            // instance, and any change a caller makes to the returned dictionary is seen by all
            // readers.
            get
            {
                if (_DialogLanguageNameMap == null)
                {
                    _DialogLanguageNameMap = new Dictionary<string, string>();
                    // Keys are the code constants, so two constants with the same string (EN_AE
                    // and en_AE are both "en-AE") cannot both be added here: Dictionary.Add throws
                    // ArgumentException on a duplicate key. Unlike LanguageNameMap, this map has
                    // no CN entry.
                    _DialogLanguageNameMap.Add(TW, "中文 / 繁體");
                    _DialogLanguageNameMap.Add(ID, "Bahasa Indonesia / Indonesia");
                    _DialogLanguageNameMap.Add(MY, "English / Malaysia");
                    _DialogLanguageNameMap.Add(TH, "ไทย / Thailand");
                    _DialogLanguageNameMap.Add(VN, "Tiếng Việt / Vietnam");
                    _DialogLanguageNameMap.Add(SG, "English / Singapore");
                    _DialogLanguageNameMap.Add(GB, "English / United Kingdom");
                    _DialogLanguageNameMap.Add(AU, "English / Australia");
                    _DialogLanguageNameMap.Add(IN, "English / India");
                    _DialogLanguageNameMap.Add(RU, "Русский / Russia");
                    _DialogLanguageNameMap.Add(TR, "Türk / Türkiye");
                    _DialogLanguageNameMap.Add(BR, "Português / Brazil");
                    _DialogLanguageNameMap.Add(JP, "日本語 / Japan");
                    _DialogLanguageNameMap.Add(DE, "Deutsch / Germany");
                    _DialogLanguageNameMap.Add(IT, "Italiano / Italy");
                    _DialogLanguageNameMap.Add(FR, "Français / France");
                    _DialogLanguageNameMap.Add(PT, "Português / Portugal");
                    _DialogLanguageNameMap.Add(ES, "Español / Spain");
                    _DialogLanguageNameMap.Add(KR, "한국어 / Korea");
                    _DialogLanguageNameMap.Add(PH, "English / Philippines");
                    _DialogLanguageNameMap.Add(HK, "中文 / 香港");
                    _DialogLanguageNameMap.Add(NZ, "English / New Zealand");
                    _DialogLanguageNameMap.Add(GLOBAL, "English / Global");
                    _DialogLanguageNameMap.Add(EN_CA, "English / Canada");
                    _DialogLanguageNameMap.Add(FR_CA, "Français / Canada");
                    _DialogLanguageNameMap.Add(GR, "English / Greece");
                    _DialogLanguageNameMap.Add(EL_GR, "Ελληνικά / Greece");
                    _DialogLanguageNameMap.Add(IE, "English / Ireland");
                    _DialogLanguageNameMap.Add(PL, "Polski / Poland");
                    _DialogLanguageNameMap.Add(US, "English / USA");
                    _DialogLanguageNameMap.Add(DE_CH, "Deutsch / Switzerland");
                    _DialogLanguageNameMap.Add(FR_CH, "Français / Switzerland");
                    _DialogLanguageNameMap.Add(IT_CH, "Italiano / Switzerland");
                    _DialogLanguageNameMap.Add(NL, "Dutch / Netherlands");
                    _DialogLanguageNameMap.Add(NO, "Norsk / Norway");
                    _DialogLanguageNameMap.Add(DK, "Dansk / Denmark");
                    _DialogLanguageNameMap.Add(HU, "Magyar / Hungary");
                    _DialogLanguageNameMap.Add(FI, "Suomi / Finland");
                    _DialogLanguageNameMap.Add(SE, "Svenska / Sweden");
                    _DialogLanguageNameMap.Add(EN_AE, "English / Middle East");
                    _DialogLanguageNameMap.Add(AR_AE, "العربية / Middle East");
                    _DialogLanguageNameMap.Add(NL_BE, "Belgium-nl / Netherlands");
                    _DialogLanguageNameMap.Add(FR_BE, "Français / Belgium");
                    _DialogLanguageNameMap.Add(CZ, "Čeština / Czech");
                    _DialogLanguageNameMap.Add(SK, "Slovenský / Slovakia");
                    _DialogLanguageNameMap.Add(RO, "Român / Romania");
                    _DialogLanguageNameMap.Add(UK_UA, "Українська / Ukraine");
                    _DialogLanguageNameMap.Add(IL, "עברית / Israel");
                    _DialogLanguageNameMap.Add(EG, "العربية / Egypt");
                    _DialogLanguageNameMap.Add(EN_EG, "English / Egypt");
                    _DialogLanguageNameMap.Add(BD, "English / Bangladesh");
                    _DialogLanguageNameMap.Add(en_NG, "English / Nigeria");
                    _DialogLanguageNameMap.Add(MX, "Español / Mexico");
                    _DialogLanguageNameMap.Add(CO, "Español / Colombia");
                    _DialogLanguageNameMap.Add(BG, "English / Bulgaria");
                    _DialogLanguageNameMap.Add(EA, "English / East Africa");
                    _DialogLanguageNameMap.Add(AR_NAA, "العربية / North Africa");
                    _DialogLanguageNameMap.Add(FR_NA, "Français / North Africa");
                    _DialogLanguageNameMap.Add(ZA, "English / South Africa");
                    _DialogLanguageNameMap.Add(EN_WA, "English / West Africa");
                    _DialogLanguageNameMap.Add(LK, "English / Sri Lanka");
                    _DialogLanguageNameMap.Add(AR, "Español / Argentina");
                    _DialogLanguageNameMap.Add(CL, "Español / Chile");
                    _DialogLanguageNameMap.Add(PE, "Español / Peru");
                    _DialogLanguageNameMap.Add(LV, "English / Latvia");
                    _DialogLanguageNameMap.Add(LT, "English / Lithuania");
                    _DialogLanguageNameMap.Add(EE, "English / Estonia");

                }
                // Lookups are ordinal and case-sensitive because the dictionary uses the default
                // string comparer, so "EN-US" does not find the US entry.
                return _DialogLanguageNameMap;
            }
        }

        /// <summary> 區域代碼對語言名稱的 map </summary>
        /// <remarks>不包含括弧評論和速版可用區域</remarks>
        public static Dictionary<string, string> LanguageNameMap
        {
            // Built lazily and cached like DialogLanguageNameMap, with the same entries and
            // display strings plus CN; GetRegionNameFromCode reads from this map.
            get
            {
                if (_LanguageNameMap == null)
                {
                    _LanguageNameMap = new Dictionary<string, string>();
                    _LanguageNameMap.Add(TW, "中文 / 繁體");
                    _LanguageNameMap.Add(CN, "中文 / 简体");
                    _LanguageNameMap.Add(ID, "Bahasa Indonesia / Indonesia");
                    _LanguageNameMap.Add(MY, "English / Malaysia");
                    _LanguageNameMap.Add(TH, "ไทย / Thailand");
                    _LanguageNameMap.Add(VN, "Tiếng Việt / Vietnam");
                    _LanguageNameMap.Add(SG, "English / Singapore");
                    _LanguageNameMap.Add(GB, "English / United Kingdom");
                    _LanguageNameMap.Add(AU, "English / Australia");
                    _LanguageNameMap.Add(IN, "English / India");
                    _LanguageNameMap.Add(RU, "Русский / Russia");
                    _LanguageNameMap.Add(TR, "Türk / Türkiye");
                    _LanguageNameMap.Add(BR, "Português / Brazil");
                    _LanguageNameMap.Add(JP, "日本語 / Japan");
                    _LanguageNameMap.Add(DE, "Deutsch / Germany");
                    _LanguageNameMap.Add(IT, "Italiano / Italy");
                    _LanguageNameMap.Add(FR, "Français / France");
                    _LanguageNameMap.Add(PT, "Português / Portugal");
                    _LanguageNameMap.Add(ES, "Español / Spain");
                    _LanguageNameMap.Add(KR, "한국어 / Korea");
                    _LanguageNameMap.Add(PH, "English / Philippines");
                    _LanguageNameMap.Add(HK, "中文 / 香港");
                    _LanguageNameMap.Add(NZ, "English / New Zealand");
                    _LanguageNameMap.Add(GLOBAL, "English / Global");
                    _LanguageNameMap.Add(EN_CA, "English / Canada");
                    _LanguageNameMap.Add(FR_CA, "Français / Canada");
                    _LanguageNameMap.Add(GR, "English / Greece");
                    _LanguageNameMap.Add(EL_GR, "Ελληνικά / Greece");
                    _LanguageNameMap.Add(IE, "English / Ireland");
                    _LanguageNameMap.Add(PL, "Polski / Poland");
                    _LanguageNameMap.Add(US, "English / USA");
                    _LanguageNameMap.Add(DE_CH, "Deutsch / Switzerland");
                    _LanguageNameMap.Add(FR_CH, "Français / Switzerland");
                    _LanguageNameMap.Add(IT_CH, "Italiano / Switzerland");
                    _LanguageNameMap.Add(NL, "Dutch / Netherlands");
                    _LanguageNameMap.Add(NO, "Norsk / Norway");
                    _LanguageNameMap.Add(DK, "Dansk / Denmark");
                    _LanguageNameMap.Add(HU, "Magyar / Hungary");
                    _LanguageNameMap.Add(FI, "Suomi / Finland");
                    _LanguageNameMap.Add(SE, "Svenska / Sweden");
                    _LanguageNameMap.Add(EN_AE, "English / Middle East");
                    _LanguageNameMap.Add(AR_AE, "العربية / Middle East");
                    _LanguageNameMap.Add(NL_BE, "Belgium-nl / Netherlands");
                    _LanguageNameMap.Add(FR_BE, "Français / Belgium");
                    _LanguageNameMap.Add(CZ, "Čeština / Czech");
                    _LanguageNameMap.Add(SK, "Slovenský / Slovakia");
                    _LanguageNameMap.Add(RO, "Român / Romania");
                    _LanguageNameMap.Add(UK_UA, "Українська / Ukraine");
                    _LanguageNameMap.Add(IL, "עברית / Israel");
                    _LanguageNameMap.Add(EG, "العربية / Egypt");
                    _LanguageNameMap.Add(EN_EG, "English / Egypt");
                    _LanguageNameMap.Add(BD, "English / Bangladesh");
                    _LanguageNameMap.Add(en_NG, "English / Nigeria");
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
                    _LanguageNameMap.Add(LV, "English / Latvia");
                    _LanguageNameMap.Add(LT, "English / Lithuania");
                    _LanguageNameMap.Add(EE, "English / Estonia");
                }
                return _LanguageNameMap;
            }
        }

        /// <summary>区域代码对语言名称的 map (THINKASUS)</summary>
        public static Dictionary<string, string> CnLanguageNameMap
        {
            // Lazily built map with a single entry, for CN only.
            get
            {
                if (_CnLanguageNameMap == null)
                {
                    _CnLanguageNameMap = new Dictionary<string, string>();
                    _CnLanguageNameMap.Add(CN, "中文简体");
                }
                return _CnLanguageNameMap;
            }
        }

        /// <summary>
        /// Starts empty, and GetLangRegionCodeForCn returns CN for every code that is not a key
        /// here.
        /// </summary>
        private static Dictionary<string, string> WwRegionToCnLangRegion = new Dictionary<string, string>();
        /// <summary>
        /// GetRegionCodeForWw returns codes in this list unchanged, before it consults any other
        /// table.
        /// </summary>
        private static List<string> RegionsSharedByCnAndWw = new List<string>
        {
            JP,
            RO,
            ID,
            TH,
            VN,
            TR,
            KR,
            EL_GR,
            PL,
            NO,
            DK,
            HU,
            FI,
            SE,
            CZ,
            SK,
            UK_UA,   // 烏克蘭語
            IL,
            BR,
            RU
        };
        /// <summary>
        /// Groups worldwide codes under a representative code. GetRegionCodeForWw uses the outer
        /// key to pick a group, checks the group's values against the previous region, then uses an
        /// inner key (an installed UI culture name) to pick the worldwide code. Several hints can
        /// lead to one code, and one hint can lead to different codes in different groups: "ar-EG"
        /// gives EG in the AR_AE group, EN_EG in the US group and FR_NA in the FR group. A repeated
        /// key within one initializer throws during type initialization, which surfaces as
        /// TypeInitializationException on first use of the class.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> CnLangRegionToWwRegionByCulture = new Dictionary<string, Dictionary<string, string>>
        {
            { TW, new Dictionary<string, string>
                {
                    {"zh-HK", HK },
                    {"zh-TW", TW }
                } },
            { AR_AE , new Dictionary<string, string>
                {
                    { AR_AE, AR_AE },
                    { ar_SA, ar_SA },
                    { EG, EG }
            } },
            { US , new Dictionary<string, string>
                {
                    { MY, MY },
                    { SG, SG },
                    { GB, GB },
                    { AU, AU },
                    { IN, IN },
                    { PH, PH },
                    { NZ, NZ },
                    { EN_CA, EN_CA },
                    { IE, IE },
                    { en_KE, EA },
                    { en_UG, EA },
                    { en_TZ, EA },
                    { en_ZW, EA },
                    { "et", EE },
                    { "et-EE", EE },
                    { "lt", LT },
                    { "lt-LT", LT },
                    { "lv", LV },
                    { "si-LK", LK},
                    { EG, EN_EG},
                    { "bg", BG },
                    { "bg-BG", BG},
                    { "af-ZA", ZA },
                    { en_NG, en_NG },
                    { "bn", BD },
                    { "bn-BD", BD},
                    { en_SA, en_SA},
                    { en_AE, en_AE },
                }  },
            { FR , new Dictionary<string, string>
                {
                    { FR_CA, FR_CA },
                    { FR_CH, FR_CH },
                    { FR_BE, FR_BE },
                    { EG, FR_NA },
                }  },
            { ES , new Dictionary<string, string>
                {
                    { AR, AR },
                    { CL, CL },
                    { PE, PE },
                    { CO, CO },
                    { MX, MX },
                }  },
            { NL , new Dictionary<string, string>
                {
                    { NL_BE, NL_BE },
                }  },
            { PT , new Dictionary<string, string>
                {
                    { BR, BR },
                }  },
            { DE , new Dictionary<string, string>
                {
                    { DE_CH, DE_CH },
                }  },
            { IT , new Dictionary<string, string>
                {
                    { IT_CH, IT_CH },
                }  }
        };

        /// <summary> 區域代碼對語言名稱的 map </summary>
        public static string GetRegionNameFromCode(string regionCode)
        {
            try
            {
                // The indexer throws KeyNotFoundException for a code missing from LanguageNameMap
                // and ArgumentNullException for null, and both are caught below. For example,
                // RU_UA appears only in RepairCenterRegionMap, so it falls back here.
                return LanguageNameMap[regionCode];
            }
            catch (Exception)
            {
                // LanguageNameMap always contains GLOBAL, so a failed lookup yields "English /
                // Global" instead of an exception.
                return LanguageNameMap[GLOBAL];
            }
        }

        /// <summary> 取得目前的區域代碼 </summary>
        public static string Current
        {
            get
            {
                // Holds the code normalised by the setter, or null until SetLangState or
                // UpdateRegion first assigns it.
                return _Current;
            }
            private set
            {
                // The one-slot semaphore serialises concurrent changes. It is released only after
                // the catch below, so an exception inside the body does not leave it held. The
                // wait is not reentrant, so a second assignment from within the same call blocks.
                RegionCurrentChangeSemaphore.Wait();
                try
                {
                    FileLogger3.WriteApiLog("Set Current In", "Current");

                    // Blank values, and a value equal to the stored code, leave all state
                    // untouched and raise no event. The comparison uses the raw value before
                    // normalisation, so an unrecognised code such as "xx" passes this check each
                    // time. It then runs the full switch again, including persistence and the
                    // event.
                    if (!string.IsNullOrWhiteSpace(value) && value != _Current)
                    {
                        // Stays null on the first assignment, and handlers receive that null as
                        // the old region.
                        Region oldRegion = null;
                        if (_Current != null)
                        {
                            oldRegion = GetRegionFromCode(_Current);
                            // Remembers the previous code so that GetRegionCodeForWw can prefer it
                            // when it belongs to the group being resolved.
                            CacheRegion = _Current;
                        }

                        FileLogger3.WriteApiLog("_Current: " + _Current + " => " + value, "Current");
                        // _Current stores the resolved region's own Bcp47LangCode rather than the
                        // caller's string. An unrecognised input is therefore stored and persisted
                        // as the global region's code.
                        _CurrentRegion = GetRegionFromCode(value);
                        _Current = _CurrentRegion.Bcp47LangCode;
                        FileLogger3.WriteApiDebugLog("_Current set to (" + _Current + ")", "Current");

                        // The culture changes sit in their own try, so a failing language override
                        // or culture name is logged while the persistence and the event below
                        // still run.
                        try
                        {
                            // Sets the app's primary language override from the region's processed
                            // tag; Windows uses this override when it selects localized resources.
                            ApplicationLanguages.PrimaryLanguageOverride = RegionCode._CurrentRegion.ProcessedBcp47LangCode;
                            // The CultureInfo constructor throws CultureNotFoundException for a
                            // name the system does not support, and the catch below logs it.
                            // Assigning CurrentCulture and CurrentUICulture changes formatting and
                            // resource culture for the current thread.
                            CultureInfo region = new CultureInfo(RegionCode._CurrentRegion.CultureInfoName);
                            CultureInfo.CurrentCulture = region;
                            CultureInfo.CurrentUICulture = region;
                        }
                        catch (Exception exp1)
                        {
                            FileLogger3.WriteApiExceptionLog(exp1, "Set Current error1", "Current");
                        }

                        FileLogger3.WriteApiDebugLog("After try", "Current");
                        // Of these four keys, only CurrentLangCode is read back in this class, by
                        // SetLangState at start-up. CurrentRegion returns the _CurrentRegion set
                        // above, so all four values come from the new region.
                        ApplicationData.Current.LocalSettings.Values["CurrentLangCode"] = _Current;
                        ApplicationData.Current.LocalSettings.Values["CurrentCultureInforName"] = CurrentRegion.CultureInfoName;
                        ApplicationData.Current.LocalSettings.Values["PluginLanguageCode"] = CurrentRegion.PluginLanguageCode;
                        ApplicationData.Current.LocalSettings.Values["CurrentLangTwo"] = CurrentRegion.LangTWO;

                        FileLogger3.WriteApiDebugLog("Before call RegionChangedEvent Handler", "Current");
                        // The event fires after state and settings are updated, so handlers that
                        // read Current, CurrentRegion or local settings see the new values.
                        RegionChangedEvent?.Invoke(oldRegion, _CurrentRegion);
                        FileLogger3.WriteApiDebugLog("After call RegionChangedEvent Handler", "Current");
                    }

                    FileLogger3.WriteApiLog("Set Current out", "Current");
                }
                catch (Exception exp)
                {
                    // Exceptions from region lookup, settings writes or event handlers end up
                    // here. They are logged and not rethrown, so a caller of UpdateRegion gets no
                    // signal that a change failed.
                    FileLogger3.WriteApiExceptionLog(exp);
                }
                RegionCurrentChangeSemaphore.Release();
            }
        }

        /// <summary> 抓取目前語系，需於 LPL 開啟時第一個執行 </summary>
        public static void SetLangState()
        {
            // A stored code takes priority over the system language list, so a region chosen with
            // UpdateRegion survives a restart. The cast requires a string value, and the Current
            // setter always writes one.
            if (ApplicationData.Current.LocalSettings.Values.ContainsKey("CurrentLangCode"))
            {
                Current = (string)ApplicationData.Current.LocalSettings.Values["CurrentLangCode"];
            }
            else
            {
                // Uses the first entry of the app's language list. A system tag that matches no
                // constant exactly, such as "zh-TW" instead of "zh-Hant-TW", resolves to the
                // global region.
                Current = ApplicationLanguages.Languages[0];
            }

            if (ApplicationData.Current.LocalSettings.Values.ContainsKey("PluginLanguageRegionCode"))
            {
                // Assigned to the field directly rather than through CurrentLanguage, so restoring
                // it changes neither the culture nor the settings. Only the Current assignment
                // above touches the culture.
                _CurrentLanguage = (string)ApplicationData.Current.LocalSettings.Values["PluginLanguageRegionCode"];
            }
            else
            {
                // With no stored plugin language, this normalises the same first system language
                // that Current uses when no code was stored.
                _CurrentLanguage = RegionCode.GetRegionFromCode(ApplicationLanguages.Languages[0]).Bcp47LangCode;
            }
        }

        /// <summary>
        /// The normalised current code; only the Current setter writes it.
        /// </summary>
        private static string _Current = null;
        /// <summary>
        /// Plugin language code. It may hold a raw, un-normalised value given to CurrentLanguage or
        /// loaded from settings.
        /// </summary>
        private static string _CurrentLanguage = null;
        /// <summary>
        /// The resolved region for _Current. The Current setter sets it, or CurrentRegion sets it
        /// lazily.
        /// </summary>
        private static Region _CurrentRegion = null;

        /// <summary>
        /// The code that was current before the latest change; it stays null until Current changes
        /// from a non-null value.
        /// </summary>
        private static string CacheRegion { get; set; } = null;

        /// <summary>
        /// Translates a worldwide code to the simplified-Chinese set by lookup in
        /// WwRegionToCnLangRegion, with CN as the fallback. A null code throws
        /// ArgumentNullException from ContainsKey.
        /// </summary>
        public static string GetLangRegionCodeForCn(string regionCode)
        {
            if (WwRegionToCnLangRegion.ContainsKey(regionCode))
            {
                return WwRegionToCnLangRegion[regionCode];
            }
            return RegionCode.CN;
        }

        public static Region GetLangRegionForCn(string regionCode)
        {
            // Resolves the translated code to its shared region object; for the CN fallback this
            // is the ZH_CN instance.
            return GetRegionFromCode(GetLangRegionCodeForCn(regionCode));
        }

        /// <summary>
        /// Maps a code to the worldwide set in four steps: CN becomes TW, shared codes pass
        /// through, group keys of CnLangRegionToWwRegionByCulture are refined by hints, and every
        /// other code becomes GLOBAL. For example, "de-CH" is neither shared nor a group key, so it
        /// yields "en".
        /// </summary>
        public static string GetRegionCodeForWw(string regionCode)
        {
            if (regionCode == RegionCode.CN)
            {
                return RegionCode.TW;
            }

            // List.Contains compares case-sensitively. A null code passes this step and then
            // throws ArgumentNullException in ContainsKey below.
            if (RegionsSharedByCnAndWw.Contains(regionCode))
            {
                return regionCode;
            }

            // Only the nine group keys reach this branch. A code that appears only as a value,
            // such as "en-GB", skips the branch and becomes GLOBAL. BR, which is also a value in
            // the PT group, has already returned unchanged from the shared list.
            if (CnLangRegionToWwRegionByCulture.ContainsKey(regionCode))
            {
                // The previous region wins over the installed culture when it is a value of the
                // same group. For example, if CacheRegion holds "en-GB", asking for US returns
                // "en-GB". ContainsValue scans the inner dictionary's values linearly.
                if (!string.IsNullOrEmpty(CacheRegion) && CnLangRegionToWwRegionByCulture[regionCode].ContainsValue(CacheRegion))
                {
                    return CacheRegion;
                }

                // InstalledUICulture reflects the operating system's installed UI language, not
                // the culture this class assigns to the thread. The hint therefore does not change
                // when Current changes.
                var hint = System.Globalization.CultureInfo.InstalledUICulture.Name;

                if (CnLangRegionToWwRegionByCulture[regionCode].ContainsKey(hint))
                {
                    // The culture name must match an inner key exactly. With US and an installed
                    // culture of "en-KE" the result is EA ("en-EA"); with TW and "zh-HK" it is HK.
                    return CnLangRegionToWwRegionByCulture[regionCode][hint];
                }

                // When neither hint matches, a group key returns itself, so US with an installed
                // culture of "fr-FR" stays "en-US".
                return regionCode;
            }

            // 無法對應的區域一律回傳 Global
            return RegionCode.GLOBAL;
        }

        /// <summary>
        /// 更新当前区域，此方法需要在Page选择语言(LanguageSelectedChange)后及IM切换语言(ImReceiveEvent.MessageCode == ImProtocol.MESSAGE_CODE_SERVICE_LANGUAGE)后Request
        /// </summary>
        /// <param name="bcp47Lang"></param>
        public static void UpdateRegion(string bcp47Lang)
        {
            // Public entry to the private Current setter. It blocks while another change holds the
            // semaphore, ignores blank or unchanged codes, and swallows failures that occur inside
            // the setter.
            Current = bcp47Lang;
        }

        /// <summary>區域代碼對語言名稱的 map (THINKASUS)</summary>
        private static Dictionary<string, string> _RepairCenterRegionMap;

        /// <summary>区域代碼對語言名稱的 map (THINKASUS)</summary>
        public static Dictionary<string, string> RepairCenterRegionMap
        {
            // Built lazily and cached like the other name maps, but narrower: it has no entries
            // for GB, JP, DE, IT, FR or GLOBAL, so looking up any of those codes here throws
            // KeyNotFoundException.
            get
            {
                if (_RepairCenterRegionMap == null)
                {
                    _RepairCenterRegionMap = new Dictionary<string, string>();
                    _RepairCenterRegionMap.Add(TW, "中文 / 繁體");
                    _RepairCenterRegionMap.Add(CN, "中文 / 简体");
                    _RepairCenterRegionMap.Add(ID, "Bahasa Indonesia / Indonesia");
                    _RepairCenterRegionMap.Add(MY, "English / Malaysia");
                    _RepairCenterRegionMap.Add(TH, "ไทย / Thailand");
                    _RepairCenterRegionMap.Add(VN, "Tiếng Việt / Vietnam");
                    _RepairCenterRegionMap.Add(SG, "English / Singapore");
                    _RepairCenterRegionMap.Add(AU, "English / Australia");
                    _RepairCenterRegionMap.Add(IN, "English / India");
                    _RepairCenterRegionMap.Add(RU, "Русский / Russia");
                    _RepairCenterRegionMap.Add(TR, "Türk / Türkiye");
                    _RepairCenterRegionMap.Add(BR, "Português / Brazil");
                    _RepairCenterRegionMap.Add(PT, "Português / Portugal");
                    _RepairCenterRegionMap.Add(ES, "Español / Spain");
                    _RepairCenterRegionMap.Add(KR, "한국어 / Korea");
                    _RepairCenterRegionMap.Add(PH, "English / Philippines");
                    _RepairCenterRegionMap.Add(HK, "中文 / 香港");
                    _RepairCenterRegionMap.Add(NZ, "English / New Zealand");
                    // This map alone includes ru-UA.
                    _RepairCenterRegionMap.Add(RU_UA, "Русский / Ukraine");
                    _RepairCenterRegionMap.Add(EN_CA, "English / Canada");
                    _RepairCenterRegionMap.Add(FR_CA, "Français / Canada");
                    _RepairCenterRegionMap.Add(US, "English / USA");
                    _RepairCenterRegionMap.Add(DE_CH, "Deutsch / Switzerland");
                    _RepairCenterRegionMap.Add(FR_CH, "Français / Switzerland");
                    _RepairCenterRegionMap.Add(IT_CH, "Italiano / Switzerland");
                    _RepairCenterRegionMap.Add(EN_AE, "English / Middle East");
                    _RepairCenterRegionMap.Add(AR_AE, "العربية / Middle East");
                    _RepairCenterRegionMap.Add(UK_UA, "Українська / Ukraine");
                    _RepairCenterRegionMap.Add(IL, "עברית / Israel");
                    _RepairCenterRegionMap.Add(EG, "العربية / Egypt");
                    _RepairCenterRegionMap.Add(EN_EG, "English / Egypt");
                    _RepairCenterRegionMap.Add(BD, "English / Bangladesh");
                    _RepairCenterRegionMap.Add(MX, "Español / Mexico");
                    _RepairCenterRegionMap.Add(CO, "Español / Colombia");
                    _RepairCenterRegionMap.Add(BG, "English / Bulgaria");
                    _RepairCenterRegionMap.Add(EA, "English / East Africa");
                    _RepairCenterRegionMap.Add(AR_NAA, "العربية / North Africa");
                    _RepairCenterRegionMap.Add(FR_NA, "Français / North Africa");
                    _RepairCenterRegionMap.Add(ZA, "English / South Africa");
                    _RepairCenterRegionMap.Add(EN_WA, "English / West Africa");
                    _RepairCenterRegionMap.Add(LK, "English / Sri Lanka");
                    _RepairCenterRegionMap.Add(AR, "Español / Argentina");
                    _RepairCenterRegionMap.Add(CL, "Español / Chile");
                    _RepairCenterRegionMap.Add(PE, "Español / Peru");
                    _RepairCenterRegionMap.Add(LV, "English / Latvia");
                    _RepairCenterRegionMap.Add(LT, "English / Lithuania");
                    _RepairCenterRegionMap.Add(EE, "English / Estonia");

                }
                return _RepairCenterRegionMap;
            }
        }

        /// <summary>
        /// 更改目前语系
        /// </summary>
        public static string CurrentLanguage
        {
            get
            {
                // Reloads the stored plugin language lazily when the field is empty, so reads
                // before SetLangState still see the last persisted value. With nothing stored, the
                // getter returns null.
                if (string.IsNullOrEmpty(_CurrentLanguage) && ApplicationData.Current.LocalSettings.Values.ContainsKey("PluginLanguageRegionCode"))
                {
                    _CurrentLanguage = (string)ApplicationData.Current.LocalSettings.Values["PluginLanguageRegionCode"];
                }
                return _CurrentLanguage;
            }
            set
            {
                // Blank values are ignored. Unlike Current, this setter stores and persists the
                // raw value without normalising it, takes no semaphore and does not raise
                // RegionChangedEvent.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    _CurrentLanguage = value;
                    var currentRegion = RegionCode.GetRegionFromCode(value);

                    ApplicationData.Current.LocalSettings.Values["PluginLanguageRegionCode"] = value;
                    // PluginLanguageCode comes from the resolved region, so an unrecognised value
                    // stores the global region's plugin code while PluginLanguageRegionCode keeps
                    // the raw string.
                    ApplicationData.Current.LocalSettings.Values["PluginLanguageCode"] = currentRegion.PluginLanguageCode;

                    // The culture name comes from the same resolved region as above.
                    // CultureNotFoundException for an unsupported name propagates to the caller,
                    // after both settings have already been written.
                    CultureInfo region = new CultureInfo(RegionCode.GetRegionFromCode(_CurrentLanguage).CultureInfoName);
                    CultureInfo.CurrentCulture = region;
                    CultureInfo.CurrentUICulture = region;
                }
            }
        }

        public static Region CurrentRegion
        {
            get
            {
                // Resolves lazily from Current when no region has been set. If Current is still
                // null, the switch in GetRegionFromCode falls to its default, and the global
                // region stays cached until the Current setter replaces it.
                if (_CurrentRegion == null)
                {
                    _CurrentRegion = GetRegionFromCode(Current);
                }
                return _CurrentRegion;
            }
        }

        /// <summary> 靜態方法：取得指定區域代碼的區域物件 </summary>
        /// <param name="regionCode">區域代碼</param>
        /// <returns>指定區域代碼的區域物件</returns>
        public static Region GetRegionFromCode(string regionCode)
        {
            // Matches the code exactly and case-sensitively against the constants, and each case
            // returns the shared instance from that region type's GetInstance. A code with no
            // case, including null, "EN-US" or "zh-TW", falls to the default.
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

                case RegionCode.TH:
                    return TH_TH.GetInstance();
                case RegionCode.VN:
                    return VI_VN.GetInstance();
                case RegionCode.SG:
                    return EN_SG.GetInstance();
                case RegionCode.GB:
                    return EN_GB.GetInstance();
                case RegionCode.AU:
                    return EN_AU.GetInstance();
                case RegionCode.IN:
                    return EN_IN.GetInstance();
                case RegionCode.RU:
                    return RU_RU.GetInstance();
                case RegionCode.TR:
                    return TR_TR.GetInstance();
                case RegionCode.BR:
                    return PT_BR.GetInstance();
                case RegionCode.JP:
                    return JA_JP.GetInstance();
                case RegionCode.DE:
                    return DE_DE.GetInstance();
                case RegionCode.IT:
                    return IT_IT.GetInstance();
                case RegionCode.FR:
                    return FR_FR.GetInstance();
                case RegionCode.PT:
                    return PT_PT.GetInstance();
                case RegionCode.ES:
                    return ES_ES.GetInstance();
                case RegionCode.KR:
                    return KO_KR.GetInstance();
                case RegionCode.PH:
                    return EN_PH.GetInstance();
                case RegionCode.HK:
                    return ZH_HK.GetInstance();
                case RegionCode.NZ:
                    return EN_NZ.GetInstance();
                case RegionCode.GLOBAL:
                    return EN_GLOBAL.GetInstance();

                // This region type has the same name as a string constant of this class, and
                // inside the class the simple name binds to the constant. The type must therefore
                // be written with its namespace.
                case RegionCode.EN_CA:
                    return CydaVia.Params.CountryParams.EN_CA.GetInstance();
                case RegionCode.FR_CA:
                    return CydaVia.Params.CountryParams.FR_CA.GetInstance();
                case RegionCode.GR:
                    return EN_GR.GetInstance();
                case RegionCode.EL_GR:
                    return CydaVia.Params.CountryParams.EL_GR.GetInstance();
                case RegionCode.IE:
                    return EN_IE.GetInstance();
                case RegionCode.PL:
                    return PL_PL.GetInstance();
                case RegionCode.MX:
                    return ES_MX.GetInstance();
                case RegionCode.CO:
                    return ES_CO.GetInstance();
                case RegionCode.US:
                    return EN_US.GetInstance();
                case RegionCode.DE_CH:
                    return CydaVia.Params.CountryParams.DE_CH.GetInstance();
                case RegionCode.FR_CH:
                    return CydaVia.Params.CountryParams.FR_CH.GetInstance();
                case RegionCode.IT_CH:
                    return CydaVia.Params.CountryParams.IT_CH.GetInstance();
                case RegionCode.NL:
                    return NL_NL.GetInstance();
                case RegionCode.NO:
                    return NO_NO.GetInstance();
                case RegionCode.DK:
                    return DA_DK.GetInstance();
                case RegionCode.HU:
                    return HU_HU.GetInstance();
                case RegionCode.FI:
                    return FI_FI.GetInstance();
                case RegionCode.SE:
                    return SV_SE.GetInstance();
                // EN_AE and en_AE hold the same string, so only one of them can be a case label; a
                // second label with that value would not compile. EN_AE covers both here, and
                // en_SA, ar_SA and NG likewise stand for EN_SA, AR_SA and en_NG.
                case EN_AE:
                    return CydaVia.Params.CountryParams.EN_AE.GetInstance();
                case AR_AE: // 中東阿拉伯區域代碼
                    return CydaVia.Params.CountryParams.AR_AE.GetInstance();
                case en_SA:
                    return CydaVia.Params.CountryParams.EN_SA.GetInstance();
                case ar_SA:
                    return CydaVia.Params.CountryParams.AR_SA.GetInstance();
                case RegionCode.NL_BE:
                    return CydaVia.Params.CountryParams.NL_BE.GetInstance();
                case RegionCode.FR_BE:
                    return CydaVia.Params.CountryParams.FR_BE.GetInstance();
                case RegionCode.CZ:
                    return CS_CZ.GetInstance();
                case RegionCode.SK:
                    return SK_SK.GetInstance();
                case RegionCode.UK_UA:
                    return CydaVia.Params.CountryParams.UK_UA.GetInstance();
                case RegionCode.RU_UA:
                    return CydaVia.Params.CountryParams.RU_UA.GetInstance();
                case RegionCode.RO:
                    return RO_RO.GetInstance();
                case RegionCode.IL:
                    return IW_IL.GetInstance();
                case RegionCode.EG:
                    return AR_EG.GetInstance();
                case RegionCode.EN_EG:
                    return CydaVia.Params.CountryParams.EN_EG.GetInstance();
                case RegionCode.BD:
                    return EN_BD.GetInstance();
                // The name maps add en_NG, which has the same "en-NG" string as NG, so those
                // entries resolve to this case.
                case RegionCode.NG:
                    return EN_NG.GetInstance();
                case RegionCode.ZA:
                    return EN_ZA.GetInstance();
                case RegionCode.BG:
                    return EN_BG.GetInstance();
                case RegionCode.EA:
                    return EN_EA.GetInstance();
                case RegionCode.EN_WA:
                    return CydaVia.Params.CountryParams.EN_WA.GetInstance();
                // The FR_NA constant, whose value is "fr-naa", maps to the FR_NAA type, whose name
                // differs from the constant's.
                case RegionCode.FR_NA:
                    return FR_NAA.GetInstance();
                case RegionCode.AR_NAA:
                    return CydaVia.Params.CountryParams.AR_NAA.GetInstance();
                case RegionCode.LK:
                    return EN_LK.GetInstance();
                case RegionCode.PE:
                    return ES_PE.GetInstance();
                case RegionCode.CL:
                    return ES_CL.GetInstance();
                case RegionCode.AR:
                    return ES_AR.GetInstance();
                case RegionCode.LV:
                    return EN_LV.GetInstance();
                case RegionCode.LT:
                    return EN_LT.GetInstance();
                case RegionCode.EE:
                    return EN_EE.GetInstance();
                // Also reached by codes that appear only in the translation tables. For example,
                // en_KE has no case label, so "en-KE" resolves to the global region.
                default:
                    return EN_GLOBAL.GetInstance();
            }
        }
        #endregion - Static Properties -

    }
}
