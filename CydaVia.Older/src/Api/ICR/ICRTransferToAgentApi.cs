/*
 * Asks ICR to hand a chat over to an agent. The constructor stores the chat, tree and room ids,
 * and GetRequestJsonObject sends all three as string fields. Start POSTs them and throws
 * IncorrectResponseStatusException unless _header_ reports success. Its catch writes only to the
 * event source, with no file log, and rethrows with a bare throw, which keeps the original stack
 * trace.
 */
using CydaVia.Params.ICRParams;
using System;
using System.Threading.Tasks;
using Windows.Data.Json;

namespace CydaVia.Api.ICR
{
    public class ICRTransferToAgentApi : BaseApi
    {
        private ICRLocationInfo mICRLocationInfo = CydaVia.Params.CountryParams.RegionCode.CurrentRegion.ICRLocationParams;
        private JsonObject returnData = new JsonObject();
        private const string ClassName = "ICRTransferToAgentApi";
        private string chatId;
        private string treeId;
        private string roomId;

        /// <summary>
        /// roomID defaults to an empty string, so leaving it out still sends a roomId key whose
        /// value is "".
        /// </summary>
        public ICRTransferToAgentApi(string chatId, string treeID, string roomID = "")
        {
            this.chatId = chatId;
            this.treeId = treeID;
            this.roomId = roomID;
        }

        /// <summary>
        /// Slot 0 becomes "-" plus the location server, and slot 1 becomes ".cn" only when the
        /// current region code is zh-Hans-CN. In dev mode both slots are empty.
        /// </summary>
        public override string GetApiUrl()
        {
            if (CydaVia.Params.LiveChatParams.LiveChat_ServiceParams.isICRDev)
            {
                return string.Format(URLGetter.GetURL("URL_ICRTransferToAgentApiURL"), "", "");
            }
            if (CydaVia.Params.CountryParams.RegionCode.Current == "zh-Hans-CN")
            {
                return string.Format(URLGetter.GetURL("URL_ICRTransferToAgentApiURL"), "-" + mICRLocationInfo.Server, ".cn");
            }
            return string.Format(URLGetter.GetURL("URL_ICRTransferToAgentApiURL"), "-" + mICRLocationInfo.Server, "");
        }

        public override object GetData()
        {
            return returnData;
        }

        public override async Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "Start");
            try
            {
                // The reply replaces returnData before the header check, so GetData exposes it
                // even when Start then throws.
                returnData = await PostHttpResponseJsonObj(GetApiUrl(), "application/json", GetRequestJsonObject().Stringify(), 30);
                if (!returnData.GetNamedObject("_header_").GetNamedBoolean("success"))
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException();
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                throw;
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Start");
        }

        private JsonObject GetRequestJsonObject()
        {
            JsonObject JsonRootObject = new JsonObject();
            JsonRootObject.SetNamedValue("chatId", JsonValue.CreateStringValue(chatId));
            JsonRootObject.SetNamedValue("treeId", JsonValue.CreateStringValue(treeId));
            JsonRootObject.SetNamedValue("roomId", JsonValue.CreateStringValue(roomId));
            return JsonRootObject;
        }
    }
}
