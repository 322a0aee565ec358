/*
 * Sends one text message into an existing ICR chat. The constructor keeps the chat id and the
 * text, and GetRequestJsonObject wraps them with type "text". Start POSTs the body to the
 * region-dependent URL, retries once on a system-exception reply, and then requires a successful
 * _header_. GetData returns the last stored reply, which is an empty object before Start.
 */
using CydaVia.Params.ICRParams;
using System;
using System.Threading.Tasks;
using Windows.Data.Json;

namespace CydaVia.Api.ICR
{
    public class ICRSendMessageApi : BaseApi
    {
        /// <summary>
        /// Captured from the current region at construction and used only for the server part of
        /// the URL.
        /// </summary>
        private ICRLocationInfo mICRLocationInfo = CydaVia.Params.CountryParams.RegionCode.CurrentRegion.ICRLocationParams;
        private JsonObject returnData = new JsonObject();
        private const string ClassName = "ICRSendMessageApi";
        private string chatId;
        private string msg;

        public ICRSendMessageApi(string chatId, string msg) : base()
        {
            this.chatId = chatId;
            this.msg = msg;
        }

        /// <summary>
        /// In dev mode both slots are left empty. Otherwise slot 0 is "-" plus the location server,
        /// and slot 1 is ".cn" for zh-Hans-CN and empty for every other region code.
        /// </summary>
        public override string GetApiUrl()
        {
            if (CydaVia.Params.LiveChatParams.LiveChat_ServiceParams.isICRDev)
            {
                return string.Format(URLGetter.GetURL("URL_ICRSendMessageApiURL"), "", "");
            }
            if (CydaVia.Params.CountryParams.RegionCode.Current == "zh-Hans-CN")
            {
                return string.Format(URLGetter.GetURL("URL_ICRSendMessageApiURL"), "-" + mICRLocationInfo.Server, ".cn");
            }
            return string.Format(URLGetter.GetURL("URL_ICRSendMessageApiURL"), "-" + mICRLocationInfo.Server, "");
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
                returnData = await PostHttpResponseJsonObj(GetApiUrl(), "application/json", GetRequestJsonObject().Stringify(), 30);
                // GetNamedString is given a default, so a reply without dataType compares as empty
                // and is not retried. A "systemException" reply is resent exactly once with a
                // freshly built identical body, and the second reply is used whatever it says.
                if (returnData.GetNamedString("dataType", string.Empty) == "systemException")
                {
                    returnData = await PostHttpResponseJsonObj(GetApiUrl(), "application/json", GetRequestJsonObject().Stringify(), 30);
                }
                // A reply that lacks _header_ makes GetNamedObject throw. The catch below writes
                // it to the file log and the event source, then rethrows it.
                if (!returnData.GetNamedObject("_header_").GetNamedBoolean("success"))
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException();
                }
            }
            catch (Exception e)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "ICRSendMessageApi :" + e.Message + ", " + e.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                throw e;
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Start");
        }

        private JsonObject GetRequestJsonObject()
        {
            JsonObject JsonRootObject = new JsonObject();
            JsonRootObject.SetNamedValue("chatId", JsonValue.CreateStringValue(chatId));
            JsonRootObject.SetNamedValue("type", JsonValue.CreateStringValue("text"));
            JsonRootObject.SetNamedValue("content", JsonValue.CreateStringValue(msg));
            return JsonRootObject;
        }
    }
}
