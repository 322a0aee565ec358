/*
 * Fetches an access token from a remote token service and keeps it for GetData. The constructor
 * lets CnWepHelper.ResetTokenApi set the app id and key. Start then posts a JSON head and body and
 * checks the reply's head errorCode: when it is blank, Start stores body.accessToken in Token;
 * otherwise it raises IncorrectResponseStatusException with transMessage.
 */
using CydaVia.Utils;
using System;
using System.Threading.Tasks;
using Windows.Data.Json;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.Web.Http;
using Windows.Web.Http.Headers;
using Windows.Web.Http.Filters;

namespace CydaVia.Api.WarrantyExtend
{
    public class CnWepToken : BaseApi
    {
        private const string ClassName = "CnWepToken";
        private const string ContentType = "application/json; charset=utf-8";
        /// <summary>
        /// Passed by ref to CnWepHelper.ResetTokenApi in the constructor, so the request carries
        /// whatever values that call leaves here.
        /// </summary>
        private string AppId = "YOUR_APP_ID";
        private string AppKey = "YOUR_APP_KEY";
        /// <summary>
        /// Stays empty until Start succeeds. GetData returns it typed as object.
        /// </summary>
        private string Token = "";

        public CnWepToken() {
            CnWepHelper.ResetTokenApi(ref AppId, ref AppKey);
        }

        public override string GetApiUrl()
        {
            // CnWepHelper.Debug, read on every call, picks the test endpoint over the live one.
            if (CnWepHelper.Debug)
                return "https://token-uat.example/common/api/v1.0/security/gettoken";
            else
                return "https://token.example/common/api/v1.0/security/gettoken";
        }
        public override object GetData()
        {
            return Token;
        }
        public async override Task Start()
        {
            FileLogger3.WriteApiDebugLog($"In", "Start");
            try
            {
                JsonObject bodyObj = GetBody();
                JsonObject responseFullObj = await PostHttpResponseJsonObj(GetApiUrl(), ContentType, bodyObj.ToString());
                // Only the head parts are logged, so the body holding appid and appkey is not
                // written to the log.
                FileLogger3.WriteApiDebugLog("Request: " + bodyObj.GetNamedObject("head").ToString(), "Start");
                FileLogger3.WriteApiDebugLog("Response: " + responseFullObj.GetNamedObject("head").ToString(), "Start");
                // GetNamedObject and GetNamedString throw when a key is missing, so a reply
                // without head, body or errorCode ends in the catch block rather than in an empty
                // token.
                JsonObject responseHeadObj = responseFullObj.GetNamedObject("head");
                JsonObject responseBodyObj = responseFullObj.GetNamedObject("body");
                string errorCode = responseHeadObj.GetNamedString("errorCode");
                if (string.IsNullOrWhiteSpace(errorCode))
                {
                    Token = responseBodyObj.GetNamedString("accessToken");
                }
                else
                {
                    string transMessage = responseHeadObj.GetNamedString("transMessage");
                    throw new IncorrectResponseStatusException(errorCode, transMessage);
                }

            }
            catch (Exception ex)
            {
                FileLogger3.WriteApiExceptionLog(ex, $"Exception", "Start");
                throw ex;
            }
            FileLogger3.WriteApiDebugLog($"Out", "Start");
        }

        private JsonObject GetBody()
        {
            // The head's transCode and transId are constant strings. Only the body's appid and
            // appkey vary.
            return new JsonObject
                 {
                    {
                        "head",new JsonObject{
                            {"transCode",JsonValue.CreateStringValue("A1001")},
                            {"transId",JsonValue.CreateStringValue("201806110000000001")},
                        }
                    },
                    {
                        "body",new JsonObject{
                            {"appid",JsonValue.CreateStringValue(AppId)},
                            {"appkey",JsonValue.CreateStringValue(AppKey)}
                        }
                    },
                };
        }

    }
}
