/*
 * Holds a fixed catalogue of 99 locale entries. Each entry pairs a language and region label with
 * a short Website key, an English country or region name and a BCP 47 language tag.
 * RepairCenterParameter does two jobs: its instances carry one entry's four strings, and its
 * static list wraps each instance in a RepairCenterInforParameter. The list is built by the type's
 * static initialization the first time the static field is touched, and from then on every caller
 * shares that one list. Nothing in this file searches the entries, so any matching on Website,
 * CName or Bcp47Code is done by code that reads the list.
 */
using CustomerSupport.MaintenanceService.Api.RepairCenter;
using System.Collections.Generic;

namespace CustomerSupport.MaintenanceService.Api
{
    /// <summary>
    /// A plain mutable holder with four string properties and no constructor logic, so an instance
    /// created without an object initializer has all four set to null. Every instance shown here is
    /// created inline in the static list below, with all four properties set to non-empty values.
    /// Because the setters are public, code holding an entry can change its strings after the
    /// catalogue is built.
    /// </summary>
    public class RepairCenterParameter
    {
        /// <summary>
        /// Label written as a language name, a slash, then a region, for example "Deutsch /
        /// Switzerland". A region alone does not identify a label: Switzerland appears three times,
        /// with German, French and Italian labels. Two Chinese labels name a script ("简体", "繁體")
        /// rather than a region. Arabic, Hebrew, Thai and other non-ASCII text is stored literally,
        /// so the source file has to stay in an encoding that preserves it, such as UTF-8.
        /// </summary>
        public string DisplayName { get; set; }
        /// <summary>
        /// Short lowercase key that many entries share, so it groups entries rather than naming
        /// one. For example, "latin" is used by Argentina, Chile, Colombia, Peru and several
        /// Central American entries. "ru" is used by Russia and most other Russian-language
        /// entries, though Kazakhstan uses "kz". "global" covers many of the remaining regions.
        /// Some regions split the key by a language suffix, as with "ca-en" and "ca-fr" for Canada,
        /// or "me-en" and "me-ar" for the Middle East, so a search for "latin" or "global" returns
        /// many entries.
        /// </summary>
        public string Website { get; set; }
        /// <summary>
        /// English country or region name, sometimes with a language in parentheses, as in "Canada
        /// (English)" and "Canada (French)". Values repeat, so this cannot act as a key. "Egypt" is
        /// on four entries, with Bcp47Code "ar-naa", "fr-naa", "ar-EG" and "en-EG". "Kenya",
        /// "Nigeria" and "United Arab Emirates" are each on two. A lookup by CName that takes the
        /// first match therefore returns the earliest of these in list order, such as the "ar-naa"
        /// entry for "Egypt".
        /// </summary>
        public string CName { get; set; }
        /// <summary>
        /// Language tag for the entry. In the list below each value occurs once, so it can single
        /// out one entry where Website and CName cannot. Tags come in three shapes: language only
        /// ("ru", "ko", "th"), language and region ("en-US"), or language, script and region
        /// ("zh-Hant-TW"). Letter case is not uniform ("en-lv" sits beside "en-LT"), so code
        /// comparing tags has to choose ordinal or case-insensitive matching on purpose.
        /// </summary>
        public string Bcp47Code { get; set; }
        /// <summary>
        /// The catalogue is kept in declaration order, which is not fully sorted. It runs roughly
        /// alphabetically by region through "English / West Africa", then later entries (Egypt,
        /// Central Asia, Latin America, the Middle East pairs, southern and eastern Africa) follow
        /// their own order, and code that enumerates the list sees exactly that order. The field is
        /// public, static and not readonly, so any code can edit the entries or replace the whole
        /// list, and every caller sees the change. List&lt;T&gt; allows concurrent reads, but
        /// writes need outside locking. If a RepairCenterInforParameter constructor throws during
        /// this one-time initialization, accessing the type raises TypeInitializationException.
        /// </summary>
        public static List<RepairCenterInforParameter> RepairCenterParameters = new List<RepairCenterInforParameter>{
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Español / Argentina",Website="latin",CName="Argentina",Bcp47Code="es-AR"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Australia",Website="au",CName="Australia",Bcp47Code="en-AU"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Bangladesh",Website="bd",CName="Bangladesh",Bcp47Code="en-BD"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Português / Brazil",Website="br",CName="Brazil",Bcp47Code="pt-BR"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Bulgaria",Website="global",CName="Bulgaria",Bcp47Code="en-BG"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Canada",Website="ca-en",CName="Canada (English)",Bcp47Code="en-CA"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Français / Canada",Website="ca-fr",CName="Canada (French)",Bcp47Code="fr-CA"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Español / Chile",Website="latin",CName="Chile",Bcp47Code="es-CL"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="中文 / 简体",Website="cn",CName="Chinese mainland",Bcp47Code="zh-Hans-CN"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Español / Colombia",Website="latin",CName="Colombia",Bcp47Code="es-CO"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / East Africa",Website="global",CName="Kenya",Bcp47Code="en-EA"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Estonia",Website="global",CName="Estonia",Bcp47Code="en-EE"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="中文 / 香港",Website="hk",CName="Hong Kong",Bcp47Code="zh-Hant-HK"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Hong Kong",Website="global",CName="Hong Kong (English)",Bcp47Code="en-HK"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / India",Website="in",CName="India",Bcp47Code="en-IN"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Bahasa Indonesia / Indonesia",Website="id",CName="Indonesia",Bcp47Code="id"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="עברית / Israel",Website="il",CName="Israel",Bcp47Code="he"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Русский / Kazakhstan",Website="kz",CName="Kazakhstan",Bcp47Code="ru-KZ"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="한국어 / Korea",Website="kr",CName="Korea",Bcp47Code="ko"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Latvia",Website="global",CName="Latvia",Bcp47Code="en-lv"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Lithuania",Website="global",CName="Lithuania",Bcp47Code="en-LT"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Malaysia",Website="my",CName="Malaysia",Bcp47Code="en-MY"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Español / Mexico",Website="mx",CName="Mexico",Bcp47Code="es-MX"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Middle East",Website="me-en",CName="United Arab Emirates",Bcp47Code="en-AE"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="العربية / Middle East",Website="me-ar",CName="United Arab Emirates",Bcp47Code="ar-AE"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Nepal",Website="global",CName="Nepal",Bcp47Code="en-NP"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / New Zealand",Website="nz",CName="New Zealand",Bcp47Code="en-NZ"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Nigeria",Website="global",CName="Nigeria",Bcp47Code="en-NG"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="العربية / North Africa",Website="nafr-ar",CName="Egypt",Bcp47Code="ar-naa"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Français / North Africa",Website="global",CName="Egypt",Bcp47Code="fr-naa"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Español / Peru",Website="latin",CName="Peru",Bcp47Code="es-PE"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Philippines",Website="ph",CName="Philippines",Bcp47Code="en-PH"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Português / Portugal",Website="pt",CName="Portugal",Bcp47Code="pt-PT"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Русский / Russia",Website="ru",CName="Russia",Bcp47Code="ru"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Singapore",Website="sg",CName="Singapore",Bcp47Code="en-SG"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / South Africa",Website="global",CName="South Africa",Bcp47Code="en-ZA"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Español / Spain",Website="es",CName="Spain",Bcp47Code="es-ES"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Sri Lanka",Website="lk",CName="Sri Lanka",Bcp47Code="en-LK"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Deutsch / Switzerland",Website="ch-de",CName="Switzerland (German)",Bcp47Code="de-CH"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Français / Switzerland",Website="ch-fr",CName="Switzerland (French)",Bcp47Code="fr-CH"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Italiano / Switzerland",Website="ch-it",CName="Switzerland (Italian)",Bcp47Code="it-CH"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="中文 / 繁體",Website="tw",CName="Taiwan",Bcp47Code="zh-Hant-TW"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="ไทย / Thailand",Website="th",CName="Thailand",Bcp47Code="th"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Türk / Turkey",Website="tr",CName="Turkey",Bcp47Code="tr"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / USA",Website="us",CName="USA",Bcp47Code="en-US"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Tiếng Việt / Vietnam",Website="vn",CName="Vietnam",Bcp47Code="vi"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / West Africa",Website="global",CName="Nigeria",Bcp47Code="en-ML"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="العربية / Egypt",Website="eg",CName="Egypt",Bcp47Code="ar-EG"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Egypt",Website="eg",CName="Egypt",Bcp47Code="en-EG"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Русский / Kyrgyzstan",Website="ru",CName="Kyrgyzstan",Bcp47Code="ru-KG"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Русский / Tajikistan",Website="ru",CName="Tadjikistan",Bcp47Code="ru-TJ"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Русский / Turkmenistan",Website="ru",CName="Turkmenistan",Bcp47Code="ru-TM"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Русский / Uzbekistan",Website="ru",CName="Uzbekistan",Bcp47Code="ru-UZ"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="中文 / 澳門",Website="hk",CName="Macau",Bcp47Code="zh-MO"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Myanmar",Website="global",CName="Myanmar",Bcp47Code="en-MM"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Español / Bolivia",Website="global",CName="Bolivia",Bcp47Code="es-BO"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Español / Costa Rica",Website="latin",CName="Costa Rica",Bcp47Code="es-CR"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Español / Ecuador",Website="latin",CName="Ecuador",Bcp47Code="es-EC"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Español / El Salvador",Website="latin",CName="El Salvador",Bcp47Code="es-SV"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Español / Guatemala",Website="latin",CName="Guatemala",Bcp47Code="es-GT"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Español / Honduras",Website="latin",CName="Honduras",Bcp47Code="es-HN"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Español / Nicaragua",Website="global",CName="Nicaragua",Bcp47Code="es-NI"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Español / Panama",Website="latin",CName="Panama",Bcp47Code="es-PA"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Español / Paraguay",Website="global",CName="Paraguay",Bcp47Code="es-PY"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Español / Puerto Rico",Website="global",CName="Puerto Rico",Bcp47Code="es-PR"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Español / Uruguay",Website="latin",CName="Uruguay",Bcp47Code="es-UY"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Albania",Website="global",CName="Albania",Bcp47Code="en-AL"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Русский / Armenia",Website="ru",CName="Armenia",Bcp47Code="ru-AM"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Русский / Azerbaijan",Website="ru",CName="Azerbaijan",Bcp47Code="ru-AZ"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Русский / Belarus",Website="ru",CName="Belarus",Bcp47Code="ru-BY"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Georgia",Website="global",CName="Georgia",Bcp47Code="en-GE"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Macedonia",Website="global",CName="Macedonia",Bcp47Code="en-MK"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="Русский / Moldova",Website="ru",CName="Moldova",Bcp47Code="ru-MD"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Montenegro",Website="global",CName="Montenegro",Bcp47Code="en-ME"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Slovenia",Website="global",CName="Slovenia",Bcp47Code="en-SI"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Angola",Website="global",CName="Angola",Bcp47Code="en-AO"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="العربية / Bahrain",Website="me-ar",CName="Bahrain (Arabic)",Bcp47Code="ar-BH"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Bahrain",Website="global",CName="Bahrain (English)",Bcp47Code="en-BH"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Botswana",Website="global",CName="Botswana",Bcp47Code="en-BW"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="العربية / Iraq",Website="me-ar",CName="Iraq (Arabic)",Bcp47Code="ar-IQ"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Iraq",Website="me-ar",CName="Iraq (English)",Bcp47Code="en-IQ"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="العربية / Jordan",Website="me-ar",CName="Jordan (Arabic)",Bcp47Code="ar-JO"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Jordan",Website="me-en",CName="Jordan (English)",Bcp47Code="en-JO"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="العربية / Kuwait",Website="me-ar",CName="Kuwait (Arabic)",Bcp47Code="ar-KW"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Kuwait",Website="me-en",CName="Kuwait (English)",Bcp47Code="en-KW"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="العربية / Lebanon",Website="me-ar",CName="Lebanon (Arabic)",Bcp47Code="ar-LB"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Lebanon",Website="me-en",CName="Lebanon (English)",Bcp47Code="en-LB"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="العربية / Oman",Website="me-ar",CName="Oman (Arabic)",Bcp47Code="ar-OM"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Oman",Website="me-en",CName="Oman (English)",Bcp47Code="en-OM"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="العربية / Qatar",Website="me-ar",CName="Qatar (Arabic)",Bcp47Code="ar-QA"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Qatar",Website="me-en",CName="Qatar (English)",Bcp47Code="en-QA"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="العربية / Saudi Arabia",Website="global",CName="Saudi Arabia (Arabic)",Bcp47Code="ar-SA"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Saudi Arabia",Website="global",CName="Saudi Arabia (English)",Bcp47Code="en-SA"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Kenya",Website="global",CName="Kenya",Bcp47Code="en-KE"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Zambia",Website="global",CName="Zambia",Bcp47Code="en-ZM"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Zimbabwe",Website="global",CName="Zimbabwe",Bcp47Code="en-ZW"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Namibia",Website="global",CName="Namibia",Bcp47Code="en-NA"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Tanzania",Website="global",CName="Tanzania",Bcp47Code="en-TZ"}),
            new RepairCenterInforParameter(new RepairCenterParameter{DisplayName="English / Uganda",Website="global",CName="Uganda",Bcp47Code="en-UG"}),
        };
    }
}
