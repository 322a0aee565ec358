/*
 * Sends one question-form reply: Start gets a pass code, writes it into the caller's JSON object,
 * posts that object to the reply endpoint and keeps the JSON answer for GetData. An answer whose
 * ReturnCode is "0" is logged and raised as an error.
 */
using System;
using System.Threading.Tasks;
using Windows.Data.Json;
using CydaVia.Params;
using CydaVia.Utils;

namespace CydaVia.Api.MDB
{
    public class ReplyCase : BaseApi
    {
        private JsonObject ReturnObj;
        private JsonObject RequestOjb;
        private const string ClassName = "ReplyCase";

        private string PassCode;
        public ReplyCase(JsonObject requestOjb)
        {
            RequestOjb = requestOjb;
        }

        public override string GetApiUrl()
        {
            return GetToken.GetBaseTMSSApiUrl() + "api/QuestionForm/ReplyCase";
        }

        public override object GetData()
        {

            // Null until Start stores an answer; after a "0" failure it still holds that answer.
            return ReturnObj;

        }

        public override async Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "Start");
            try
            {
                // Must come first, because GetRequestJsonObject copies this value into the
                // request.
                PassCode = await GetToken.GetPassCode();
                
                ReturnObj = await PostHttpResponseJsonObj(GetApiUrl(), "application/json", GetRequestJsonObject().Stringify(),15);
                // GetNamedString throws when ReturnCode is missing or not a string; the catch logs
                // that and rethrows.
                if (ReturnObj.GetNamedString("ReturnCode") == "0")
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException();
                }
            }
            catch (Exception ex)
            {
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "Start");
                throw ex;
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Start");

        }

        private JsonObject GetRequestJsonObject()
        {

            // Adds or replaces PassCode on the caller's own object, so the caller sees it
            // afterwards.
            RequestOjb.SetNamedValue("PassCode", JsonValue.CreateStringValue(PassCode));
            return RequestOjb;
        }
    }
}
