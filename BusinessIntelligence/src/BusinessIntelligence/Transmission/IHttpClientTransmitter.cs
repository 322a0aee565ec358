/*
 * Turns one tracking event into a signed, encrypted protobuf report and posts it over HTTP, then
 * applies any control settings the server sends back. SendBIImmediately creates a fresh
 * Transmitter for each event. The Transmitter constructor reads the user configuration, runs the
 * ConfigUtils filters and the device and event checks, builds and signs the report, and resolves
 * both endpoint URLs. SendPayload then picks the China or worldwide URL and posts. Every
 * Transmitter reuses the one HttpClient held by the enclosing instance. The constructor logs
 * failures instead of throwing, so a rejected event still reaches SendPayload, which reports
 * failures as error codes.
 */
using JalleMex.Collection.ControlConfig;
using BusinessIntelligence.Collection;
using BusinessIntelligence.ProtoBuf;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace BusinessIntelligence.Transmission
{
    /// <summary>
    /// Single process-wide transmitter; the private constructor leaves Context as the only way to
    /// get one, so every caller shares the base class's HttpClient.
    /// </summary>
    sealed class HttpClientTransmitter : IHttpClientTransmitter
    {
        public static HttpClientTransmitter Context => LazyInstance.Value;
        /// <summary>
        /// Lazy&lt;T&gt; with its default mode creates the instance once, thread-safely, on first
        /// access to Context.
        /// </summary>
        private static readonly Lazy<HttpClientTransmitter> LazyInstance =
            new Lazy<HttpClientTransmitter>(
                () => new HttpClientTransmitter());

        private HttpClientTransmitter()
        {
        }
    }

    /// <summary>
    /// Holds the HttpClient reused by every send and the length limits that the Transmitter checks
    /// events against.
    /// </summary>
    class IHttpClientTransmitter
    {
        /// <summary>
        /// Passed into every Transmitter and never disposed by it, so the same client and its
        /// connections serve later sends.
        /// </summary>
        HttpClient _singleHttpSender = new HttpClient();

        /// <summary>
        /// Maximum lengths in characters: FilterAbnormalBI checks the OS version and category, and
        /// ValidateDeviceInfo checks the device UUID and model.
        /// </summary>
        public const int OS_VERSION_LEN = 64;
        public const int CATEGORY_LEN = 1024;
        public const int DEVICE_UUID_LEN = 70;
        public const int MODEL_LEN = 64;

        /// <summary>
        /// Sends one event straight away: builds a Transmitter (which does all the checks and
        /// encryption), awaits its post, and returns the resulting code; the using block ends the
        /// Transmitter only after the await completes.
        /// </summary>
        internal async Task<BIErrorCode> SendBIImmediately(BI_SUBJECTS subject, string category,
            BI_BEHAVIOR action, BI_PAGES page, uint count)
        {
            using (var ht = new Transmitter(_singleHttpSender, subject, category, action, page, count))
            {
                return await ht.SendPayload();
            }
        }

        private static String WebApiUrl = string.Empty;

        /// <summary>
        /// Single-use carrier for one event: all preparation happens in the constructor, and
        /// SendPayload is called on the same instance afterwards to post what was prepared.
        /// </summary>
        internal class Transmitter : IDisposable
        {
            private HttpClient _sender;
            /// <summary>
            /// Encrypted envelope built by the constructor; it stays null when any check or build
            /// step throws.
            /// </summary>
            private BITrackingClientEncryptedData _enReport;
            /// <summary>
            /// Server region, read fresh from the user configuration in SendPayload rather than in
            /// the constructor.
            /// </summary>
            private int _biServerType;
            private const string ClassName = "Transmitter";
            private string _aesPkey = "6b3RDudQMGZIsbPiKyarmzNgtaDLlmO+/4TAEyT2JPFK+wjt1YXv0+cIBGfcRCsN6xrt3m5+7WsT8riQyo9uG2u/qgxEBXX5ZLwQa7GLUwcbyoiC6t0Q2biy+7SlAsVOZ7GUoJ3x+QanJN58Jcannm10Pb9szbUs8nTFVR71WdFqVr3Hc4hf5wGpU4ONbrKZYvc27G24rDKXeb77DxVEHM/9hNH7tDCaOcbe22Z7QtGUUcOh1zgTuSyCQCFYSmg7/BrtpRKipCjVWz+FWkT/mcj4GDlXMdnCQoSY1YTom7Ac6kmZkLTuWUPC7jwuFrTMUli7n9CBa79+O+z20y7S4w==";
            /// <summary>
            /// Encoded endpoint addresses for the worldwide and China servers;
            /// CryptoURLHelper.GetCode decodes them in the constructor into _biUrl and _biCNUrl.
            /// </summary>
            private string _encode_releaseAesUrl = "n3aNQh0uPbRe2GukXKF14pk9sNGsec7EwcXTy8nHWWnbTyPss4AB5Y5me4xDx9Gp+ZwQWtcnW9SVdwwNIYGlKF07qJ716KNjeUjTpndMq24=";
            private string _encode_releaseCNAesUrl = "n3aNQh0uPbRe2GukXKF14pk9sNGsec7EwcXTy8nHWWnm1gJ+o225jywYBbYDClxF9RYler2Q5ptc/t5NeXvjw20ygJQ9Tg/JsZYBdHEjxt8=";
            private string _biUrl = "";
            private string _biCNUrl = "";
            /// <summary>
            /// Optional host overrides from the user configuration; when non-empty, each one
            /// replaces the host part of the matching decoded URL.
            /// </summary>
            private string _wwDomain = string.Empty;
            private string _cnDomain = string.Empty;

            /// <summary>
            /// Order of steps: optional config filters, then device and event checks, then building
            /// the report, hashing, signing and wrapping it, and finally adjusting the URLs. A
            /// rejection anywhere stops the later steps, so no envelope or URL is set.
            /// </summary>
            internal Transmitter(HttpClient sender, BI_SUBJECTS subject, string category,
                BI_BEHAVIOR action, BI_PAGES page, uint count)
            {
                _sender = sender;
                try
                {
                    var ucdc = new UserConfigurationDataContract(UserConfiguration.Context);
                    _wwDomain = ucdc.WWServerDomain;
                    _cnDomain = ucdc.CNServerDomain;
                    // CheckForceUploadTime is true when there is no usable control config or it is
                    // more than seven days old; in that case the server-sent track ID, model and
                    // subject blacklists are not applied.
                    if (!ConfigUtils.CheckForceUploadTime())
                    {
                        if (!ConfigUtils.ValidateBIByConfig(ucdc.TrackID, ucdc.DeviceModel))
                        {
                            // Each throw here lands in the catch at the end of the constructor,
                            // which only logs, so the rejection surfaces later as a failed send.
                            throw new Exception("Invalid BI data");
                        }
                        if (!ConfigUtils.FilterBlacklist((int)subject))
                        {
                            throw new Exception("BlackListed BI data");
                        }
                    }

                    if (!ValidateDeviceInfo(ucdc))
                    {
                        throw new Exception("Invalid device info");
                    }
                    if (!FilterAbnormalBI(ucdc, subject, page, action, category))
                    {
                        throw new Exception("Abnormal BI data");
                    }
                    // One timestamp is shared by the report, its event and the hash input, so all
                    // three carry exactly the same time.
                    var now = DateTime.UtcNow;
                    // The report holds exactly one event group, which contains exactly one event
                    // built from the caller's arguments.
                    var mainBody = new BITrackingClientReportData(1)
                    {
                        Track_ID = ucdc.TrackID,
                        Track_ProtocolVer = ucdc.TrackProtocolVer,
                        Track_Serial_Count = 1,
                        Client_utcDateTime = now,
                        Client_RandomUUID = ucdc.RandomUUID,
                        Client_DeviceModel = ucdc.DeviceModel,
                        Client_DeviceProductType = ucdc.DeviceProductType,
                        Client_CallerAppName = "TaldeNo",
                        SerialNumber = ucdc.DeviceID,
                        Client_ManufacturingDate = ucdc.ManufacturingDate,
                        BITrackingEventGroups = new List<BITrackingEventConfigSet>()
                        {
                            new BITrackingEventConfigSet()
                            {
                                UI_Language = ucdc.UILanguage,
                                UAP_Version = ucdc.CallerAppVersion,
                                Service_Version = ucdc.CallerServiceVersion,
                                CallerOSVersion = ucdc.CallerOSVersion,
                                Client_Events = new List<BITrackingEventDataSet>()
                                {
                                    new BITrackingEventDataSet()
                                    {
                                        EventSubject = (int) subject,
                                        EventCategory = category,
                                        EventAction = (int) action,
                                        EventPage = (int) page,
                                        EventAppID = 3,
                                        EventLabel = string.Empty,
                                        EventCount = (int) count,
                                        EventClientTime = now
                                    }
                                }
                            }
                        }
                    };
                    var code2 = string.Empty;
                    // Code gets the SHA-256 of the serial number, random UUID, caller name and UTC
                    // time to the millisecond; it is null if hashing throws.
                    mainBody.Code = GetSha256HashCode(mainBody.SerialNumber,
                        mainBody.Client_RandomUUID, mainBody.Client_CallerAppName, mainBody.Client_utcDateTime, out code2);
                    // Records the control-config version the report was built under;
                    // ConfigUtils.ControlConfig must be non-null here, otherwise the exception
                    // goes to the catch below and no envelope is built.
                    mainBody.Code2 = ConfigUtils.ControlConfig.ConfigVersion.ToString();
                    mainBody.Code3 = "[TaldeNo]";
                    // The decoded key and URLs are produced only inside this block, and the helper
                    // is disposed at its end.
                    using (CryptoURLHelper cryptoHelper = new CryptoURLHelper())
                    {
                        _biUrl = cryptoHelper.GetCode(_encode_releaseAesUrl);
                        _biCNUrl = cryptoHelper.GetCode(_encode_releaseCNAesUrl);
                        string pKey = cryptoHelper.GetCode(_aesPkey);
                        // Package is the Base64 protobuf of the plain report, and Code is the RSA
                        // encryption of the Base64 SHA-256 of that same serialized report, made
                        // with the decoded key.
                        _enReport = new BITrackingClientEncryptedData(1)
                        {
                            Track_ID = ucdc.TrackID,
                            Track_ProtocolVer = ucdc.TrackProtocolVer,
                            Code = cryptoHelper.RSAEncrypt(pKey, GetSha256HashForSign(mainBody)),
                            Package = Convert.ToBase64String(ProtobufSerializer.PBSerialize(mainBody))
                        };
                        // Drops the local reference to the decoded key once the signature has been
                        // made.
                        pKey = "";
                    }

                    if (!string.IsNullOrEmpty(_cnDomain))
                    {
                        int lastIndex = _biCNUrl.LastIndexOf(':');
                        _biCNUrl = "https://" + _cnDomain + _biCNUrl.Substring(lastIndex);
                    }

                    if (!string.IsNullOrEmpty(_wwDomain))
                    {
                        int lastIndex = _biUrl.LastIndexOf(':');
                        _biUrl = "https://" + _wwDomain + _biUrl.Substring(lastIndex);
                    }
                }
                catch (Exception e)
                {
                    e.ToString();
                    BIEventSource.Instance.FunctionInner(ClassName, "Excetion occured: " + e.ToString(),
                        ClassName);
                }
            }

            /// <summary>
            /// The result starts as InternetIoError, and only a completed SendBIRequest changes it;
            /// exceptions inside the try blocks are logged and never rethrown to the caller.
            /// </summary>
            internal async Task<BIErrorCode> SendPayload()
            {
                BIErrorCode result = BIErrorCode.InternetIoError;
                BIEventSource.Instance.FunctionInAndOut(ClassName, BIInAndOut.In, "SendPayload");
                try
                {
                    // Serializes the already encrypted envelope for the wire; a null result skips
                    // the post and returns the default code.
                    var payload = ProtobufSerializer.PBSerialize(_enReport);
                    if (payload != null)
                    {
                        string url = string.Empty;
                        var ucdc = new UserConfigurationDataContract(UserConfiguration.Context);
                        // The region is chosen at send time: BIServerType.China selects the China
                        // URL, and any other value selects the worldwide one.
                        _biServerType = ucdc.BIServer;
                        if (_biServerType == (int)BIServerType.China)
                        {
                            url = _biCNUrl;
                        }
                        else
                        {
                            url = _biUrl;
                        }
                        // Both this catch and the outer one only log with different messages and
                        // fall through to return InternetIoError.
                        try
                        {
                            result = await SendBIRequest(url, payload);
                            BIEventSource.Instance.FunctionInAndOut(ClassName, BIInAndOut.Out, "SendPayload");
                            return result;
                        }
                        catch (Exception e1)
                        {
                            BIEventSource.Instance.FunctionInner(ClassName,
                                "SendPayLoad first time failed, exception: " + e1.ToString(),
                                "SendPayload");
                        }
                    }
                }
                catch (Exception e2)
                {
                    BIEventSource.Instance.FunctionInner(ClassName,
                        "SendPayLoad failed, exception: " + e2.ToString(),
                        "SendPayload");
                }
                BIEventSource.Instance.FunctionInAndOut(ClassName, BIInAndOut.Out, "SendPayload");
                return result;
            }

            /// <summary>
            /// Posts the raw protobuf bytes. Any 200 OK counts as Success, even when the body is
            /// not valid control JSON, and every other status returns InternetIoError. Network
            /// exceptions from PostAsync are not caught here and propagate to SendPayload.
            /// </summary>
            private async Task<BIErrorCode> SendBIRequest(string dbiURL, byte[] data)
            {
                BIErrorCode result = BIErrorCode.InternetIoError;
                HttpContent hc = new ByteArrayContent(data);
                hc.Headers.ContentType = MediaTypeHeaderValue.Parse("application/x-protobuf;charset=utf-8");
                using (var response = await _sender.PostAsync(dbiURL, hc))
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        try
                        {
                            // The body is read synchronously through Result and parsed as control
                            // settings; a non-null result goes to ConfigUtils.UpdateConfig, which
                            // changes the filters that later Transmitters apply.
                            ControlCodeDto controlCode = JsonConvert.DeserializeObject<ControlCodeDto>(
                                response.Content.ReadAsStringAsync().Result);
                            if (controlCode != null)
                            {
                                ConfigUtils.UpdateConfig(controlCode);
                            }
                        }
                        catch (Exception)
                        {
                        }
                        result = BIErrorCode.Success;
                    }
                    else
                    {
                        BIEventSource.Instance.FunctionInner(ClassName, "Post BI data failed", "SendPayload");
                    }
                }
                return result;
            }

            /// <summary>
            /// Only suppresses finalization; the shared HttpClient is left open for later sends.
            /// </summary>
            public void Dispose()
            {
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Concatenates serial, UUID, caller and the time with invariant culture, UTF-8 encodes
            /// the text and hashes it with SHA-256 through the Windows Runtime crypto API. The
            /// escaped slashes keep "/" literal instead of the culture's date separator. base64code
            /// receives the concatenated input text. On any exception hashBytes stays null.
            /// </summary>
            private byte[] GetSha256HashCode(string sn, string uuid, string caller, DateTime now,
                out string base64code)
            {
                byte[] hashBytes = null;
                base64code = string.Empty;
                try
                {
                        string cat = sn + uuid + caller + now.ToString("MM\\/dd\\/yyyy HH:mm:ss:fff", CultureInfo.InvariantCulture);
                        string strAlgName = Windows.Security.Cryptography.Core.HashAlgorithmNames.Sha256;
                        Windows.Storage.Streams.IBuffer input;
                        input = Windows.Security.Cryptography.CryptographicBuffer.ConvertStringToBinary(
                            cat, Windows.Security.Cryptography.BinaryStringEncoding.Utf8);
                        Windows.Security.Cryptography.CryptographicBuffer.CopyToByteArray(
                            Windows.Security.Cryptography.Core.HashAlgorithmProvider.OpenAlgorithm(strAlgName)
                                .HashData(input), out hashBytes);
                        base64code = cat;
                }
                catch (Exception)
                {
                }
                return hashBytes;
            }

            private string GetSha256HashCodeV2(string Track_ID, string SerialNumber, string Client_DeviceModel,
                string Client_RandomUUID, string Client_CallerAppName, DateTime Client_utcDateTime)
            {
                string base64OutputString = string.Empty;
                try
                {
                        string cat = Track_ID + SerialNumber + Client_DeviceModel + Client_RandomUUID +
                                     Client_CallerAppName + Client_utcDateTime.ToString("yyyyMMddHHmmssfff", CultureInfo.InvariantCulture);
                        var hashAlgoProvider =
                            Windows.Security.Cryptography.Core.HashAlgorithmProvider.OpenAlgorithm(
                                Windows.Security.Cryptography.Core.HashAlgorithmNames.Sha256);
                        Windows.Storage.Streams.IBuffer input;
                        input = Windows.Security.Cryptography.CryptographicBuffer.ConvertStringToBinary(
                            cat, Windows.Security.Cryptography.BinaryStringEncoding.Utf8);
                        base64OutputString =
                            Windows.Security.Cryptography.CryptographicBuffer.EncodeToBase64String(
                                hashAlgoProvider.HashData(input));
                }
                catch (Exception)
                {
                }
                return base64OutputString;
            }

            private string GetSystemLanguage()
            {
                string lang = string.Empty;
                try
                {
                    lang = CultureInfo.CurrentCulture.Name;
                    return lang;
                }
                catch (Exception)
                {
                }
                try
                {
                    lang = CultureInfo.CurrentUICulture.Name;
                    return lang;
                }
                catch (Exception)
                {
                }
                return lang;
            }


            /// <summary>
            /// Requires a non-blank random UUID of at most 70 characters and a model of at most 64.
            /// A null model throws on Length, and the catch turns that into false, so a missing
            /// model also rejects the event.
            /// </summary>
            private bool ValidateDeviceInfo(UserConfigurationDataContract configConverter)
            {
                try
                {
                    if (string.IsNullOrWhiteSpace(configConverter.RandomUUID) ||
                        configConverter.RandomUUID.Length > DEVICE_UUID_LEN)
                    {
                        return false;
                    }
                    if (configConverter.DeviceModel.Length > MODEL_LEN)
                    {
                        return false;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Returns false when the OS version is missing or over 64 characters, when the
            /// category is empty or over 1024 characters, or when action, subject or page is its
            /// NULL member; true lets the event through.
            /// </summary>
            private bool FilterAbnormalBI(UserConfigurationDataContract configConverter,
                BI_SUBJECTS subject, BI_PAGES page, BI_BEHAVIOR action, string category)
            {
                if (string.IsNullOrEmpty(configConverter.CallerOSVersion) ||
                    configConverter.CallerOSVersion.Length > OS_VERSION_LEN)
                {
                    return false;
                }
                if (string.IsNullOrEmpty(category) || category.Length > CATEGORY_LEN ||
                    action == BI_BEHAVIOR.NULL || subject == BI_SUBJECTS.NULL || page == BI_PAGES.NULL)
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Serializes the plain report to protobuf and returns the Base64 SHA-256 of those
            /// bytes. It is called after Code, Code2 and Code3 are set, so the hash covers them. It
            /// returns an empty string if anything throws.
            /// </summary>
            private string GetSha256HashForSign(BITrackingClientReportData report)
            {
                string base64OutputString = string.Empty;
                try
                {
                    SHA256CryptoServiceProvider sha = new SHA256CryptoServiceProvider();
                    base64OutputString =
                        Convert.ToBase64String(sha.ComputeHash(ProtobufSerializer.PBSerialize(report)));
                }
                catch (Exception)
                {
                }
                return base64OutputString;
            }
        }
    }
}
