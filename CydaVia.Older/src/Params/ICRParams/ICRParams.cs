/*
 * Maps a language tag to ICR location data (region, country, language, tenant id and tree id),
 * with a server code derived from the region. ICRServiceParams is a lazily created singleton whose
 * constructor builds the lookup table once. GetCurrentICRInfo looks a tag up by exact,
 * case-sensitive key; when the tag is absent it falls back to the Taiwan entry's values.
 * ICRLocationInfo carries the result, and its Server property turns the stored ICRRegion into a
 * short server code.
 */
using System.Collections.Generic;

namespace CydaVia.Params.ICRParams
{
    /// <summary>
    /// This is a plain data holder, and every property has a public setter, so a caller can change
    /// any instance it receives.
    /// </summary>
    public class ICRLocationInfo
    {
        public ICRRegion Region { get; set; }
        public string Country { get; set; }
        public string Language { get; set; }
        public string TenantId { get; set; }
        public string TreeId { get; set; }

        /// <summary>
        /// Server is computed from Region on every read and nothing is stored, so changing Region
        /// changes Server.
        /// </summary>
        public string Server
        {
            // NARegion maps to "AM", not "NA". The server code need not match the first segment of
            // TreeId: TWRegion yields "TW", while the TW entry's TreeId begins with "HQ". Any enum
            // value not named, including a cast integer outside the defined members, falls to the
            // discard arm and gives "GLOBAL", the same as GlobalRegion.
            get =>
                Region switch
                {
                    ICRRegion.TWRegion => "TW",
                    ICRRegion.CNRegion => "CN",
                    ICRRegion.EMEARegion => "EMEA",
                    ICRRegion.APACRegion => "APAC",
                    ICRRegion.NARegion => "AM",
                    ICRRegion.SARegion => "SA",
                    ICRRegion.GlobalRegion => "GLOBAL",
                    _ => "GLOBAL"
                };
        }
    }

    /// <summary>
    /// The private constructor runs once, on the first GetInstance call. Every later call then
    /// shares the same map and the same ICRLocationInfo objects in it.
    /// </summary>
    public class ICRServiceParams
    {
        private static ICRServiceParams instance;
        public static ICRServiceParams GetInstance()
        {
            if (instance == null)
            {
                instance = new ICRServiceParams();
            }
            return instance;
        }

        /// <summary>
        /// The dictionary uses its default comparer, which is ordinal and case-sensitive, so
        /// "en-US" matches but "en-us" does not.
        /// </summary>
        private Dictionary<string, ICRLocationInfo> DefaultICRServiceMap = new Dictionary<string, ICRLocationInfo>();
        private ICRServiceParams()
        {
            DefaultICRServiceMap = GetICRLocationInfoMap();
        }

