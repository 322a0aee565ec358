/*
 * Finds the caller's country from the response headers of a GET to the country-code URL. Start
 * fetches the headers through GetHttpResponseHeader. It takes the first "country_code" value or,
 * when that header is absent, the first "x-log-country" value, and stores it for GetData. Any
 * failure, a non-success status included, leaves the result as an empty string instead of
 * throwing, so callers get "" both when no header is found and when the request fails.
 */
namespace CydaVia.Api.Akamai 
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Net.Http.Headers;
    using System.Diagnostics;

    public class GetAkamaiApi : BaseApi
    {
        private const string className = "GetAkamaiApi";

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
            try
            {
                HttpResponseHeaders headers = await GetHttpResponseHeader(GetApiUrl());
                // The starting list is only a placeholder; each TryGetValues call overwrites
                // values.
                IEnumerable<string> values = new List<string>();

                // When both headers are present, "country_code" wins; for a repeated header, only
                // its first value is used.
                if (headers.TryGetValues("country_code", out values))
                {
                    MetroEventSource.Log.FunctionInner("GlobalApi", "country_code: " + values.First(), "Start");
                    AkamaiCountryCode = values.First();
                    return;
                }

                if (headers.TryGetValues("x-log-country", out values))
                {
                    MetroEventSource.Log.FunctionInner("GlobalApi", "x-log-country: " + values.First(), "Start");
                    AkamaiCountryCode = values.First();
                    return;
                }

                // When neither header is present, the result is empty, the same as after a
                // failure.
                AkamaiCountryCode = string.Empty;
            }
            catch (Exception e)
            {
                Utils.FileLogger3.WriteApiExceptionLog(e, className, "Start");
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "Start");
                AkamaiCountryCode = string.Empty;
            }
        }
        /// <summary>
        /// Returns the headers of a successful GET made with a 15-second timeout. A non-success
        /// status becomes a HttpResponseException carrying the body text. Every exception is logged
        /// and rethrown to Start, which turns it into an empty result.
        /// </summary>
        private async Task<HttpResponseHeaders> GetHttpResponseHeader(string urlPath)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetHttpResponseHeader");
            try
            {
                var response = await HttpGet(new Uri(urlPath, UriKind.Absolute), 15);

                if (response.IsSuccessStatusCode)
                {
                    MetroEventSource.Log.FunctionInner(className, "Headers:" + response.Headers?.ToString(), "GetHttpResponseHeader");
                    HttpLog.Log("Headers:" + response.Headers?.ToString(), HttpLog.LogLevel.None);
                    MetroEventSource.Log.FunctionReturn(className, 0, "GetHttpResponseHeader");
                    return response.Headers;
                }
                else
                { 
                    var errorMsg = await response.Content.ReadAsStringAsync();
                    MetroEventSource.Log.FunctionException("ExceptionExtensions", "throw a HttpResponseException", "", "GetHttpResponseHeader");
                    throw new HttpResponseException(response.StatusCode, errorMsg);
                }
            }
            catch (Exception e)
            {
                Utils.FileLogger3.WriteApiExceptionLog(e, className, "GetHttpResponseHeader");
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "GetHttpResponseHeader");
                throw e;
            }
        }
    }
}
