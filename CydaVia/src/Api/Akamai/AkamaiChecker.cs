/*
 * Decides which support channel to open by comparing a location country with the signed-in
 * member's country. Execute gets the location as a two-letter code, either from GetAkamiLocation,
 * which caches one GetAkamaiApi lookup in a static field, or from DevAkamaiLangTwo when
 * isAkamaiDev is set. It converts that code and the member's code into language tags with
 * GetBCP47CodeFromLangTwo and asks CountryParameter which tags have live chat. The outcome reaches
 * an IAkamaiCallback as one call to one of its four methods, or as no call if an earlier step
 * throws, because Execute logs and swallows exceptions. GetInstance lazily creates a shared
 * instance, though the constructor is public too.
 */
namespace CydaVia.Api.Akamai
{
    using CydaVia.Api.CountryCode;
    using CydaVia.Api.MemberCenter;
    using CydaVia.Params;
    using CydaVia.Params.CountryParams;
    using CydaVia.Params.LiveChatParams;
    using CydaVia.Utils;
    using System;
    using System.Threading.Tasks;

    public class AkamaiChecker
    {
        private static AkamaiChecker instance = null;
        /// <summary>
        /// Creates the instance on the first call and returns that same instance on every later
        /// call.
        /// </summary>
        public static AkamaiChecker GetInstance()
        {
            if (instance == null)
                instance = new AkamaiChecker();
            return instance;
        }

        public AkamaiChecker() { }

        private const string ClassName = "AkamaiChecker";

        /// <summary>
        /// Static switch for internal testing: when true, DevAkamaiLangTwo takes the place of the
        /// network lookup in Execute.
        /// </summary>
        public static bool isAkamaiDev = false;

        /// <summary>
        /// The two-letter code used as the location when isAkamaiDev is true; it passes through the
        /// same GetBCP47CodeFromLangTwo mapping as a real lookup result.
        /// </summary>
        public static string DevAkamaiLangTwo = "TW";

        /// <summary>
        /// A cache shared by every instance for the life of the process. The first non-empty lookup
        /// result is kept and reused; an empty result is not kept, so the next call performs the
        /// lookup again.
        /// </summary>
        private static string AKAMILANG = "";

        /// <summary>
        /// Chooses which support channel to open from the location country (GetAkamaiApi) and the
        /// signed-in account's country, and tells the callback.
        /// </summary>
        public async Task Execute(IAkamaiCallback callback)
        {
            try
            {
                string akamiLangTwo;
                // For internal test
                if (isAkamaiDev)
                {
                    akamiLangTwo = DevAkamaiLangTwo;
                }
                else
                {
                    akamiLangTwo = await GetAkamiLocation();
                }
                string akamiBCP47Code = GetBCP47CodeFromLangTwo(akamiLangTwo);
                // The member's Country goes through GetCountryCode.GetLang2from3 and is then
                // mapped the same way as the location, so both sides are compared as language
                // tags.
                string LangTwo = await GetCountryCode.GetInstance().GetLang2from3(LoginData.GetInstance().Country);
                string memberBCP47Code = GetBCP47CodeFromLangTwo(LangTwo);

                // These trace lines call ToString on akamiLangTwo and LangTwo. If either is null,
                // the call throws, and Execute ends in the catch without calling the callback.
                MetroEventSource.Log.FunctionInner("dev", "CountryParameter.GetCurrentRegion = " + RegionCode.CurrentRegion.LangTWO, "Execute");
                MetroEventSource.Log.FunctionInner("dev", "akamiLangTwo = " + akamiLangTwo.ToString(), "Execute");
                MetroEventSource.Log.FunctionInner("dev", "akamiBCP47Code = " + akamiBCP47Code.ToString(), "Execute");
                MetroEventSource.Log.FunctionInner("dev", "memberLangTwo = " + LangTwo.ToString(), "Execute");
                MetroEventSource.Log.FunctionInner("dev", "memberBCP47Code = " + memberBCP47Code, "Execute");
                // Judgement
                var currentRegion = RegionCode.Current;
                // With location tag L, member tag M and current region tag C, the decision is as
                // follows. If L has live chat and equals C, chat runs in C. If L has live chat and
                // both C and L belong to the EMEA region, chat still runs in C. If L has live
                // chat, M has live chat and L differs from M, the user chooses. If L has live chat
                // in any other case, chat runs in L. If only M has live chat, chat runs in M.
                // Otherwise the TMSS form opens. Example: location "DE" maps to "de-DE"; if C is
                // "de-DE" and has live chat, StartOnlineChat("de-DE") runs without consulting M.
                if (CountryParameter.GetInstance().HasLiveChat(akamiBCP47Code))
                {
                    if (currentRegion == akamiBCP47Code)
                    {
                        callback.StartOnlineChat(currentRegion);
                    }
                    else if (RegionCode.CurrentRegion.LiveChatLocationParams.Region == LiveChatRegion.EMEARegion &&
                        RegionCode.GetRegionFromCode(akamiBCP47Code).LiveChatLocationParams.Region == LiveChatRegion.EMEARegion)
                    {
                        // The current region and the location both belong to the EMEA live-chat
                        // region, so chat stays in the current region instead of moving to the
                        // location's.
                        callback.StartOnlineChat(currentRegion);
                    }
                    else if (CountryParameter.GetInstance().HasLiveChat(memberBCP47Code) && akamiBCP47Code != memberBCP47Code)
                    {
                        // This is the only branch that awaits the callback; both tags are offered,
                        // the location's first.
                        await callback.ShowOptionsDailog(akamiBCP47Code, memberBCP47Code);
                    }
                    else
                    {
                        // Reached when the member tag has no live chat or equals the location tag.
                        callback.StartNewRegionOnlineChat(akamiBCP47Code);
                    }
                }
                else
                {
                    if (CountryParameter.GetInstance().HasLiveChat(memberBCP47Code))
                    {
                        callback.StartNewRegionOnlineChat(memberBCP47Code);
                    }
                    else
                    {
                        // Neither country has live chat, so the mail (TMSS) form is used, at the
                        // TMSS web address.
                        callback.StartTMSS(URLGetter.GetURL("URL_WebTmssURL"));
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions from any step, the callback included, are logged and not rethrown, so
                // the caller's await completes normally.
                FileLogger3.WriteApiExceptionLog(e, ClassName, "Execute");
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Execute");
            }
        }

        /// <summary>
        /// Returns the cached location code. It runs GetAkamaiApi through ApiUtility.GetResults
        /// only while the cache is null or empty.
        /// </summary>
        public async Task<string> GetAkamiLocation()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "GetAkamiLocation");
            if (string.IsNullOrEmpty(AKAMILANG))
            {
                AKAMILANG = await ApiUtility.GetResults<string>(new GetAkamaiApi());
            }
            MetroEventSource.Log.FunctionReturn(ClassName, 0, "GetAkamiLocation");
            return AKAMILANG;
        }

