/*
 * Base class for JSON POST calls. A subclass supplies ClassName, GetBody and GetApiUrl, and may
 * add headers. Start logs entry, posts the stringified body with those headers, keeps the parsed
 * reply in ResponseData and logs exit. GetData returns that field, which stays null until a Start
 * succeeds.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CydaVia.Utils;
using Windows.Data.Json;

namespace CydaVia.Api
{
    /// <summary>
    /// A JSON POST whose reply object is the result (GetData returns the JsonObject).
    /// </summary>
    public abstract class JsonPostApi : BaseApi
    {
        protected JsonObject ResponseData = null;

        protected abstract string ClassName { get; }

        protected abstract JsonObject GetBody();

        /// <summary>
        /// Subclasses that add headers call this method and extend the dictionary it returns, so
        /// Content-Type stays set.
        /// </summary>
        protected virtual Dictionary<string, string> GetHeaders()
        {
            return new Dictionary<string, string>() { { "Content-Type", "application/json" } };
        }

        public override object GetData()
        {
            return ResponseData;
        }

        public override async Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "Start");
            try
            {
                ResponseData = await PostHttpResponseJsonObj(GetApiUrl(), GetHeaders(), GetBody().Stringify(), 15);
            }
            catch (Exception ex)
            {
                // A failure is written to the file log and the event log and then rethrown. The
                // exit event is not logged, and ResponseData keeps its earlier value.
                FileLogger3.WriteApiExceptionLog(ex, ClassName, "Start");
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "Start");
                throw ex;
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Start");
        }
    }
}
