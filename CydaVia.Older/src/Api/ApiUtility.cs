/*
 * Runs a BaseApi request by awaiting its Start and only then reading GetData, so results are never
 * read before the request finishes. The raw data is either cast to the caller's type or converted
 * from Windows.Data.Json values into Newtonsoft JArray or JObject through JsonUtils.
 * GetResultsBackground offers the same flow for synchronous callers by blocking until Start
 * completes.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using Win32Utils;

namespace CydaVia.Api {
    public sealed class ApiUtility {
        public static async Task Execute(BaseApi api) {
            try {
                await api.Start();
            } catch (Exception e) {
                throw e;
            }
        }

        public static void ExecuteBackground(BaseApi api) {
            try {
                api.Start();
            } catch (Exception e) {
                throw e;
            }
        }

        public static async Task<T> GetResults<T>(BaseApi api) {
            try {
                await api.Start();
                return (T)api.GetData();
            } catch (Exception e) {
                throw e;
            }
        }
        public static async Task<JArray> GetJArrayResults(BaseApi api) {
            try {
                await api.Start();
                // The cast throws InvalidCastException unless GetData holds a Windows.Data.Json
                // JsonArray; JsonUtils.ToNtArray then builds the Newtonsoft copy.
                return JsonUtils.ToNtArray((Windows.Data.Json.JsonArray)api.GetData());
            } catch (Exception e) {
                throw e;
            }
        }
        public static async Task<JObject> GetJObjectResults(BaseApi api) {
            try {
                await api.Start();
                return JsonUtils.ToNtObject((Windows.Data.Json.JsonObject)api.GetData());
            } catch (Exception e) {
                throw e;
            }
        }

        public static T GetResultsBackground<T>(BaseApi api) {
            try {
                // Task.Run moves Start off the calling thread, and GetAwaiter().GetResult() blocks
                // until it ends, rethrowing Start's own exception rather than an
                // AggregateException.
                Task.Run(() => api.Start()).GetAwaiter().GetResult();
                return (T)api.GetData();
            } catch (Exception e) {
                throw e;
            }
        }
    }
}
