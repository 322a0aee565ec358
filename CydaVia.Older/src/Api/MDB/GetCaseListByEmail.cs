/*
 * Asks the service for the list of cases tied to an email address. Start gets a pass code, posts a
 * new JSON body with PassCode and Email, and stores the parsed reply that GetData hands back;
 * GetData is null before Start gets a response. Errors are logged to the event source and
 * rethrown.
 */
using System;
using System.Threading.Tasks;
using Windows.Data.Json;

namespace CydaVia.Api.MDB
{
    /// <summary>
    /// GetCaseListByEmail
    /// </summary>
    public class GetCaseListByEmail : BaseApi
    {
        /// <summary>
        /// 回傳的JsonObject
        /// </summary>
        JsonObject ReturnObj;
        const string ClassName = "GetCaseListByEmail";

        /// <summary>
        /// 驗證碼
        /// </summary>
        string PassCode;

        /// <summary>
        /// 查詢的mail
        /// </summary>
        string Email;

        public override string GetApiUrl()
        {
            return GetToken.GetBaseTMSSApiUrl() + "api/QuestionForm/GetCaseListByEmail";
        }

        /// <summary>
        /// The address is sent unchanged; no format check or trimming happens here.
        /// </summary>
        public GetCaseListByEmail(string Email)
        {
            this.Email = Email;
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

                // Its only effect is a throw when ReturnCode is missing or not a number; the value
                // is not compared against any success code.
                ReturnObj.GetNamedNumber("ReturnCode");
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
            JsonObject RequestObj = new JsonObject();

            RequestObj.SetNamedValue("PassCode", JsonValue.CreateStringValue(PassCode));
            RequestObj.SetNamedValue("Email", JsonValue.CreateStringValue(Email));

            return RequestObj;
        }
    }
}
