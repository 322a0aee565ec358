/*
 * Fetches location data for the caller from one of two fixed endpoints, chosen by the flag given
 * to the constructor. Start sends an authenticated GET and expects the reply body to be Base64
 * text. It decodes that text as UTF-8 and parses it into respData, which GetData returns. Until
 * Start succeeds, GetData returns an empty JsonObject, and any failure is logged to both logs and
 * rethrown.
 */
using CydaVia.Utils;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Windows.Data.Json;
using Win32Utils;

namespace CydaVia.Api.Feedback
{
    public class QueryIP2Location : BaseApi
    {
        private const string ApiSecret = @"YOUR_API_SECRET";

        bool IsCN;
        static string ClassName = "QueryIP2Location";

        string authorizationUsername = "";
        string authorizationPassword = "";

        JsonObject respData = new JsonObject();

        public QueryIP2Location(bool isCN)
        {
            this.IsCN = isCN;
        }

        /// <summary>
        /// true selects the "-cn" host; both hosts use the same path and port.
        /// </summary>
        public override string GetApiUrl()
        {
            if(this.IsCN) return "https://appservice-cn.example:8020/api/Assistance/QueryIP2Location";
            else return "https://appservice.example:8020/api/Assistance/QueryIP2Location";
        }

        public override object GetData()
        {
            return respData;
        }

        public override async Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "Start");

            try
            {
                KeyValuePair<string, string> pair = ApiUtility.GetApiSecret(ClassName, ApiSecret);
                authorizationUsername = pair.Key;
                authorizationPassword = pair.Value;

                // Convert the data to Base64 string before sending it.
                string asb64string = Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(authorizationUsername + ":" + authorizationPassword));

                Dictionary<string, string> headerSet = new Dictionary<string, string>();
                headerSet["Authorization"] = "Basic " + asb64string;

                string srespData = await GetHttpString(GetApiUrl(), headerSet);
                // The reply must be Base64 of UTF-8 JSON; for example "e30=" decodes to "{}" and
                // parses to an empty object. Malformed Base64 throws FormatException, and invalid
                // JSON throws from Parse. Both are caught below, and respData keeps its earlier
                // value.
                respData = JsonObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(srespData)));
            }
            catch (WebException we)
            {
                FileLogger3.WriteApiExceptionLog(we, ClassName + " WebException", "Start");
                MetroEventSource.Log.FunctionException(ClassName, we.Message, we.StackTrace, "Start");
                throw we;
            }
            catch (Exception err)
            {
                FileLogger3.WriteApiExceptionLog(err, ClassName, "Start");
                MetroEventSource.Log.FunctionException(ClassName, err.Message, err.StackTrace, "Start");
                throw err;
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Start");
        }
    }
}
