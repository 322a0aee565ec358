/*
 * Asks the region's product service for the registration state of a serial number, using a GET
 * with sn as a query parameter. Start maps the reply's status text to a DeviceRegistrationState,
 * and GetData returns that value. No request is sent until Start runs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Data.Json;

namespace CydaVia.Api.ProductRegistration
{
    /// <summary>
    /// Registration state of a serial number. GetData returns a DeviceRegistrationState: the reply's
    /// "status" when it names one, otherwise Others.
    /// </summary>
    public class GetRegisterInformationApi : BaseApi
    {
        private const string ClassName = "GetRegisterInformationApi";
        private readonly string Sn;
        /// <summary>
        /// The starting value, so GetData called before Start, or after a first Start that failed,
        /// reports Others.
        /// </summary>
        private DeviceRegistrationState State = DeviceRegistrationState.Others;

        public GetRegisterInformationApi(string sn)
        {
            Sn = sn;
        }

        public override string GetApiUrl()
        {
            Dictionary<string, string> param = new Dictionary<string, string>() { { "sn", Sn } };
            return GetNewURLWithParams(param, CountryParams.RegionCode.CurrentRegion.ProductURL + URLGetter.GetURL("URL_GetRegInformationBySn") + "?");
        }

        public override object GetData()
        {
            return State;
        }

        public override async Task Start()
        {
            try
            {
                JsonObject result = await GetHttpResponseJsonObject(GetApiUrl(), 15);
                DeviceRegistrationState state;
                // The match ignores case. A missing status, or text that names no member, falls
                // back to Others instead of throwing.
                State = Enum.TryParse(result.GetNamedString("status", ""), true, out state) ? state : DeviceRegistrationState.Others;
            }
            catch (Exception ex)
            {
                // Unlike GetProductInfoBySNApi, this call writes only the event log, not the file
                // log, before rethrowing.
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "Start");
                throw ex;
            }
        }
    }
}
