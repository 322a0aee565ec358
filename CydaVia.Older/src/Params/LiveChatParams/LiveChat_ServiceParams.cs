/*
 * Builds one process-wide table of live-chat settings, keyed by a language tag, and returns the
 * entry for a given tag. The single instance is created lazily through Instance. Its first access
 * runs the private constructor, which fills the table; after that the table is only read.
 * FindCurrentLCInfo scans the table in insertion order and returns the first entry whose Lang
 * equals the requested code, or the default value when nothing matches. Four public static fields
 * sit beside the table as writable settings shared by the whole process, independent of the
 * instance.
 */
using System.Collections.Generic;
using System.Linq;

namespace CydaVia.Params.LiveChatParams
{
    public class LiveChat_ServiceParams
    {
        /// <summary>
        /// Public static and writable, so a change made anywhere is seen by every reader for the
        /// rest of the process. It defaults to false, and none of this class's members read or set
        /// it.
        /// </summary>
        public static bool isChatDev = false;
        /// <summary>
        /// Static default tenant string. Like the other static fields it belongs to the type rather
        /// than the instance, so it holds its value whether or not Instance has been read yet.
        /// </summary>
        public static string ChatDevTenant = "TEST01";
        /// <summary>
        /// Static default skill string, declared next to ChatDevTenant. Nothing in this class
        /// reads, validates or changes it.
        /// </summary>
        public static string ChatDevSkill = "NB";
        /// <summary>
        /// Another process-wide flag, false by default. None of this class's members read it.
        /// </summary>
        public static bool isICRDev = false;

        /// <summary>
        /// The lookup table. It is assigned only in prepareDefaultLiveChatServiceList, so it is
        /// non-null once the constructor finishes. It is private and has no add or remove member,
        /// so its contents stay as built. Order matters because FindCurrentLCInfo returns the first
        /// match: an earlier entry hides a later one with the same Lang.
        /// </summary>
        private List<LiveChatLocationInfo> DefaultLiveChatServiceList;

        /// <summary>
        /// Backing field for the lazily created instance. It is null until Instance is first read,
        /// then keeps that object for the life of the process.
        /// </summary>
        private static LiveChat_ServiceParams _instance = null;
        /// <summary>
        /// The only way to obtain the object, since the constructor is private. The null check
        /// means the table is built on the first read and reused afterwards, so two reads in a row
        /// return the same object and the same list.
        /// </summary>
        public static LiveChat_ServiceParams Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Constructing here runs prepareDefaultLiveChatServiceList, so the first
                    // caller of Instance pays for building all 57 entries.
                    _instance = new LiveChat_ServiceParams();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Private, so no other code can create a second table. Its only step is filling the list.
        /// </summary>
        private LiveChat_ServiceParams()
        {
            prepareDefaultLiveChatServiceList();
        }

