/*
 * Uploads one file to a case on the same regional mailbox service that GetToken uses. The
 * constructor keeps the case id, file name and bytes; Start first obtains a pass code through
 * GetToken.GetPassCode, then posts the pass code, case id, name and Base64 content, strips
 * brackets from the reply and parses it into ReturnObj. A failed HTTP status or a ReturnCode of
 * "0" is logged and thrown; GetData returns the parsed reply.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using CydaVia.Params;
using Windows.Data.Json;
using System.Net.Http;
using CydaVia.Utils;
namespace CydaVia.Api.MDB
{
    public class UploadFile : BaseApi
    {
        private JsonObject ReturnObj;
        private const string ClassName = "UploadFile";
        int CaseId;
        /// <summary>
        /// Set only in Start; GetRequestJsonObject reads it, so the body must be built after
        /// GetPassCode returns.
        /// </summary>
        string PassCode;
        byte[] content;
        string OriginFileName;
        public UploadFile(int CaseId, string OriginFileName, byte[] content)
        {
            this.CaseId = CaseId;

            this.OriginFileName = OriginFileName;
            this.content = content;
        }

        public override string GetApiUrl()
        {
            return  GetToken.GetBaseTMSSApiUrl() + "api/QuestionForm/UploadFile";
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
                // Each Start runs a full GetToken round trip first; the result is null when the
                // token reply's code is not "1".
                PassCode = await GetToken.GetPassCode();
                HttpResponseMessage response = await HttpPost(new Uri(GetApiUrl(), UriKind.Absolute), "application/json", GetRequestJsonObject().Stringify(),15, true);
                MetroEventSource.Log.FunctionInner(ClassName, "Status Code " + response.StatusCode.ToString(), "Start");
                if (response.IsSuccessStatusCode)
                {
                   
                    byte[] StringBuffer = await response.Content.ReadAsByteArrayAsync();
                    string res = Encoding.UTF8.GetString(StringBuffer, 0, StringBuffer.Length);
                    // Same bracket stripping as GetToken.Start, turning "[{...}]" into "{...}"
                    // before parsing.
                    char[] trim = new char[] { '[', ' ', ']' };
                    res = res.Trim(trim); // remove "[" & "]"
                    ReturnObj = JsonObject.Parse(res);
                }
                else
                {
                    string StatusReason = await response.Content.ReadAsStringAsync();
                    MetroEventSource.Log.FunctionException("ExceptionExtensions", "throw a HttpResponseException", "", "Start");
                    throw new HttpResponseException(response.StatusCode, StatusReason);
                }
                // Only "0" counts as a rejected upload; other codes stay in ReturnObj for the
                // caller.
                if (ReturnObj.GetNamedString("ReturnCode") == "0")
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException();
                }
            }
            catch (Exception ex)
            {
                FileLogger3.WriteApiExceptionLog(ex, ClassName, "Start", 76);
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "Start");
                throw ex;
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Start");
        }

        private JsonObject GetRequestJsonObject()
        {
            var postData = new JsonObject();
            postData.SetNamedValue("PassCode", JsonValue.CreateStringValue(PassCode));
            postData.SetNamedValue("CaseId", JsonValue.CreateNumberValue(CaseId));
            postData.SetNamedValue("OriginFileName", JsonValue.CreateStringValue(OriginFileName));
            // Base64 grows the payload by a third, 3 bytes becoming 4 characters; a null content
            // array makes Convert.ToBase64String throw.
            postData.SetNamedValue("content", JsonValue.CreateStringValue(Convert.ToBase64String(content)));
            return postData;
        }

    }
}
