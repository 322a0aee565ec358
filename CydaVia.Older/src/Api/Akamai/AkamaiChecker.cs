/*
 * Decides which live-chat entry point to open by comparing the region found from a network
 * location lookup with the region of the signed-in member's country. Execute takes a two-letter
 * code, either the fixed dev value or the cached result of GetAkamiLocation, and turns it into a
 * BCP 47 tag with GetBCP47CodeFromLangTwo. It turns the member's three-letter country into a tag
 * the same way, after converting it through GetCountryCode. It then calls exactly one method on
 * the callback. Any exception along the way is logged and swallowed, so the callback may not be
 * called at all.
 */
using CydaVia.Api.CountryCode;
using CydaVia.Api.MemberCenter;
using CydaVia.Params;
using CydaVia.Params.CountryParams;
using System;
using System.Threading.Tasks;


namespace CydaVia.Api.Akamai
{
    public class AkamaiChecker
    {
        /// <summary>
        /// Static switch for testing: when true, Execute skips the network lookup entirely and uses
        /// DevAkamaiLangTwo as the location.
        /// </summary>
        public static bool isAkamaiDev = false;
        /// <summary>
        /// Only a value that matches one of the switch keys in GetBCP47CodeFromLangTwo gives a
        /// specific tag; anything else ends up as "en".
        /// </summary>
        public static string DevAkamaiLangTwo = "TW";
        private const string ClassName = "AkamaiChecker";
        /// <summary>
        /// Shared instance, created on the first GetInstance call and kept for the life of the
        /// type.
        /// </summary>
        private static AkamaiChecker instance;
        
        public static AkamaiChecker GetInstance()
        {
            if (instance == null)
            {
                instance = new AkamaiChecker();
            }
            return instance;
        }

        /// <summary>
        /// The order matters: the location tag and the member tag must both exist before the
        /// judgement, because each branch compares them against the current region and against each
        /// other. Worked case: location "JP" gives "ja" and member "TW" gives "zh-Hant-TW". Suppose
        /// "ja" has live chat, the current region is neither "ja" nor in EMEA, and "zh-Hant-TW"
        /// also has live chat. Then the user is asked to choose between ("ja", "zh-Hant-TW").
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
                    // Only the first non-empty answer is fetched over the network; later calls
                    // reuse the cached static value.
                    akamiLangTwo = await GetAkamiLocation();
                }
                string akamiBCP47Code = GetBCP47CodeFromLangTwo(akamiLangTwo);
                // LoginData holds a three-letter country code. When no entry matches,
                // GetLang2from3 returns an empty string, and the mapping below turns that into
                // "en".
                string LangTwo = await GetCountryCode.GetInstance().GetLang2from3(LoginData.GetInstance().Country);
                string memberBCP47Code = GetBCP47CodeFromLangTwo(LangTwo);

