/*
 * Asks the region's product service for the type and model of a serial number, using a GET with sn
 * as a query parameter. Start rejects a blank serial before any request is made and stores the
 * reply object. GetData returns that object, which is null until a Start succeeds.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CydaVia.Utils;
using Windows.Data.Json;

namespace CydaVia.Api.ProductRegistration
{
    /// <summary>
    /// Product type and model of a serial number; GetData returns the reply object (callers read
    /// "type" and "model").
    /// </summary>
    public class GetProductInfoBySNApi : BaseApi
    {
        private const string ClassName = "GetProductInfoBySNApi";
        private readonly string Sn;
        private JsonObject Data = null;

        public GetProductInfoBySNApi(string sn)
        {
            Sn = sn;
        }

        public override string GetApiUrl()
        {
            // The base string passed with this dictionary already ends in "?", ready for the query
            // parameters.
            Dictionary<string, string> param = new Dictionary<string, string>() { { "sn", Sn } };
            return GetNewURLWithParams(param, CountryParams.RegionCode.CurrentRegion.ProductURL + URLGetter.GetURL("URL_Get90NAndModelBySN") + "?");
        }

        public override object GetData()
        {
            return Data;
        }

        public override async Task Start()
        {
            try
            {
                // A null, empty or whitespace serial fails here with status "0", so no request
                // goes out. That exception is logged and rethrown in the same way as a network
                // error.
                if (string.IsNullOrWhiteSpace(Sn))
                {
                    throw new IncorrectResponseStatusException("0", "SN is empty");
                }
                Data = await GetHttpResponseJsonObject(GetApiUrl(), 15);
            }
            catch (Exception ex)
            {
                FileLogger3.WriteApiExceptionLog(ex, ClassName, "Start");
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "Start");
                throw ex;
            }
        }
    }
}
