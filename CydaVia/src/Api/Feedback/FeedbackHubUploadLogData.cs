/*
 * Uploads a log file for a feedback case as a multipart HTTP POST and keeps the server's JSON
 * reply. A caller builds it with a case ID and either the raw bytes or only a file path. Start
 * then fetches the Basic-auth credentials, reads the file from disk if no bytes were given, and
 * posts the bytes with a CaseID header. It keeps the reply only when its Status is exactly "OK".
 * Missing data, any other status and server errors are logged and thrown, so GetData holds a reply
 * only after Start finishes without throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Windows.Data.Json;
using System.Net;
using System.Diagnostics;
using CydaVia.Params.CountryParams;
using CydaVia.Utils;

namespace CydaVia.Api.Feedback
{
    public class FeedbackHubUploadLogData : BaseApi
    {
        private const string ClassName = "FeeebackHubUploadFile";
        private const string ApiSecret = @"YOUR_API_SECRET";
        private const string contentType = "multipart/form-data";

        /// <summary>
        /// The ID of case
        /// </summary>
        string CaseId;
        /// <summary>
        /// Upload file name
        /// </summary>
        string LogDataFileName;
        /// <summary>
        /// Upload data
        /// </summary>
        byte[] RawData;

        bool isDebug;

        /// <summary>
        /// Uses the fixed test endpoint when isDebug is true; otherwise it appends the upload path
        /// to the current region's base URL.
        /// </summary>
        public override string GetApiUrl()
        {
            string apiPath = string.Empty;

            if (this.isDebug)
            {
                apiPath = "https://feedback-test.example:17333/api/Feedback/UploadLogData";
            }
            else
            {
                apiPath = RegionCode.CurrentRegion.AscApiURL + "/Feedback/UploadLogData";
            }

            return apiPath;
        }


        string authorizationUsername = "";
        string authorizationPassword = "";
        /// <summary>
        /// Starts as an empty object, so GetData before a successful Start returns an empty
        /// JsonObject rather than null.
        /// </summary>
        JsonObject data = new JsonObject();

        public FeedbackHubUploadLogData(string caseId, byte[] postData, string fileName)
        {
            this.CaseId = caseId;
            this.RawData = postData;
            this.LogDataFileName = fileName;
        }

        /// <summary>
        /// With no bytes supplied, Start loads the content from the file at fileName.
        /// </summary>
        public FeedbackHubUploadLogData(string caseId, string fileName)
        {
            this.CaseId = caseId;
            this.LogDataFileName = fileName;
            this.RawData = null;
        }

        public override object GetData()
        {
            return data;
        }

        public override async Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "Start");

            try
            {
                KeyValuePair<string, string> pair = ApiUtility.GetApiSecret(ClassName, ApiSecret);
                authorizationUsername = pair.Key;
                authorizationPassword = pair.Value;


                // The file is read only when no bytes were passed and the path is not blank. A
                // missing file leaves RawData null, which ends in the INVALID_INPUT exception
                // below.
                if (this.RawData == null && !string.IsNullOrWhiteSpace(LogDataFileName))
                {
                	if (System.IO.File.Exists(LogDataFileName))
                	{
                    	this.RawData = System.IO.File.ReadAllBytes(LogDataFileName);
                	}
                }

                if (this.RawData != null)
                {
                    // Basic auth encodes "username:password" in ISO-8859-1 before Base64; for
                    // example "user:pass" becomes "dXNlcjpwYXNz".
                    Encoding enc = Encoding.GetEncoding("ISO-8859-1");

                    // Convert the data to Base64 string before sending it.
                    string asb64string = Convert.ToBase64String(enc.GetBytes(authorizationUsername + ":" + authorizationPassword));

                    Dictionary<string, string> headerSet = new Dictionary<string, string>();
                    headerSet["CaseID"] = CaseId;
                    headerSet["Authorization"] = "Basic " + asb64string;

                    MetroEventSource.Log.FunctionInner(ClassName, "Upload file begin", "Start");
                    JsonObject jOb = await PostHttpMultipartUploadResponseJsonObject(GetApiUrl(),headerSet, this.LogDataFileName, this.RawData, 60);
                    MetroEventSource.Log.FunctionInner(ClassName, "Upload file end", "Start");


                    // GetNamedString without a default throws if the reply has no Status key, and
                    // that exception goes to the general catch below.
                    string retStatus = jOb.GetNamedString("Status");
                    // The comparison is case-sensitive, so "ok" counts as a failure here.
                    if (retStatus == "OK")
                    {
                        data = jOb;
                    }
                    else
                    {
                        MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", retStatus, "Start");
                        throw new IncorrectResponseStatusException(retStatus, jOb.GetNamedString("Exception", ""));
                    }
                }
                else
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "Input error", "Start");
                    throw new IncorrectResponseStatusException("INVALID_INPUT", "No data to upload");
                }
            }
            catch (HttpResponseException hre)
            {
                // On a 500 response the exception message is parsed as the server's JSON body.
                // Both branches throw IncorrectResponseStatusException with that body's Status and
                // Exception fields and differ only in the log text.
                if ((System.Net.HttpStatusCode)hre.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    try
                    {
                        JsonObject jOb = JsonObject.Parse(hre.Message);
                        string retStatus = jOb.GetNamedString("Status");
                        if (retStatus == "EXCEPTION_ERROR" || retStatus == "INCORRECT_UPLOAD_FILE")
                        {
                            MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", retStatus, "Start");
                            throw new IncorrectResponseStatusException(retStatus, jOb.GetNamedString("Exception", ""));
                        }
                        else
                        {
                            MetroEventSource.Log.FunctionException(ClassName, "throw an Exception", retStatus, "Start");
                            throw new IncorrectResponseStatusException(retStatus, jOb.GetNamedString("Exception", ""));
                        }
                    }
                    catch (Exception e) 
                    {
                        FileLogger3.WriteApiExceptionLog(e, ClassName, "Start");
                        throw e;
                    }
                }
                else
                {
                    // Other HTTP status codes are logged and rethrown with `throw;`, which keeps
                    // the original stack trace.
                    FileLogger3.WriteApiExceptionLog(hre, ClassName, "Start");
                    throw;
                }
            }
            catch (Exception err)
            {
                MetroEventSource.Log.FunctionException(ClassName, err.Message, err.StackTrace, "Start");
                FileLogger3.WriteApiExceptionLog(err, ClassName, "Start");
                throw err;
            }

            // The exit log entry is written only when Start completes without throwing.
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Start");
        }
    }
}