        /// <summary>
        /// Creates the list and appends every entry in a fixed order. Each call passes, in this
        /// order, a language tag string, a LiveChatRegion, a LiveChatServer, two short code strings
        /// and a URL string. Entries with LiveChatServer.NoService carry empty strings for both
        /// codes, and some of them also have an empty URL. Only the constructor calls this method.
        /// </summary>
        private void prepareDefaultLiveChatServiceList()
        {
            // Assigning a new list rather than appending to an existing one means a repeated call
            // would replace the earlier entries instead of doubling them.
            DefaultLiveChatServiceList = new List<LiveChatLocationInfo>();
            // First entry. Because the lookup takes the first match, the position of an entry only
            // matters if another entry shares its Lang value.
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("zh-Hant-TW", LiveChatRegion.TWRegion, LiveChatServer.TWServer, "TW", "zh-tw", "https://icr-tw.livechat.example/webchat/icr.html?rootTreeId=001.001.001&treeId=001.001.001&tenantId=ZH-TW&_ga=2.46483815.1700793050.1509327177-908176187.1493953674"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("zh-Hans-CN", LiveChatRegion.CNRegion, LiveChatServer.CNServer, "CN", "cn", "https://icr-cn.livechat.example/webchat/icr.html?rootTreeId=CN-CSC.CN.ZH-CN&treeId=CN-CSC.CN.ZH-CN&tenantId=ZH-CN&language=zh-cn&_ga=2.75803733.1700793050.1509327177-908176187.1493953674"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("id", LiveChatRegion.APACRegion, LiveChatServer.APACServer, "ID", "id-id", "https://icr-apac.livechat.example/webchat/icr.html?rootTreeId=APAC.ACID.IN-ID&treeId=APAC.ACID.IN-ID&tenantId=IN-ID&language=en-us&_ga=2.125126730.1700793050.1509327177-908176187.1493953674"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("en-MY", LiveChatRegion.APACRegion, LiveChatServer.APACServer, "MY", "my-my", "https://icr-apac.livechat.example/webchat/icr.html?rootTreeId=APAC.ACMY.EN-MY&treeId=APAC.ACMY.EN-MY&tenantId=EN-MY&language=en-us&_ga=2.124739914.1700793050.1509327177-908176187.1493953674"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("th", LiveChatRegion.APACRegion, LiveChatServer.APACServer, "TH", "th-th", "https://icr-apac.livechat.example/webchat/icr.html?rootTreeId=APAC.ACTH.TH-TH&treeId=APAC.ACTH.TH-TH&tenantId=TH-TH&language=en-us&_ga=2.46483815.1700793050.1509327177-908176187.1493953674"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("vi", LiveChatRegion.APACRegion, LiveChatServer.APACServer, "VN", "vi-vn", "https://icr-apac.livechat.example/webchat/icr.html?rootTreeId=APAC.ACVN.VI-VN&treeId=APAC.ACVN.VI-VN&tenantId=VI-VN&language=en-us"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("en-SG", LiveChatRegion.APACRegion, LiveChatServer.APACServer, "SG", "sg-en", "https://icr-apac.livechat.example/webchat/icr.html?rootTreeId=APAC.ACSG.EN-SG&treeId=APAC.ACSG.EN-SG.Notebook&tenantId=EN-SG&language=en-us&_ga=2.82732118.1700793050.1509327177-908176187.1493953674"));

            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("en-GB", LiveChatRegion.EMEARegion, LiveChatServer.EMEAServer, "UK", "uk", "https://icr-emea.livechat.example/webchat/icr.html?rootTreeId=EMEA.ACUK.EN-UK&treeId=EMEA.ACUK.EN-UK&tenantId=EN-UK&language=en-us&_ga=2.116738374.1700793050.1509327177-908176187.1493953674"));
            // A NoService entry that still carries a URL while both code strings are empty. The
            // pt-BR entry below has all three strings empty, so code using a returned entry cannot
            // tell from the URL alone whether a server is set.
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("en-AU", LiveChatRegion.APACRegion, LiveChatServer.NoService, "", "", "https://icr-apac.livechat.example/webchat/icr.html?rootTreeId=APAC.ACAU.EN-AU&treeId=APAC.ACAU.EN-AU.Motherboard&tenantId=EN-AU&language=en-us&_ga=2.54504808.1700793050.1509327177-908176187.1493953674"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("en-IN", LiveChatRegion.APACRegion, LiveChatServer.APACServer, "IN", "en-in", "https://icr-apac.livechat.example/webchat/icr.html?rootTreeId=APAC.ACIN.EN-IN&treeId=APAC.ACIN.EN-IN&tenantId=EN-IN&language=en-us&_ga=2.125126730.1700793050.1509327177-908176187.1493953674"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("ru", LiveChatRegion.EMEARegion, LiveChatServer.EMEAServer, "RU", "ru", "https://icr-emea.livechat.example/webchat/icr.html?rootTreeId=EMEA.ACRU.RU-RU&treeId=EMEA.ACRU.RU-RU&tenantId=RU-RU&language=en-us&_ga=2.121064776.1700793050.1509327177-908176187.1493953674"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("tr", LiveChatRegion.EMEARegion, LiveChatServer.EMEAServer, "TR", "tr", "https://icr-emea.livechat.example/webchat/icr.html?rootTreeId=EMEA.ACTR.TR-TR&treeId=EMEA.ACTR.TR-TR&tenantId=TR-TR&language=en-us&_ga=2.24554618.1700793050.1509327177-908176187.1493953674"));
            // SARegion appears only on this entry, which has NoService and empty codes and URL.
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("pt-BR", LiveChatRegion.SARegion, LiveChatServer.NoService, "", "", ""));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("ja", LiveChatRegion.APACRegion, LiveChatServer.APACServer, "JP", "ja-jp", "https://icr-apac.livechat.example/webchat/icr.html?rootTreeId=APAC.ACJP.JA-JP&treeId=APAC.ACJP.JA-JP&tenantId=JA-JP&language=en-us&_ga=2.125126730.1700793050.1509327177-908176187.1493953674"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("de-DE", LiveChatRegion.EMEARegion, LiveChatServer.EMEAServer, "DE", "de", "https://icr-emea.livechat.example/webchat/icr.html?rootTreeId=EMEA.ACG.DE-DE&treeId=EMEA.ACG.DE-DE&tenantId=DE-DE&language=en-us&_ga=2.259417290.1700793050.1509327177-908176187.1493953674"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("it-IT", LiveChatRegion.EMEARegion, LiveChatServer.EMEAServer, "IT", "it", "https://icr-emea.livechat.example/webchat/icr.html?rootTreeId=EMEA.ACIT.IT-IT&treeId=EMEA.ACIT.IT-IT&tenantId=IT-IT&language=en-us&_ga=2.82805078.1700793050.1509327177-908176187.1493953674"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("fr-FR", LiveChatRegion.EMEARegion, LiveChatServer.EMEAServer, "FR", "fr", "https://icr-emea.livechat.example/webchat/icr.html?rootTreeId=EMEA.ACF.FR-FR&treeId=EMEA.ACF.FR-FR&tenantId=FR-FR&language=en-us&_ga=2.259417290.1700793050.1509327177-908176187.1493953674"));
            // pt-PT has EMEAServer and its own codes, but its URL uses http and a different host
            // and path from the icr-emea rows around it.
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("pt-PT", LiveChatRegion.EMEARegion, LiveChatServer.EMEAServer, "PT", "pt", "http://emea-chat.livechat.example/ChatService/no_service.htm?lang=pt"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("es-ES", LiveChatRegion.EMEARegion, LiveChatServer.EMEAServer, "ES", "es", "https://icr-emea.livechat.example/webchat/icr.html?rootTreeId=EMEA.ACIBES.ES-ES&treeId=EMEA.ACIBES.ES-ES&tenantId=ES-ES&language=en-us&_ga=2.112552004.1700793050.1509327177-908176187.1493953674"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("ko", LiveChatRegion.APACRegion, LiveChatServer.APACServer, "KR", "kr-kr", "https://icr-apac.livechat.example/webchat/icr.html?rootTreeId=APAC.ACKR.KO-KR&treeId=APAC.ACKR.KO-KR&tenantId=KO-KR&language=en-us"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("en-PH", LiveChatRegion.APACRegion, LiveChatServer.APACServer, "PH", "ph", "https://icr-apac.livechat.example/webchat/icr.html?rootTreeId=APAC.ACPH.EN-PH&treeId=APAC.ACPH.EN-PH&tenantId=EN-PH&language=en-us&_ga=2.82732118.1700793050.1509327177-908176187.1493953674"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("zh-Hant-HK", LiveChatRegion.APACRegion, LiveChatServer.APACServer, "HK", "hk", "https://icr-apac.livechat.example/webchat/icr.html?rootTreeId=APAC.ACHK.ZH-HK&treeId=APAC.ACHK.ZH-HK&tenantId=ZH-HK&language=en-us&_ga=2.75803733.1700793050.1509327177-908176187.1493953674"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("en-NZ", LiveChatRegion.APACRegion, LiveChatServer.NoService, "", "", "https://icr-apac.livechat.example/webchat/icr.html?rootTreeId=APAC.ACNZ.EN-NZ&treeId=APAC.ACNZ.EN-NZ&tenantId=EN-NZ&language=en-us&_ga=2.41855970.1700793050.1509327177-908176187.1493953674"));
            // The neutral "en" tag has its own row under GlobalRegion, with NoService and empty
            // strings. The lookup is exact, so a request for "en-AU" returns that tag's own row,
            // and a tag with no row of its own gets the default value instead of falling back to
            // this one.
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("en", LiveChatRegion.GlobalRegion, LiveChatServer.NoService, "", "", ""));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("ru-UA", LiveChatRegion.EMEARegion, LiveChatServer.NoService, "", "", "https://icr-emea.livechat.example/webchat/icr.html?rootTreeId=EMEA.ACUARU.UA-RU&treeId=EMEA.ACUARU.UA-RU&tenantId=UA-RU&language=en-us&_ga=2.88565851.1700793050.1509327177-908176187.1493953674"));
            // en-CA and fr-CA carry the same URL. Both have NoService and empty codes but stay in
            // NARegion, like en-US.
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("en-CA", LiveChatRegion.NARegion, LiveChatServer.NoService, "", "", "https://icr-am.livechat.example/webchat/icr.html?rootTreeId=AM.US.EN-US&treeId=AM.US.EN-US.MotherBoard&tenantId=EN-US&_ga=2.124685770.1700793050.1509327177-908176187.1493953674"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("fr-CA", LiveChatRegion.NARegion, LiveChatServer.NoService, "", "", "https://icr-am.livechat.example/webchat/icr.html?rootTreeId=AM.US.EN-US&treeId=AM.US.EN-US.MotherBoard&tenantId=EN-US&_ga=2.124685770.1700793050.1509327177-908176187.1493953674"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("en-GR", LiveChatRegion.EMEARegion, LiveChatServer.NoService, "", "", ""));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("en-IE", LiveChatRegion.EMEARegion, LiveChatServer.NoService, "", "", "https://icr-emea.livechat.example/webchat/icr.html?rootTreeId=EMEA.ACUK.EN-UK&treeId=EMEA.ACUK.EN-UK&tenantId=EN-UK&language=en-us&_ga=2.86876248.1700793050.1509327177-908176187.1493953674"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("pl", LiveChatRegion.EMEARegion, LiveChatServer.EMEAServer, "PL", "pl", "https://icr-emea.livechat.example/webchat/icr.html?rootTreeId=EMEA.ACPL.PL-PL&treeId=EMEA.ACPL.PL-PL&tenantId=PL-PL&language=en-us&_ga=2.15499510.1700793050.1509327177-908176187.1493953674"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("en-US", LiveChatRegion.NARegion, LiveChatServer.AMServer, "US", "us", "https://icr-am.livechat.example/webchat/icr.html?rootTreeId=AM.US.EN-US&treeId=AM.US.EN-US.Notebook&tenantId=EN-US&_ga=2.259531978.1700793050.1509327177-908176187.1493953674"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("es-MX", LiveChatRegion.NARegion, LiveChatServer.AMServer, "MX", "es-mx", "https://icr-am.livechat.example/webchat/icr.html?rootTreeId=AM.ACMX.ES-MX&treeId=AM.ACMX.ES-MX.Notebook&tenantId=ES-MX&_ga=2.259531978.1700793050.1509327177-908176187.1493953674"));
            // es-AR, es-PE and es-CL repeat the es-MX server, codes and URL verbatim. A lookup for
            // any of these four tags therefore yields the same settings; only the language tag
            // differs.
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("es-AR", LiveChatRegion.NARegion, LiveChatServer.AMServer, "MX", "es-mx", "https://icr-am.livechat.example/webchat/icr.html?rootTreeId=AM.ACMX.ES-MX&treeId=AM.ACMX.ES-MX.Notebook&tenantId=ES-MX&_ga=2.259531978.1700793050.1509327177-908176187.1493953674"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("es-PE", LiveChatRegion.NARegion, LiveChatServer.AMServer, "MX", "es-mx", "https://icr-am.livechat.example/webchat/icr.html?rootTreeId=AM.ACMX.ES-MX&treeId=AM.ACMX.ES-MX.Notebook&tenantId=ES-MX&_ga=2.259531978.1700793050.1509327177-908176187.1493953674"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("es-CL", LiveChatRegion.NARegion, LiveChatServer.AMServer, "MX", "es-mx", "https://icr-am.livechat.example/webchat/icr.html?rootTreeId=AM.ACMX.ES-MX&treeId=AM.ACMX.ES-MX.Notebook&tenantId=ES-MX&_ga=2.259531978.1700793050.1509327177-908176187.1493953674"));
            // es-CO has its own first code and URL but keeps "es-mx" as its second code.
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("es-CO", LiveChatRegion.NARegion, LiveChatServer.AMServer, "COLOMBIA", "es-mx", "https://icr-am.livechat.example/webchat/icr.html?rootTreeId=AM.ACCO.ES-MX&treeId=AM.ACCO.ES-MX.Notebook&tenantId=ES-CO&_ga=2.259531978.1700793050.1509327177-908176187.1493953674"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("de-CH", LiveChatRegion.EMEARegion, LiveChatServer.NoService, "", "", ""));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("fr-CH", LiveChatRegion.EMEARegion, LiveChatServer.NoService, "", "", ""));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("it-CH", LiveChatRegion.EMEARegion, LiveChatServer.NoService, "", "", ""));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("nl-NL", LiveChatRegion.EMEARegion, LiveChatServer.EMEAServer, "NL", "nl", "https://icr-emea.livechat.example/webchat/icr.html?rootTreeId=EMEA.ACHNL.NL-NL&treeId=EMEA.ACHNL.NL-NL&tenantId=NL-NL&language=en-us&_ga=2.42446053.1700793050.1509327177-908176187.1493953674"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("nb", LiveChatRegion.EMEARegion, LiveChatServer.NoService, "", "", ""));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("da", LiveChatRegion.EMEARegion, LiveChatServer.NoService, "", "", ""));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("fi", LiveChatRegion.EMEARegion, LiveChatServer.NoService, "", "", ""));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("sv-SE", LiveChatRegion.EMEARegion, LiveChatServer.NoService, "", "", "http://emea-chat.livechat.example/ChatService/index.htm?tenant=CZ&lang=cz&_ga=2.112175172.1700793050.1509327177-908176187.1493953674"));
            // en-AE and ar-AE are identical apart from the tag, as are en-SA and ar-SA below. The
            // two pairs share the "EG" first code and differ in the second code and the URL.
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("en-AE", LiveChatRegion.EMEARegion, LiveChatServer.EMEAServer, "EG", "uae", "http://emea-chat.livechat.example/ChatService/index.htm?tenant=EG&lang=eg&_ga=2.8801525.1700793050.1509327177-908176187.1493953674"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("ar-AE", LiveChatRegion.EMEARegion, LiveChatServer.EMEAServer, "EG", "uae", "http://emea-chat.livechat.example/ChatService/index.htm?tenant=EG&lang=eg&_ga=2.8801525.1700793050.1509327177-908176187.1493953674"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("en-SA", LiveChatRegion.EMEARegion, LiveChatServer.EMEAServer, "EG", "ksa", "http://emea-chat.livechat.example/ChatService/index.htm?tenant=EG&lang=eg&_ga=2.256347467.1700793050.1509327177-908176187.1493953674"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("ar-SA", LiveChatRegion.EMEARegion, LiveChatServer.EMEAServer, "EG", "ksa", "http://emea-chat.livechat.example/ChatService/index.htm?tenant=EG&lang=eg&_ga=2.256347467.1700793050.1509327177-908176187.1493953674"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("nl-BE", LiveChatRegion.EMEARegion, LiveChatServer.NoService, "", "", "https://icr-emea.livechat.example/webchat/icr.html?rootTreeId=EMEA.ACHBE.NL-BE&treeId=EMEA.ACHBE.NL-BE&tenantId=NL-BE&language=en-us&_ga=2.49774950.1700793050.1509327177-908176187.1493953674"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("fr-BE", LiveChatRegion.EMEARegion, LiveChatServer.NoService, "", "", ""));
            // cs and sk carry the same "CZ" codes and URL, so both tags resolve to the same
            // settings.
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("cs", LiveChatRegion.EMEARegion, LiveChatServer.EMEAServer, "CZ", "cz", "https://icr-emea.livechat.example/webchat/icr.html?rootTreeId=EMEA.ACZS.CS-CZ&treeId=EMEA.ACZS.CS-CZ&tenantId=CS-CZ&language=en-us&_ga=2.91563098.1700793050.1509327177-908176187.1493953674"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("sk", LiveChatRegion.EMEARegion, LiveChatServer.EMEAServer, "CZ", "cz", "https://icr-emea.livechat.example/webchat/icr.html?rootTreeId=EMEA.ACZS.CS-CZ&treeId=EMEA.ACZS.CS-CZ&tenantId=CS-CZ&language=en-us&_ga=2.91563098.1700793050.1509327177-908176187.1493953674"));
            // ro has "en-us" as its second code, not a short country-style code like most EMEA
            // rows.
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("ro", LiveChatRegion.EMEARegion, LiveChatServer.EMEAServer, "RO", "en-us", "http://emea-chat.livechat.example/ChatService/index.htm?tenant=RO&lang=ro&_ga=2.75866453.1700793050.1509327177-908176187.1493953674"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("uk", LiveChatRegion.EMEARegion, LiveChatServer.NoService, "", "", ""));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("he", LiveChatRegion.EMEARegion, LiveChatServer.EMEAServer, "IL", "il", "https://icr-emea.livechat.example/webchat/icr.html?rootTreeId=EMEA.ACIL.IW-IL&treeId=EMEA.ACIL.IW-IL&tenantId=IW-IL&language=en-us&_ga=2.125133002.1700793050.1509327177-908176187.1493953674"));
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("en-BD", LiveChatRegion.APACRegion, LiveChatServer.APACServer, "BD", "bd", "https://chat-apac.livechat.example/ChatService/index.htm?tenant=BD&lang=bd&_ga=2.91205082.1700793050.1509327177-908176187.1493953674"));

            // Last entry, after a blank line. It is appended like the rest, so its position only
            // affects first-match order.
            DefaultLiveChatServiceList.Add(new LiveChatLocationInfo("en-ZA", LiveChatRegion.EMEARegion, LiveChatServer.EMEAServer, "ZA", "ZA", "https://icr-emea.livechat.example/webchat/icr.html?rootTreeId=EMEA.ACZA.EN-ZA&treeId=EMEA.ACZA.EN-ZA&tenantId=EN-ZA&language=en-us&_ga=2.113526791.1046747957.1503389602-1154118706.1502691594"));
        }

        /// <summary>
        /// Scans the table with LINQ FirstOrDefault and returns the first entry whose Lang compares
        /// equal to langCode with ==. When no entry matches it returns the type's default, which is
        /// null for a class. No trimming, case folding or parent-tag fallback is done, so callers
        /// should pass a tag exactly as stored, such as "zh-Hant-TW". Callers must also check for
        /// the default result, for example with a tag like "de-AT" that has no row here.
        /// </summary>
        public LiveChatLocationInfo FindCurrentLCInfo(string langCode)
        {
            return DefaultLiveChatServiceList.FirstOrDefault(x => x.Lang == langCode);
        }

    }
}
