/*
 * Requests the ICR tenant information for the current region's tenant. Start builds a JSON body
 * holding only the tenant id, POSTs it to the URL from GetApiUrl, stores the parsed reply, and
 * rejects the reply unless its _header_ reports success. GetData hands back whatever reply Start
 * last stored, so callers must await Start first.
 */
using CydaVia.Params.ICRParams;
using System;
using System.Threading.Tasks;
using Windows.Data.Json;

namespace CydaVia.Api.ICR
{
    public class GetICRTenantInfoApi : BaseApi
    {
        /// <summary>
        /// Read from the current region when the instance is constructed, so a region change made
        /// later does not reach an existing instance.
        /// </summary>
        private ICRLocationInfo mICRLocationInfo = CydaVia.Params.CountryParams.RegionCode.CurrentRegion.ICRLocationParams;
        /// <summary>
        /// Starts as an empty object, so calling GetData before Start returns {} rather than null.
        /// </summary>
        private JsonObject returnData = new JsonObject();
        private const string ClassName = "GetICRTenantInfoApi";

        public GetICRTenantInfoApi() : base()
        {
        }

        public override string GetApiUrl()
        {
            // In dev mode both template slots are empty strings. Otherwise slot 0 is "-" plus the
            // location server (Server "x" gives "-x"), and slot 1 is ".cn" only for zh-Hans-CN.
            if (CydaVia.Params.LiveChatParams.LiveChat_ServiceParams.isICRDev)
            {
                return string.Format(URLGetter.GetURL("URL_ICRTenantInfoApiURL"), "", "");
            }

            if (CydaVia.Params.CountryParams.RegionCode.Current == "zh-Hans-CN")
            {
                return string.Format(URLGetter.GetURL("URL_ICRTenantInfoApiURL"), "-" + mICRLocationInfo.Server, ".cn");
            }

            return string.Format(URLGetter.GetURL("URL_ICRTenantInfoApiURL"), "-" + mICRLocationInfo.Server, "");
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
                // The reply is stored before the success check, so after a failed header GetData
                // still returns that failing reply.
                returnData = await PostHttpResponseJsonObj(GetApiUrl(), "application/json", GetRequestJsonObject().Stringify(), 30);
                if (!returnData.GetNamedObject("_header_").GetNamedBoolean("success"))
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException();
                }
            }
            catch (Exception e)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "GetICRTenantInfoApi :" + e.Message + ", " + e.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                throw e;
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Start");
        }

        private JsonObject GetRequestJsonObject()
        {
            JsonObject JsonRootObject = new JsonObject();
            JsonRootObject.SetNamedValue("tenantId", JsonValue.CreateStringValue(mICRLocationInfo.TenantId));
            return JsonRootObject;
        }
    }
}
