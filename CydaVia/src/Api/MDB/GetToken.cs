/*
 * Requests a token from the current region's mailbox service and turns the reply into a pass code
 * for later calls. Start posts a body carrying the fixed aid, strips surrounding brackets from the
 * reply, parses it into ReturnObj and rejects a ReturnCode of "0"; GetData hands that object out.
 * GetPassCode runs a fresh instance through ApiUtility.GetResults, then hashes the app credentials
 * with the reply's ReturnMsg. The credentials sit in static fields, fetched only while AppID is
 * blank and then shared by every caller, UploadFile included.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Windows.Data.Json;
using CydaVia.Params;
using System.Security.Cryptography;
using System.Net.Http;

namespace CydaVia.Api.MDB
{
    public class GetToken : BaseApi
    {
        /// <summary>
        /// Parsed reply of the last Start or Startv1; null until one of them has parsed a
        /// successful response.
        /// </summary>
        private JsonObject ReturnObj;
        /// <summary>
        /// Filled by GetPassCode from ApiUtility.GetApiSecret and reused by all instances
        /// afterwards.
        /// </summary>
        private static string AppID = "";
        private static string ApiPW = "";
        private const string ClassName = "GetToken";
        public static bool isTest = false;

        /// <summary>
        /// Sent as aid in the request body and also appended to the end of every pass code.
        /// </summary>
        private const string glAid = "14";
        private const string ApiSecret = "API_SECRET_PLACEHOLDER";

        /// <summary>
        /// Used as a plain prefix by this class and UploadFile, so MailBoxURL must end with a slash
        /// for the routes to join correctly.
        /// </summary>
        public static string GetBaseTMSSApiUrl()
        {
            var CurrentRegion = CountryParams.RegionCode.CurrentRegion;
            return CurrentRegion.MailBoxURL;
        }

        public override string GetApiUrl()
        {
            return GetBaseTMSSApiUrl() + "api/Base/GetToken";
        }

        public override object GetData()
        {
            return ReturnObj;
        }
        private JsonObject GetRequestJsonObject()
        {
            var ReqObj = new JsonObject();
                   
            ReqObj.SetNamedValue("aid", JsonValue.CreateStringValue(glAid));
      
            return ReqObj;
        }
        public override async Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "Start");

            try
            {
                // by post
                    
                HttpResponseMessage response = await HttpPost(new Uri(GetApiUrl(), UriKind.Absolute), "application/json", GetRequestJsonObject().Stringify(),15, true);
                MetroEventSource.Log.FunctionInner(ClassName, "Status Code " + response.StatusCode.ToString(), "Start");
                if (response.IsSuccessStatusCode)
                {
                   
                    byte[] StringBuffer = await response.Content.ReadAsByteArrayAsync();
                    string res = Encoding.UTF8.GetString(StringBuffer, 0, StringBuffer.Length);
                    // Leading and trailing '[', space and ']' are removed, so a reply such as "[
                    // {...} ]" parses as a single object.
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
                // Only "0" is treated as failure here; GetNamedString throws if ReturnCode is
                // missing, and the catch below logs and rethrows that too.
                if (ReturnObj.GetNamedString("ReturnCode") == "0")
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException();
                }


            }
            catch (Exception ex)
            {
                // HTTP errors, a rejected ReturnCode and parse or network failures all end here,
                // are logged to file and event source, and are rethrown.
                Utils.FileLogger3.WriteApiExceptionLog(ex, ClassName, "Start", 90);
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "Start");
                throw ex;
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Start");
        }

        public async Task Startv1()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "Startv1");

            try
            {
                // Unlike Start, this sends an empty JSON object without the aid.
                ReturnObj = await PostHttpResponseJsonObj(this.GetApiUrl(), "application/json", "{}", 15); //use post

                if (ReturnObj.GetNamedString("ReturnCode") == "0")
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Startv1");
                    throw new IncorrectResponseStatusException();
                }

            }
            catch (Exception ex)
            {
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "Startv1");
                throw ex;
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Startv1");
        }

        public static async Task<string> GetPassCode()
        {
            try
            {
                var jsonobj = await ApiUtility.GetResults<JsonObject>(new GetToken());
                var statusCode = jsonobj.GetNamedString("ReturnCode");
                string message = jsonobj.GetNamedString("ReturnMsg");
                // Any other ReturnCode skips this block and the method returns null.
                if (statusCode == "1")
                {

                    if (string.IsNullOrWhiteSpace(AppID))
                    {
                        var Apikeys = ApiUtility.GetApiSecret(ClassName, ApiSecret);
                        AppID = Apikeys.Key;
                        ApiPW = Apikeys.Value;
                    }
                    // AppID, then ApiPW twice, then the server's ReturnMsg are hashed with MD5 and
                    // Base64-encoded; the 16-byte hash always yields 24 characters ending "==", so
                    // with glAid appended every pass code is 26 characters ending "==14".
                    byte[] passBytess = Encoding.UTF8.GetBytes(AppID + ApiPW + ApiPW + message);
               
                    string passCode = Convert.ToBase64String(MD5.Create().ComputeHash(passBytess)) + glAid;
                   
                    return passCode;
                }
            }
            catch (Exception ex)
            {
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "GetPassCode");
                throw ex;
            }

            return null;
        }
    }
}
