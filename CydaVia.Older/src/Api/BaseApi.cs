/*
 * Sends HTTP requests for API subclasses and turns the replies into Windows JsonObject, Newtonsoft
 * JObject, XElement or plain text. Subclasses implement Start, GetApiUrl and GetData, and call the
 * protected helpers. Those helpers go through HttpGet or HttpPost, except the multipart upload,
 * which builds its own request. Each request gets a fresh client from GetClient, has caller
 * headers applied by AddHeaders, and is cancelled after a timeout given in seconds. Successful
 * bodies are decoded as UTF-8, logged through MetroEventSource and parsed; a non-success status
 * becomes HttpResponseException carrying the body, and the reply-reading helpers log any exception
 * before rethrowing it. The only shared state is static credential strings, and MSGSetting.isDev
 * chooses which message app id and key pair is used.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json.Linq;
using Windows.Data.Json;
using Windows.Foundation;

namespace CydaVia.Api
{
    public abstract class BaseApi
    {
        /// <summary>
        /// Source label passed to every MetroEventSource call in this class, except the non-success
        /// status lines, which log under "ExceptionExtensions".
        /// </summary>
        private const string className = "BaseApi";

        /// <summary>
        /// Default timeout in seconds for every request helper that takes a timeout parameter; it
        /// becomes the CancellationTokenSource delay for the request.
        /// </summary>
        protected const int NormalTimeoutSec = 30;
        /// <summary>
        /// Shorter timeout in seconds that a subclass can pass as the timeout argument; no helper
        /// here uses it by default.
        /// </summary>
        protected const int MessageCenterTimeoutSec = 10;

        //msgAppId
        private static string AppID = "YOUR_MSG_APP_ID";
        //msgAppKey
        private static string AppKey = "YOUR_MSG_APP_KEY";

        //msgAppIdTest
        private static string TestAppID = "YOUR_TEST_MSG_APP_ID";
        //msgAppKeyTest
        private static string TestAppKey = "YOUR_TEST_MSG_APP_KEY";

        /// <summary>
        /// 呼叫者帳號
        /// </summary>
        protected static string CallerID = "YOUR_CALLER_ID";

        /// <summary>
        /// 呼叫者密碼
        /// </summary>
        protected static string CallerPW = "YOUR_CALLER_PASSWORD";

        /// <summary>
        /// 活動資訊Api
        /// </summary>
        protected static string MarketEventApiId = "YOUR_MARKET_EVENT_API_ID";

        /// <summary>
        /// 活動資訊密碼
        /// </summary>
        protected static string MarketEventApiKey = "YOUR_MARKET_EVENT_API_KEY";

        /// <summary>
        /// Nothing in this class calls Start, GetApiUrl or GetData, so any order among them is set
        /// by the subclass.
        /// </summary>
        public abstract Task Start();

        /// <summary>
        /// 用來取得api url
        /// </summary>
        /// <returns></returns>
        public abstract string GetApiUrl();

        /// <summary>
        /// 取得回傳結果
        /// </summary>
        /// <returns></returns>
        public abstract object GetData();

        /// <summary>
        /// use TestAppID if is dev。
        /// use AppID if is release。
        /// </summary>
        /// <returns></returns>
        protected string GetMsgAppId()
        {
            // The flag is read on every call, so a change to MSGSetting.isDev takes effect on the
            // next request; GetMsgAppKey checks the same flag, so the id and key returned always
            // come from the same pair.
            return MSGSetting.isDev ? TestAppID : AppID;
        }

        /// <summary>
        /// use TestAppKey if is dev。
        /// use AppKey if is release。
        /// </summary>
        /// <returns></returns>
        protected string GetMsgAppKey()
        {
            return MSGSetting.isDev ? TestAppKey : AppKey;
        }


        /// <summary>
        /// Builds "urlPath" followed by key=value pairs joined with "&amp;". No "?" is inserted, so
        /// any separator must already be at the end of urlPath.
        /// </summary>
        protected string GetNewURLWithParams(Dictionary<string, string> mHashMap, string urlPath = "")
        {
            /** Append folder path */
            StringBuilder Sb = new StringBuilder(urlPath);

            foreach (KeyValuePair<string, string> pair in mHashMap)
            {
                // Keys are appended as given and are not URL-encoded, so a key containing "&", "="
                // or a space goes into the query as is.
                Sb.Append(pair.Key);
                Sb.Append("=");
                // WebUtility.UrlEncode turns a space into "+" and reserved characters into %XX.
                // For example, the value "a b&c" is written as "a+b%26c".
                Sb.Append(System.Net.WebUtility.UrlEncode(pair.Value));
                Sb.Append("&");
            }
            Sb = Sb.Remove(Sb.Length - 1, 1);
            // Logs the finished URL, including all parameter values, before returning it.
            MetroEventSource.Log.FunctionInner(className, "ysc", Sb.ToString());

            return Sb.ToString();
        }

        /// <summary>
        /// Every request gets a fresh client with no cookies and a no-cache request header. Each
        /// call is therefore independent of earlier responses and never answered from a cache.
        /// </summary>
        private static HttpClient GetClient()
        {
            // With cookies turned off, the handler neither stores Set-Cookie replies nor adds a
            // Cookie header, so a cookie reaches the server only when a caller puts one in the
            // headers dictionary.
            var httpClient = new HttpClient(new HttpClientHandler { UseCookies = false });
            httpClient.DefaultRequestVersion = System.Net.HttpVersion.Version20;
            httpClient.DefaultRequestHeaders.CacheControl = new CacheControlHeaderValue { NoCache = true, NoStore = true };
            return httpClient;
        }

        /// <summary>
        /// Adds each header to the request, or to the content for content headers such as
        /// Content-Type.
        /// </summary>
        private static void AddHeaders(HttpRequestMessage request, Dictionary<string, string> headers)
        {
            // A null dictionary means no extra headers; the GET helpers pass null when they are
            // called without headers.
            if (headers == null)
            {
                return;
            }
            foreach (KeyValuePair<string, string> pair in headers)
            {
                // Request headers reject content headers such as Content-Type, and
                // TryAddWithoutValidation then returns false. Only in that case, and only when the
                // request has content, is the header moved to the content. On a GET the content is
                // null, so such an entry is dropped.
                if (!request.Headers.TryAddWithoutValidation(pair.Key, pair.Value) && request.Content != null)
                {
                    // Removing first makes the caller's value replace whatever the content already
                    // set, instead of being added as a second value.
                    request.Content.Headers.Remove(pair.Key);
                    request.Content.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
                }
            }
        }

        /// <summary>
        /// Same as the headers overload, with no extra headers.
        /// </summary>
        protected Task<HttpResponseMessage> HttpGet(Uri resourceUri, int timeout = NormalTimeoutSec)
        {
            return HttpGet(resourceUri, null, timeout);
        }

        protected async Task<HttpResponseMessage> HttpGet(Uri resourceUri, Dictionary<string, string> headers, int timeout = NormalTimeoutSec)
        {

            // The token fires after "timeout" seconds and covers the whole send. When it fires,
            // SendAsync throws an OperationCanceledException, which is rethrown to the caller.
            using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeout)))
            {
                // The client is disposed when this method returns, but the response it returned
                // stays usable. SendAsync buffers the whole body by default, so callers can still
                // read the content afterwards.
                using (var httpClient = GetClient())
                {
                    try
                    {
                        MetroEventSource.Log.FunctionInner(className, "resourceUri: " + resourceUri.ToString(), "HttpGet");
                        var token = cts.Token;
                        var request = new HttpRequestMessage(HttpMethod.Get, resourceUri);
                        AddHeaders(request, headers);
                        var response = await httpClient.SendAsync(request, token);
                        // If the deadline passes just as the reply arrives, the reply is discarded
                        // and an OperationCanceledException is raised instead.
                        token.ThrowIfCancellationRequested();
                        return response;
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                }
            }

        }

        /// <summary>
        /// Despite returning a JsonObject, this expects a form-encoded reply body ("a=1&amp;b=2")
        /// and turns each pair into a string-valued member.
        /// </summary>
        protected async Task<JsonObject> GetHttpResponseString(string urlPath)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetHttpResponseString");

            try
            {
                // Uses the default timeout of NormalTimeoutSec.
                var response = await HttpGet(new Uri(urlPath));

                if (response.IsSuccessStatusCode)
                {
                    // The body is decoded as UTF-8 whatever charset the reply declares.
                    var bytes = await response.Content.ReadAsByteArrayAsync(); // read the body as a byte array
                    var responseBodyAsText = Encoding.UTF8.GetString(bytes, 0, bytes.Length); // convert byte array to UTF-8 string
                    MetroEventSource.Log.FunctionInner(className, responseBodyAsText, "GetHttpResponseString");
                    MetroEventSource.Log.FunctionReturn(className, 0, "GetHttpResponseString");
                    // WwwFormUrlDecoder splits on "&" and "=" and URL-decodes names and values.
                    // For example, "code=0&msg=ok+now" yields the pairs code/"0" and msg/"ok now".
                    var kv = new WwwFormUrlDecoder(responseBodyAsText);
                    JsonObject result = new JsonObject();
                    int i;
                    // Every value is stored as a JSON string, even when it looks numeric; "code=0"
                    // gives {"code":"0"}, not a number.
                    for (i = 0; i < kv.Count; i++) result.Add(kv[i].Name, JsonValue.CreateStringValue(kv[i].Value));
                    return result;
                }
                else
                {
                    // On a non-success status the error body is read with ReadAsStringAsync, which
                    // follows the declared charset instead of forcing UTF-8.
                    var responseBodyAsText = await response.Content.ReadAsStringAsync();
                    MetroEventSource.Log.FunctionException("ExceptionExtensions", "throw a HttpResponseException", "", "GetHttpResponseString");
                    throw new HttpResponseException(response.StatusCode, responseBodyAsText);
                }
            }
            catch (Exception e)
            {
                // This catches the HttpResponseException thrown just above as well as timeouts,
                // transport errors and parse failures, so each of these is logged here before
                // being rethrown.
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "GetHttpResponseString");
                throw e;
            }
        }

        /// <summary>
        /// GETs a reply and passes its full UTF-8 text through "filter" before parsing. The filter
        /// must therefore return text that JsonObject.Parse accepts as a single JSON object.
        /// </summary>
        protected async Task<JsonObject> GetHttpResponseFilterJsonObject(string urlPath, Func<string, string> filter)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetHttpResponseFilterJsonObject");
            try
            {
                var response = await HttpGet(new Uri(urlPath));

                if (response.IsSuccessStatusCode)
                {
                    var bytes = await response.Content.ReadAsByteArrayAsync(); // read the body as a byte array
                    var responseBodyAsText = Encoding.UTF8.GetString(bytes, 0, bytes.Length); // convert byte array to UTF-8 string
                    MetroEventSource.Log.FunctionInner(className, responseBodyAsText, "GetHttpResponseFilterJsonObject");
                    MetroEventSource.Log.FunctionReturn(className, 0, "GetHttpResponseFilterJsonObject");
                    // A filter result that is not a JSON object makes JsonObject.Parse throw; the
                    // catch below logs that failure and rethrows it.
                    return JsonObject.Parse(filter(responseBodyAsText));
                }
                else
                {
                    var responseBodyAsText = await response.Content.ReadAsStringAsync();
                    MetroEventSource.Log.FunctionException("ExceptionExtensions", "throw a HttpResponseException", "", "GetHttpResponseFilterJsonObject");
                    throw new HttpResponseException(response.StatusCode, responseBodyAsText);
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "GetHttpResponseFilterJsonObject");
                // Return code 1 marks the failure path in the log; the success path above logs 0.
                MetroEventSource.Log.FunctionReturn(className, 1, "GetHttpResponseFilterJsonObject");
                throw e;
            }
        }

        /// <summary>
        /// GETs a reply and parses it as XML. The body must be a document with exactly one root
        /// element.
        /// </summary>
        protected async Task<XElement> GetHttpResponseXML(string urlPath)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetHttpResponseXML");
            try
            {
                var response = await HttpGet(new Uri(urlPath));

                if (response.IsSuccessStatusCode)
                {
                    var bytes = await response.Content.ReadAsByteArrayAsync(); // read the body as a byte array
                    var responseBodyAsText = Encoding.UTF8.GetString(bytes, 0, bytes.Length); // convert byte array to UTF-8 string
                    MetroEventSource.Log.FunctionInner(className, responseBodyAsText, "GetHttpResponseXML");
                    MetroEventSource.Log.FunctionReturn(className, 0, "GetHttpResponseXML");
                    // XElement.Parse throws on malformed XML or on text that has more than one
                    // top-level element.
                    return XElement.Parse(responseBodyAsText);
                }
                else
                {
                    var responseBodyAsText = await response.Content.ReadAsStringAsync();
                    MetroEventSource.Log.FunctionException("ExceptionExtensions", "throw a HttpResponseException", "", "GetHttpResponseXML");
                    throw new HttpResponseException(response.StatusCode, responseBodyAsText);
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "GetHttpResponseXML");
                throw e;
            }
        }


        /// <summary>
        /// GETs a JSON object reply; unlike the other GET parsers, it passes the caller's timeout
        /// through.
        /// </summary>
        protected async Task<JsonObject> GetHttpResponseJsonObject(string urlPath, int timeout = NormalTimeoutSec)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetHttpResponseJsonObject");
            try
            {
                var response = await HttpGet(new Uri(urlPath), timeout);

                if (response.IsSuccessStatusCode)
                {
                    var bytes = await response.Content.ReadAsByteArrayAsync(); // read the body as a byte array
                    var responseBodyAsText = Encoding.UTF8.GetString(bytes, 0, bytes.Length); // convert byte array to UTF-8 string
                    MetroEventSource.Log.FunctionInner(className, responseBodyAsText, "GetHttpResponseJsonObject");
                    MetroEventSource.Log.FunctionReturn(className, 0, "GetHttpResponseJsonObject");
                    // JsonObject.Parse throws when the body is a JSON array or any other
                    // non-object value.
                    return JsonObject.Parse(responseBodyAsText);
                }
                else
                {
                    var responseBodyAsText = await response.Content.ReadAsStringAsync();
                    MetroEventSource.Log.FunctionException("ExceptionExtensions", "throw a HttpResponseException", "", "GetHttpResponseJsonObject");
                    throw new HttpResponseException(response.StatusCode, responseBodyAsText);
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "GetHttpResponseJsonObject");
                MetroEventSource.Log.FunctionReturn(className, 1, "GetHttpResponseJsonObject");
                throw e;
            }
        }

        /// <summary>
        /// Wraps headParams as the single "Content-Type" header, so the string is the media type of
        /// the body.
        /// </summary>
        public Task<HttpResponseMessage> HttpPost(Uri resourceUri, string headParams, string body, int timeout = NormalTimeoutSec, bool EncodeBody = true)
        {
            return HttpPost(resourceUri, new Dictionary<string, string>() { { "Content-Type", headParams } }, body, timeout, EncodeBody);
        }

        /// <summary>
        /// As above, with request headers; "Content-Type" among them is the media type of the
        /// content (default "text/plain").
        /// </summary>
        public async Task<HttpResponseMessage> HttpPost(Uri resourceUri, Dictionary<string, string> headers, string body, int timeout = NormalTimeoutSec, bool EncodeBody = true)
        {

            // The timeout covers the full send, as in HttpGet.
            using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeout)))
            {
                using (var httpClient = GetClient())
                {
                    try
                    {
                        MetroEventSource.Log.FunctionInner(className, "resourceUri: " + resourceUri.ToString(), "HttpPost");
                        // By default, EncodeConvert rewrites the body before sending: it unescapes
                        // entities and strips "。" and "<br>". Callers that must send the body
                        // unchanged pass false.
                        if (EncodeBody == true)
                        {
                            body = EncodeConvert(body);
                        }

                        var token = cts.Token;
                        // The Content-Type header is used as the media type of the content, for
                        // example "application/json" or "text/xml". The body is always sent as UTF-8.
                        string mediaType = (headers != null && headers.ContainsKey("Content-Type")) ? headers["Content-Type"] : "text/plain";
                        // StringContent sets "text/plain; charset=utf-8" by default. The next two
                        // lines replace that with mediaType exactly as given, so the header
                        // carries a charset only when the caller includes one, although the bytes
                        // are always UTF-8.
                        var content = new StringContent(body, Encoding.UTF8);
                        content.Headers.Remove("Content-Type");
                        content.Headers.TryAddWithoutValidation("Content-Type", mediaType);
                        MetroEventSource.Log.FunctionInner(className, content.ToString(), "HttpPost");
                        var request = new HttpRequestMessage(HttpMethod.Post, resourceUri) { Content = content };
                        // AddHeaders runs after Content is set. Its Content-Type entry therefore
                        // lands on the content with the same value, and every other header goes on
                        // the request.
                        AddHeaders(request, headers);
                        var response = await httpClient.SendAsync(request, token);
                        token.ThrowIfCancellationRequested();
                        return response;
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                }
            }

        }

        /// <summary>
        /// POSTs with EncodeConvert applied and parses the reply as XML. With htmlDecode true, HTML
        /// entities in the whole reply are decoded first, so an entity-escaped payload can be
        /// parsed as markup.
        /// </summary>
        protected async Task<XElement> PostHttpResponseMessage(string urlPath, string headParams, string body, bool htmlDecode = true)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "PostHttpResponseMessage");
            try
            {
                var response = await HttpPost(new Uri(urlPath), headParams, body);

                // The status is logged before branching, so failed calls also record their code.
                MetroEventSource.Log.FunctionInner(className, "Status Code " + response.StatusCode.ToString(), "PostHttpResponseMessage");

                if (response.IsSuccessStatusCode)
                {
                    var bytes = await response.Content.ReadAsByteArrayAsync(); // read the body as a byte array
                    var responseBodyAsText = Encoding.UTF8.GetString(bytes, 0, bytes.Length); // convert byte array to UTF-8 string

                    MetroEventSource.Log.FunctionReturn(className, 0, "PostHttpResponseMessage");
                    MetroEventSource.Log.FunctionInner(className, "responseBodyAsText = " + responseBodyAsText, "PostHttpResponseMessage");

                    if (htmlDecode == true)
                    {
                        // For example, a body of "&lt;r&gt;1&lt;/r&gt;" decodes to "<r>1</r>" and
                        // parses as element r with value "1".
                        return XElement.Parse(System.Net.WebUtility.HtmlDecode(responseBodyAsText));
                    }
                    else
                    {
                        return XElement.Parse(responseBodyAsText);
                    }
                    
                }
                else
                {
                    var responseBodyAsText = await response.Content.ReadAsStringAsync();
                    MetroEventSource.Log.FunctionException("ExceptionExtensions", "throw a HttpResponseException", "", "PostHttpResponseMessage");
                    throw new HttpResponseException(response.StatusCode, responseBodyAsText);
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "PostHttpResponseMessage");
                throw e;
            }

        }


        /// <summary>
        /// POSTs an XML body exactly as given and parses the XML reply, without HTML decoding.
        /// </summary>
        protected async Task<XElement> PostSoapResponseMessage(string urlPath, string headParams, string body)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "PostSoapResponseMessage");
            try
            {
                // EncodeBody is false because EncodeConvert would unescape "&lt;" and "&gt;"
                // inside the envelope and delete "<br>" and "。" from its text, which would change
                // or break the XML being sent.
                var response = await HttpPost(new Uri(urlPath), headParams, body, NormalTimeoutSec, false);

                MetroEventSource.Log.FunctionInner(className, "Status Code " + response.StatusCode.ToString(), "PostSoapResponseMessage");


                if (response.IsSuccessStatusCode)
                {
                    var bytes = await response.Content.ReadAsByteArrayAsync(); // read the body as a byte array
                    var responseBodyAsText = Encoding.UTF8.GetString(bytes, 0, bytes.Length); // convert byte array to UTF-8 string

                    MetroEventSource.Log.FunctionReturn(className, 0, "PostSoapResponseMessage");
                    MetroEventSource.Log.FunctionInner(className, "responseBodyAsText = " + responseBodyAsText, "PostSoapResponseMessage");

                    return XElement.Parse(responseBodyAsText);


                }
                else
                {
                    var responseBodyAsText = await response.Content.ReadAsStringAsync();
                    MetroEventSource.Log.FunctionException("ExceptionExtensions", "throw a HttpResponseException", "", "PostSoapResponseMessage");
                    throw new HttpResponseException(response.StatusCode, responseBodyAsText);
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "PostSoapResponseMessage");
                throw e;
            }

        }


        /// <summary>
        /// Wraps headParams as the "Content-Type" header and forwards to the dictionary overload.
        /// </summary>
        protected Task<JsonObject> PostHttpResponseJsonObj(string urlPath, string headParams, string body, int timeout = NormalTimeoutSec)
        {
            return PostHttpResponseJsonObj(urlPath, new Dictionary<string, string>() { { "Content-Type", headParams } }, body, timeout);
        }

        /// <summary>
        /// POSTs and parses a JSON object reply; the caller's headers and timeout are passed
        /// through.
        /// </summary>
        protected async Task<JsonObject> PostHttpResponseJsonObj(string urlPath, Dictionary<string, string> headers, string body, int timeout = NormalTimeoutSec)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "PostHttpResponseJsonObj");
            try
            {
                // EncodeBody keeps its default of true here, so a JSON body also goes through
                // EncodeConvert. For example, "&quot;" becomes a bare quote and every "。" is
                // removed before sending.
                var response = await HttpPost(new Uri(urlPath), headers, body, timeout);

                MetroEventSource.Log.FunctionInner(className, "Status Code " + response.StatusCode.ToString(), "PostHttpResponseJsonObj");

                if (response.IsSuccessStatusCode)
                {
                    var bytes = await response.Content.ReadAsByteArrayAsync(); // read the body as a byte array
                    var responseBodyAsText = Encoding.UTF8.GetString(bytes, 0, bytes.Length); // convert byte array to UTF-8 string
                    MetroEventSource.Log.FunctionInner(className, responseBodyAsText, "PostHttpResponseJsonObj");
                    MetroEventSource.Log.FunctionReturn(className, 0, "PostHttpResponseJsonObj");
                    return JsonObject.Parse(responseBodyAsText);
                }
                else
                {
                    var responseBodyAsText = await response.Content.ReadAsStringAsync();
                    MetroEventSource.Log.FunctionException("ExceptionExtensions", "throw a HttpResponseException", "", "PostHttpResponseJsonObj");
                    throw new HttpResponseException(response.StatusCode, responseBodyAsText);
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "PostHttpResponseJsonObj");
                MetroEventSource.Log.FunctionReturn(className, 1, "PostHttpResponseJsonObj");
                throw e;
            }
        }

        /// <summary>
        /// GET with request headers; the body is returned as UTF-8 text. A non-success status
        /// becomes HttpResponseException.
        /// </summary>
        protected async Task<string> GetHttpString(string urlPath, Dictionary<string, string> headers, int timeout = NormalTimeoutSec)
        {
            // Unlike the parsers above, this reads the body before checking the status, so an
            // error body is also decoded as UTF-8 and becomes the exception text.
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetHttpString");
            try
            {
                var response = await HttpGet(new Uri(urlPath), headers, timeout);
                var bytes = await response.Content.ReadAsByteArrayAsync();
                var responseBodyAsText = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                if (response.IsSuccessStatusCode)
                {
                    MetroEventSource.Log.FunctionReturn(className, 0, "GetHttpString");
                    return responseBodyAsText;
                }
                MetroEventSource.Log.FunctionException("ExceptionExtensions", "throw a HttpResponseException", "", "GetHttpString");
                // The thrown exception is caught just below, logged a second time with its
                // message, and rethrown.
                throw new HttpResponseException(response.StatusCode, responseBodyAsText);
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "GetHttpString");
                throw e;
            }
        }

        /// <summary>
        /// GET whose reply is parsed as a Newtonsoft JObject.
        /// </summary>
        protected async Task<JObject> GetHttpResponseJObject(string urlPath, int timeout = NormalTimeoutSec)
        {
            // JObject.Parse runs outside any try here, so a JsonReaderException from a non-object
            // reply (for example an array) reaches the caller without being logged by this class;
            // request failures are logged inside GetHttpString.
            return JObject.Parse(await GetHttpString(urlPath, null, timeout));
        }

        protected Task<string> PostHttpResponseString(string urlPath, string headParams, string body, int timeout = NormalTimeoutSec)
        {
            // Wraps headParams as the "Content-Type" header and forwards to the dictionary
            // overload.
            return PostHttpResponseString(urlPath, new Dictionary<string, string>() { { "Content-Type", headParams } }, body, timeout);
        }

        /// <summary>
        /// POST whose reply is returned as UTF-8 text. A non-success status becomes
        /// HttpResponseException carrying the body.
        /// </summary>
        protected async Task<string> PostHttpResponseString(string urlPath, Dictionary<string, string> headers, string body, int timeout = NormalTimeoutSec)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "PostHttpResponseString");
            try
            {
                // HttpPost's default EncodeBody of true applies, so the body goes through
                // EncodeConvert before sending.
                var response = await HttpPost(new Uri(urlPath), headers, body, timeout);
                MetroEventSource.Log.FunctionInner(className, "Status Code " + response.StatusCode.ToString(), "PostHttpResponseString");
                // The body is read before the status check, so both the success text and the error
                // text are UTF-8 decoded.
                var bytes = await response.Content.ReadAsByteArrayAsync();
                var responseBodyAsText = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                if (response.IsSuccessStatusCode)
                {
                    MetroEventSource.Log.FunctionReturn(className, 0, "PostHttpResponseString");
                    return responseBodyAsText;
                }
                MetroEventSource.Log.FunctionException("ExceptionExtensions", "throw a HttpResponseException", "", "PostHttpResponseString");
                throw new HttpResponseException(response.StatusCode, responseBodyAsText);
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "PostHttpResponseString");
                throw e;
            }
        }

        /// <summary>
        /// POST whose reply is parsed as a Newtonsoft JObject.
        /// </summary>
        protected async Task<JObject> PostHttpResponseJObject(string urlPath, string headParams, string body, int timeout = NormalTimeoutSec)
        {
            // The Content-Type string goes through the string overload of PostHttpResponseString;
            // a parse failure here is not logged by this class.
            return JObject.Parse(await PostHttpResponseString(urlPath, headParams, body, timeout));
        }

        /// <summary>
        /// Uploads one file as multipart/form-data (part "file", with its file name) and parses the
        /// reply as a JSON object. A non-success status becomes HttpResponseException carrying the
        /// body.
        /// </summary>
        protected async Task<JsonObject> PostHttpMultipartUploadResponseJsonObject(string urlPath, Dictionary<string, string> headers, string fileName, byte[] data, int timeout = NormalTimeoutSec)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "PostHttpMultipartUploadResponseJsonObject");
            try
            {
                // Builds its own client and timeout instead of calling HttpPost, because the body
                // is multipart rather than a string.
                using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeout)))
                using (var httpClient = GetClient())
                {
                    var content = new MultipartFormDataContent();
                    // Only the last path segment is sent as the file name. For example,
                    // "C:\tmp\photo.png" is sent as "photo.png" in the part named "file".
                    content.Add(new ByteArrayContent(data), "file", System.IO.Path.GetFileName(fileName));
                    var request = new HttpRequestMessage(HttpMethod.Post, new Uri(urlPath)) { Content = content };
                    // Headers are added after the content exists, so a Content-Type entry in the
                    // dictionary is moved onto the multipart content.
                    AddHeaders(request, headers);
                    var response = await httpClient.SendAsync(request, cts.Token);
                    // As in HttpGet, a deadline that fires right after the reply arrives turns the
                    // reply into an OperationCanceledException.
                    cts.Token.ThrowIfCancellationRequested();
                    var bytes = await response.Content.ReadAsByteArrayAsync();
                    var responseBodyAsText = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                    // The reply text is logged before the status is checked, so error bodies
                    // appear in this log line too.
                    MetroEventSource.Log.FunctionInner(className, responseBodyAsText, "PostHttpMultipartUploadResponseJsonObject");
                    if (response.IsSuccessStatusCode)
                    {
                        MetroEventSource.Log.FunctionReturn(className, 0, "PostHttpMultipartUploadResponseJsonObject");
                        return JsonObject.Parse(responseBodyAsText);
                    }
                    MetroEventSource.Log.FunctionException("ExceptionExtensions", "throw a HttpResponseException", "", "PostHttpMultipartUploadResponseJsonObject");
                    throw new HttpResponseException(response.StatusCode, responseBodyAsText);
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "PostHttpMultipartUploadResponseJsonObject");
                throw e;
            }
        }

        /// <summary>
        /// HTTP trace lines, written to the API log.
        /// </summary>
        protected static class HttpLog
        {
            /// <summary>
            /// The enum has only the value None, and Log below ignores the level.
            /// </summary>
            public enum LogLevel
            {
                None,
            }

            /// <summary>
            /// CallerMemberName fills functionName with the name of the calling method, so callers
            /// normally pass only the message and the level.
            /// </summary>
            public static void Log(string message, LogLevel level, [System.Runtime.CompilerServices.CallerMemberName] string functionName = null)
            {
                CydaVia.Utils.FileLogger3.WriteApiLog(message, functionName);
            }
        }

        /// <summary>
        /// Rewrites the outgoing POST body when EncodeBody is true. It applies plain string
        /// replacements in a fixed order and does no general HTML decoding; for example, a bare
        /// "&amp;amp;" is left unchanged.
        /// </summary>
        private static string EncodeConvert(string responseBodyAsText)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "EncodeConvert");
            // Order matters: a "<br>" produced by unescaping "&lt;br&gt;" is still removed by the
            // last step. For example, "&lt;a&gt;x。&lt;br&gt;" becomes "<a&gt;x。<br&gt;", then
            // "<a>x。<br>", then "<a>x<br>", and finally "<a>x".
            responseBodyAsText = responseBodyAsText.Replace("&lt;", "<");
            responseBodyAsText = responseBodyAsText.Replace("&gt;", ">");
            responseBodyAsText = responseBodyAsText.Replace("&quot;", "\"");
            // "&amp;lt;" does not contain "&lt;", so the earlier steps leave it untouched and it
            // is unescaped directly to "<" here.
            responseBodyAsText = responseBodyAsText.Replace("&amp;lt;", "<");
            responseBodyAsText = responseBodyAsText.Replace("&amp;gt;", ">");
            // This form is deleted entirely rather than turned into "<".
            responseBodyAsText = responseBodyAsText.Replace("&amp;amp;lt;", "");
            // Every full-width period is deleted from the body, not only those inside markup.
            responseBodyAsText = responseBodyAsText.Replace("。", "");
            // Only the exact lowercase "<br>" is removed; "<BR>" and "<br/>" are kept.
            responseBodyAsText = responseBodyAsText.Replace("<br>", "");

            MetroEventSource.Log.FunctionReturn(className, 0, "EncodeConvert");
            return responseBodyAsText;
        }

        /// <summary>
        /// 移轉原本 xml 中可能有的特殊符號成為轉義文字
        /// </summary>
        /// <param name="unescaped"></param>
        /// <returns></returns>
        public static string XmlEscape(string unescaped)
        {
            // The XmlDocument only provides an element whose text can be set and read back;
            // nothing is added to the document.
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            System.Xml.XmlElement node = doc.CreateElement("root");
            // Setting InnerText stores the string as text, and InnerXml then writes it with markup
            // characters escaped. For example, "a<b & c" returns "a&lt;b &amp; c".
            node.InnerText = unescaped;
            return node.InnerXml;
        }

        /// <summary>
        /// 移轉原本 xml 中可能有的轉義文字的字元成為特殊符號(未轉義前原本的文字)
        /// </summary>
        /// <param name="escaped"></param>
        /// <returns></returns>
        public static string XmlUnescape(string escaped)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            System.Xml.XmlElement node = doc.CreateElement("root");
            // Setting InnerXml parses the string as an XML fragment, so malformed input such as a
            // bare "<" or "&" throws XmlException. Any tags are parsed and dropped from the text
            // result; for example, "<b>x</b>&amp;" returns "x&".
            node.InnerXml = escaped;
            return node.InnerText;
        }
    }
}