        /// <summary>
        /// Maps a two-letter country code to a language tag by exact, case-sensitive match; every
        /// branch returns a constant except EG. Each case logs a number before returning, and some
        /// codes share a number (every code from LK to LT logs 51), so the number alone does not
        /// always identify the branch.
        /// </summary>
        public string GetBCP47CodeFromLangTwo(string langTwo)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "GetBCP47CodeFromLangTwo");

            switch (langTwo)
            {
                case "TW":
                    MetroEventSource.Log.FunctionReturn(ClassName, 0, "GetBCP47CodeFromLangTwo");
                    return "zh-Hant-TW";         //正體中文(台灣)
                case "CN":
                    MetroEventSource.Log.FunctionReturn(ClassName, 1, "GetBCP47CodeFromLangTwo");
                    return "zh-Hans-CN";         //简体中文(中国, 简化字)
                case "ID":
                    MetroEventSource.Log.FunctionReturn(ClassName, 2, "GetBCP47CodeFromLangTwo");
                    return "id";                 //印尼文(印度尼西亚)
                case "MY":
                    MetroEventSource.Log.FunctionReturn(ClassName, 3, "GetBCP47CodeFromLangTwo");
                    return "en-MY";						//馬來西亞
                case "TH":
                    MetroEventSource.Log.FunctionReturn(ClassName, 4, "GetBCP47CodeFromLangTwo");
                    return "th";                 //Thai
                case "VN":
                    MetroEventSource.Log.FunctionReturn(ClassName, 5, "GetBCP47CodeFromLangTwo");
                    return "vi";                 //Vietnamese
                case "SG":
                    MetroEventSource.Log.FunctionReturn(ClassName, 6, "GetBCP47CodeFromLangTwo");
                    return "en-SG";        //新加坡
                // Matches the code "UK"; the code "GB" is not listed here and falls to the default
                // "en".
                case "UK":
                    MetroEventSource.Log.FunctionReturn(ClassName, 7, "GetBCP47CodeFromLangTwo");
                    return "en-GB";        //英國
                case "AU":
                    MetroEventSource.Log.FunctionReturn(ClassName, 8, "GetBCP47CodeFromLangTwo");
                    return "en-AU";       //澳大利亚
                case "IN":
                    MetroEventSource.Log.FunctionReturn(ClassName, 9, "GetBCP47CodeFromLangTwo");
                    return "en-IN";         // 印度
                case "RU":
                    MetroEventSource.Log.FunctionReturn(ClassName, 10, "GetBCP47CodeFromLangTwo");
                    return "ru";                 //Russian
                case "TR":
                    MetroEventSource.Log.FunctionReturn(ClassName, 11, "GetBCP47CodeFromLangTwo");
                    return "tr";                 //Turkish
                case "BR":
                    MetroEventSource.Log.FunctionReturn(ClassName, 12, "GetBCP47CodeFromLangTwo");
                    return "pt-BR";       //巴西(BRAZIL)
                case "JP":
                    MetroEventSource.Log.FunctionReturn(ClassName, 13, "GetBCP47CodeFromLangTwo");
                    return "ja";     //Japanese
                case "DE":
                    MetroEventSource.Log.FunctionReturn(ClassName, 14, "GetBCP47CodeFromLangTwo");
                    return "de-DE";     	// 德國
                case "IT":
                    MetroEventSource.Log.FunctionReturn(ClassName, 15, "GetBCP47CodeFromLangTwo");
                    return "it-IT";     	// 義大利
                case "FR":
                    MetroEventSource.Log.FunctionReturn(ClassName, 16, "GetBCP47CodeFromLangTwo");
                    return "fr-FR";     	// 法國
                case "PT":
                    MetroEventSource.Log.FunctionReturn(ClassName, 17, "GetBCP47CodeFromLangTwo");
                    return "pt-PT";     	// 葡萄牙 locale pt-PT
                case "ES":
                    MetroEventSource.Log.FunctionReturn(ClassName, 18, "GetBCP47CodeFromLangTwo");
                    return "es-ES";     	// 西班牙 locale es-ES (ca-Catalan, eu-Basque, gl-Galician, an-Aragonese)
                case "KR":
                    MetroEventSource.Log.FunctionReturn(ClassName, 19, "GetBCP47CodeFromLangTwo");
                    return "ko";                 //Korean
                case "PH":
                    MetroEventSource.Log.FunctionReturn(ClassName, 20, "GetBCP47CodeFromLangTwo");
                    return "en-PH";                 //菲律賓(Philippines)
                case "HK":
                    MetroEventSource.Log.FunctionReturn(ClassName, 21, "GetBCP47CodeFromLangTwo");
                    return "zh-Hant-HK";         //正體中文(香港)
                case "NZ":
                    MetroEventSource.Log.FunctionReturn(ClassName, 22, "GetBCP47CodeFromLangTwo");
                    return "en-NZ";       //新西兰
                case "UA":
                    MetroEventSource.Log.FunctionReturn(ClassName, 23, "GetBCP47CodeFromLangTwo");
                    return "uk";     //烏克蘭 locale: uk-UA
                case "CA":
                    MetroEventSource.Log.FunctionReturn(ClassName, 24, "GetBCP47CodeFromLangTwo");
                    return "en-CA";      //Canada
                case "GR":
                    MetroEventSource.Log.FunctionReturn(ClassName, 25, "GetBCP47CodeFromLangTwo");
                    return "en-GR";      //希臘 locale: el-Greek 98%
                case "IE":
                    MetroEventSource.Log.FunctionReturn(ClassName, 26, "GetBCP47CodeFromLangTwo");
                    return "en-IE";         //愛爾蘭
                case "PL":
                    MetroEventSource.Log.FunctionReturn(ClassName, 27, "GetBCP47CodeFromLangTwo");
                    return "pl";                 //Polish
                case "US":
                    MetroEventSource.Log.FunctionReturn(ClassName, 28, "GetBCP47CodeFromLangTwo");
                    return "en-US";      //United States
                case "CH":
                    MetroEventSource.Log.FunctionReturn(ClassName, 29, "GetBCP47CodeFromLangTwo");
                    return "de-CH";      //Switzerland
                case "NL":
                    MetroEventSource.Log.FunctionReturn(ClassName, 30, "GetBCP47CodeFromLangTwo");
                    return "nl-NL";      //荷蘭 locale: nl-NL
                case "NO":
                    MetroEventSource.Log.FunctionReturn(ClassName, 31, "GetBCP47CodeFromLangTwo");
                    return "nb";     //挪威 locale nb-NO
                case "DK":
                    MetroEventSource.Log.FunctionReturn(ClassName, 32, "GetBCP47CodeFromLangTwo");
                    return "da";     //丹麥 locale da-DK
                case "HU":
                    MetroEventSource.Log.FunctionReturn(ClassName, 33, "GetBCP47CodeFromLangTwo");
                    return "hu";     //匈牙利 locale hu-HU
                case "FI":
                    MetroEventSource.Log.FunctionReturn(ClassName, 34, "GetBCP47CodeFromLangTwo");
                    return "fi";     //芬兰
                case "SE":
                    MetroEventSource.Log.FunctionReturn(ClassName, 35, "GetBCP47CodeFromLangTwo");
                    return "sv-SE";      //瑞典
                case "AE":
                    MetroEventSource.Log.FunctionReturn(ClassName, 36, "GetBCP47CodeFromLangTwo");
                    return "en-AE";      //阿拉伯联合酋长国
                case "SA":
                    MetroEventSource.Log.FunctionReturn(ClassName, 37, "GetBCP47CodeFromLangTwo");
                    return "en-SA";        //沙特 locale: ar-SA arabic 95%
                case "BE":
                    MetroEventSource.Log.FunctionReturn(ClassName, 38, "GetBCP47CodeFromLangTwo");
                    return "nl-BE";     //比利時 locale nl-BE
                case "CZ":
                    MetroEventSource.Log.FunctionReturn(ClassName, 39, "GetBCP47CodeFromLangTwo");
                    return "cs";     //捷克 locale cs-CZ
                case "SK":
                    MetroEventSource.Log.FunctionReturn(ClassName, 40, "GetBCP47CodeFromLangTwo");
                    return "sk";     //斯洛伐克 locale sk-SK
                case "RO":
                    MetroEventSource.Log.FunctionReturn(ClassName, 41, "GetBCP47CodeFromLangTwo");
                    return "ro";     // 羅馬尼亞(Romanian) 
                case "IL":
                    MetroEventSource.Log.FunctionReturn(ClassName, 42, "GetBCP47CodeFromLangTwo");
                    return "he";
                case "EG":
                    MetroEventSource.Log.FunctionReturn(ClassName, 43, "GetBCP47CodeFromLangTwo");
                    // The result depends on the current region: a current tag starting with "ar"
                    // gives "ar-EG", and any other gives "en-EG". Example: current "ar-SA" gives
                    // "ar-EG"; current "en-US" gives "en-EG".
                    return CountryParams.RegionCode.Current.StartsWith("ar") == true ? "ar-EG" : "en-EG";
                case "BD":
                    MetroEventSource.Log.FunctionReturn(ClassName, 44, "GetBCP47CodeFromLangTwo");
                    return "en-BD";
                case "NG":
                    MetroEventSource.Log.FunctionReturn(ClassName, 45, "GetBCP47CodeFromLangTwo");
                    return "en-NG";
                case "MX":
                    MetroEventSource.Log.FunctionReturn(ClassName, 47, "GetBCP47CodeFromLangTwo");
                    return "es-MX";
                case "CO":
                    MetroEventSource.Log.FunctionReturn(ClassName, 48, "GetBCP47CodeFromLangTwo");
                    return "es-CO";
                case "ZA":
                    MetroEventSource.Log.FunctionReturn(ClassName, 49, "GetBCP47CodeFromLangTwo");
                    return "en-ZA";
                case "BG":
                    MetroEventSource.Log.FunctionReturn(ClassName, 50, "GetBCP47CodeFromLangTwo");
                    return "en-BG";

                // These eleven codes all map to the single tag "en-EA".
                case "EA":
                case "ET":
                case "ER":
                case "DJ":
                case "SO":
                case "KE":
                case "UG":
                case "RW":
                case "BI":
                case "TZ":
                case "SC":
                    MetroEventSource.Log.FunctionReturn(ClassName, 50, "GetBCP47CodeFromLangTwo");
                    return "en-EA";

                case "LK":
                    MetroEventSource.Log.FunctionReturn(ClassName, 51, "GetBCP47CodeFromLangTwo");
                    return "en-LK";
                case "PE":
                    MetroEventSource.Log.FunctionReturn(ClassName, 51, "GetBCP47CodeFromLangTwo");
                    return "es-PE";
                case "CL":
                    MetroEventSource.Log.FunctionReturn(ClassName, 51, "GetBCP47CodeFromLangTwo");
                    return "es-CL";
                case "AR":
                    MetroEventSource.Log.FunctionReturn(ClassName, 51, "GetBCP47CodeFromLangTwo");
                    return "es-AR";
                case "EE":
                    MetroEventSource.Log.FunctionReturn(ClassName, 51, "GetBCP47CodeFromLangTwo");
                    return "en-EE";
                case "LV":
                    MetroEventSource.Log.FunctionReturn(ClassName, 51, "GetBCP47CodeFromLangTwo");
                    return "en-lv";
                case "LT":
                    MetroEventSource.Log.FunctionReturn(ClassName, 51, "GetBCP47CodeFromLangTwo");
                    return "en-LT";


                // Also taken for null, for the empty string and for any unlisted or lower-case
                // code, so an empty location from a failed lookup becomes "en".
                default:
                    MetroEventSource.Log.FunctionReturn(ClassName, 46, "GetBCP47CodeFromLangTwo");
                    return "en";                 //English
            }
        }
    }
}
