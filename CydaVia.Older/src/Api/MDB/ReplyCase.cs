/*
 * Posts a reply to an existing case. The caller supplies the reply as a JsonObject; Start fetches
 * a pass code, adds it to that same object, posts it and keeps the parsed response for GetData. A
 * ReturnCode of "0" is treated as failure, and every exception inside the try is logged to the
 * event source and rethrown.
 */
using System;
using System.Threading.Tasks;
using Windows.Data.Json;

namespace CydaVia.Api.MDB
{
    /// <summary>
    /// 提問回覆
    /// </summary>
    public class ReplyCase : BaseApi
    {
        /// <summary>
        /// 回傳的 JsonObject
        /// </summary>
        JsonObject ReturnObj;

        /// <summary>
        /// 上傳的 JsonObj
        /// </summary>
        JsonObject RequestOjb;

        const string ClassName = "ReplyCase";

        /// <summary>
        /// 驗證碼
        /// </summary>
        string PassCode;

        /// <summary>
        /// 建構式
        /// </summary>
        /// <param name="requestOjb">上傳的ｊｓｏｎｏｂｊ</param>
        public ReplyCase(JsonObject requestOjb)
        {
            // Held by reference, so the caller's object gains a PassCode entry once Start runs,
            // and a second Start overwrites it.
            RequestOjb = requestOjb;
        }

        public override string GetApiUrl()
        {
            return GetToken.GetBaseTMSSApiUrl() + "api/QuestionForm/ReplyCase";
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
                PassCode = await GetToken.GetPassCode();
                ReturnObj = await PostHttpResponseJsonObj(GetApiUrl(), "application/json", GetRequestJsonObject().Stringify(), 30);

                //失敗
                if ((ReturnObj.GetNamedString("ReturnCode") == "0"))
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    // Thrown inside the try, so the catch logs it again before rethrowing;
                    // ReturnObj still holds the failure response for GetData.
                    throw new IncorrectResponseStatusException();
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                throw e;
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Start");
        }

        JsonObject GetRequestJsonObject()
        {
            // Depends on the pass code fetched at the top of Start.
            RequestOjb.SetNamedValue("PassCode", JsonValue.CreateStringValue(PassCode));

            return RequestOjb;
        }
    }
}
