/*
 * Looks up one case's detail by its case number. Start gets a pass code from GetToken, builds a
 * new request holding PassCode and CaseNO, posts it to the QuestionForm endpoint and stores the
 * parsed reply that GetData returns. GetData gives null until Start has received a response.
 * Failures are logged to the event source only, then rethrown.
 */
using System;
using System.Threading.Tasks;
using Windows.Data.Json;

namespace CydaVia.Api.MDB
{
    /// <summary>
    /// GetCaseDetailByCaseNo
    /// </summary>
    public class GetCaseDetailByCaseNO : BaseApi
    {
        /// <summary>
        /// 回傳的JsonObject
        /// </summary>
        JsonObject ReturnObj;
        const string ClassName = "GetCaseDetailByCaseNO";

        /// <summary>
        /// 驗證碼
        /// </summary>
        string PassCode;

        /// <summary>
        /// 查詢的Case編號
        /// </summary>
        string CaseNO;

        public override string GetApiUrl()
        {
            return GetToken.GetBaseTMSSApiUrl() + "api/QuestionForm/GetCaseDetailByCaseNO";
        }

        public GetCaseDetailByCaseNO(string CaseNO)
        {
            this.CaseNO = CaseNO;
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

                // Only checks that ReturnCode is present as a number; the value itself is not
                // used, and a throw here leaves ReturnObj already set to the response.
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
            RequestObj.SetNamedValue("CaseNO", JsonValue.CreateStringValue(CaseNO));

            return RequestObj;
        }
    }
}
