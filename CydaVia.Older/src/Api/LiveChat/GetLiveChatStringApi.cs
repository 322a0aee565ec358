/*
 * Downloads the live-chat string resources for a region as a JSON object. The constructor resolves
 * the region from a language code, and GetApiUrl fills the strings template from the region's
 * live-chat server and language. Start GETs the URL and stores the parsed object for GetData. No
 * result code or header is checked; any transport or parse failure is written to the file log and
 * the event source and then rethrown.
 */
using System;
using System.Threading.Tasks;

using Windows.Web.Http;
using Windows.Storage.Streams;
using Windows.Data.Json;
using CydaVia.Params.LiveChatParams;
using CydaVia.Params.CountryParams;

namespace CydaVia.Api.LiveChat
{
    public class GetLiveChatStringApi : BaseApi
    {
        private CydaVia.Params.CountryParams.Region ApiRegion = CydaVia.Params.CountryParams.RegionCode.CurrentRegion;

        private const string ClassName = "GetLiveChatStringApi";
        /// <summary>
        /// Null until Start succeeds. A failed Start leaves the previous value in place, because
        /// the assignment never runs when the await throws.
        /// </summary>
        private JsonObject returnData;

        /// <summary>
        /// "None" keeps the current region; any other code is resolved through GetRegionFromCode.
        /// </summary>
        public GetLiveChatStringApi(string langCode)
        {
            ApiRegion = langCode == "None" ? CydaVia.Params.CountryParams.RegionCode.CurrentRegion : CydaVia.Params.CountryParams.RegionCode.GetRegionFromCode(langCode);
        }

        public override async Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "Start");
            try
            {
                returnData = await GetHttpResponseJsonObject(GetApiUrl());
            }
            catch (Exception e)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "GetLiveChatStringApi :" + e.Message + ", " + e.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                throw e;
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Start");
        }

        public override string GetApiUrl()
        {
            string apiUrl;
            // The template takes four arguments. The first is a prefix, "s" for every server
            // except EMEA, where it is empty. Then come a host part such as "chat-cn" or
            // "emea-chat", the region's LiveChatLang, and ".cn" for CN only. Unlisted servers use
            // the TW values. There is no chat dev-mode branch here, unlike GetLiveChatSkillApi.
            switch (ApiRegion.LiveChatLocationParams.Server)
            {
                case LiveChatServer.TWServer:
                    apiUrl = string.Format(URLGetter.GetURL("URL_GetLiveChatStringsURL"),
                        "s", "chat-tw", ApiRegion.LiveChatLocationParams.LiveChatLang, "");
                    break;

                case LiveChatServer.CNServer:
                    apiUrl = string.Format(URLGetter.GetURL("URL_GetLiveChatStringsURL"),
                        "s", "chat-cn", ApiRegion.LiveChatLocationParams.LiveChatLang, ".cn");
                    break;
                case LiveChatServer.APACServer:
                    apiUrl = string.Format(URLGetter.GetURL("URL_GetLiveChatStringsURL"),
                        "s", "chat-apac", ApiRegion.LiveChatLocationParams.LiveChatLang, "");
                    break;
                case LiveChatServer.AMServer:
                    apiUrl = string.Format(URLGetter.GetURL("URL_GetLiveChatStringsURL"),
                        "s", "chat-am", ApiRegion.LiveChatLocationParams.LiveChatLang, "");
                    break;
                case LiveChatServer.EMEAServer:
                    apiUrl = string.Format(URLGetter.GetURL("URL_GetLiveChatStringsURL"),
                        "", "emea-chat", ApiRegion.LiveChatLocationParams.LiveChatLang, "");
                    break;
                default:
                    apiUrl = string.Format(URLGetter.GetURL("URL_GetLiveChatStringsURL"),
                        "s", "chat-tw", ApiRegion.LiveChatLocationParams.LiveChatLang, "");
                    break;
            }
            return apiUrl;
        }

        public override object GetData()
        {
            return returnData;
        }
    }
}
