/*
 * Runs the Dropbox offer flow: it gates the offer, reports impression events, and signs the user
 * up or in before installing the client. A page-completion status, the device's stored random id
 * and the install path are read from or written to the registry through LoopbackManager, and
 * cached in static fields. CheckAvailableAsync gates the offer on home region, network
 * reachability and a native hardware check. RegisterAsync and SignInAsync serialize credentials to
 * JSON and share SendHttpContentAsync, which posts them, trades the returned access token for an
 * installer link via CreateDownloadLinkAsync, then installs through LoopbackManager. Several
 * public methods return a fixed value without any I/O when CalveVioApp.LaunchLoopbackmanager is
 * false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.IO;
using RalraLor.CydaVia;
using RalraLor.Common.LoopbackManager;
using static RalraLor.Common.LoopbackManager.LoopbackManager;
using Windows.System.UserProfile;

namespace RalraLor.Dropbox
{
    public static class DropboxAPI
    {
        // Remember dropbox state
        static string _currentGUID = string.Empty;
        /// <summary>
        /// Release impression URLs end in "ref=" so the cached id can be appended; the test forms
        /// already carry a fixed ref and are sent unchanged.
        /// </summary>
        static string _promoteUrl = $"https://www.dropbox.com/partners/asusdesktop2022/log_offer_impression?event=hello_splash&ref=";
        static string _promoteUrlTest = $"https://www.dropbox.com/partners/asusdesktop2022/log_offer_impression?event=hello_splash_test&ref=123456";
        static string _registerUrl = $"https://www.dropbox.com/partners/asusdesktop2022/log_offer_impression?event=hello_dbx_offer&ref=";
        static string _registerUrlTest = $"https://www.dropbox.com/partners/asusdesktop2022/log_offer_impression?event=hello_dbx_offer_test&ref=123456";
        /// <summary>
        /// SendHttpContentAsync compares its requestUrl with _loginHttpUrl only to choose which log
        /// text to write, so both endpoints otherwise share one code path.
        /// </summary>
        private const string _registerHttpUrl = "https://api.dropboxapi.com/2/account/create_account";
        static string _loginHttpUrl = $"https://api.dropboxapi.com/2/account/login_with_password";
        /// <summary>
        /// Last result of CheckDropboxInstalledPath: either a full path to an existing Dropbox.exe
        /// or an empty string.
        /// </summary>
        static string _dropboxnstallLocation = null;
        /// <summary>
        /// Compared exactly (case-sensitive, via object.Equals) with
        /// GlobalizationPreferences.HomeGeographicRegion; any match makes CheckAvailableAsync
        /// return InBlackCountryList.
        /// </summary>
        static readonly string[] BlackCountryList = new[] { "CN", "CU", "IR", "KP", "SD", "SY" };

        /// <summary>
        /// Values are stored in the registry as a DWORD. Unknown also marks _dropboxPageStatus as
        /// not yet loaded, so if the registry ever holds Unknown, GetIsFinishedStatusAsync reads it
        /// again on every call.
        /// </summary>
        public enum Status : uint
        {
            Unknown = 0xFFFFFFFFu,
            NotPresent = 0xFFFFFFFEu,
            /// <summary>
            /// Zero is also what GetIsFinishedStatusAsync caches when the registry value is absent.
            /// </summary>
            InitialOrNoNetworkConnection = 0x00000000u,
            Completed = 0x00000001u,
            CheckingPassed = 0x00000002u,
            CheckingFailed = 0x00000003u
        }

        public enum CheckAvaliableResult
        {
            None = -1,
            Success = 0,
            InBlackCountryList = 1,
            CheckerFailed = 2
        }

        /// <summary>
        /// In-memory copy of the page status; it is loaded lazily by GetIsFinishedStatusAsync and
        /// updated eagerly by SetIsFinishedStatusAsync.
        /// </summary>
        private static Status _dropboxPageStatus = Status.Unknown;

        /// <summary>
        /// remeber the status of dropbox page from registry keys
        /// </summary>
        /// <returns></returns>
        public static async Task<Status> GetIsFinishedStatusAsync()
        {
            // The registry is read only while the cache is Unknown; after the first successful
            // load the cached value answers every call. When the feature is disabled, Unknown is
            // returned and the cache is left untouched.
            if (CalveVioApp.LaunchLoopbackmanager)
            {
                if (_dropboxPageStatus == Status.Unknown)
                {
                    object result = await LoopbackManager.ReadRegistry(RegistryKey.IsFinishedDropbox, RegistryValueKind.DWord);
                    // A null read (value absent) becomes InitialOrNoNetworkConnection and is
                    // cached, so a later registry write by other code is not seen. For example, a
                    // stored DWORD of 1 yields Completed.
                    _dropboxPageStatus = result != null ? (Status)Enum.ToObject(typeof(Status), result) : Status.InitialOrNoNetworkConnection;
                }
                return _dropboxPageStatus;
            }
            else
            {
                return Status.Unknown;
            }

        }

        /// <summary>
        /// remeber the status of dropbox page to registry
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static Task<Status> SetIsFinishedStatusAsync(Status status)
        {
            if (CalveVioApp.LaunchLoopbackmanager)
            {
                // The cache is set before the write starts, so a GetIsFinishedStatusAsync call
                // made while the write is pending already returns the new status.
                _dropboxPageStatus = status;
                // The continuation yields the passed status once the write task finishes, whatever
                // that task's outcome.
                return LoopbackManager.WriteRegistry(RegistryKey.IsFinishedDropbox, status, RegistryValueKind.DWord)
                    .ContinueWith<Status>(task =>
                            status);
            }
            else
            {
                // Disabled: echoes the input without updating the cache or the registry.
                return Task.FromResult(status);
            }

        }

        /// <summary>
        /// Check whether the dropbox offer is available
        /// </summary>
        /// <returns></returns>
        public static async Task<CheckAvaliableResult> CheckAvailableAsync()
        {
            if (!CalveVioApp.LaunchLoopbackmanager)
            {
                // With the feature disabled, no checks run and the offer is reported available.
                return CheckAvaliableResult.Success;
            }            

            try
            {
                string userRegion = GlobalizationPreferences.HomeGeographicRegion;
                // The region test runs first and returns before any network or native call. A null
                // or empty region matches no entry and passes this test.
                bool isContryBlock = BlackCountryList.Any(r => object.Equals(r, userRegion));
                RalraLor.CydaVia.Logger.WriteLog("Dropbox in blackcontry list:" + isContryBlock.ToString(), "CheckAvailableAsync");
                if (isContryBlock)
                {
                    return CheckAvaliableResult.InBlackCountryList;
                }

                // This method awaits nothing, so the whole check, including the blocking ping,
                // completes synchronously on the caller's thread before the task is returned.
                bool bCheckResult = CheckNetworkAndGaming();
                RalraLor.CydaVia.Logger.WriteLog("CheckNetworkAndGaming Result: " + bCheckResult.ToString(), "CheckAvailableAsync");
                if (bCheckResult)
                {
                    return CheckAvaliableResult.Success;
                }
                else
                {
                    return CheckAvaliableResult.CheckerFailed;
                }

            }
            catch (Exception ex)
            {
                RalraLor.CydaVia.Logger.WriteErrorLog("dropbox CheckAvaliableAsync exception", ex.Message, "CheckAvailableAsync");
                // Any exception, for example from reading the home region, is reported as
                // CheckerFailed rather than propagated.
                return CheckAvaliableResult.CheckerFailed;
            }
        }

        /// <summary>
        /// API for dropbox register
        /// </summary>        
        /// <param name="parameters">input parameter</param>        
        public static async Task<dynamic> RegisterAsync(IDictionary<string, dynamic> parameters)
        {
            if (!CalveVioApp.LaunchLoopbackmanager)
            {
                // Disabled: the result is null rather than a DropboxResult, so callers must handle
                // a null result.
                return await Task.FromResult<dynamic>(null);
            }
            
            // All four keys must exist, or the dictionary indexer throws before any request. A
            // null Password throws at password.Length in the log call below.
            string eMail = parameters["UserName"] as string;
            string password = parameters["Password"] as string;
            string firstName = parameters["FirstName"] as string;
            string lastName = parameters["LastName"] as string;

            // The password is logged as one asterisk per character, for example "abc" becomes
            // "***".
            MetroEventSource.Log.FunctionInner("DropboxAPI", $"FirstName={firstName}, LastName={lastName}, UserName={eMail}, Password={new string('*', password.Length)})", "RegisterAsync");

            credentials cred = new credentials() { email = eMail, password = password, first_name = firstName, last_name = lastName };

            // Default serializer settings write every property, so a null first or last name is
            // sent as a JSON null.
            StringContent httpContent = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(cred), Encoding.UTF8, "application/json");

            // Yields a DropboxResult or DropboxErrorResult; see SendHttpContentAsync for the
            // possible messages.
            return await SendHttpContentAsync(_registerHttpUrl, httpContent);
        }

        /// <summary>
        /// API for dropbox sign in
        /// </summary>
        /// <param name="parameters">input parameter</param>        
        public static async Task<dynamic> SignInAsync(IDictionary<string, dynamic> parameters)
        {
            if (!CalveVioApp.LaunchLoopbackmanager)
            {
                return await Task.FromResult<dynamic>(null);
            }

            string eMail = parameters["UserName"] as string;
            string password = parameters["Password"] as string;

            MetroEventSource.Log.FunctionInner("DropboxAPI", $"UserName={eMail}, Password={new string('*', password.Length)})", "SignInAsync");
            credentials cred = new credentials();
            cred.email = eMail;
            cred.password = password;

            // NullValueHandling.Ignore drops the unset first_name and last_name, so the login body
            // carries only email and password.
            StringContent httpContent = new StringContent(JsonConvert.SerializeObject(cred, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), Encoding.UTF8, "application/json");

            return await SendHttpContentAsync(_loginHttpUrl, httpContent);
        }

        #region Send Dropbox API
        /// <summary>
        /// Send Dropbox promote API
        /// </summary>        
        /// <returns></returns>
        public static async Task<bool> SendOfferImpressionAPI(bool isRelease)
        {
            bool bReturn = false;
            // The id check comes before the URL is chosen, so even a test send returns false when
            // no id is stored.
            if (string.IsNullOrEmpty(_currentGUID))
            {
                _currentGUID = await LoopbackManager.ReadRegistry(RegistryKey.RandomUUID, RegistryValueKind.String) as string;
            }

            if (string.IsNullOrEmpty(_currentGUID))
            {
                RalraLor.CydaVia.Logger.WriteLog("_currentGUID is empty", "SendOfferImpressionAPI");
                return false;
            }

            using (HttpClient httpClient = new HttpClient())
            {
                try
                {
                    // Release example: id "abc" gives the promote URL ending in "ref=abc"; test
                    // mode ignores the id in the URL.
                    string sendUrl = isRelease ? _promoteUrl + _currentGUID : _promoteUrlTest;
                    HttpResponseMessage response = await httpClient.GetAsync(sendUrl);
                    if (response.IsSuccessStatusCode)
                    {
                        string responseContent = await response.Content.ReadAsStringAsync();
                        // True only when the body is exactly "ok" (case-sensitive, no whitespace);
                        // a non-success status or any exception leaves false.
                        bReturn = responseContent == "ok" ? true : false;
                        RalraLor.CydaVia.Logger.WriteLog("SendOfferImpressionAPI sended url:" + sendUrl, "SendOfferImpressionAPI");
                    }
                }
                catch (Exception)
                {
                    //ignore
                }
            };

            return bReturn;
        }

        /// <summary>
        /// Send Dropbox offer API
        /// </summary>
        /// <returns></returns>
        public static async Task<bool> SendDropboxOfferAPI(bool isRelease)
        {
            // Same steps as SendOfferImpressionAPI but with the registration-offer URLs; both
            // methods share the _currentGUID cache.
            bool bReturn = false;
            if (string.IsNullOrEmpty(_currentGUID))
            {
                _currentGUID = await LoopbackManager.ReadRegistry(RegistryKey.RandomUUID, RegistryValueKind.String) as string;
            }

            if (string.IsNullOrEmpty(_currentGUID))
            {
                RalraLor.CydaVia.Logger.WriteLog("_currentGUID is empty", "SendDropboxOfferAPI");
                return false;
            }

            using (HttpClient httpClient = new HttpClient())
            {
                try
                {
                    string sendUrl = isRelease ? _registerUrl + _currentGUID : _registerUrlTest;
                    HttpResponseMessage response = await httpClient.GetAsync(sendUrl);
                    if (response.IsSuccessStatusCode)
                    {
                        string responseContent = await response.Content.ReadAsStringAsync();
                        bReturn = responseContent == "ok" ? true : false;
                        RalraLor.CydaVia.Logger.WriteLog("SendDropboxOfferAPI sended url:" + sendUrl, "SendDropboxOfferAPI");
                    }
                }
                catch (Exception)
                {
                    //ignore
                }
            };

            return bReturn;
        }
        #endregion
        
        /// <summary>
        /// Get installed dropbox path (accelerate that hello can pass to installer)
        /// </summary>
        public static async Task<string> CheckDropboxInstalledPath()
        {
            // Convert.ToString maps a null read to an empty string, so the field is never null
            // after this line.
            _dropboxnstallLocation = await LoopbackManager.ReadRegistry(RegistryKey.InstallLocation, RegistryValueKind.String).ContinueWith(t => Convert.ToString(t.Result) ?? string.Empty);
            if (_dropboxnstallLocation != string.Empty)
            {
                // The registry holds the install folder; for example "C:\Apps\Dropbox" becomes
                // "C:\Apps\Dropbox\Dropbox.exe".
                _dropboxnstallLocation += "\\Dropbox.exe";
                if (!File.Exists(_dropboxnstallLocation))
                {
                    // Reset when the executable is missing, so callers receive either a path to an
                    // existing file or an empty string.
                    _dropboxnstallLocation = string.Empty;
                }
            }

            return _dropboxnstallLocation;
        }

        /// <summary>
        /// Win32 call that returns false when the machine reports no Internet connection.
        /// </summary>
        [DllImport("wininet.dll")]
        public static extern bool InternetGetConnectedState(out int Description, int ReservedValue);

        /// <summary>
        /// CheckNetworkAndGaming treats a return of exactly 1 from either helper as a gaming model;
        /// any other value counts as a non-match.
        /// </summary>
        [DllImport("CalveVioHelp.dll")]
        private static extern int IsGamingSeriesFromModelName();

        [DllImport("CalveVioHelp.dll")]
        private static extern int IsGamingSeriesFromWMIMethod();

        private static bool CheckNetworkAndGaming()
        {
            // Returns true only if all three checks pass in order: connection state, then ping,
            // then the hardware test. The first failure returns false at once.
            RalraLor.CydaVia.Logger.WriteLog("CheckNetworkAndGaming by Hello", "CheckNetworkAndGaming");

            try
            {
                {
                    int Description = 0;
                    if (!InternetGetConnectedState(out Description, 0))
                    {
                        RalraLor.CydaVia.Logger.WriteLog("Internet error", "CheckNetworkAndGaming");
                        return false;
                    }

                    // Ping.Send blocks until a reply or the default timeout. Any status other than
                    // Success, such as TimedOut, fails the check, and a host that cannot be
                    // resolved throws into the catch below.
                    Ping ping = new Ping();
                    if (ping.Send("www.dropbox.com").Status != IPStatus.Success)
                    {
                        RalraLor.CydaVia.Logger.WriteLog("Ping dropbox error", "CheckNetworkAndGaming");
                        return false;
                    }
                 
                    // With ||, the WMI helper is not called when the model-name helper already
                    // returns 1.
                    if (IsGamingSeriesFromModelName() == 1 || IsGamingSeriesFromWMIMethod() == 1)
                    {
                        RalraLor.CydaVia.Logger.WriteLog("Gaming model", "CheckNetworkAndGaming");
                        return false;
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                RalraLor.CydaVia.Logger.WriteErrorLog("dropbox CheckNetworkAndGamaing exception", ex.Message, "CheckNetworkAndGaming");
                // Exceptions from the ping or from loading the native DLL also end as false here.
                return false;
            }
        }

        /// <summary>
        /// Create dropbox download link
        /// </summary>
        /// <param name="token">Access token</param>        
        private static async Task<string> CreateDownloadLinkAsync(string token)
        {
            
            // Trades the account's access token for an installer URL. It returns the URL or an
            // empty string, and an empty string tells SendHttpContentAsync to report "Server
            // Error".
            RalraLor.CydaVia.MetroEventSource.Log.FunctionInner("DropboxAPI", "CreateDownloadLinkAsync 2022", "CreateDownloadLinkAsync");
            // The request body is constant; only the bearer token varies between calls.
            StringContent httpContent = new StringContent("{\"oemcode\": \"asusdesktop2022\"}", Encoding.UTF8, "application/json");

            using (HttpClient httpClient = new HttpClient())
            {
                try
                {
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    // The token is the oauth2_access_token taken from the account response in
                    // SendHttpContentAsync.
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                    HttpResponseMessage response = await httpClient.PostAsync("https://api.dropboxapi.com/2/oem/get_installer_url", httpContent); 

                    if (response.IsSuccessStatusCode)
                    {
                        string responseContent = await response.Content.ReadAsStringAsync();
                        // Only url is read from this response; the shared account_success_message
                        // type leaves oauth2_access_token null here.
                        account_success_message userMessage = Newtonsoft.Json.JsonConvert.DeserializeObject<account_success_message>(responseContent);
                        
                        RalraLor.CydaVia.Logger.WriteLog("Dropbox CreateDownloadLinkAsync link:" + userMessage.url, "CreateDownloadLinkAsync");
                        return userMessage.url;
                    }
                    else
                    {
                        RalraLor.CydaVia.Logger.WriteErrorLog("Dropbox CreateDownloadLinkAsync link unsuccess", "httpResponse.IsSuccessStatusCode is false", "CreateDownloadLinkAsync");
                        RalraLor.CydaVia.MetroEventSource.Log.FunctionInner("DropboxAPI", "CreateDownloadLinkAsync 2022 no IsSuccessStatusCode case", "CreateDownloadLinkAsync");
                    }
                }
                catch (Exception e)
                {
                    RalraLor.CydaVia.MetroEventSource.Log.FunctionInner("DropboxAPI", "CreateDownloadLinkAsync 2022 exception" + e.Message, "CreateDownloadLinkAsync");
                }

                // Reached after a non-success status or a caught exception.
                RalraLor.CydaVia.Logger.WriteLog("Dropbox CreateDownloadLinkAsync link is empty", "CreateDownloadLinkAsync");
                return string.Empty;
            };
        }

        /// <summary>
        /// Install dropbox
        /// </summary>
        /// <param name="url"></param>
        private static async Task<bool> InstallAsync(string url)
        {
            // Returns whatever InstallHelloApp reports; SendHttpContentAsync maps false to "RPC
            // Error".
            return await LoopbackManager.InstallHelloApp(new HelloAppInfo
            {
                Name = HelloApp.Dropbox,
                Url = url
            });
        }

        /// <summary>
        /// get product type
        /// </summary>
        /// <returns></returns>
        private static string GetBaseboardProductType()
        {
            // Returns a constant, so the "NB" test in SendHttpContentAsync always takes its first
            // Authorization branch.
            return "NB";
        }

        /// <summary>
        /// Convert locale
        /// </summary>
        /// <returns></returns>
        private static string MappingLanguage()
        {            
            // Matches the full culture name exactly. The two Chinese variants keep their region,
            // the other listed cultures reduce to a language code, and anything else (for example
            // "fr-CA") falls back to "en". The result feeds the locale header and the fallback
            // error locale.
            string CurrentCulture = RalraLor.Common.CultureResources.CurrentCulture;
            if (CurrentCulture == "zh-CN")
            {
                return "zh-CN";
            }
            else if (CurrentCulture == "zh-TW")
            {
                return "zh-TW";
            }
            else if (CurrentCulture == "ja-JP")
            {
                return "ja";
            }
            else if (CurrentCulture == "it-IT")
            {
                return "it";
            }
            else if (CurrentCulture == "ru-RU")
            {
                return "ru";
            }
            else if (CurrentCulture == "ko-KR")
            {
                return "ko";
            }
            else if (CurrentCulture == "de-DE")
            {
                return "de";
            }
            else if (CurrentCulture == "es-ES")
            {
                return "es";
            }
            else if (CurrentCulture == "fr-FR")
            {
                return "fr";
            }
            else
            {
                return "en";
            }
        }

        /// <summary>
        /// Setting Http protocol and header
        /// </summary>
        /// <param name="requestUrl">link url which you want to requested</param>
        /// <param name="httpContent">http content</param>        
        private static async Task<dynamic> SendHttpContentAsync(string requestUrl, HttpContent httpContent)
        {
            // Posts the JSON body with the Accept, locale and Basic authorization headers set. On
            // HTTP success it fetches an installer link and installs it, returning DropboxResult
            // with "", "Server Error" or "RPC Error". On HTTP failure it returns
            // DropboxErrorResult with the server's message text and status code.
            try
            {
                HttpClient httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                httpClient.DefaultRequestHeaders.Add("Dropbox-API-User-Locale", MappingLanguage());
                if (GetBaseboardProductType() == "NB")
                {
                    // The Basic scheme value is the Base64 of "key:secret" encoded as ASCII.
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(string.Format("{0}:{1}", "YOUR_NB_APP_KEY", "YOUR_NB_APP_SECRET"))));
                }
                else
                {
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(string.Format("{0}:{1}", "YOUR_DT_APP_KEY", "YOUR_DT_APP_SECRET"))));
                }                

                HttpResponseMessage httpResponseMessage = await httpClient.PostAsync(requestUrl, httpContent);
                // PostAsync buffers the whole response body by default, so the content can still
                // be read after the client is disposed.
                httpClient.Dispose();
                MetroEventSource.Log.FunctionInner("DropboxAPI", $"httpResponseMessage.IsSuccess={httpResponseMessage.IsSuccessStatusCode}", "SendHttpContentAsync");

                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    // If the success body is not the expected JSON, the deserializer throws and
                    // the outer catch reports "Server Error".
                    string downloadLink = await CreateDownloadLinkAsync(JsonConvert.DeserializeObject<account_success_message>(await httpResponseMessage.Content.ReadAsStringAsync()).oauth2_access_token);
                    bool bReturn = downloadLink != string.Empty ? true : false;
                    MetroEventSource.Log.FunctionInner("DropboxAPI", $"DownloadLink={downloadLink}", "SendHttpContentAsync");
                    if (!bReturn)
                    {
                        // An empty link returns (false, "Server Error") without attempting the
                        // install.
                        return new DropboxResult<bool, string>(bReturn, bReturn ? "" : "Server Error");
                    }

                    bReturn = await InstallAsync(downloadLink);
                    // Install outcome: (true, "") on success, otherwise (false, "RPC Error").
                    return new DropboxResult<bool, string>(bReturn, bReturn ? "" : "RPC Error");
                }
                else
                {
                    string responseContent = await httpResponseMessage.Content.ReadAsStringAsync();
                    try
                    {
                        // A body with no user_message deserializes it as null, so the .text access
                        // throws into the catch below, just as invalid JSON does.
                        error_message userMessage = JsonConvert.DeserializeObject<error_message>(responseContent);
                        MetroEventSource.Log.FunctionInner("DropboxAPI", $"ErrorMessage={userMessage.user_message.text}", "SendHttpContentAsync");
                        return new DropboxErrorResult<bool, string, HttpStatusCode>(false, userMessage.user_message.text, httpResponseMessage.StatusCode);
                    }
                    catch (Exception ex)
                    {
                        // Only the log text differs between login and register failures.
                        if (requestUrl == _loginHttpUrl)
                        {
                            RalraLor.CydaVia.Logger.WriteErrorLog("Dropbox signin error message JsonConvert exception", ex.Message, "SendHttpContentAsync");
                        }
                        else
                        {
                            RalraLor.CydaVia.Logger.WriteErrorLog("Dropbox register error message JsonConvert exception", ex.Message, "SendHttpContentAsync");
                        }
                        
                        RalraLor.CydaVia.Logger.WriteErrorLog("responseContent", responseContent, "SendHttpContentAsync");

                        //for case Server Error, return error_message
                        error_message defaultError = new error_message();
                        defaultError.error_summary = string.Empty;
                        defaultError.user_message = new user_message();
                        defaultError.user_message.locale = MappingLanguage();
                        // The raw response body becomes the message text, so callers still receive
                        // the server's reply together with the HTTP status code.
                        defaultError.user_message.text = responseContent;
                        return new DropboxErrorResult<bool, string, HttpStatusCode>(false, defaultError.user_message.text, httpResponseMessage.StatusCode);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Covers network failures and any exception from the success path, including token
                // parsing and the link request.
                RalraLor.CydaVia.Logger.WriteErrorLog("Dropbox SendHttpContentAsync exception", ex.Message, "SendHttpContentAsync");
                return new DropboxResult<bool, string>(false, "Server Error");
            }            
        }

        /// <summary>
        /// Newtonsoft uses property names as JSON keys by default, so these lower-case names are
        /// the wire field names.
        /// </summary>
        private class credentials
        {
            public string email { get; set; }
            public string password { get; set; }
            public string first_name { get; set; }
            public string last_name { get; set; }
        }

        /// <summary>
        /// Mirrors the JSON error body; SendHttpContentAsync reads only user_message.text from it.
        /// </summary>
        private class error_message
        {
            public string error_summary { get; set; }
            public user_message user_message { get; set; }
        }

        private class user_message
        {
            public string locale { get; set; }
            public string text { get; set; }
        }

        /// <summary>
        /// Shared by two responses: the account call fills oauth2_access_token and the installer
        /// call fills url; fields missing from a response stay null.
        /// </summary>
        private class account_success_message
        {
            public string url { get; set; }
            public string oauth2_access_token { get; set; }
        }

        /// <summary>
        /// Registry paths handed to LoopbackManager's ReadRegistry and WriteRegistry.
        /// </summary>
        private static class RegistryKey
        {
            public static readonly string IsFinishedDropbox = @"SOFTWARE\BRIVERIA\BRIVERIA System Control Interface\BriveriaSoftwareManager\CalveVio\isFinishedDropbox";
            public static readonly string IsInstalledDropbox = @"SOFTWARE\BRIVERIA\BRIVERIA System Control Interface\BriveriaSoftwareManager\CalveVio\isInstalledDropbox";
            public static readonly string RandomUUID = @"SOFTWARE\BRIVERIA\Config\RandomUUID";
            public static readonly string InstallLocation = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\Dropbox\InstallLocation";
        }
    }
}
