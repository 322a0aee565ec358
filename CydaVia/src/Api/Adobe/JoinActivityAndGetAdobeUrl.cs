/*
 * Sends a SOAP request that enrolls a serial number and customer in an activity and, on success,
 * keeps the returned redemption URL for GetData to hand back. The constructor stores the five
 * request values and loads ApiId and ApiKey through ApiUtility.GetApiSecret. Start checks the
 * required values, fills the body template with GetBody, posts it to the region's event-site
 * endpoint through _PostHttpResponseJsonObj, and reads the success flag from the parsed reply.
 * Start must finish before GetData is useful: GetData returns an empty string until a successful
 * reply sets Url. Every failure in Start is logged and rethrown to the caller.
 */
using CydaVia.Params;
using CydaVia.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Windows.Data.Json;

namespace CydaVia.Api.Adobe
{
    public class JoinActivityAndGetAdobeUrl : BaseApi
    {
        private const string ClassName = "JoinActivityAndGetAdobeUrl";

        private const string ApiSecret = "YOUR_API_SECRET";
        private string ApiId = "";
        private string ApiKey = "";

        string Sn = string.Empty;
        string Activity_Id = string.Empty;
        string Country = string.Empty;
        string CusId = string.Empty;
        string EMail = string.Empty;

        /// <summary>
        /// Stays empty unless Start receives success true; GetData returns it as is.
        /// </summary>
        string Url = string.Empty;

        public JoinActivityAndGetAdobeUrl(string sn, string activity_id, string country, string cusid, string email)
        {
            Sn = sn;
            Activity_Id = activity_id;
            Country = country;
            CusId = cusid;
            EMail = email;

            // The pair's Key becomes ApiId and its Value becomes ApiKey; both fill the first two
            // slots of the body template.
            var idAndKey = ApiUtility.GetApiSecret(ClassName, ApiSecret);
            ApiId = idAndKey.Key;
            ApiKey = idAndKey.Value;
        }
        public override string GetApiUrl()
        {
            // The URL is read each time it is called, and Start calls it, so the endpoint follows
            // the region that is current when Start runs rather than when the object was
            // constructed.
            return (CountryParams.RegionCode.CurrentRegion.EventSiteApiURL+ "/WebService.asmx?op=JoinActivityAndGetAdobeUrl");
        }

        private string GetBody()
        {
            // The template fetched by key is filled positionally: argument index 0 is ApiId, 1
            // ApiKey, 2 Sn, 3 Activity_Id, 4 Country, 5 CusId and 6 EMail, so reordering these
            // arguments changes which value lands in each placeholder of the template.
            return string.Format(URLGetter.GetURL("URL_JoinActivityAndGetAdobeUrlBody"),
                ApiId,
                ApiKey,
                Sn,
                Activity_Id,
                Country,
                CusId,
                EMail);
        }

        public override object GetData()
        {
            return Url;
        }

