/*
 * Fetches a country code from the response headers of an HTTP GET to a URL looked up by key. Start
 * awaits GetHttpResponseHeader, reads the country_code header and stores it in a field that
 * GetData returns. A non-success status becomes an HttpResponseException, which is logged,
 * rethrown and caught by Start. A failure or a missing header leaves the field empty, so GetData
 * returns an empty string until a Start succeeds.
 */
using System;
using System.Threading.Tasks;
using Windows.Web.Http.Headers;
using CydaVia.Params;

namespace CydaVia.Api.Akamai
{
    public class GetAkamaiApi : BaseApi
    {
        private const string className = "GetAkamaiApi";
        /// <summary>
        /// Result of the latest Start; an empty string means the header was not found or the
        /// request failed.
        /// </summary>
        private string AkamaiCountryCode = string.Empty;
        public override string GetApiUrl()
        {
            return URLGetter.GetURL("URL_GetAkamiCountryCode");
        }

        public override object GetData()
        {
            return AkamaiCountryCode;
        }

        public override async Task Start()
        {
            try {
                var result = await GetHttpResponseHeader(GetApiUrl());
                string CountryCode;
                // A missing header resets the value, so a code from an earlier Start does not
                // survive.
                if (result.TryGetValue("country_code", out CountryCode))
                {
                    MetroEventSource.Log.FunctionInner("GlobalApi", "country_code: " + CountryCode, "Start");
                    AkamaiCountryCode = CountryCode;
                }
                else
                {
                    AkamaiCountryCode = string.Empty;
                }
            }
            catch(Exception ex)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, @"GetAkamaiApi: "+ex.Message+", "+ex.StackTrace);
                MetroEventSource.Log.FunctionException(className, ex.Message, ex.StackTrace, "Start");
                // Start does not rethrow, so callers can only detect failure by the empty result.
                AkamaiCountryCode = string.Empty;
            }
        }

        private async Task<HttpResponseHeaderCollection> GetHttpResponseHeader(string urlPath)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetHttpResponseHeader");
            try
            {
                // A malformed or relative URL throws here and is handled the same way as a request
                // failure.
                var response = await HttpGet(new Uri(urlPath, UriKind.Absolute));
                if (response.IsSuccessStatusCode)
                {
                    MetroEventSource.Log.FunctionInner(className, "Headers:" + response.Headers, "GetHttpResponseHeader");
                    MetroEventSource.Log.FunctionReturn(className, 0, "GetHttpResponseHeader");
                    return response.Headers;
                }
                else
                {
                    // The body is read before throwing so the exception carries the server's error
                    // text.
                    string errorMessage = await response.Content.ReadAsStringAsync();
                    MetroEventSource.Log.FunctionException("ExceptionExtensions", "throw a HttpResponseException", "", "GetHttpResponseHeader");
                    throw new HttpResponseException(response.StatusCode, errorMessage);
                }
            }
            catch (Exception ex)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, @"GetAkamaiApi :"+ex.Message+", "+ex.StackTrace);
                MetroEventSource.Log.FunctionException(className, ex.Message, ex.StackTrace, "GetHttpResponseHeader");
                throw ex;
            }
        }
    }
}
