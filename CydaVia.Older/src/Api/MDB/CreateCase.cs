/*
 * Sends a caller-built case request to the QuestionForm CreateCase endpoint. Start fetches a fresh
 * pass code through GetToken, writes it into the caller's JsonObject, posts that object as JSON
 * and keeps the parsed response for GetData. Any failure inside the try is written to the file log
 * and the event source, then rethrown.
 */
using System;
using System.Threading.Tasks;
using Windows.Data.Json;

namespace CydaVia.Api.MDB
{
    /// <summary>
    /// 新立案提問
    /// </summary>
    public class CreateCase : BaseApi
    {
        /// <summary>
        /// 提問訊息
        /// </summary>
        JsonObject RequestJsonObj;

        /// <summary>
        /// 回傳的 JsonObject
        /// </summary>
        JsonObject ReturnObj;

        const string ClassName = "CreateCase";

        /// <summary>
        /// 驗證碼
        /// </summary>
        string PassCode;

        /// <summary>
        /// 建構式
        /// </summary>
        /// <param name="RequestJsonObj">提問訊息</param>
        public CreateCase(JsonObject RequestJsonObj)
        {
            // The object is kept by reference, so the PassCode entry added later shows up in the
            // caller's object too, and a second Start overwrites it.
            this.RequestJsonObj = RequestJsonObj;
        }

        public override string GetApiUrl()
        {
            return GetToken.GetBaseTMSSApiUrl() + "api/QuestionForm/CreateCase";
        }

        public override object GetData()
        {
            return ReturnObj;
        }

        public override async Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "Start");

            try
            {
                // Must run before GetRequestJsonObject, which reads this field.
                PassCode = await GetToken.GetPassCode();
                ReturnObj = await PostHttpResponseJsonObj(GetApiUrl(), "application/json", GetRequestJsonObject().Stringify(), 30);

                // The number is discarded; the call throws when ReturnCode is missing or not a
                // JSON number, which sends control to the catch block.
                ReturnObj.GetNamedNumber("ReturnCode");
            }
            catch (Exception e)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "CreateCase :" + e.Message + ", " + e.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                throw e;
            }
            // Outside the try, so a missing ReturnMsg throws here without reaching the file log.
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, ReturnObj.GetNamedString("ReturnMsg"));
        }

        JsonObject GetRequestJsonObject()
        {
            RequestJsonObj.SetNamedValue("PassCode", JsonValue.CreateStringValue(PassCode));

            return RequestJsonObj;
        }
    }
}
