/*
 * Fetches a value from the GetToken endpoint and turns it into the pass code that each of the
 * other request classes here sends. GetBaseTMSSApiUrl supplies the current region's mailbox base
 * URL, which those classes share. GetPassCode runs a new GetToken through ApiUtility.GetResults,
 * reads ReturnCode and ReturnMsg, and on ReturnCode "1" hashes the credentials together with
 * ReturnMsg. Start and Startv1 differ in the body they post and in Start also writing to the file
 * log.
 */
using System;
using System.Threading.Tasks;
using Windows.Data.Json;

namespace CydaVia.Api.MDB
{
    /// <summary>
    /// 取得 Token(KEY)
    /// </summary>
    public class GetToken : BaseApi
    {
        private JsonObject ReturnObj;
        private const string ClassName = "GetToken";

        /// <summary>
        /// 華文meta value
        /// </summary>
        private const String glAid = "14";
        /// <summary>
        /// App ID
        /// </summary>
        private const String AppID = "YOUR_APP_ID";
        /// <summary>
        /// Api 密碼
        /// </summary>
        private const String ApiPW = "YOUR_API_PASSWORD";

        /// <summary>
        /// 判斷是否是測試版
        /// </summary>
        public static bool isTest = false;

        /// <summary>
        /// Evaluated on every call, so a region change applies to the next request; the paths are
        /// appended directly, so the base URL must end with a slash.
        /// </summary>
        public static string GetBaseTMSSApiUrl()
        {
            return CydaVia.Params.CountryParams.RegionCode.CurrentRegion.MailBoxURL;
        }

        public override string GetApiUrl()
        {
            return GetBaseTMSSApiUrl() + "api/Base/GetToken";
        }

        public override object GetData()
        {
            return ReturnObj;
        }
        JsonObject GetRequestJsonObject()
        {
            JsonObject RequestObj = new JsonObject();

            RequestObj.SetNamedValue("aid", JsonValue.CreateStringValue(glAid));

            return RequestObj;
        }
        public override async Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "Start");

            try
            {
                ReturnObj = await PostHttpResponseJsonObj(GetApiUrl(), "application/json", GetRequestJsonObject().Stringify(), 30);

                //失敗
                if ((ReturnObj.GetNamedString("ReturnCode") == "0"))
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    // Caught by the catch below, so it is also written to the file log and logged
                    // a second time before being rethrown.
                    throw new IncorrectResponseStatusException();
                }
            }
            catch (Exception e)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "GetToken :" + e.Message + ", " + e.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                throw e;
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Start");
        }
        public async Task Startv1()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "Startv1");

            try
            {
                // Posts an empty JSON object instead of the aid body that Start sends.
                ReturnObj = await PostHttpResponseJsonObj(GetApiUrl(), "application/json", "{}", 30);

                //失敗
                if ((ReturnObj.GetNamedString("ReturnCode") == "0"))
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Startv1");
                    throw new IncorrectResponseStatusException();
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Startv1");
                throw e;
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Startv1");
        }
        /// <summary>
        /// 給外部使用的靜態方法
        /// </summary>
        /// <returns></returns>
        public static async Task<string> GetPassCode()
        {
            try
            {
                var GetTokenResult = await ApiUtility.GetResults<JsonObject>(new GetToken());
                string str_ReturnCode = GetTokenResult.GetNamedString("ReturnCode");
                string str_ReturnMsg = GetTokenResult.GetNamedString("ReturnMsg");

                // Any other ReturnCode falls through to return null rather than throwing.
                if (str_ReturnCode == "1")
                {
                    // The input is AppID, then ApiPW twice, then ReturnMsg, joined without
                    // separators and encoded as UTF-8.
                    byte[] raw = System.Text.Encoding.UTF8.GetBytes(String.Format("{0}{1}{2}{3}", AppID, ApiPW, ApiPW, str_ReturnMsg));
                    byte[] md5_hash = System.Security.Cryptography.MD5.Create().ComputeHash(raw);
                    // MD5 gives 16 bytes, which Base64 turns into 24 characters ending in "==";
                    // appending glAid yields a 26-character pass code.
                    return Convert.ToBase64String(md5_hash) + glAid;
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "GetPassCode");
                throw e;
            }
            return null;
        }
    }
}