        /// <summary>
        /// Posts body to urlPath and turns a success reply into the first object of a JSON array.
        /// The reply bytes are decoded as UTF-8, everything from the XML declaration onward is cut
        /// off, and the rest must parse as a JSON array holding at least one object, or Parse or
        /// GetObjectAt throws. A non-success status raises HttpResponseException carrying the
        /// status and the body text; every exception is logged under this method's name and
        /// rethrown. Start passes a 30-second timeout in place of the 15-second default.
        /// </summary>
        protected async Task<JsonObject> _PostHttpResponseJsonObj(string urlPath,
                                               Dictionary<string, string> headParams,
                                               string body,
                                               int timeout = 15)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "_PostHttpResponseJsonObj");
            try
            {
                var response = await HttpPost(new Uri(urlPath, UriKind.Absolute), headParams, body, timeout, true);
                MetroEventSource.Log.FunctionInner(ClassName, "Status Code " + response.StatusCode.ToString(), "_PostHttpResponseJsonObj");
                if (response.IsSuccessStatusCode)
                {
                    var bytes = await response.Content.ReadAsByteArrayAsync();
                    string jsonString = Encoding.UTF8.GetString(bytes, 0, bytes.Length);

                    MetroEventSource.Log.FunctionInner(ClassName, jsonString, "_PostHttpResponseJsonObj");
                    MetroEventSource.Log.FunctionReturn(ClassName, 0, "_PostHttpResponseJsonObj");

                    //adobe XML using "<?xml version="1.0" encoding="utf-8"?>" for header，declaration must locate in the line #1, so we need to remove this after json string
                    int index = jsonString.IndexOf("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                    // Example: a reply of "[{...}]" followed by the declaration keeps only
                    // "[{...}]". With no declaration, index is -1 and the string is parsed whole.
                    if (index != -1) jsonString = jsonString.Substring(0, index);

                    // Only the first element of the array is returned; any further elements are
                    // ignored.
                    return JsonArray.Parse(jsonString).GetObjectAt(0);
                }

                var responseString = await response.Content.ReadAsStringAsync();
                MetroEventSource.Log.FunctionException("ExceptionExtensions", "throw a HttpResponseException", "", "_PostHttpResponseJsonObj");
                throw new HttpResponseException(response.StatusCode, responseString);
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "_PostHttpResponseJsonObj");
                MetroEventSource.Log.FunctionReturn(ClassName, 1, "_PostHttpResponseJsonObj");
                throw e;
            }
        }

        public override async Task Start()
        {
            try
            {
                // Only Sn, Activity_Id and CusId decide whether the request is sent; Country and
                // EMail may be blank and are then sent blank.
                if (
                    !string.IsNullOrWhiteSpace(Sn)
                    && !string.IsNullOrWhiteSpace(Activity_Id)
                    && !string.IsNullOrWhiteSpace(CusId)
                   )
                {
                    var headParams = new Dictionary<string, string>();
                    // The SOAP 1.2 media type is sent as the request's content type.
                    headParams["Content-Type"] = "application/soap+xml";
                    string body = GetBody();

                    FileLogger3.WriteApiLog($"Will send {Activity_Id}", ClassName);
                    FileLogger3.WriteApiDebugLog("body length: " + body.Length, "Start");

                    var objGet = await _PostHttpResponseJsonObj(GetApiUrl(), headParams, body, 30);
                    FileLogger3.WriteApiDebugLog("Get: " + objGet.ToString(), ClassName);

                    // The reply must carry a boolean "success"; when it is missing, the lookup
                    // fails and Start ends in the general catch below.
                    bool isSuccess = objGet.GetNamedBoolean("success");
                    FileLogger3.WriteApiLog(string.Format("Success: {0}", isSuccess), "Start");

                    if (isSuccess)
                    {
                        Url = objGet.GetNamedString("redemptionUrl");
                        FileLogger3.WriteApiLog("Success", ClassName);

                        return;
                    }
                    else
                    {

                        string msg = objGet.GetNamedString("errorMessage");
                        FileLogger3.WriteApiLog("Incorrect : " + msg, "Start");
                        // errorTitle becomes the exception's first argument and errorMessage its
                        // second.
                        throw new IncorrectResponseStatusException(objGet.GetNamedString("errorTitle"), msg);
                    }

                }

                List<string> errorMsg = new List<string>();

                if (string.IsNullOrWhiteSpace(Activity_Id))
                {
                    errorMsg.Add("Acitvity_Id");
                }

                if (string.IsNullOrWhiteSpace(CusId))
                {
                    errorMsg.Add("CusId");
                }

                if (string.IsNullOrWhiteSpace(EMail))
                {
                    errorMsg.Add("EMail");
                }

                // Example: Sn "A1" with blank CusId and EMail gives "Parameter erro:
                // [A1],CusId,EMail"; when only Sn is blank the list stays empty and the message is
                // "Parameter erro: []".
                string error = "Parameter erro: [" + Sn + "]";
                if (errorMsg.Count > 0)
                {
                    error = error + "," + string.Join(",", errorMsg.ToArray());
                }

                // "False" takes the title slot that errorTitle fills for a failed reply.
                throw new IncorrectResponseStatusException("False", error);
            }
            catch (HttpResponseException hre)
            {
                // The catches run from the most specific type to Exception, so each kind is logged
                // with its own label before being rethrown.
                FileLogger3.WriteApiExceptionLog(hre, "JoinActivityAndGetAdobeUrl HRE", "Start");
                throw hre;
            }
            catch (IncorrectResponseStatusException incorrect)
            {
                FileLogger3.WriteApiExceptionLog(incorrect, "JoinActivityAndGetAdobeUrl incorrect", "Start");
                throw incorrect;
            }
            catch (Exception e)
            {
                FileLogger3.WriteApiExceptionLog(e, "JoinActivityAndGetAdobeUrl error", "Start");
                throw e;
            }
        }

        /// <summary>
        /// The fields mirror the reply keys that Start reads: success, redemptionUrl, errorMessage
        /// and errorTitle.
        /// </summary>
        class JoinActivityResult
        {
            public bool success;
            public string redemptionUrl;
            public string errorMessage;
            public string errorTitle;
        }
    }
}
