/*
 * Builds the lists of driver and BIOS updates offered for this machine by combining the support
 * web API with local system state. Helper calls resolve the model name, which is cached on
 * LiveUpdateManager, whether that model is listed as a CPU name, and which OS id to query. The
 * driver or BIOS list is then fetched over the shared HttpClient and deserialized. When the
 * request enables filtering, entries are matched against the device list from an RPC command and
 * the WMI BIOS version, and only newer entries flagged as red points remain. Logging helpers send
 * messages to the RPC trace, the internal variants also write log files, and logging failures are
 * swallowed.
 */
using LorneTor;
using LorneTor.Service;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Navigation;
using FensaBex;
using Windows.Foundation.Metadata;
using Microsoft.Win32;
using System.Globalization;

namespace LiveUpdate.LiveUpdatePage_v2.Managers
{
    /// <summary>
    /// Reached through the lazily created Instance, but the constructor is public. Every
    /// construction runs the WMI product-name query through CheckIfMiniPC, and all instances share
    /// the static RPC client and HttpClient.
    /// </summary>
    public class DriverToolManager
    {
        static readonly string classname = "DriverToolManager";
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds one instance on the first access of Instance
        /// and hands that same object to every later caller. It uses the public parameterless
        /// constructor.
        /// </summary>
        private static readonly Lazy<DriverToolManager> _instance = new Lazy<DriverToolManager>();
        public static DriverToolManager Instance => _instance.Value;
        /// <summary>
        /// Shared by the logging helpers and GetDeviceInformationList. CheckRedPointBySWID creates
        /// its own client instead.
        /// </summary>
        static ALU_RPCClientRT RpcClient = new ALU_RPCClientRT();
        /// <summary>
        /// One HttpClient is reused by every web API request this class makes, so no client is
        /// created per request.
        /// </summary>
        static HttpClient webapi_http_client = new HttpClient();
        /// <summary>
        /// Set once in the constructor. When true, FilterBIOSCategory leaves the BIOS category in
        /// the driver list.
        /// </summary>
        public bool IsMiniPC;

        public DriverToolManager()
        {
            IsMiniPC = CheckIfMiniPC();
        }

        ~DriverToolManager()
        {
            
        }

        /// <summary>
        /// Every value except Fail acts as a bit flag. GetPDOS ORs SupportWin10 (2) and
        /// SupportWin11 (4) into None, so a model listing both yields 6, and callers test the Win11
        /// bit with a mask. Fail is the separate result for a null or non-SUCCESS reply.
        /// </summary>
        public enum OSSupport
        {
            Fail = -1,
            None = 0,
            NotSupport = 1,
            SupportWin10 = 2,
            SupportWin11 = 4,
        }

        /// <summary>
        /// Plain trace-level message with no class tag or line number. The caller carries on
        /// whether or not the RPC call succeeds.
        /// </summary>
        public static void Log(string msg)
        {
            try
            {
                // Call log rpc call
                RpcClient.TraceOutput(AluLogLevel.ALU_LOG_TRACE, msg);
            }
            catch (Exception e)
            {
                // Ignore any exception that might occur due to rpc service offline
            }
        }

        /// <summary>
        /// When lineNumber is omitted, the compiler fills it with the caller's source line. A call
        /// Log("X", "msg") therefore traces text such as "[X] msg: 42", with the class in brackets
        /// and the line after a colon.
        /// </summary>
        public static void Log(string classname, string msg, [CallerLineNumber] int lineNumber = 0)
        {
            try
            {
                // Call log rpc call
                RpcClient.TraceOutput(AluLogLevel.ALU_LOG_TRACE, "[" + classname + "] " + msg + ": " + lineNumber.ToString());
            }
            catch (Exception e)
            {
                // Ignore any exception that might occur due to rpc service offline
            }
        }

        /// <summary>
        /// Writes to the file log printer first and then to the RPC trace, both inside one try. An
        /// exception from the file printer therefore also skips the RPC trace. The file printer
        /// receives the function name, while the line number goes only into the RPC text.
        /// </summary>
        public static void InternalLog(string classname, string msg, string funcName, [CallerLineNumber] int lineNumber = 0)
        {
            try
            {
                // Call log file service
                LiveUpdateLogPrinter.Instance.functionInner(classname, msg, funcName);
                // Call log rpc call
                RpcClient.TraceOutput(AluLogLevel.ALU_LOG_TRACE, "[" + classname + "] " + msg + ": " + lineNumber.ToString());
            }
            catch (Exception e)
            {
                // Ignore any exception that might occur due to rpc service offline
            }
        }

        /// <summary>
        /// The enum is formatted as lowercase hex of its underlying value, so a code whose value is
        /// 255 is logged as "0xff". The error-code printer gets the code, class, message, function
        /// and line. The RPC trace gets the same text InternalLog would send, without the code.
        /// </summary>
        public static void InternalErrorCodeLog(TaldeNoErrorCode errorCode, string classname, string msg, string funcName, [CallerLineNumber] int lineNumber = 0)
        {
            try
            {
                string errorCodeStr = string.Format("0x{0:x}", errorCode);
                // Call log file service
                LiveUpdateErrorCodeLogPrinter.Instance.functionInner(errorCodeStr, classname, msg, funcName, lineNumber);
                // Call log rpc call
                RpcClient.TraceOutput(AluLogLevel.ALU_LOG_TRACE, "[" + classname + "] " + msg + ": " + lineNumber.ToString());
            }
            catch (Exception e)
            {
                // Ignore any exception that might occur due to rpc service offline
            }
        }

