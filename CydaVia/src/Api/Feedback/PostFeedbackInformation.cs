/*
 * Posts a feedback case to the regional feedback service and keeps the JSON reply. A constructor
 * fills contentObject with the case fields or takes a prepared JsonObject. Start requires a
 * non-blank Email, builds Basic-auth headers and posts the envelope from GetBody. GetBody logs the
 * plain content, then wraps it encrypted under a fresh per-request id with the same "PPWrite" type
 * that PPAgreement uses. An "ok" Status in any letter case is stored for GetData. Other statuses,
 * and 500 replies whose body carries a Status, become IncorrectResponseStatusException; everything
 * else is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Windows.Data.Json;
using System.Net;
using Windows.Networking.Connectivity;
using Windows.System.UserProfile;
using CydaVia.Params.CountryParams;
using CydaVia.Utils;

namespace CydaVia.Api.Feedback
{
    public class PostFeedbackInformation : BaseApi
    {
        #region Definition
        private const string ClassName = "FeedbackHubSendMessage";
        private const string ApiSecret = @"YOUR_API_SECRET";
        private const string contentType = "application/json";
        private const string TrackID = "";
        private string authorizationUsername = "";
        private string authorizationPassword = "";
        /// <summary>
        /// Remains null until Start receives an "ok" reply.
        /// </summary>
        private JsonObject data;
        private JsonObject contentObject;
        bool isDebug;
        #endregion
        private PostFeedbackInformation()
        {
        }

        /// <summary>
        /// Stores jo by reference. It must hold a string Email key, or the check in Start throws
        /// before any request is made.
        /// </summary>
        public PostFeedbackInformation(JsonObject jo)
        {
            contentObject = jo;
        }

        /// <summary>
        /// Whitespace-only or null optional strings become empty strings. Email and Ssn are passed
        /// through unchanged, and Start later rejects a blank Email. Add is safe here only because
        /// contentObject is freshly created, since Add throws on a duplicate key.
        /// </summary>
        public PostFeedbackInformation(string email, string caseType, string caseData, int star,
            string clientTime, bool hasLogFile, long logSize, string logCheckSum, string trackID,
            string modelName, string callerName, string callerVersion, string serviceVersion, string osVersion, string lang, bool smode, bool isBriveriaId, string Ssn)
        {
            contentObject = new JsonObject();
            contentObject.Add("Email", JsonValue.CreateStringValue(email));
            contentObject.Add("CaseType", JsonValue.CreateStringValue(string.IsNullOrWhiteSpace(caseType) ? String.Empty : caseType));
            contentObject.Add("CaseData", JsonValue.CreateStringValue(string.IsNullOrWhiteSpace(caseData) ? String.Empty : caseData));
            contentObject.Add("Star", JsonValue.CreateNumberValue(star));
            contentObject.Add("ClientTime", JsonValue.CreateStringValue(string.IsNullOrWhiteSpace(clientTime) ? String.Empty : clientTime));
            contentObject.Add("HasLogFile", JsonValue.CreateBooleanValue(hasLogFile));
            contentObject.Add("LogSize", JsonValue.CreateNumberValue(logSize));
            contentObject.Add("LogChecksum", JsonValue.CreateStringValue(string.IsNullOrWhiteSpace(logCheckSum) ? String.Empty : logCheckSum));
            contentObject.Add("TrackID", JsonValue.CreateStringValue(string.IsNullOrWhiteSpace(trackID) ? String.Empty : trackID));
            contentObject.Add("ModelName", JsonValue.CreateStringValue(string.IsNullOrWhiteSpace(modelName) ? String.Empty : modelName));
            contentObject.Add("CallerName", JsonValue.CreateStringValue(string.IsNullOrWhiteSpace(callerName) ? String.Empty : callerName));
            contentObject.Add("CallerVersion", JsonValue.CreateStringValue(string.IsNullOrWhiteSpace(callerVersion) ? String.Empty : callerVersion));
            contentObject.Add("ServiceVersion", JsonValue.CreateStringValue(string.IsNullOrWhiteSpace(serviceVersion) ? String.Empty : serviceVersion));
            contentObject.Add("OSVersion", JsonValue.CreateStringValue(string.IsNullOrWhiteSpace(osVersion) ? String.Empty : osVersion));
            contentObject.Add("Lang", JsonValue.CreateStringValue(string.IsNullOrWhiteSpace(lang) ? String.Empty : lang));
            contentObject.Add("S_Mode", JsonValue.CreateBooleanValue(smode));
            contentObject.Add("IsASUSID", JsonValue.CreateBooleanValue(isBriveriaId));
            contentObject.Add("SSN", JsonValue.CreateStringValue(Ssn));
        }

        /// <summary>
        /// Chooses the fixed test endpoint when isDebug is true; otherwise it appends the path to
        /// the current region's base URL.
        /// </summary>
        public override string GetApiUrl()
        {
            string apiPath = string.Empty;

            if (this.isDebug)
            {
                apiPath = "https://feedback-test.example:17333/api/Feedback/PostFeedbackInformation";
            }
            else
            {
                apiPath = RegionCode.CurrentRegion.AscApiURL + "/Feedback/PostFeedbackInformation";
            }

            return apiPath;
        }

        /// <summary>
        /// Writes the unencrypted content to the debug log before encrypting it. Each call then
        /// uses a new GUID, so the Content and Data fields differ from one call to the next.
        /// </summary>
        private string GetBody()
        {
            FileLogger3.WriteApiDebugLog(ClassName, "Will send " + contentObject.ToString());

            string id = Guid.NewGuid().ToString("N");

            JsonObject content = new JsonObject();
            content.SetNamedValue("Type", JsonValue.CreateStringValue("PPWrite"));
            content.SetNamedValue("Content", JsonValue.CreateStringValue(FeedbackUtils.EncryptContent(Encoding.UTF8.GetBytes(contentObject.ToString()), id)));
            content.SetNamedValue("Data", JsonValue.CreateStringValue(FeedbackUtils.EncryptData(id)));
            return content.ToString();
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
                // A missing Email key makes GetNamedString throw, and that exception is handled by
                // the general catch like the blank case.
                if (string.IsNullOrWhiteSpace(contentObject.GetNamedString("Email")))
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException("Exception", "EMail empty");
                }

                KeyValuePair<string, string> pair = ApiUtility.GetApiSecret(ClassName, ApiSecret);
                authorizationUsername = pair.Key;
                authorizationPassword = pair.Value;

                // Basic auth encodes "username:password" in ISO-8859-1 and then Base64; for
                // example "user:pass" becomes "dXNlcjpwYXNz".
                Encoding enc = Encoding.GetEncoding("ISO-8859-1");

                // Convert the data to Base64 string before sending it.
                string asb64string = Convert.ToBase64String(enc.GetBytes(authorizationUsername + ":" + authorizationPassword));

                Dictionary<string, string> headerSet = new Dictionary<string, string>();
                headerSet["Content-Type"] = PostFeedbackInformation.contentType;
                headerSet["Authorization"] = "Basic " + asb64string;

                JsonObject jOb = await PostHttpResponseJsonObj(GetApiUrl(),
                    headerSet,
                    GetBody(), 15);

                // Lowercasing makes the check case-insensitive; a reply without Status throws
                // here.
                if (jOb.GetNamedString("Status").ToLower().Equals("ok"))
                {
                    data = jOb;
                }
                else
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException(jOb.GetNamedString("Status", ""), jOb.GetNamedString("Exception", ""));
                }
            }
            catch (WebException we)
            {
                FileLogger3.WriteApiExceptionLog(we, "FeedbackHubSendMessage WebException", "Start");
                MetroEventSource.Log.FunctionException(ClassName, we.Message, we.StackTrace, "Start");
                throw we;
            }
            catch (HttpResponseException wee)
            {
                JsonObject jOb = null;
                if ((System.Net.HttpStatusCode)wee.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    try
                    {
                        jOb = JsonObject.Parse(wee.Message);
                    }
                    catch (Exception e) { }
                }

                if (jOb != null && jOb.ContainsKey("Status"))
                {
                MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException(jOb.GetNamedString("Status", ""), jOb.GetNamedString("Exception", ""));
                }

                throw wee;
            }
            catch (Exception err)
            {
                FileLogger3.WriteApiExceptionLog(err, ClassName, "Start");
                MetroEventSource.Log.FunctionException(ClassName, err.Message, err.StackTrace, "Start");
                throw err;
            }

            // Reached only when the post succeeded and data was set.
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Start");
        }
    }
}
