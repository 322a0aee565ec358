/*
 * Sends a user's agreement record to the feedback service as an encrypted JSON POST and keeps the
 * reply. The constructors fill contentObject with the record's fields or take a prepared
 * JsonObject. Start checks that Cusid or SSN is present, builds Basic-auth headers and posts the
 * body from GetBody. GetBody wraps contentObject in an envelope: Content holds the encrypted
 * record and Data holds a fresh per-request id, also encrypted. A reply whose Status is "ok" in
 * any letter case is kept for GetData; otherwise Start logs and throws, and GetData stays null.
 */
using CydaVia.Params.CountryParams;
using CydaVia.Utils;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Windows.Data.Json;
using Win32Utils;

namespace CydaVia.Api.Feedback
{
    public class PPAgreement : BaseApi
    {
        private const string ClassName = "PPAgreement";
        private const string contentType = "application/json";
        private const string ApiSecret = @"YOUR_API_SECRET";
        private const string URL_TEST = "https://feedback-test.example:17333/api/PostPPAgreement";

        /// <summary>
        /// Builds the endpoint from the current region's base URL.
        /// </summary>
        public override string GetApiUrl()
        {
            return RegionCode.CurrentRegion.AscApiURL + "/PostPPAgreement";
        }
        JsonObject contentObject = new JsonObject();
        /// <summary>
        /// Stays null until Start receives an "ok" reply.
        /// </summary>
        private JsonObject data;
        string authorizationUsername = "";
        string authorizationPassword = "";

        /// <summary>
        /// Null strings become empty strings so every key exists as a string, and the
        /// GetNamedString calls in Start cannot fail on Cusid or SSN. legalAgeAgreement is sent as
        /// a JSON number.
        /// </summary>
        public PPAgreement(string Cusid, string SSN, string PPType, bool agreement, string localtime, string trackID, string callerName, string callerVersion, int legalAgeAgreement)
        {
            contentObject.SetNamedValue("Cusid", JsonValue.CreateStringValue(Cusid == null ? string.Empty : Cusid));
            contentObject.SetNamedValue("SSN", JsonValue.CreateStringValue(SSN == null ? string.Empty : SSN));
            contentObject.SetNamedValue("PPType", JsonValue.CreateStringValue(PPType == null ? string.Empty : PPType));
            contentObject.SetNamedValue("Agreement", JsonValue.CreateBooleanValue(agreement));
            contentObject.SetNamedValue("LocalTime", JsonValue.CreateStringValue(localtime == null ? string.Empty : localtime));
            contentObject.SetNamedValue("TrackID", JsonValue.CreateStringValue(trackID == null ? string.Empty : trackID));
            contentObject.SetNamedValue("CallerName", JsonValue.CreateStringValue(callerName == null ? string.Empty : callerName));
            contentObject.SetNamedValue("CallerVersion", JsonValue.CreateStringValue(callerVersion == null ? string.Empty : callerVersion));
            contentObject.SetNamedValue("LegalAgeAgreement", JsonValue.CreateNumberValue(legalAgeAgreement));
        }

        /// <summary>
        /// Builds the same record, but TrackID and CallerName are fixed values and CallerVersion
        /// comes from the running app's version.
        /// </summary>
        public PPAgreement(string Cusid, string SSN, string PPType, bool agreement, string localtime, int legalAgeAgreement)
        {
            contentObject.SetNamedValue("Cusid", JsonValue.CreateStringValue(Cusid == null ? string.Empty : Cusid));
            contentObject.SetNamedValue("SSN", JsonValue.CreateStringValue(SSN == null ? string.Empty : SSN));
            contentObject.SetNamedValue("PPType", JsonValue.CreateStringValue(PPType == null ? string.Empty : PPType));
            contentObject.SetNamedValue("Agreement", JsonValue.CreateBooleanValue(agreement));
            contentObject.SetNamedValue("LocalTime", JsonValue.CreateStringValue(localtime == null ? string.Empty : localtime));
            contentObject.SetNamedValue("TrackID", JsonValue.CreateStringValue("YOUR_TRACK_ID"));
            contentObject.SetNamedValue("CallerName", JsonValue.CreateStringValue("TaldeNo"));
            contentObject.SetNamedValue("CallerVersion", JsonValue.CreateStringValue(MiscUtils.GetUwpVersion()));
            contentObject.SetNamedValue("LegalAgeAgreement", JsonValue.CreateNumberValue(legalAgeAgreement));
        }