        /// <summary>
        /// Sends the JSON text as UTF-8 bytes with command 73730 on a newly created RPC client,
        /// passing no receive buffer. Returns true only when the call returns 0. Returns 1722 and
        /// 87 are each logged under their own error code. Any other nonzero return, or an
        /// exception, yields false. The blocking RPC runs on a pool thread through Task.Run.
        /// </summary>
        public async Task<bool> CheckRedPointBySWID(string jsonStr)
        {
            string funcName = "CheckRedPointBySWID";
            return await Task.Run(() =>
            {
                bool result = false;
                try
                {
                    byte[] sendRequest = System.Text.Encoding.UTF8.GetBytes(jsonStr);
                    // On input bufferSize holds the request length. The call takes it by ref, so
                    // the service may change it.
                    UInt32 bufferSize = (UInt32)sendRequest.Length;
                    ALU_RPCClientRT RpcClient2 = new ALU_RPCClientRT();
                    Int64 cmd = 73730;
                    Int64 rpcReturn = RpcClient2.RpcCmdRequest(0, cmd, ref bufferSize, sendRequest, null);
                    InternalLog(classname, String.Format("rpcReturn: ({0})", rpcReturn), funcName);
                    if (rpcReturn == 1722)
                    {
                        InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_service_01, classname, String.Format("RpcCmdRequest: [{0}], rpcReturn: [{1}]", cmd, rpcReturn), funcName);
                    }
                    else if (rpcReturn == 87)
                    {
                        InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_service_02, classname, String.Format("RpcCmdRequest: [{0}], rpcReturn: [{1}]", cmd, rpcReturn), funcName);
                    }
                    if (rpcReturn == 0)
                    {
                        result = true;
                    }
                }
                catch (Exception e)
                {
                    InternalLog(classname, "CheckRedPointBySWID exception: " + e.Message, funcName);
                }
                return result;
            });
        }

        /// <summary>
        /// Queries command 8197 with a two-call pattern. The first call passes no buffer and a size
        /// of 0. A return of 8 is taken to mean bufferSize now holds the needed length, so a buffer
        /// of that size is allocated and the call is repeated. Only a final return of 0 produces
        /// text; other returns and exceptions give an empty string.
        /// </summary>
        public async Task<string> GetDeviceInformationList()
        {
            string funcName = "GetDeviceInformationList";
            return await Task.Run(() =>
            {
                Int64 rpcReturn = 0;
                string result = string.Empty;
                byte[] rpcReceiveBuffer = null;
                UInt32 bufferSize = 0;
                Int64 cmd = 8197;
                try
                {
                    rpcReturn = RpcClient.RpcCmdRequest(0, cmd, ref bufferSize, rpcReceiveBuffer, null);
                    if (rpcReturn == 8)
                    {
                        rpcReceiveBuffer = new byte[bufferSize];
                        rpcReturn = RpcClient.RpcCmdRequest(0, cmd, ref bufferSize, rpcReceiveBuffer, null);
                    }

                    if (rpcReturn == 1722)
                    {
                        InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_service_01, classname, String.Format("RpcCmdRequest: [{0}], rpcReturn: [{1}]", cmd, rpcReturn), funcName);
                    }
                    else if (rpcReturn == 87)
                    {
                        InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_service_02, classname, String.Format("RpcCmdRequest: [{0}], rpcReturn: [{1}]", cmd, rpcReturn), funcName);
                    }

                    if (rpcReturn == 0)
                    {
                        // The reply is decoded as UTF-8, and trailing NUL characters left in the
                        // sized buffer are trimmed, so "{...}\0\0" becomes "{...}".
                        result = Encoding.UTF8.GetString(rpcReceiveBuffer).TrimEnd('\0');
                    }
                }
                catch (Exception e)
                {
                    rpcReturn = 1;
                }
                return result;
            });
        }

        /// <summary>
        /// Produces the driver list for the request and changes requestInfo in place (modelname and
        /// oid). It starts from a FAIL result, which is replaced only by a deserialized list, or by
        /// the FAIL list the device filter builds. Task.Run unwraps the async lambda, so awaiting
        /// this waits for all of the inner work. The steps run in this order: log folder, debug
        /// host switch, device query start, model and CPU lookup, OS id choice, list fetch, BIOS
        /// category filter, then the optional device-based filter.
        /// </summary>
        public async Task<DriverDownloadListV2> GetDriverDownloadListV2(GetDriverListRequest requestInfo, string webApiRegion)
        {
            string funcName = "GetDriverDownloadListV2";
            string webapiName = "GetPDDrivers";
            return await Task.Run(async () =>
            {
                DriverDownloadListV2 driver_list_v2_result = new DriverDownloadListV2
                {
                    Result = null,
                    Status = "FAIL",
                    Message = "FAIL"
                };
                InternalLog(classname, "GetDriverDownloadListV2 In", funcName);
                try
                {
                    byte[] buffer = null;
                    string result = string.Empty;
                    string baseurl_default = "www.vendor.example";
                    string baseurl_cn = "www.vendor-cn.example";

                    // Log folder under the app's local data folder, created on demand. A creation
                    // failure is ignored, and each later file write into it is guarded on its own.
                    string bacchus_log_path = System.IO.Path.Combine(Windows.Storage.ApplicationData.Current.LocalFolder.Path, @"log");
                    Task<string> deviceInfoTask = null;
                    bool debug_bacchus = false;
                    try
                    {
                        if (!System.IO.Directory.Exists(bacchus_log_path))
                        {
                            System.IO.Directory.CreateDirectory(bacchus_log_path);
                        }
                    }
                    catch (Exception e) { }

                    // The key is opened read-only under HKLM. A value dbg_dlv2 of 1 switches both
                    // hosts to debug hosts. A missing key keeps the defaults, and a missing value
                    // reads as the supplied default 0. A value that cannot convert to an int
                    // throws into the log below.
                    try
                    {
                        //Read registry for check dbg_dlv2 flag.
                        RegistryKey regKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Briveria\\BRIVERIA System Control Interface\\BriveriaSoftwareManager\\", false);
                        if (regKey != null)
                        {
                            if (Convert.ToInt32(regKey.GetValue("dbg_dlv2", 0)) == 1)
                            {
                                debug_bacchus = true;
                            }
                            regKey.Close();
                        }
                    }
                    catch (Exception e1)
                    {
                        InternalLog(classname, e1.Message, funcName);
                    }

                    // This switch affects only the driver-list URL built below. The model, CPU and
                    // OS lookups build their own URLs from fixed hosts.
                    if (debug_bacchus)
                    {
                        InternalLog(classname, "Enable bacchus debug url", funcName);
                        baseurl_default = "debug.vendor.example";
                        baseurl_cn = "debug.vendor-cn.example";
                    }

                    try
                    {
                        // The device query is started here but awaited only after the web list has
                        // been parsed, so the RPC query overlaps the web requests.
                        if (requestInfo.enable_update_fileter)
                        {
                            deviceInfoTask = GetDeviceInformationList();
                        }

                        // A model of "default" is replaced in requestInfo itself with the cached
                        // or newly resolved support-API name. The CPU, OS and list queries then
                        // all use that name.
                        if (requestInfo.modelname == "default")
                        {
                            requestInfo.modelname = await GetModelNameOnSupportAPI(requestInfo, webApiRegion);
                        }
                        // True when the model appears in the returned CPU-name list. It adds a cpu
                        // parameter to the OS query and the driver query.
                        bool cpu_name_exist = await GetPDCPUName(requestInfo, webApiRegion);

                        // An oid of 0 asks for automatic choice. Win11 support reported by GetPDOS
                        // plus a true IsRunningWin11 gives 52. Otherwise a Windows major version
                        // of 10 gives 45 on a 64-bit OS or 44 on 32-bit. Any other major version
                        // leaves oid at 0.
                        if (requestInfo.oid == 0)
                        {
                            // Fail is -1, so all its bits are set; it is ruled out before the bit
                            // test.
                            OSSupport osSupport = await Instance.GetPDOS(requestInfo, webApiRegion, cpu_name_exist);
                            if (osSupport != OSSupport.Fail && (osSupport & OSSupport.SupportWin11) == OSSupport.SupportWin11)
                            {
                                bool ret = Instance.IsRunningWin11();
                                InternalLog(classname, "GetDriverDownloadListV2: IsRunningWin11: " + ret.ToString(), funcName);
                                if (ret)
                                {
                                    requestInfo.oid = 52;
                                }
                                else
                                {
                                    if (Environment.OSVersion.Version.Major == 10)
                                    {
                                        if (Environment.Is64BitOperatingSystem)
                                        {
                                            requestInfo.oid = 45;
                                        }
                                        else
                                        {
                                            requestInfo.oid = 44;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (Environment.OSVersion.Version.Major == 10)
                                {
                                    if (Environment.Is64BitOperatingSystem)
                                    {
                                        requestInfo.oid = 45;
                                    }
                                    else
                                    {
                                        requestInfo.oid = 44;
                                    }
                                }
                            }
                        }
                        HttpClient http_client = webapi_http_client;
                        string driver_url = string.Empty;

                        try
                        {
                            InternalLog(classname, "GetDriverDownloadListV2(model=" + requestInfo.modelname + ")", funcName);
                            string driver_list_url_base = "https://";
                            if (webApiRegion == "CN")
                            {
                                driver_list_url_base += baseurl_cn;
                            }
                            else
                            {
                                driver_list_url_base += baseurl_default;
                            }
                            // Each query value is URL-encoded. With oid 45, ln "X" and model "M",
                            // the query reads osid=45&website=X&model=M, and &cpu=M follows when
                            // the model is a CPU name.
                            driver_url = driver_list_url_base + "/support/api/product.asmx/GetPDDrivers?" +
                                "osid=" + WebUtility.UrlEncode(requestInfo.oid.ToString()) + "&" +
                                "website=" + WebUtility.UrlEncode(requestInfo.ln.ToString()) + "&" +
                                "model=" + WebUtility.UrlEncode(requestInfo.modelname.ToString());
                            if (cpu_name_exist)
                            {
                                driver_url += "&cpu=" + WebUtility.UrlEncode(requestInfo.modelname.ToString());
                            }

                            // Times the list request alone. The elapsed milliseconds are logged
                            // after the body has been read.
                            Stopwatch stopWatch = Stopwatch.StartNew();
                            try
                            {
                                var http_res = await http_client.GetAsync(driver_url);
                                InternalLog(classname, String.Format("driver_list_url status_code = {0}", (int)http_res?.StatusCode), funcName);
                                // Logs the first ServerName response header when present.
                                // TryGetValues returns false rather than throwing when the header
                                // is absent.
                                InternalLog(classname, "driver_list_url ServerName = " + (http_res != null && http_res.Headers.TryGetValues("ServerName", out var serverNames) ? serverNames.FirstOrDefault() : null), funcName);
                                // A non-OK status still yields a one-byte zero buffer, so result
                                // becomes a single NUL character and the deserializer sees that
                                // text. If GetAsync throws, result stays empty.
                                if (http_res.StatusCode == HttpStatusCode.OK)
                                {
                                    buffer = await http_res.Content.ReadAsByteArrayAsync();
                                }
                                else
                                {
                                    buffer = new byte[1];
                                    InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_lastest_02, classname, "[" + webapiName + "] StatusCode: [" + http_res.StatusCode.ToString() + "]", funcName);
                                }
                                stopWatch.Stop();
                                InternalLog(classname, String.Format("driver_list_url response time = {0}(ms)", stopWatch?.ElapsedMilliseconds), funcName);
                                result = Encoding.UTF8.GetString(buffer);
                            }
                            catch (Exception e1)
                            {
                                InternalLog(classname, e1.Message, funcName);
                                InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_lastest_02, classname, "[" + webapiName + "] Get Exception: [" + e1.Message + "]", funcName);
                            }

                            // Stays null when parsing throws. The null checks in
                            // FilterBIOSCategory and the device filter then apply, and the method
                            // returns the FAIL result.
                            DriverDownloadListV2 driver_list_v2 = null;
                            try
                            {
                                driver_list_v2 = JsonSerializer.DeserializeJSon<DriverDownloadListV2>(result);
                                if (driver_list_v2 == null)
                                {
                                    InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_lastest_02, classname, "[" + webapiName + "] Deserialize null, url: [" + driver_url + "]", funcName);
                                }
                                else
                                {
                                    if (driver_list_v2.Status != "SUCCESS")
                                    {
                                        InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_lastest_02, classname, "[" + webapiName + "] Status: [" + driver_list_v2.Status + "], url: [" + driver_url + "]", funcName);
                                    }
                                }
                            }
                            catch (Exception e1)
                            {
                                InternalLog(classname, e1.Message, funcName);
                                InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_lastest_03, classname, "[" + webapiName + "] Parse Exception: [" + e1.Message + "]", funcName);
                            }

                            // Write to a file
                            try
                            {
                                // The raw response text is saved before any filtering, so the file
                                // shows the list as received.
                                System.IO.File.WriteAllText(System.IO.Path.Combine(bacchus_log_path, @"drivertool_webapi_request_list.json"), result);
                            }
                            catch (Exception e)
                            {
                                // Ignore exception for write file.
                            }

                            // Removes the category named exactly "BIOS" unless this is a mini PC
                            // or the no-hardware-id flag is set. Categories whose trimmed name
                            // merely starts with "BIOS" stay and go through the BIOS branch of the
                            // device filter below.
                            FilterBIOSCategory(driver_list_v2);

                            // With filtering off, the list is returned as fetched apart from the
                            // BIOS category step. The device matching and red-point steps run only
                            // when this flag is on.
                            if (requestInfo.enable_update_fileter)
                            {
                                string result_device = string.Empty;
                                if (deviceInfoTask != null)
                                {
                                    // deviceInfoTask was started above under the same flag.
                                    // Awaiting it gives the JSON device list, or an empty string
                                    // if the RPC query failed.
                                    result_device = await deviceInfoTask;
                                }
                                // Current BIOS version from WMI. Entries in BIOS-named categories
                                // are compared against it.
                                string bios_version = GetBIOSVersion();

                                // Write to a file
                                try
                                {
                                    System.IO.File.WriteAllText(Path.Combine(bacchus_log_path, @"drivertool_device_list.json"), result_device);
                                }
                                catch (Exception e)
                                {
                                    // Ignore exception for write file.
                                }

                                DeviceInstanceList device_info_v2 = null;
                                device_info_v2 = JsonSerializer.DeserializeJSon<DeviceInstanceList>(result_device);
                                // Filtering needs a SUCCESS driver list and a device reply whose
                                // get_list_status is "1" and that has a device list. Otherwise the
                                // whole result is replaced by a FAIL list, which discards the
                                // fetched drivers.
                                if (driver_list_v2 != null &&
                                    device_info_v2 != null &&
                                    driver_list_v2.Status == "SUCCESS" &&
                                    device_info_v2.get_list_status == "1" &&
                                    device_info_v2.device_list != null)
                                {
                                    // Both loops walk snapshots taken by the generic Reverse
                                    // extension. Files and categories can therefore be removed
                                    // from the live lists while the loops run.
                                    foreach (FileObject fo in driver_list_v2.Result.Obj.Reverse<FileObject>())
                                    {
                                        // A category whose name, ignoring leading spaces, starts
                                        // with "BIOS" is matched against the BIOS version instead
                                        // of against devices.
                                        bool is_bios_driver = (fo.Name.TrimStart().StartsWith("BIOS"));
                                        if (fo.Count > 0)
                                        {
                                            foreach (FileObjectData foData in fo.Files.Reverse<FileObjectData>())
                                            {
                                                bool bAdd = false;
                                                // Non-BIOS files need at least one hardware id. A
                                                // file without any keeps bAdd false and is removed
                                                // below.
                                                if (!is_bios_driver && foData.HardwareInfoList != null && foData.HardwareInfoList.Count > 0)
                                                {
                                                    foreach (HardwareInfo hardwareId in foData.HardwareInfoList)
                                                    {
                                                        // Each hardware id is a case-insensitive prefix of
                                                        // device_id, so the id "ABC\DEF" matches the device
                                                        // "abc\def&rev_1\2". Every matching device is tried
                                                        // in list order.
                                                        List<DeviceInstance> list_di = device_info_v2.device_list.Where(s => s.device_id.ToLower().StartsWith(hardwareId.hardwareid.ToLower())).ToList();
                                                        foreach (DeviceInstance di in list_di)
                                                        {
                                                            try
                                                            {
                                                                // Each continue moves on to the next matching
                                                                // device, so one bad date does not end the search
                                                                // for this file.
                                                                if (foData.INFDate == null)
                                                                {
                                                                    InternalLog(classname, "(" + foData.Title + "," + foData.Version + ") - INFDate is null.", funcName);
                                                                    continue;
                                                                }
                                                                // Dates are split on '-' first, and on '/' only when
                                                                // that does not give exactly three parts. Both dates
                                                                // must be in month, day, year order for the DateTime
                                                                // built below.
                                                                string[] SplitArray = foData.INFDate.Split('-');
                                                                if (SplitArray.Length != 3)
                                                                {
                                                                    SplitArray = foData.INFDate.Split('/');
                                                                    if (SplitArray.Length != 3)
                                                                    {
                                                                        InternalLog(classname, "(" + foData.Title + "," + foData.Version + ") - Bad INFDate.", funcName);
                                                                        continue;
                                                                    }
                                                                }

                                                                string[] SplitArray2 = di.driver_date.Split('-');
                                                                if (SplitArray2.Length != 3)
                                                                {
                                                                    SplitArray2 = di.driver_date.Split('/');
                                                                    if (SplitArray2.Length != 3)
                                                                    {
                                                                        InternalLog(classname, "(" + di.device_id + "," + di.driver_version + ") - Bad current device date(" + di.driver_date + ").", funcName);
                                                                        continue;
                                                                    }
                                                                }

                                                                DateTime CurrentUpdateDriverDate = DateTime.MinValue;
                                                                try
                                                                {
                                                                    // Parts map as year = [2], month = [0] and day =
                                                                    // [1], so "MM-DD-YYYY" and "MM/DD/YYYY" both parse.
                                                                    // An out-of-range or non-numeric part throws, the
                                                                    // exception is swallowed, and the value stays at
                                                                    // MinValue, which is the failure marker tested next.
                                                                    CurrentUpdateDriverDate = new DateTime(int.Parse(SplitArray[2]), int.Parse(SplitArray[0]), int.Parse(SplitArray[1]));
                                                                }
                                                                catch
                                                                {

                                                                }
                                                                if (CurrentUpdateDriverDate == DateTime.MinValue)
                                                                {
                                                                    InternalLog(classname, "(" + foData.Title + "," + foData.Version + ") - Bad update_driver_date format.", funcName);
                                                                    continue;
                                                                }

                                                                DateTime CurrentDriverDate = DateTime.MinValue;
                                                                try
                                                                {
                                                                    CurrentDriverDate = new DateTime(int.Parse(SplitArray2[2]), int.Parse(SplitArray2[0]), int.Parse(SplitArray2[1]));
                                                                }
                                                                catch
                                                                {

                                                                }
                                                                if (CurrentDriverDate == DateTime.MinValue)
                                                                {
                                                                    InternalLog(classname, "(" + di.device_id + "," + di.driver_version + ") - Bad current device date format.", funcName);
                                                                    continue;
                                                                }

                                                                string update_driver_version = "";
                                                                string current_driver_version = "";
                                                                try
                                                                {
                                                                    // The offered version loses everything from its
                                                                    // first underscore on, then any leading V or v, so
                                                                    // "V31.0.101_ext" becomes "31.0.101". An underscore
                                                                    // at index 0 is not treated as a marker. The
                                                                    // installed version only has its V prefix removed.
                                                                    string version2_str = foData.Version;
                                                                    int extensionMarkerIndex = version2_str.IndexOf('_');
                                                                    update_driver_version = version2_str;
                                                                    if (extensionMarkerIndex > 0)
                                                                    {
                                                                        update_driver_version = version2_str.Substring(0, extensionMarkerIndex);
                                                                    }
                                                                    if (update_driver_version.StartsWith("V") || update_driver_version.StartsWith("v"))
                                                                    {
                                                                        update_driver_version = update_driver_version.Substring(1);
                                                                    }

                                                                    current_driver_version = di.driver_version;
                                                                    if (current_driver_version.StartsWith("V") || current_driver_version.StartsWith("v"))
                                                                    {
                                                                        current_driver_version = current_driver_version.Substring(1);
                                                                    }
                                                                }
                                                                catch (Exception e1)
                                                                {
                                                                    InternalLog(classname, e1.Message, funcName);
                                                                }

                                                                // A SWID containing "[ext]" in any case marks an
                                                                // extension package. The text from the first '{'
                                                                // through the first '}' becomes its ext SWID, so
                                                                // "[EXT]{abc}" gives Substring(5, 5) = "{abc}". Such
                                                                // a file is taken for the first matching device
                                                                // without any date or version test.
                                                                string SWID_ext_heard = "[ext]";
                                                                if (!string.IsNullOrEmpty(foData.SWID) && foData.SWID.ToLower().Contains(SWID_ext_heard))
                                                                {
                                                                    int curlyBracesOpenMarkerIndex = foData.SWID.IndexOf("{");
                                                                    int curlyBracesCloseMarkerIndex = foData.SWID.IndexOf("}");
                                                                    int guidStringLen = curlyBracesCloseMarkerIndex - curlyBracesOpenMarkerIndex + 1;
                                                                    // Both braces must exist with the close after the
                                                                    // open. Otherwise the file falls through to the
                                                                    // normal date and version test.
                                                                    if ((curlyBracesOpenMarkerIndex >= 0) && (curlyBracesCloseMarkerIndex >= 0) && ((curlyBracesCloseMarkerIndex - curlyBracesOpenMarkerIndex) > 0))
                                                                    {
                                                                        foData.UpdateDeviceDriverExtSWID = foData.SWID.Substring(curlyBracesOpenMarkerIndex, guidStringLen);
                                                                        bAdd = true;
                                                                        foData.TargetDeviceID = di.device_id;
                                                                        foData.TargetDeviceDriverVersion = current_driver_version;
                                                                        foData.TargetDeviceDriverDate = CurrentDriverDate;
                                                                        foData.TargetCanUpdate = true;
                                                                        foData.UpdateDeviceDriverVersion = update_driver_version;
                                                                        foData.UpdateDeviceDriverDate = CurrentUpdateDriverDate;
                                                                        break;
                                                                    }
                                                                }

                                                                // The version test runs only when the offered driver
                                                                // date is not older than the installed one. An older
                                                                // date leaves the result at 0, and the file is not
                                                                // taken for this device.
                                                                int iCompareVersionResult = 0;
                                                                if (CurrentUpdateDriverDate >= CurrentDriverDate)
                                                                {
                                                                    iCompareVersionResult = CompareVersion(update_driver_version, current_driver_version);
                                                                }
                                                                // A positive result means strictly newer. For
                                                                // offered "2.1" against installed "2.0.9",
                                                                // CompareVersion returns 1, and the file records the
                                                                // device, both versions and both dates, then stops
                                                                // scanning devices.
                                                                if (iCompareVersionResult > 0)
                                                                {
                                                                    bAdd = true;
                                                                    foData.TargetDeviceID = di.device_id;
                                                                    foData.TargetDeviceDriverVersion = current_driver_version;
                                                                    foData.TargetDeviceDriverDate = CurrentDriverDate;
                                                                    foData.TargetCanUpdate = true;
                                                                    foData.UpdateDeviceDriverVersion = update_driver_version;
                                                                    foData.UpdateDeviceDriverDate = CurrentUpdateDriverDate;
                                                                    break;
                                                                }
                                                            }
                                                            catch (Exception e)
                                                            {
                                                                InternalLog(classname, e.Message, funcName);
                                                            }
                                                        }
                                                        // Once a device has been found for this file, the
                                                        // remaining hardware ids are skipped.
                                                        if (bAdd)
                                                        {
                                                            break;
                                                        }
                                                    }
                                                }
                                                else if (is_bios_driver)
                                                {
                                                    // BIOS files are kept only when their version is
                                                    // newer than the WMI BIOS version. Their target id
                                                    // is set to the category name, and no dates are
                                                    // recorded.
                                                    if (CompareVersion(foData.Version, bios_version) > 0)
                                                    {
                                                        bAdd = true;
                                                        foData.TargetDeviceID = fo.Name;
                                                        foData.TargetDeviceDriverVersion = bios_version;
                                                        foData.TargetCanUpdate = true;
                                                        foData.UpdateDeviceDriverVersion = foData.Version;
                                                    }
                                                }
                                                // Files that matched nothing are removed, and the
                                                // list total is decremented so that Result.Count
                                                // stays in step with the files.
                                                if (!bAdd)
                                                {
                                                    fo.Files.Remove(foData);
                                                    driver_list_v2.Result.Count -= 1;
                                                }
                                            }
                                            // fo.Count is reset from the remaining files. An
                                            // emptied category is removed, and the check below
                                            // then skips the red-point work for it.
                                            fo.Count = (uint)fo.Files.Count;
                                            if (fo.Count == 0)
                                            {
                                                driver_list_v2.Result.Obj.Remove(fo);
                                            }
                                        }
                                        // Red-point marking: in each group, only the best entry
                                        // and any file equal to it stay. The groups are described
                                        // next.
                                        if (fo.Count > 0)
                                        {
                                            List<string> TargetDeviceIDList = new List<string>();
                                            List<string> SWIDList = new List<string>();
                                            foreach (FileObjectData foData in fo.Files)
                                            {
                                                // Files without an ext SWID are grouped by target
                                                // device, the rest by ext SWID, and each key is
                                                // listed once.
                                                if (string.IsNullOrEmpty(foData.UpdateDeviceDriverExtSWID))
                                                {
                                                    if (!TargetDeviceIDList.Contains(foData.TargetDeviceID))
                                                    {
                                                        TargetDeviceIDList.Add(foData.TargetDeviceID);
                                                    }
                                                }
                                                else
                                                {
                                                    if (!SWIDList.Contains(foData.UpdateDeviceDriverExtSWID))
                                                    {
                                                        SWIDList.Add(foData.UpdateDeviceDriverExtSWID);
                                                    }
                                                }
                                            }

                                            foreach (string CheckTargetDeviceID in TargetDeviceIDList)
                                            {
                                                // The second OrderByDescending re-sorts the whole
                                                // sequence. Because LINQ sorting is stable, the
                                                // order is by date first, with the VersionComparer
                                                // order breaking ties. The version of the top file
                                                // is taken.
                                                List<string> max_version_list = fo.Files.Where(s => s.TargetDeviceID == CheckTargetDeviceID).Where(s => string.IsNullOrEmpty(s.UpdateDeviceDriverExtSWID)).OrderByDescending(x => x.UpdateDeviceDriverVersion, new VersionComparer()).OrderByDescending(x => x.UpdateDeviceDriverDate, new DateComparer()).Select(y => y.UpdateDeviceDriverVersion).Take(1).ToList();
                                                if (max_version_list.Count > 0)
                                                {
                                                    // Every file for this device with that version is
                                                    // marked, so duplicates of the chosen version all
                                                    // survive.
                                                    foreach (FileObjectData foData in fo.Files.Reverse<FileObjectData>())
                                                    {
                                                        if (foData.UpdateDeviceDriverVersion == max_version_list[0] && foData.TargetDeviceID == CheckTargetDeviceID)
                                                        {
                                                            InternalLog(classname, String.Format("({0}, {1}) Set TargetIsRedPoint to true by base inf.", foData.UpdateDeviceDriverDate, foData.UpdateDeviceDriverVersion), funcName);
                                                            foData.TargetIsRedPoint = true;
                                                        }
                                                    }
                                                }
                                            }

                                            foreach (string CheckSWID in SWIDList)
                                            {
                                                // The same date-then-version ordering is applied
                                                // here for each ext SWID.
                                                var temp_list = fo.Files.Where(s => s.UpdateDeviceDriverExtSWID == CheckSWID).OrderByDescending(x => x.UpdateDeviceDriverVersion, new VersionComparer()).OrderByDescending(x => x.UpdateDeviceDriverDate, new DateComparer());
                                                List<FileObjectData> fileObjDataList = temp_list.Take(1).ToList();
                                                if (fileObjDataList.Count > 0)
                                                {
                                                    // The top entry is described to the RPC service as
                                                    // JSON with HW_ID, SW_ID, the date formatted
                                                    // MM/dd/yyyy in en-US culture, and the version. The
                                                    // service's reply decides the red point.
                                                    JObject SWID_obj = new JObject();
                                                    SWID_obj["HW_ID"] = fileObjDataList[0].TargetDeviceID;
                                                    SWID_obj["SW_ID"] = fileObjDataList[0].UpdateDeviceDriverExtSWID;
                                                    SWID_obj["Date"] = fileObjDataList[0].UpdateDeviceDriverDate.ToString("MM/dd/yyyy", CultureInfo.CreateSpecificCulture("en-US"));
                                                    SWID_obj["Extention_Version"] = fileObjDataList[0].UpdateDeviceDriverVersion;
                                                    InternalLog(classname, "CheckRedPointBySWID: (" + fileObjDataList[0].UpdateDeviceDriverExtSWID + "), TargetDeviceID: (" + fileObjDataList[0].TargetDeviceID + ")", funcName);

                                                    // On true, every file matching that version, date
                                                    // and full SWID is marked. On false, none of this
                                                    // SWID's files are marked, and all of them are
                                                    // removed below.
                                                    if (await CheckRedPointBySWID(SWID_obj.ToString()))
                                                    {
                                                        foreach (FileObjectData foData in fo.Files.Reverse<FileObjectData>())
                                                        {
                                                            if (foData.UpdateDeviceDriverVersion == fileObjDataList[0].UpdateDeviceDriverVersion &&
                                                                foData.UpdateDeviceDriverDate == fileObjDataList[0].UpdateDeviceDriverDate &&
                                                                foData.SWID == fileObjDataList[0].SWID)
                                                            {
                                                                InternalLog(classname, "(" + foData.TargetDeviceID + ", " + foData.UpdateDeviceDriverExtSWID + ") Set TargetIsRedPoint to true by ext inf.", funcName);
                                                                foData.TargetIsRedPoint = true;
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            // Unmarked files are dropped, again keeping
                                            // Result.Count in step, and a category left empty is
                                            // removed.
                                            foreach (FileObjectData foData in fo.Files.Reverse<FileObjectData>())
                                            {
                                                if (foData.TargetIsRedPoint == false)
                                                {
                                                    fo.Files.Remove(foData);
                                                    driver_list_v2.Result.Count -= 1;
                                                }
                                            }

                                            fo.Count = (uint)fo.Files.Count;
                                            if (fo.Count == 0)
                                            {
                                                driver_list_v2.Result.Obj.Remove(fo);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    driver_list_v2 = new DriverDownloadListV2
                                    {
                                        Result = null,
                                        Status = "FAIL",
                                        Message = "FAIL"
                                    };
                                }

                                // Write to a file
                                try
                                {
                                    // The final list is saved indented for reading. If
                                    // serialization fails, an empty file is written.
                                    string ipc_return_path = System.IO.Path.Combine(bacchus_log_path, @"drivertool_ipc_return.json");
                                    string ipc_return_json = string.Empty;
                                    try
                                    {
                                        ipc_return_json = JObject.Parse(JsonSerializer.ToJSON<DriverDownloadListV2>(driver_list_v2)).ToString(Formatting.Indented);
                                    }
                                    catch (Exception e)
                                    {
                                    }
                                    System.IO.File.WriteAllText(ipc_return_path, ipc_return_json);
                                }
                                catch (Exception e)
                                {
                                    // Ignore exception for write file.
                                }
                            }
                            // A null list leaves the FAIL result built at the start.
                            if (driver_list_v2 != null)
                            {
                                driver_list_v2_result = driver_list_v2;
                            }
                        }
                        catch (Exception e1)
                        {
                            InternalLog(classname, e1.Message, funcName);
                        }
                    }
                    catch (Exception e1)
                    {
                        InternalLog(classname, e1.Message, funcName);
                    }

                }
                catch (Exception e1)
                {
                    InternalLog(classname, e1.Message, funcName);
                }
                InternalLog(classname, "GetDriverDownloadListV2 Out", funcName);
                return driver_list_v2_result;
            });
        }

        /// <summary>
        /// Builds the BIOS offer list. Unlike the driver list, it runs on the caller's context
        /// rather than through Task.Run, and it always uses the non-debug hosts. Model name, CPU
        /// flag and OS id are resolved as for drivers, and requestInfo is updated in place. The
        /// GetPDBIOS query carries website, model and, when the model is a CPU name, cpu.
        /// </summary>
        public async Task<DriverDownloadListV2> GetBIOSDownloadListV2(GetDriverListRequest requestInfo, string webApiRegion)
        {
            string funcName = "GetBIOSDownloadListV2";
            string webapiName = "GetPDBIOS";
            DriverDownloadListV2 driver_list_v2_result = new DriverDownloadListV2
            {
                Result = null,
                Status = "FAIL",
                Message = "FAIL"
            };
            try
            {
                byte[] buffer = null;
                string result = string.Empty;
                string baseurl_default = "www.vendor.example";
                string baseurl_cn = "www.vendor-cn.example";
                if (requestInfo.modelname == "default")
                {
                    requestInfo.modelname = await GetModelNameOnSupportAPI(requestInfo, webApiRegion);
                }
                bool cpu_name_exist = await GetPDCPUName(requestInfo, webApiRegion);

                if (requestInfo.oid == 0)
                {
                    // Same automatic oid choice as for the driver list. The chosen value is stored
                    // in requestInfo.
                    OSSupport osSupport = await Instance.GetPDOS(requestInfo, webApiRegion, cpu_name_exist);
                    if (osSupport != OSSupport.Fail && (osSupport & OSSupport.SupportWin11) == OSSupport.SupportWin11)
                    {
                        bool ret = Instance.IsRunningWin11();
                        InternalLog(classname, "GetBIOSDownloadListV2: IsRunningWin11: " + ret.ToString(), funcName);
                        if (ret)
                        {
                            requestInfo.oid = 52;
                        }
                        else
                        {
                            if (Environment.OSVersion.Version.Major == 10)
                            {
                                if (Environment.Is64BitOperatingSystem)
                                {
                                    requestInfo.oid = 45;
                                }
                                else
                                {
                                    requestInfo.oid = 44;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (Environment.OSVersion.Version.Major == 10)
                        {
                            if (Environment.Is64BitOperatingSystem)
                            {
                                requestInfo.oid = 45;
                            }
                            else
                            {
                                requestInfo.oid = 44;
                            }
                        }
                    }
                }
                HttpClient http_client = webapi_http_client;
                try
                {
                    InternalLog(classname, "GetBIOSDownloadListV2(model=" + requestInfo.modelname + ")", funcName);
                    string bios_url = "https://";
                    if (webApiRegion == "CN")
                    {
                        bios_url += baseurl_cn;
                    }
                    else
                    {
                        bios_url += baseurl_default;
                    }
                    bios_url += "/support/api/product.asmx/GetPDBIOS?&website=" + WebUtility.UrlEncode(requestInfo.ln.ToString()) + "&model=" + WebUtility.UrlEncode(requestInfo.modelname.ToString());
                    if (cpu_name_exist)
                    {
                        bios_url += "&cpu=" + WebUtility.UrlEncode(requestInfo.modelname.ToString());
                    }

                    try
                    {
                        var http_res = await http_client.GetAsync(bios_url);
                        // A non-OK status becomes a single NUL character for the parser, and an
                        // exception leaves result empty.
                        if (http_res.StatusCode == HttpStatusCode.OK)
                        {
                            buffer = await http_res.Content.ReadAsByteArrayAsync();
                        }
                        else
                        {
                            buffer = new byte[1];
                            InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_lastest_02, classname, "[" + webapiName + "] StatusCode: [" + http_res.StatusCode.ToString() + "]", funcName);
                        }
                        result = Encoding.UTF8.GetString(buffer);
                    }
                    catch (Exception e1)
                    {
                        InternalLog(classname, e1.Message, funcName);
                        InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_lastest_02, classname, "[" + webapiName + "] Get Exception: [" + e1.Message + "]", funcName);
                    }

                    DriverDownloadListV2 driver_list_v2 = null;
                    try
                    {
                        driver_list_v2 = JsonSerializer.DeserializeJSon<DriverDownloadListV2>(result);
                        if (driver_list_v2 == null)
                        {
                            InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_lastest_02, classname, "[" + webapiName + "] Deserialize null, url: [" + bios_url + "]", funcName);
                        }
                        else
                        {
                            if (driver_list_v2.Status != "SUCCESS")
                            {
                                InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_lastest_02, classname, "[" + webapiName + "] Status: [" + driver_list_v2.Status + "], url: [" + bios_url + "]", funcName);
                            }
                        }
                    }
                    catch (Exception e1)
                    {
                        InternalLog(classname, e1.Message, funcName);
                        InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_lastest_03, classname, "[" + webapiName + "] Parse Exception: [" + e1.Message + "]", funcName);
                    }

                    if (requestInfo.enable_update_fileter)
                    {
                        await GetDeviceInformationList();
                        string bios_version = GetBIOSVersion();
                        // Filtering requires a known BIOS version and a SUCCESS list. Otherwise
                        // the result is replaced by a FAIL list.
                        if (!string.IsNullOrEmpty(bios_version) &&
                            driver_list_v2 != null &&
                            driver_list_v2.Status == "SUCCESS")
                        {
                            foreach (FileObject fo in driver_list_v2.Result.Obj.Reverse<FileObject>())
                            {
                                // Only categories that have files and whose trimmed name starts
                                // with "BIOS" are kept. Files not newer than the installed BIOS
                                // are dropped: with "305" installed, "304" and "305" go and "306"
                                // stays.
                                if (fo.Count > 0 && fo.Name.TrimStart().StartsWith("BIOS"))
                                {
                                    foreach (FileObjectData foData in fo.Files.Reverse<FileObjectData>())
                                    {
                                        if (CompareVersion(foData.Version, bios_version) <= 0)
                                        {
                                            fo.Files.Remove(foData);
                                            driver_list_v2.Result.Count -= 1;
                                        }
                                    }
                                    fo.Count = (uint)fo.Files.Count;
                                    if (fo.Count == 0)
                                    {
                                        driver_list_v2.Result.Obj.Remove(fo);
                                    }
                                    else
                                    {
                                        // Surviving BIOS files are put in the order
                                        // BIOSFileObjectDataComparer defines.
                                        fo.Files.Sort(new BIOSFileObjectDataComparer());
                                    }
                                }
                                else
                                {
                                    // Any other category is emptied file by file, with
                                    // Result.Count reduced for each file, and then removed.
                                    foreach (FileObjectData foData in fo.Files.Reverse<FileObjectData>())
                                    {
                                        fo.Files.Remove(foData);
                                        driver_list_v2.Result.Count -= 1;
                                    }
                                    fo.Count = (uint)fo.Files.Count;
                                    if (fo.Count == 0)
                                    {
                                        driver_list_v2.Result.Obj.Remove(fo);
                                    }
                                }
                                // Of the remaining files, only the first in descending
                                // VersionComparer order stays. The rest of that ordered copy are
                                // removed from the category, and the counts are updated.
                                if (fo.Count > 0)
                                {
                                    var max_version_list = fo.Files.OrderByDescending(x => x.Version, new VersionComparer()).ToList();
                                    if (max_version_list.Count > 1)
                                    {
                                        max_version_list.RemoveAt(0);
                                        foreach (FileObjectData foData in fo.Files.Reverse<FileObjectData>())
                                        {
                                            if (max_version_list.Contains(foData))
                                            {
                                                fo.Files.Remove(foData);
                                                driver_list_v2.Result.Count -= 1;
                                            }
                                        }
                                    }
                                    fo.Count = (uint)fo.Files.Count;
                                    if (fo.Count == 0)
                                    {
                                        driver_list_v2.Result.Obj.Remove(fo);
                                    }
                                }
                            }
                        }
                        else
                        {
                            driver_list_v2 = new DriverDownloadListV2
                            {
                                Result = null,
                                Status = "FAIL",
                                Message = "FAIL"
                            };
                        }
                    }
                    if (driver_list_v2 != null)
                    {
                        driver_list_v2_result = driver_list_v2;
                    }
                }
                catch (Exception e1)
                {
                    InternalLog(classname, e1.Message, funcName);
                }
            }
            catch (Exception e1)
            {
                InternalLog(classname, e1.Message, funcName);
            }
            return driver_list_v2_result;
        }

        /// <summary>
        /// Removes every category named exactly "BIOS" that has files, subtracting its file count
        /// from Result.Count. Nothing is done on a mini PC, when LiveUpdateManager reports no
        /// hardware id, or when the list is null or not SUCCESS. Exceptions are logged.
        /// </summary>
        private void FilterBIOSCategory(DriverDownloadListV2 driver_list_v2)
        {
            string funcName = "FilterBIOSCategory";
            if (IsMiniPC)
            {
                InternalLog(classname, "IsMiniPC true. Do nothing.", funcName);
                return;
            }
            if (LorneTor.LiveUpdateManager.Instance.isNoHwId)
            {
                InternalLog(classname, "isNoHwId true. Do nothing.", funcName);
                return;
            }

            try
            {
                if (driver_list_v2 != null && driver_list_v2.Status == "SUCCESS")
                {
                    foreach (FileObject fo in driver_list_v2.Result.Obj.Reverse<FileObject>())
                    {
                        if (fo.Name == "BIOS" && fo.Count > 0)
                        {
                            driver_list_v2.Result.Count -= fo.Files.Count;
                            driver_list_v2.Result.Obj.Remove(fo);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                InternalLog(classname, e.Message, funcName);
            }
        }

        /// <summary>
        /// True when the system product name starts with "minipc ", ignoring case under the current
        /// culture. Because of the trailing space, "MiniPC X1" matches but "MiniPCX1" does not.
        /// Failures go to the event logger as critical and leave false.
        /// </summary>
        private bool CheckIfMiniPC()
        {
            string funcName = "CheckIfMiniPC";
            bool ret = false;

            string miniPCString = "minipc ";
            try
            {
                if (GetSystemProductName().StartsWith(miniPCString, true, null))
                {
                    ret = true;
                }
            }
            catch (Exception e)
            {
                LorneTor.LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, classname, e.Message, funcName, e.StackTrace);
            }
            InternalLog(classname, String.Format("CheckIfMiniPC ret: [{0}]", ret), funcName);

            return ret;
        }

        /// <summary>
        /// Resolves the model name once and caches it on LiveUpdateManager. Later calls return the
        /// cache without web requests unless it is null or empty. The baseboard product is tried
        /// first against GetPDCPUName. Only a parsed reply whose Status is not SUCCESS triggers a
        /// second try with the system product name, which is adopted when that reply is SUCCESS. A
        /// null or unparsable first reply keeps the baseboard name.
        /// </summary>
        public async Task<string> GetModelNameOnSupportAPI(GetDriverListRequest requestInfo, string webApiRegion)
        {
            string funcName = "GetModelNameOnSupportAPI";
            string webapiName = "GetPDCPUName";
            bool bStatusFail = false;
            try
            {
                if (string.IsNullOrEmpty(LorneTor.LiveUpdateManager.Instance.modelNameOnSupportAPI))
                {
                    InternalLog(classname, "modelNameOnSupportAPI IsNullOrEmpty true.", funcName);

                    string modelName = GetModelName();
                    string buffer = string.Empty;

                    HttpClient http_client2 = webapi_http_client;
                    string baseurl_default = "www.vendor.example";
                    string baseurl_cn = "www.vendor-cn.example";
                    // Region "CN" picks the CN host; every other value, including null, picks the
                    // default host.
                    string baseurl = webApiRegion == "CN" ? baseurl_cn : baseurl_default;
                    string driver_url = "https://" + baseurl + "/support/api/product.asmx/GetPDCPUName?&website=" + WebUtility.UrlEncode(requestInfo.ln.ToString()) + "&model=" + modelName;

                    try
                    {
                        var http_res = await http_client2.GetAsync(driver_url);
                        InternalLog(classname, String.Format("cpu_url({0}) status_code = {1}", requestInfo.ln.ToString(), (int)http_res?.StatusCode), funcName);
                        InternalLog(classname, "cpu_url(" + requestInfo.ln.ToString() + ") ServerName = " + (http_res != null && http_res.Headers.TryGetValues("ServerName", out var serverNames) ? serverNames.FirstOrDefault() : null), funcName);
                        byte[] rawdata = null;
                        if (http_res.StatusCode == HttpStatusCode.OK)
                        {
                            rawdata = await http_res.Content.ReadAsByteArrayAsync();
                        }
                        else
                        {
                            rawdata = new byte[1];
                            InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_lastest_02, classname, "[" + webapiName + "] StatusCode: [" + http_res.StatusCode.ToString() + "]", funcName);
                        }
                        buffer = Encoding.UTF8.GetString(rawdata);
                    }
                    catch (Exception e1)
                    {
                        InternalLog(classname, e1.Message, funcName);
                        InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_lastest_02, classname, "[" + webapiName + "] Get Exception: [" + e1.Message + "]", funcName);
                    }

                    try
                    {
                        CpuNameV2 ret = JsonSerializer.DeserializeJSon<CpuNameV2>(buffer);
                        if (ret == null)
                        {
                            InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_lastest_02, classname, "[" + webapiName + "] Deserialize null, url: [" + driver_url + "]", funcName);
                        }
                        else
                        {
                            if (ret.Status != "SUCCESS")
                            {
                                InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_lastest_02, classname, "[" + webapiName + "] Status: [" + ret.Status + "], url: [" + driver_url + "]", funcName);
                                bStatusFail = true;
                            }
                        }
                    }
                    catch (Exception e1)
                    {
                        InternalLog(classname, e1.Message, funcName);
                        InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_lastest_03, classname, "[" + webapiName + "] Parse Exception: [" + e1.Message + "]", funcName);
                    }

                    // The fallback keeps the same host and website and swaps only the model for
                    // the system product name.
                    if (bStatusFail)
                    {
                        InternalLog(classname, "Try SystemProductName.", funcName);
                        string spn = GetSystemProductName();
                        driver_url = "https://" + baseurl + "/support/api/product.asmx/GetPDCPUName?&website=" + WebUtility.UrlEncode(requestInfo.ln.ToString()) + "&model=" + spn;
                        try
                        {
                            var http_res = await http_client2.GetAsync(driver_url);
                            InternalLog(classname, String.Format("cpu_url({0}) status_code = {1}", requestInfo.ln.ToString(), (int)http_res?.StatusCode), funcName);
                            InternalLog(classname, "cpu_url(" + requestInfo.ln.ToString() + ") ServerName = " + (http_res != null && http_res.Headers.TryGetValues("ServerName", out var serverNames) ? serverNames.FirstOrDefault() : null), funcName);
                            byte[] rawdata = null;
                            if (http_res.StatusCode == HttpStatusCode.OK)
                            {
                                rawdata = await http_res.Content.ReadAsByteArrayAsync();
                            }
                            else
                            {
                                rawdata = new byte[1];
                                InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_lastest_02, classname, "[" + webapiName + "] StatusCode: [" + http_res.StatusCode.ToString() + "]", funcName);
                            }
                            buffer = Encoding.UTF8.GetString(rawdata);
                        }
                        catch (Exception e1)
                        {
                            InternalLog(classname, e1.Message, funcName);
                            InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_lastest_02, classname, "[" + webapiName + "] Get Exception: [" + e1.Message + "]", funcName);
                        }

                        try
                        {
                            CpuNameV2 ret = JsonSerializer.DeserializeJSon<CpuNameV2>(buffer);
                            if (ret == null)
                            {
                                InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_lastest_02, classname, "[" + webapiName + "] Deserialize null, url: [" + driver_url + "]", funcName);
                            }
                            else
                            {
                                if (ret.Status == "SUCCESS")
                                {
                                    InternalLog(classname, "Apply SystemProductName.", funcName);
                                    modelName = spn;
                                }
                            }
                        }
                        catch (Exception e1)
                        {
                            InternalLog(classname, e1.Message, funcName);
                            InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_lastest_03, classname, "[" + webapiName + "] Parse Exception: [" + e1.Message + "]", funcName);
                        }
                    }

                    // The chosen name is cached even when WMI returned nothing. An empty cache
                    // makes the next call query again.
                    LorneTor.LiveUpdateManager.Instance.modelNameOnSupportAPI = modelName;
                }
            }
            catch (Exception e1)
            {
                InternalLog(classname, e1.Message, funcName);
            }

            // Returns the cache, so when an exception skipped the assignment the earlier value,
            // possibly null or empty, is returned.
            return LorneTor.LiveUpdateManager.Instance.modelNameOnSupportAPI;
        }

        /// <summary>
        /// Reads SystemProductName from the root\WMI MS_SystemInformation class. With several
        /// instances, the last one's value wins. Any failure, including a null property value, is
        /// logged and keeps the text gathered so far, which starts empty. The final value is logged
        /// too.
        /// </summary>
        public string GetSystemProductName()
        {
            string funcName = "GetSystemProductName";
            string SystemProductName = string.Empty;
            try
            {
                ManagementObjectSearcher _wmi_st_all = new ManagementObjectSearcher(@"root\WMI", @"SELECT SystemProductName FROM MS_SystemInformation");
                ManagementObjectCollection st_all_collection = _wmi_st_all.Get();
                {
                    foreach (ManagementObject mo in st_all_collection)
                    {
                        foreach (PropertyData data in mo.Properties)
                        {
                            SystemProductName = data.Value.ToString();
                        }
                    }
                }
                _wmi_st_all.Dispose();
            }
            catch (Exception e)
            {
                InternalLog(classname, e.Message, funcName);
            }
            InternalLog(classname, "SystemProductName: [" + SystemProductName + "]", funcName);

            return SystemProductName;
        }

        /// <summary>
        /// Same WMI pattern as GetSystemProductName but for BaseBoardProduct, and the value is not
        /// logged. An empty string means nothing was read.
        /// </summary>
        public string GetModelName()
        {
            string funcName = "GetModelName";
            string BaseBoardProduct = string.Empty;
            try
            {
                ManagementObjectSearcher _wmi_st_all = new ManagementObjectSearcher(@"root\WMI", @"SELECT BaseBoardProduct FROM MS_SystemInformation");
                ManagementObjectCollection st_all_collection = _wmi_st_all.Get();
                {
                    foreach (ManagementObject mo in st_all_collection)
                    {
                        foreach (PropertyData data in mo.Properties)
                        {
                            BaseBoardProduct = data.Value.ToString();
                        }
                    }
                }
                _wmi_st_all.Dispose();
            }
            catch (Exception e)
            {
                InternalLog(classname, e.Message, funcName);
            }
            return BaseBoardProduct;
        }

        /// <summary>
        /// Takes SMBIOSBIOSVersion from the last Win32_BIOS instance. A value with exactly one dot
        /// keeps only the part after it, so "ABC.305" gives "305", while "305" or "1.2.3" is
        /// returned unchanged. Errors are logged and give an empty string.
        /// </summary>
        public string GetBIOSVersion()
        {
            string funcName = "GetBIOSVersion";
            string return_version = string.Empty;
            string versionstring = string.Empty;
            try
            {
                using (ManagementClass mos = new ManagementClass("Win32_BIOS"))
                {
                    foreach (ManagementObject mo in mos.GetInstances())
                    {
                        versionstring = mo.Properties["SMBIOSBIOSVersion"].Value.ToString();
                    }
                }
                string[] strs = versionstring.Split('.');
                if (strs.Length == 2)
                {
                    return_version = strs[1];
                }
                else
                {
                    return_version = versionstring;
                }
            }
            catch (Exception e)
            {
                InternalLog(classname, e.Message, funcName);
            }
            InternalLog(classname, "return_version: [" + return_version + "]", funcName);
            return return_version;
        }

        /// <summary>
        /// Returns 1, -1 or 0 when the first version is above, below or equal to the second. A
        /// leading V or v is stripped, and the dot-separated parts are compared as integers.
        /// Missing parts count as 0, and parts that are not whole numbers parse as 0. "V1.10.2" vs
        /// "1.9" stops at 10 &gt; 9 and gives 1; "1.0" vs "1" gives 0; "1.2a" vs "1.1" compares 0
        /// with 1 and gives -1.
        /// </summary>
        public int CompareVersion(string current_version, string target_version)
        {
            int ret = 0;
            char[] delimiterChars = { '.' };
            // Try to remove Prefix.
            if (current_version.StartsWith("V") || current_version.StartsWith("v"))
            {
                current_version = current_version.Substring(1);
            }
            if (target_version.StartsWith("V") || target_version.StartsWith("v"))
            {
                target_version = target_version.Substring(1);
            }

            string[] current_version_parts = current_version.Split(delimiterChars);
            string[] target_version_parts = target_version.Split(delimiterChars);
            int current_int_version = 0;
            int target_int_version = 0;
            for (int i = 0; i < (current_version_parts.Length > target_version_parts.Length ? current_version_parts.Length : target_version_parts.Length); ++i)
            {
                current_int_version = 0;
                target_int_version = 0;

                if (i < current_version_parts.Length)
                {
                    int.TryParse(current_version_parts[i], out current_int_version);
                }
                if (i < target_version_parts.Length)
                {
                    int.TryParse(target_version_parts[i], out target_int_version);
                }

                if (current_int_version > target_int_version)
                {
                    ret = 1;
                    break;
                }
                else if (current_int_version < target_int_version)
                {
                    ret = -1;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Opens the link's absolute URI through Process.Start and marks the routed event handled
        /// so it goes no further.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        /// <summary>
        /// Turns description text into WPF inlines: "&lt;br/&gt;" becomes a newline, each anchor
        /// tag becomes a styled Hyperlink, and the text around anchors becomes Runs. "See &lt;a
        /// href='u'&gt;here&lt;/a&gt; now" gives Run("See "), Hyperlink("here"), Run(" now"). Text
        /// without any anchor produces an empty collection. An exception, such as an href that is
        /// not an absolute URI, stops processing and returns the inlines built so far.
        /// </summary>
        public ObservableCollection<Inline> GetDriverDescription(string description)
        {
            string funcName = "GetDriverDescription";
            ObservableCollection<Inline> inlines = new ObservableCollection<Inline>();
            string currentPos = Regex.Replace(description, "<br/>", "\n");
            try
            {
                // Group 1 captures the opening quote, so the href value in group 2 ends at the
                // matching quote. Group 3 is the link text, which may span lines because of
                // Singleline.
                MatchCollection htmlMatches = new Regex("<a\\s+(?:[^>]*?\\s+)?href\\s*=\\s*([\"'])(.*?)\\1(?:[^>]*?\\s*)?>(.*?)<\\/a\\s*>", RegexOptions.Singleline | RegexOptions.IgnoreCase).Matches(currentPos);
                if (htmlMatches.Count > 0)
                {
                    foreach (Match textItem in htmlMatches)
                    {
                        var htmlFullString = textItem.Groups[0].ToString();
                        var temp_uri = textItem.Groups[2].ToString();
                        var hyperlinks = textItem.Groups[3].ToString();

                        // Matches come from the original text, but each is found again in the
                        // shrinking remainder. The text before it is therefore the slice since the
                        // previous link.
                        var index = currentPos.IndexOf(htmlFullString);
                        var startLine = currentPos.Substring(0, index);
                        currentPos = currentPos.Substring(index + htmlFullString.Length);
                        inlines.Add(new Run(startLine));

                        Hyperlink hyperLink = new Hyperlink();
                        // The style comes from LiveUpdateUserControl's resources, and a missing
                        // resource yields a null style.
                        hyperLink.Style = LorneTor.LiveUpdatePage_v2.LiveUpdateUserControl.Instance.FindResource("Style_HyperLink") as Style;
                        hyperLink.NavigateUri = new Uri(temp_uri);
                        hyperLink.RequestNavigate += new RequestNavigateEventHandler(Hyperlink_RequestNavigate);
                        hyperLink.Inlines.Add(hyperlinks);
                        inlines.Add(hyperLink);

                    }
                    // The text after the last link becomes the final Run.
                    inlines.Add(new Run(currentPos));
                }

            }
            catch (Exception e)
            {
                InternalLog(classname, e.Message, funcName);
            }

            return inlines;
        }

        /// <summary>
        /// True when version 14 of the Windows universal API contract is present. No OS version
        /// number is read.
        /// </summary>
        public bool IsRunningWin11()
        {
            if (ApiInformation.IsApiContractPresent("Windows.Foundation.UniversalApiContract", 14))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Requests the model's CPU-name list and returns true when any returned name equals the
        /// model name, ignoring case. The request time is logged. A network error, a null reply, a
        /// non-SUCCESS status or a parse error gives false, as does a non-OK status unless its
        /// one-NUL body parses into a matching list.
        /// </summary>
        public async Task<bool> GetPDCPUName(GetDriverListRequest requestInfo, string webApiRegion)
        {
            string funcName = "GetPDCPUName";
            string webapiName = "GetPDCPUName";
            string buffer = string.Empty;

            HttpClient http_client = webapi_http_client;
            string baseurl_default = "www.vendor.example";
            string baseurl_cn = "www.vendor-cn.example";
            string baseurl = webApiRegion == "CN" ? baseurl_cn : baseurl_default;
            string driver_url = "https://" + baseurl + "/support/api/product.asmx/GetPDCPUName?&website=" + WebUtility.UrlEncode(requestInfo.ln.ToString()) + "&model=" + WebUtility.UrlEncode(requestInfo.modelname.ToString());

            bool ret = false;

            Stopwatch stopWatch = Stopwatch.StartNew();

            try
            {
                var http_res = await http_client.GetAsync(driver_url);
                InternalLog(classname, String.Format("cpu_url({0}) status_code = {1}", requestInfo.ln.ToString(), (int)http_res?.StatusCode), funcName);
                InternalLog(classname, "cpu_url(" + requestInfo.ln.ToString() + ") ServerName = " + (http_res != null && http_res.Headers.TryGetValues("ServerName", out var serverNames) ? serverNames.FirstOrDefault() : null), funcName);
                byte[] rawdata = null;
                if (http_res.StatusCode == HttpStatusCode.OK)
                {
                    rawdata = await http_res.Content.ReadAsByteArrayAsync();
                }
                else
                {
                    rawdata = new byte[1];
                    InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_lastest_02, classname, "[" + webapiName + "] StatusCode: [" + http_res.StatusCode.ToString() + "]", funcName);
                }
                stopWatch.Stop();
                InternalLog(classname, String.Format("cpu_url({0}) response time = {1}(ms)", requestInfo.ln.ToString(), stopWatch?.ElapsedMilliseconds), funcName);
                buffer = Encoding.UTF8.GetString(rawdata);
            }
            catch (Exception e1)
            {
                InternalLog(classname, e1.Message, funcName);
                InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_lastest_02, classname, "[" + webapiName + "] Get Exception: [" + e1.Message + "]", funcName);
            }

            try
            {
                CpuNameV2 info = JsonSerializer.DeserializeJSon<CpuNameV2>(buffer);
                if (info == null)
                {
                    InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_lastest_02, classname, "[" + webapiName + "] Deserialize null, url: [" + driver_url + "]", funcName);
                }
                else
                {
                    if (info.Status != "SUCCESS")
                    {
                        InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_lastest_02, classname, "[" + webapiName + "] Status: [" + info.Status + "], url: [" + driver_url + "]", funcName);
                    }
                    else if (info.Result != null && info.Result.Obj != null)
                    {
                        foreach (CpuObject obj in info.Result.Obj)
                        {
                            // ToUpper is applied to both sides, so "ab12" matches "AB12".
                            if (obj.Name.ToUpper() == requestInfo.modelname.ToUpper())
                            {
                                ret = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e1)
            {
                InternalLog(classname, e1.Message, funcName);
                InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_lastest_03, classname, "[" + webapiName + "] Parse Exception: [" + e1.Message + "]", funcName);
            }

            return ret;
        }

        /// <summary>
        /// Fetches the OS list for the model, plus cpu when haveCpu is set, and ORs in a flag for
        /// each OS name. A name containing "10" sets SupportWin10 and one containing "11" sets
        /// SupportWin11, so names for both give 6. A null reply or a non-SUCCESS status returns
        /// Fail. A parse exception returns the flags gathered so far, which is None when there are
        /// none.
        /// </summary>
        public async Task<OSSupport> GetPDOS(GetDriverListRequest requestInfo, string webApiRegion, bool haveCpu = false)
        {
            string funcName = "GetPDOS";
            string webapiName = "GetPDOS";
            string result = string.Empty;
            OSSupport ret = OSSupport.None;
            string baseurl_default = "www.vendor.example";
            string baseurl_cn = "www.vendor-cn.example";
            string baseurl = webApiRegion == "CN" ? baseurl_cn : baseurl_default;
            string pdos_url = "https://" + baseurl + "/support/api/product.asmx/GetPDOS?" +
                "website=" + WebUtility.UrlEncode(requestInfo.ln.ToString()) + "&" +
                "model=" + WebUtility.UrlEncode(requestInfo.modelname.ToString());
            if (haveCpu)
            {
                pdos_url += "&cpu=" + WebUtility.UrlEncode(requestInfo.modelname.ToString());
            }
            try
            {
                var http_res = await webapi_http_client.GetAsync(pdos_url);
                if (http_res.StatusCode == HttpStatusCode.OK)
                {
                    // This call reads the body as a string, and a non-OK status leaves result
                    // empty rather than holding a NUL character.
                    result = await http_res.Content.ReadAsStringAsync();
                }
                else
                {
                    InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_lastest_02, classname, "[" + webapiName + "] StatusCode: [" + http_res.StatusCode.ToString() + "]", funcName);
                }
            }
            catch (Exception e1)
            {
                InternalLog(classname, e1.Message, funcName);
                InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_lastest_02, classname, "[" + webapiName + "] Get Exception: [" + e1.Message + "]", funcName);
            }

            try
            {
                var info = JsonSerializer.DeserializeJSon<PdosData>(result);
                if (info == null)
                {
                    InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_lastest_02, classname, "[" + webapiName + "] Deserialize null, url: [" + pdos_url + "]", funcName);
                    return OSSupport.Fail;
                }
                else
                {
                    if (info.Status != "SUCCESS")
                    {
                        InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_lastest_02, classname, "[" + webapiName + "] Status: [" + info.Status + "], url: [" + pdos_url + "]", funcName);
                        return OSSupport.Fail;
                    }
                    else
                    {
                        foreach (var osData in info.Result.Obj)
                        {
                            // These are substring tests, so any name containing "10" counts,
                            // wherever the digits appear.
                            if (osData.Name.Contains("10"))
                            {
                                ret |= OSSupport.SupportWin10;
                            }
                            if (osData.Name.Contains("11"))
                            {
                                ret |= OSSupport.SupportWin11;
                            }
                        }
                    }
                }
            }
            catch (Exception e1)
            {
                InternalLog(classname, e1.Message, funcName);
                InternalErrorCodeLog(TaldeNoErrorCode.liveupdate_lastest_03, classname, "[" + webapiName + "] Parse Exception: [" + e1.Message + "]", funcName);
            }
            return ret;
        }
    }
}
