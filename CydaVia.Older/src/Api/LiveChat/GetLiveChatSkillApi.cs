/*
 * Fetches the list of live-chat skills for a region with a GET request. The constructor picks the
 * region, and GetApiUrl turns that region's live-chat server and tenant into a URL. Start reads
 * ResultCode, keeps the Skills array on 0, and throws on 99 or when the list is empty. GetData
 * returns that array, which stays null until a Start call that sees ResultCode 0 succeeds.
 */
using CydaVia.Params.LiveChatParams;
using System;
using System.Threading.Tasks;
using Windows.Data.Json;

namespace CydaVia.Api.LiveChat
{
    public class GetLiveChatSkillApi : BaseApi
    {
        /// <summary>
        /// Defaults to the current region; the string constructor can replace it with a region
        /// looked up from a code.
        /// </summary>
        private CydaVia.Params.CountryParams.Region ApiRegion = CydaVia.Params.CountryParams.RegionCode.CurrentRegion;

        private const string ClassName = "GetLiveChatSkillApi";
        private JsonArray ReturnArray;

        public GetLiveChatSkillApi() : base()
        {
        }

        /// <summary>
        /// "None" is a sentinel meaning the current region; any other value is resolved through
        /// GetRegionFromCode.
        /// </summary>
        public GetLiveChatSkillApi(string langCode)
        {
            ApiRegion = langCode == "None" ? CydaVia.Params.CountryParams.RegionCode.CurrentRegion : CydaVia.Params.CountryParams.RegionCode.GetRegionFromCode(langCode);
        }

        public override string GetApiUrl()
        {
            // Chat dev mode ignores the region's server and always builds the TW-style URL, though
            // it still uses the region's tenant id.
            if (LiveChat_ServiceParams.isChatDev)
            {
                return string.Format(URLGetter.GetURL("URL_GetLiveChatSkillURL"),
                        "tw", "", ApiRegion.LiveChatLocationParams.TenantId);
            }

            string apiUrl;
            // The first two arguments fill the server part of the template and the third fills the
            // tenant. CN adds ".cn", EMEA adds ":8082", and any unlisted server falls back to the
            // TW values.
            switch (ApiRegion.LiveChatLocationParams.Server)
            {
                case LiveChatServer.TWServer:
                    apiUrl = string.Format(URLGetter.GetURL("URL_GetLiveChatSkillURL"),
                        "tw", "", ApiRegion.LiveChatLocationParams.TenantId);
                    break;

                case LiveChatServer.CNServer:
                    apiUrl = string.Format(URLGetter.GetURL("URL_GetLiveChatSkillURL"),
                        "cn", ".cn", ApiRegion.LiveChatLocationParams.TenantId);
                    break;

                case LiveChatServer.APACServer:
                    apiUrl = string.Format(URLGetter.GetURL("URL_GetLiveChatSkillURL"),
                        "apac", "", ApiRegion.LiveChatLocationParams.TenantId);
                    break;

                // AM uses a separate template. For Lang en-US the literal "us" takes the place of
                // the tenant id; other AM languages use the tenant id.
                case LiveChatServer.AMServer:
                    if (ApiRegion.LiveChatLocationParams.Lang == "en-US")
                        apiUrl = string.Format(URLGetter.GetURL("URL_GetLiveChatRigionSkillURL"), "am", "", "us");
                    else
                        apiUrl = string.Format(URLGetter.GetURL("URL_GetLiveChatRigionSkillURL"), "am", "", ApiRegion.LiveChatLocationParams.TenantId);
                    break;

                case LiveChatServer.EMEAServer:
                    apiUrl = string.Format(URLGetter.GetURL("URL_GetLiveChatSkillURL"),
                        "emea", ":8082", ApiRegion.LiveChatLocationParams.TenantId);
                    break;

                default:
                    apiUrl = string.Format(URLGetter.GetURL("URL_GetLiveChatSkillURL"),
                        "tw", "", ApiRegion.LiveChatLocationParams.TenantId);
                    break;
            }
            return apiUrl;
        }

        public override object GetData()
        {
            return ReturnArray;
        }

        public override async Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "Start");
            try
            {
                JsonObject JsonRootObject = await GetHttpResponseJsonObject(GetApiUrl());
                var resultCode = JsonRootObject.GetNamedNumber("ResultCode");
                // ResultCode arrives as a double. The value 99 is treated as a server-side failure
                // and becomes IncorrectResponseStatusException carrying the code text "99".
                if (resultCode == 99)
                {
                    MetroEventSource.Log.FunctionInner(ClassName, resultCode.ToString(), "Start");
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException(resultCode.ToString(), "");
                }

                // Codes other than 0 and 99 neither throw nor set ReturnArray. Start then
                // completes normally and GetData returns null, or an array from an earlier call.
                if (resultCode == 0)
                {
                    // A missing Skills key yields an empty array through the default argument,
                    // which then raises NoDataException just as an empty list does.
                    ReturnArray = JsonRootObject.GetNamedArray("Skills", new JsonArray());
                    if (ReturnArray.Count == 0)
                    {
                        MetroEventSource.Log.FunctionException(ClassName, "throw a NoDataException", "", "Start");
                        throw new NoDataException();
                    }
                }
            }
            catch (Exception e)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "GetLiveChatSkillApi :" + e.Message + ", " + e.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                throw e;
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Start");
        }
    }
}
