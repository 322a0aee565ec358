/*
 * Uploads one file's bytes to an existing case. Start fetches a pass code, then
 * GetRequestJsonObject builds a fresh JSON body with PassCode, CaseId, OriginFileName and the
 * content as a Base64 string, posted as application/json rather than as a multipart form. The
 * parsed reply is kept for GetData; a ReturnCode of "0" counts as failure, and failures go to the
 * file log and event source before being rethrown.
 */
using System;
using System.Threading.Tasks;
using Windows.Data.Json;

namespace CydaVia.Api.MDB
{
    /// <summary>
    /// 上傳檔案
    /// </summary>
    public class UploadFile : BaseApi
    {
        /// <summary>
        /// 回傳的 JsonObject
        /// </summary>
        JsonObject ReturnObj;

        const string ClassName = "UploadFile";

        /// <summary>
        /// CaseId
        /// </summary>
        int CaseId;

        /// <summary>
        /// 執行此次 Api 所需的 PassCode
        /// </summary>
        string PassCode;

        /// <summary>
        /// 檔案內容
        /// </summary>

        byte[] content;

        /// <summary>
        /// 原始檔名
        /// </summary>
        string OriginFileName;

        /// <summary>
        /// 建構式
        /// </summary>
        /// <param name="CaseId">CaseId</param>
        /// <param name="OriginFileName">原始檔名</param>
        /// <param name="content">檔案內容</param>
        public UploadFile(int CaseId, string OriginFileName, byte[] content)
        {
            this.CaseId = CaseId;
            this.OriginFileName = OriginFileName;
            // The array is kept by reference and only encoded when Start runs, so changes the
            // caller makes before then are uploaded.
            this.content = content;
        }

        public override string GetApiUrl()
        {
            return GetToken.GetBaseTMSSApiUrl() + "api/QuestionForm/UploadFile";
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

                //直接丟例外
                if ((ReturnObj.GetNamedString("ReturnCode") == "0"))
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    // Caught by the catch below, so this failure reaches the event source twice
                    // and the file log once.
                    throw new IncorrectResponseStatusException();
                }
            }
            catch (Exception e)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "UploadFile :" + e.Message + ", " + e.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                throw e;
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Start");
        }

        JsonObject GetRequestJsonObject()
        {
            JsonObject ojb_detail = new JsonObject();

            ojb_detail.SetNamedValue("PassCode", JsonValue.CreateStringValue(PassCode));
            // CaseId becomes a JSON number; every int fits in a double exactly, so no precision is
            // lost.
            ojb_detail.SetNamedValue("CaseId", JsonValue.CreateNumberValue(CaseId));
            ojb_detail.SetNamedValue("OriginFileName", JsonValue.CreateStringValue(OriginFileName));
            // Base64 grows the payload by a third: a 3,000-byte file becomes a 4,000-character
            // string. A null content array throws ArgumentNullException here, inside Start's try.
            ojb_detail.SetNamedValue("content", JsonValue.CreateStringValue(Convert.ToBase64String(content)));

            return ojb_detail;
        }
    }
}