        /// <summary>
        /// Stores jo by reference, so later changes to jo appear in the sent body. jo must contain
        /// string Cusid and SSN keys, or GetNamedString in Start throws.
        /// </summary>
        public PPAgreement(JsonObject jo)
        {
            contentObject = jo;
        }

        /// <summary>
        /// Fills sample values with LocalTime as the current UTC time in "yyyy-MM-dd HH:mm:ss". It
        /// does not set LegalAgeAgreement.
        /// </summary>
        public PPAgreement()
        {
            contentObject.SetNamedValue("Cusid", JsonValue.CreateStringValue("SampleUserTest"));
            contentObject.SetNamedValue("SSN", JsonValue.CreateStringValue(""));
            contentObject.SetNamedValue("PPType", JsonValue.CreateStringValue("PPTest000001"));
            contentObject.SetNamedValue("Agreement", JsonValue.CreateBooleanValue(true));
            contentObject.SetNamedValue("LocalTime", JsonValue.CreateStringValue(DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss")));
            contentObject.SetNamedValue("TrackID", JsonValue.CreateStringValue("YOUR_TRACK_ID"));
            contentObject.SetNamedValue("CallerName", JsonValue.CreateStringValue("TestCaller"));
            contentObject.SetNamedValue("CallerVersion", JsonValue.CreateStringValue("v0.0.0.1"));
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
                // Rejects the record only when both identifiers are blank; for example, Cusid ""
                // with SSN "123" passes. The exception is thrown inside the try, so the general
                // catch logs it again before rethrowing.
                if (string.IsNullOrWhiteSpace(contentObject.GetNamedString("Cusid")) && string.IsNullOrWhiteSpace(contentObject.GetNamedString("SSN")))
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException("Exception", "Cusid & SSN empty");
                }

                KeyValuePair<string, string> pair = ApiUtility.GetApiSecret(ClassName, ApiSecret);
                authorizationUsername = pair.Key;
                authorizationPassword = pair.Value;

                // Convert the data to Base64 string before sending it.
                string asb64string = Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(authorizationUsername + ":" + authorizationPassword));

                Dictionary<string, string> headerSet = new Dictionary<string, string>();
                headerSet["Content-Type"] = PPAgreement.contentType;
                headerSet["Authorization"] = "Basic " + asb64string;

                JsonObject jOb = await PostHttpResponseJsonObj(GetApiUrl(), headerSet, GetBody(), 15);

                // Status is lowercased before comparing, so "OK" and "Ok" both succeed. A reply
                // without a Status key throws here.
                if (jOb.GetNamedString("Status").ToLower().Equals("ok"))
                {
                    data = jOb;
                }
                else
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    // The defaulted GetNamedString calls keep a reply that lacks Status or
                    // Exception from throwing a second, unrelated error.
                    throw new IncorrectResponseStatusException(jOb.GetNamedString("Status", ""), jOb.GetNamedString("Exception", ""));
                }
            }
            catch (WebException we)
            {
                FileLogger3.WriteApiExceptionLog(we, "PPAgreement WebException", "Start");
                MetroEventSource.Log.FunctionException(ClassName, we.Message, we.StackTrace, "Start");
                throw we;
            }
            catch (Exception err)
            {
                FileLogger3.WriteApiExceptionLog(err, ClassName, "Start");
                MetroEventSource.Log.FunctionException(ClassName, err.Message, err.StackTrace, "Start");
                throw err;
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Start");
        }

        /// <summary>
        /// Each call makes a new 32-character hex GUID ("N" format has no hyphens), so two calls
        /// never produce the same body. The serialized contentObject is UTF-8 encoded and passed
        /// with that id to EncryptContent. The id itself goes, through EncryptData, into the Data
        /// field.
        /// </summary>
        private string GetBody()
        {
            string id = Guid.NewGuid().ToString("N");

            JsonObject content = new JsonObject();
            content.SetNamedValue("Type", JsonValue.CreateStringValue("PPWrite"));
            content.SetNamedValue("Content", JsonValue.CreateStringValue(FeedbackUtils.EncryptContent(Encoding.UTF8.GetBytes(contentObject.ToString()), id)));
            content.SetNamedValue("Data", JsonValue.CreateStringValue(FeedbackUtils.EncryptData(id)));
            return content.ToString();
        }
    }
}