        /// <summary>
        /// Builds a fresh table on each call. The collection initializer calls Add for each entry,
        /// so a repeated key throws ArgumentException from the constructor and makes GetInstance
        /// fail. Keys mix full tags ("en-US", "zh-Hant-TW") with bare language subtags ("ja",
        /// "cs"), and a lookup never falls back from one form to the other, so "ja-JP" does not
        /// find "ja".
        /// </summary>
        private static Dictionary<string, ICRLocationInfo> GetICRLocationInfoMap()
        {
            // Several Latin American Spanish tags share one target: es-MX, es-AR, es-PE and es-CL
            // all carry Country "MX" and the ES-MX tenant and tree, while es-CO has its own. Every
            // entry other than the Taiwan and China ones sets Language to "en-us", whatever the
            // key.
            return new Dictionary<string, ICRLocationInfo>()
            {
                {"zh-Hant-TW", new ICRLocationInfo{Region = ICRRegion.TWRegion, Country = "TW", Language = "zh-tw", TenantId = "ZH-TW", TreeId = "HQ.TW.ZH-TW" } },
                {"en-US", new ICRLocationInfo{Region = ICRRegion.NARegion, Country = "US", Language = "en-us", TenantId = "EN-US", TreeId = "AM.US.EN-US" } },
                {"es-MX", new ICRLocationInfo{Region = ICRRegion.NARegion, Country = "MX", Language = "en-us", TenantId = "ES-MX", TreeId = "AM.ACMX.ES-MX" } },
                {"es-AR", new ICRLocationInfo{Region = ICRRegion.NARegion, Country = "MX", Language = "en-us", TenantId = "ES-MX", TreeId = "AM.ACMX.ES-MX" } },
                {"es-PE", new ICRLocationInfo{Region = ICRRegion.NARegion, Country = "MX", Language = "en-us", TenantId = "ES-MX", TreeId = "AM.ACMX.ES-MX" } },
                {"es-CL", new ICRLocationInfo{Region = ICRRegion.NARegion, Country = "MX", Language = "en-us", TenantId = "ES-MX", TreeId = "AM.ACMX.ES-MX" } },
                {"es-CO", new ICRLocationInfo{Region = ICRRegion.NARegion, Country = "CO", Language = "en-us", TenantId = "ES-CO", TreeId = "AM.ACCO.ES-CO" } },

                {"zh-Hans-CN", new ICRLocationInfo{Region = ICRRegion.CNRegion, Country = "CN", Language = "zh-cn", TenantId = "ZH-CN", TreeId = "CN-CSC.CN.ZH-CN" } },

                {"id", new ICRLocationInfo{Region = ICRRegion.APACRegion, Country = "ACID", Language = "en-us", TenantId = "IN-ID", TreeId = "APAC.ACID.IN-ID"} },
                {"th", new ICRLocationInfo{Region = ICRRegion.APACRegion, Country = "ACTH", Language = "en-us", TenantId = "TH-TH", TreeId = "APAC.ACTH.TH-TH"} },
                {"ja", new ICRLocationInfo{Region = ICRRegion.APACRegion, Country = "ACJP", Language = "en-us", TenantId = "JA-JP", TreeId = "APAC.ACJP.JA-JP"} },
                {"vi", new ICRLocationInfo{Region = ICRRegion.APACRegion, Country = "ACVN", Language = "en-us", TenantId = "VI-VN", TreeId = "APAC.ACVN.VI-VN"} },
                {"en-IN", new ICRLocationInfo{Region = ICRRegion.APACRegion, Country = "ACIN", Language = "en-us", TenantId = "EN-IN", TreeId = "APAC.ACIN.EN-IN"} },
                {"en-PH", new ICRLocationInfo{Region = ICRRegion.APACRegion, Country = "ACPH", Language = "en-us", TenantId = "EN-PH", TreeId = "APAC.ACPH.EN-PH"} },
                {"zh-Hant-HK", new ICRLocationInfo{Region = ICRRegion.APACRegion, Country = "ACHK", Language = "en-us", TenantId = "ZH-HK", TreeId = "APAC.ACHK.ZH-HK"} },
                {"ko", new ICRLocationInfo{Region = ICRRegion.APACRegion, Country = "ACKR", Language = "en-us", TenantId = "KO-KR", TreeId = "APAC.ACKR.KO-KR"} },
                {"en-MY", new ICRLocationInfo{Region = ICRRegion.APACRegion, Country = "ACMY", Language = "en-us", TenantId = "EN-MY", TreeId = "APAC.ACMY.EN-MYN"} },
                {"en-AU", new ICRLocationInfo{Region = ICRRegion.APACRegion, Country = "ACAU", Language = "en-us", TenantId = "EN-AU", TreeId = "APAC.ACAU.EN-AU"} },
                {"en-SG", new ICRLocationInfo{Region = ICRRegion.APACRegion, Country = "ACSG", Language = "en-us", TenantId = "EN-SG", TreeId = "APAC.ACSG.EN-SG"} },

                {"pl", new ICRLocationInfo{Region = ICRRegion.EMEARegion, Country = "ACPL", Language = "en-us", TenantId = "PL-PL", TreeId = "EMEA.ACPL.PL-PL"} },
                {"ru", new ICRLocationInfo{Region = ICRRegion.EMEARegion, Country = "ACRU", Language = "en-us", TenantId = "RU-RU", TreeId = "EMEA.ACRU.RU-RU"} },
                {"cs", new ICRLocationInfo{Region = ICRRegion.EMEARegion, Country = "ACZS", Language = "en-us", TenantId = "CS-CZ", TreeId = "EMEA.ACZS.CS-CZ"} },
                {"hu", new ICRLocationInfo{Region = ICRRegion.EMEARegion, Country = "ACHU", Language = "en-us", TenantId = "HU-HU", TreeId = "EMEA.ACHU.HU-HU"} },
                {"en-GB", new ICRLocationInfo{Region = ICRRegion.EMEARegion, Country = "ACUK", Language = "en-us", TenantId = "EN-UK", TreeId = "EMEA.ACUK.EN-UK"} },
                {"en-ZA", new ICRLocationInfo{Region = ICRRegion.EMEARegion, Country = "ACZA", Language = "en-us", TenantId = "EN-ZA", TreeId = "EMEA.ACZA.EN-ZAN"} },
                {"tr", new ICRLocationInfo{Region = ICRRegion.EMEARegion, Country = "ACTR", Language = "en-us", TenantId = "TR-TR", TreeId = "EMEA.ACTR.TR-TR"} },
                {"uk", new ICRLocationInfo{Region = ICRRegion.EMEARegion, Country = "ACUAUA", Language = "en-us", TenantId = "UA-UA", TreeId = "EMEA.ACUAUA.UA-UA"} },
                {"ru-UA", new ICRLocationInfo{Region = ICRRegion.EMEARegion, Country = "ACUARU", Language = "en-us", TenantId = "UA-RU", TreeId = "EMEA.ACUARU.UA-RU"} },
                {"fr-FR", new ICRLocationInfo{Region = ICRRegion.EMEARegion, Country = "ACF", Language = "en-us", TenantId = "FR-FR", TreeId = "EMEA.ACF.FR-FR"} },
                {"de-DE", new ICRLocationInfo{Region = ICRRegion.EMEARegion, Country = "ACG", Language = "en-us", TenantId = "DE-DE", TreeId = "EMEA.ACG.DE-DE"} },
                {"it-IT", new ICRLocationInfo{Region = ICRRegion.EMEARegion, Country = "ACIT", Language = "en-us", TenantId = "IT-IT", TreeId = "EMEA.ACIT.IT-IT"} },
                {"nl-NL", new ICRLocationInfo{Region = ICRRegion.EMEARegion, Country = "ACHNL", Language = "en-us", TenantId = "NL-NL", TreeId = "EMEA.ACHNL.NL-NL"} },
                {"he", new ICRLocationInfo{Region = ICRRegion.EMEARegion, Country = "ACIL", Language = "en-us", TenantId = "IW-IL", TreeId = "EMEA.ACIL.IW-IL"} },
                {"nb", new ICRLocationInfo{Region = ICRRegion.EMEARegion, Country = "ACNNO", Language = "en-us", TenantId = "NO-NO", TreeId = "EMEA.ACNNO.NO-NO"} },
                {"fi", new ICRLocationInfo{Region = ICRRegion.EMEARegion, Country = "ACNFI", Language = "en-us", TenantId = "FI-FI", TreeId = "EMEA.ACNFI.FI-FI"} },
                {"da", new ICRLocationInfo{Region = ICRRegion.EMEARegion, Country = "ACNDK", Language = "en-us", TenantId = "DA-DK", TreeId = "EMEA.ACNDK.DA-DK"} },
                { "sv-SE", new ICRLocationInfo{Region = ICRRegion.EMEARegion, Country = "ACNSE", Language = "en-us", TenantId = "SV-SE", TreeId = "EMEA.ACNSE.SV-SE"} },
                { "nl-BE", new ICRLocationInfo{Region = ICRRegion.EMEARegion, Country = "ACHBE", Language = "en-us", TenantId = "NL-BE", TreeId = "EMEA.ACHBE.NL-BE"} },
                { "ro", new ICRLocationInfo{Region = ICRRegion.EMEARegion, Country = "ACRO", Language = "en-us", TenantId = "RO-RO", TreeId = "EMEA.ACRO.RO-RO"} },
                { "es-ES", new ICRLocationInfo{Region = ICRRegion.EMEARegion, Country = "ACES", Language = "en-us", TenantId = "ES-ES", TreeId = "EMEA.ACIBES.ES-ES"} },
                { "pt-PT", new ICRLocationInfo{Region = ICRRegion.EMEARegion, Country = "ACPT", Language = "en-us", TenantId = "PT-PT", TreeId = "EMEA.ACIBPT.PT-PT"} }
            };

        }

        /// <summary>
        /// On an exact key match this returns the shared map entry, so a caller that edits it
        /// changes what every later lookup for that tag sees. On a miss it returns a new object
        /// each time with the same values as the "zh-Hant-TW" entry, so edits to that object affect
        /// nothing else. A null langCode makes ContainsKey throw ArgumentNullException.
        /// </summary>
        public ICRLocationInfo GetCurrentICRInfo(string langCode)
        {
            // For example, "de-DE" is found and yields Server "EMEA" and TreeId "EMEA.ACG.DE-DE".
            // "de-CH" is not found and yields the Taiwan fallback, with Server "TW".
            if (DefaultICRServiceMap.ContainsKey(langCode))
            {
                return DefaultICRServiceMap[langCode];
            }
            else
            {
                return new ICRLocationInfo()
                {
                    Region = ICRRegion.TWRegion,
                    Country = "TW",
                    Language = "zh-tw",
                    TenantId = "ZH-TW",
                    TreeId = "HQ.TW.ZH-TW"
                };
            }
            
        }
    }

}
