/*
 * Runs BaseApi requests for callers and hands back their data. Execute and the GetResults helpers
 * call Start on the request. Those that return a value read GetData only after Start has finished,
 * then either cast it to the caller's type or convert a Windows.Data.Json value into a Newtonsoft
 * JArray or JObject through Win32Utils.JsonUtils. ExecuteBackground starts a request without
 * waiting for it. Exceptions caught in these helpers are thrown again to the caller.
 */
using CydaVia.Params;
using CydaVia.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Data.Json;
using Windows.Web.Http;

namespace CydaVia.Api
{
    public sealed class ApiUtility
    {
        /// <summary>
        /// 非同步執行Api
        /// </summary>
        public async static Task Execute(BaseApi api)
        {
            try
            {
                await api.Start();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 完成之後Event不會處理
        /// </summary>
        public static void ExecuteBackground(BaseApi api)
        {
            try
            {
                // Start is not awaited, so this returns as soon as Start hands back its task; only
                // exceptions raised before that point reach the catch below.
                api.Start();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 非同步呼叫Api結果
        /// </summary>
        public async static Task<T> GetResults<T>(BaseApi api)
        {
            try
            {
                await api.Start();
                var json = api.GetData();
                // The cast throws InvalidCastException when GetData returns an object that is not
                // a T.
                return (T)json;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async static Task<JArray> GetJArrayResults(BaseApi api)
        {
            try
            {
                await api.Start();
                // GetData must hold a Windows.Data.Json JsonArray here; any other type makes this
                // cast throw.
                var json = (JsonArray)api.GetData();
                return Win32Utils.JsonUtils.ToNtArray(json);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public async static Task<JObject> GetJObjectResults(BaseApi api)
        {
            try
            {
                await api.Start();
                var json = (JsonObject)api.GetData();
                // A null result is returned as null instead of being passed to the converter.
                if (json == null)
                    return null;
                return Win32Utils.JsonUtils.ToNtObject(json);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 同步呼叫Api結果
        /// </summary>
        public static T GetResultsBackground<T>(BaseApi api)
        {
            try
            {
                // Start is waited on synchronously, away from the calling context, so GetData runs
                // only after the call has finished.
                Task.Run(() => api.Start()).GetAwaiter().GetResult();
                var json = api.GetData();
                return (T)json;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static KeyValuePair<string, string> GetApiSecret(string apiName, string secret)
        {
            return KVBox.GetKV(apiName, secret);
        }
    }
}
