/*
 * Ends an ICR chat identified by its chat id. The constructor keeps the id, GetRequestJsonObject
 * sends it as the only field, and Start POSTs it to the region URL. Start throws
 * IncorrectResponseStatusException when _header_ does not report success. Failures are written
 * only to the event source log before being rethrown, and GetData returns the last stored reply,
 * which is an empty object before Start.
 */
using CydaVia.Params.ICRParams;
using System;
using System.Threading.Tasks;
using Windows.Data.Json;

namespace CydaVia.Api.ICR
{
    public class StopICRApi : BaseApi
    {
        private ICRLocationInfo mICRLocationInfo = CydaVia.Params.CountryParams.RegionCode.CurrentRegion.ICRLocationParams;
        private JsonObject returnData = new JsonObject();
        private const string ClassName = "StopICRApi";
        private string chatId;

        public StopICRApi(string chatId)
        {
            this.chatId = chatId;
        }

        public override async Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "Start");
            try
            {
                // returnData is overwritten before the header check, so after a failure GetData
                // shows the failing reply instead of an empty object.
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
                throw e;
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Start");
        }

        public override string GetApiUrl()
        {
            // Dev mode empties both slots. Otherwise slot 0 is "-" plus the location server, and
            // slot 1 is ".cn" only when the current region code is zh-Hans-CN.
            if (CydaVia.Params.LiveChatParams.LiveChat_ServiceParams.isICRDev)
            {
                return string.Format(URLGetter.GetURL("URL_StopICRApiURL"), "", "");
            }
            if (CydaVia.Params.CountryParams.RegionCode.Current == "zh-Hans-CN")
            {
                return string.Format(URLGetter.GetURL("URL_StopICRApiURL"), "-" + mICRLocationInfo.Server, ".cn");
            }
            return string.Format(URLGetter.GetURL("URL_StopICRApiURL"), "-" + mICRLocationInfo.Server, "");
        }

        public override object GetData()
        {
            return returnData;
        }

        private JsonObject GetRequestJsonObject()
        {
            JsonObject JsonRootObject = new JsonObject();
            JsonRootObject.SetNamedValue("chatId", JsonValue.CreateStringValue(chatId));
            return JsonRootObject;
        }
    }
}