                // These log lines are diagnostic only; removing them does not change which
                // callback runs.
                MetroEventSource.Log.FunctionInner("dev", "CountryParameter.GetCurrentRegion = " + Params.CountryParams.RegionCode.CurrentRegion.LangTWO, "Execute");
                // A null location string is logged as empty here.
                MetroEventSource.Log.FunctionInner("dev", "akamiLangTwo = " + akamiLangTwo, "Execute");
                // akamiBCP47Code is never null, since every path of the mapping returns a literal.
                MetroEventSource.Log.FunctionInner("dev", "akamiBCP47Code = " + akamiBCP47Code.ToString(), "Execute");
                MetroEventSource.Log.FunctionInner("dev", "memberLangTwo = " + LangTwo.ToString(), "Execute");
                MetroEventSource.Log.FunctionInner("dev", "memberBCP47Code = " + memberBCP47Code, "Execute");
                // Judgement
                var currentRegion = RegionCode.Current;
                // The outer split is on whether the location's region offers live chat; the
                // member's region only matters after that.
                if (CountryParameter.GetInstance().HasLiveChat(akamiBCP47Code))
                {
                    // This is an exact string comparison of tags, so the current region must use
                    // the same spelling as the mapping table to match.
                    if (currentRegion == akamiBCP47Code)
                    {
                        callback.StartOnlineChat(currentRegion);
                    }
                    else if (RegionCode.CurrentRegion.LiveChatLocationParams.Region == LiveChatParams.LiveChatRegion.EMEARegion &&
                        RegionCode.GetRegionFromCode(akamiBCP47Code).LiveChatLocationParams.Region == LiveChatParams.LiveChatRegion.EMEARegion)
                    {
                        // Both the current region and the location region are in the EMEA
                        // live-chat zone, so the chat stays in the current region instead of
                        // switching.
                        callback.StartOnlineChat(currentRegion);
                    }
                    else if (CountryParameter.GetInstance().HasLiveChat(memberBCP47Code) && akamiBCP47Code != memberBCP47Code)
                    {
                        // This is the only branch that awaits the callback, because it asks the
                        // user to choose between the two differing regions that both have chat.
                        await callback.ShowOptionsDailog(akamiBCP47Code, memberBCP47Code);
                    }
                    else
                    {
                        // Reached when the member region has no chat, or has the same tag as the
                        // location, so the location region is opened.
                        callback.StartNewRegionOnlineChat(akamiBCP47Code);
                    }
                }
                else
                {
                        // The location has no chat, so the member's own region is tried as a
                        // fallback.
                        if (CountryParameter.GetInstance().HasLiveChat(memberBCP47Code))
                        {
                            callback.StartNewRegionOnlineChat(memberBCP47Code);
                        }
                        else
                        {
                            // Neither region has live chat, so control goes to the non-chat path.
                            callback.StartTMSS();
                        }
                }
            }
            catch (Exception e)
            {
                // Failures in the lookups and in the callback methods both end here; nothing is
                // rethrown to the caller.
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "AkamaiChecker :" + e.Message + ", " + e.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Execute");
            }
        }

        /// <summary>
        /// Static cache shared by every instance. An empty string means no usable answer has been
        /// received yet.
        /// </summary>
        private static string AKAMILANG = "";
        public async Task<string> GetAkamiLocation()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "GetAkamiLocation");
            // A null or empty response is not kept, so the next call queries again. A non-empty
            // one is never refreshed by this class.
            if (String.IsNullOrEmpty(AKAMILANG))
            {
                AKAMILANG = await ApiUtility.GetResults<string>(new GetAkamaiApi());
            }

            MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetAkamiLocation");
            return AKAMILANG;
        }
        /// <summary>
        /// Maps a two-letter code to a BCP 47 tag by exact, case-sensitive matching; "tw" in lower
        /// case falls through to "en". Null, empty and unlisted inputs all reach the default. Each
        /// case logs the return before giving back its literal.
        /// </summary>
        private string GetBCP47CodeFromLangTwo(string langTwo)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "GetBCP47CodeFromLangTwo");
            switch (langTwo)
            {
                case "TW":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "zh-Hant-TW";
                case "CN":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "zh-Hans-CN";
                case "ID":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "id";

                case "MY":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "en-MY";
                case "TH":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "th";
                case "VN":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "vi";
                case "SG":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "en-SG";
                case "UK":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "en-GB";
                case "AU":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "en-AU";
                case "IN":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "en-IN";
                case "RU":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "ru";
                case "TR":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "tr";
                case "BR":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "pt-BR";
                case "JP":
                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "ja";
                case "DE":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "de-DE";
                case "IT":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "it-IT";
                case "FR":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "fr-FR";
                case "PT":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "pt-PT";
                case "ES":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "es-ES";
                case "KR":
                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "ko";
                case "PH":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "en-PH";
                case "HK":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "zh-Hant-HK";
                case "NZ":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "en-NZ";
                case "UA":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "uk";
                case "CA":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "en-CA";
                case "GR":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "en-GR";
                case "IE":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "en-IE";
                case "PL":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "pl";
                case "US":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "en-US";
                case "CH":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "de-CH";
                case "NL":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "nl-NL";
                case "NO":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "nb";
                case "DK":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "da";
                case "HU":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "hu";
                case "FI":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "fi";
                case "SE":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "sv-SE";
                case "AE":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "en-AE";
                case "SA":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "en-SA";
                case "BE":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "nl-BE";
                case "CZ":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "cs";
                case "SK":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "sk";
                case "RO":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "ro";
                case "IL":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "he";
                case "EG":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "ar-EG";
                case "BD":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "en-BD";
                case "NG":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "en-NG";
                case "MX":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "es-MX";
                case "CO":

                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "es-CO";
                case "ZA":
                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "en-ZA";
                case "BG":
                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "en-BG";

                // Eleven different codes share the single tag "en-EA", so they cannot be told
                // apart after mapping.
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
                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "en-EA";

                case "LK":
                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "en-LK";

                case "PE":
                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "es-PE";
                case "CL":
                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "es-CL";
                case "AR":
                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "es-AR";
                // Catch-all for unknown, empty or null input; a switch on a null string takes this
                // branch.
                default:
                    MetroEventSource.Log.FunctionReturn(ClassName, ReturnCode.None, "GetBCP47CodeFromLangTwo");
                    return "en";
            }
        }
    }


}
