/*
 * Wraps a native RPC client library that reads and changes device settings, and caches every
 * answer in static fields that plain getters return. The settings are model, serial and product
 * names, battery-health and quiet-fan modes, a main switch and a system-info JSON object. The
 * Instance getter opens the RPC handle and registers three callback handlers, and every later call
 * reuses that handle. When BRIVERIADevice.IsDevice2018ExistAsync is true, requests go through
 * BigDataServiceCallFuncStringAsync as numbered JSON functions and the reply is parsed there.
 * Otherwise each value has its own native entry point, and the value is stored by the callback
 * handler that switches on the same function number. A nonzero native status other than 1783
 * clears isRpcConnectOk, which IsAvailableAsync then reports as SoftwareNotAvailable.
 */
using Newtonsoft.Json;
using System;
using System.Text;
using System.Threading.Tasks;
using WpfApp1.CydaVia;
using Windows.Foundation;
using Windows.Storage;
using Windows.Data.Json;

namespace LorneTor.Service
{
    /// <summary>
    /// Singleton over process-wide state: the cached values, the RPC handle and the callbacks are
    /// all static, so every caller of Instance shares them, and currentVersionStatus is the only
    /// per-instance field.
    /// </summary>
    public class SystemInfoService : IService
    {
        /// <summary>
        /// Cached text values start empty and keep the last value written; a failing or non-Success
        /// JSON reply can overwrite them with an empty string.
        /// </summary>
        private static string model_name = "";
        private static string serial_number = "";
        private static string family_name = "";
        /// <summary>
        /// Null until InitFunction or GetRPCHwInfo creates an empty object, then replaced as a
        /// whole by the deserialized JSON of function 5 from either the callback or the JSON path.
        /// </summary>
        private static SystemInfoObject sysInfo;
        /// <summary>
        /// Compared by exact string in InitFunction and GetVersionStatusAsync; empty until function
        /// 9 answers.
        /// </summary>
        private static string systemInfoServiceVersion = "";
        /// <summary>
        /// -1 means no value: InitFunction and failing requests reset it to -1, and function 3
        /// (battery) or 4 (quiet fan) sets it.
        /// </summary>
        public static int battery_power = -1;
        public static int is_fan_trigger = -1;
        /// <summary>
        /// Hold the result of the last main-switch set request (function 10) and the last read
        /// switch value (function 11), filled by HandlerForBoolean or by the JSON path.
        /// </summary>
        private static bool setMainSwitchStatus = false;
        private static bool getMainSwitchStatus = false;
        private static string chassisTypes = "";
        private static string productName = "";
        private static string wifiCardName = "";
        /// <summary>
        /// Written only by function 17 on the JSON path: true when the reply status is Success,
        /// false otherwise.
        /// </summary>
        private static bool setTaldeNoPPStatus = false;
        /// <summary>
        /// Set only from function 22, and true only when p1 of the reply is exactly "1".
        /// </summary>
        private static bool isMB = false;
        /// <summary>
        /// Within this class only the Instance getter sets this true, once the handle is non-zero;
        /// updateRpcConnectStatus clears it on most failing statuses, and nothing here sets it
        /// back.
        /// </summary>
        public static bool isRpcConnectOk = false;

        /// <summary>
        /// Null until InitFunction or a function 16 reply fills it; GetRandomUuid turns null into
        /// an empty string.
        /// </summary>
        private static StringBuilder randomUuid;

        /// <summary>
        /// Most entry points return only a long status, which callers compare with 0. Within this
        /// class the fetched values are written only by the handlers registered through the
        /// SetCallbackFor entry points or by the JSON path.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BriveriaSystemAnalysisRpcClient.dll",
        EntryPoint = "InitializeFunc")]
        public static extern IntPtr InitializeFunc();

        [System.Runtime.InteropServices.DllImport("BriveriaSystemAnalysisRpcClient.dll",
        EntryPoint = "CloseRpcFunc")]
        public static extern long CloseRpcFunc(IntPtr ptr);

        [System.Runtime.InteropServices.DllImport("BriveriaSystemAnalysisRpcClient.dll",
        EntryPoint = "GetModelNameFunc")]
        public static extern long GetModelNameFunc(IntPtr ptr);

        [System.Runtime.InteropServices.DllImport("BriveriaSystemAnalysisRpcClient.dll",
        EntryPoint = "GetSerialNamerFunc")]
        public static extern long GetSerialNamerFunc(IntPtr ptr);

        [System.Runtime.InteropServices.DllImport("BriveriaSystemAnalysisRpcClient.dll",
        EntryPoint = "GetFamilyNameFunc")]
        public static extern long GetFamilyNameFunc(IntPtr ptr);

        [System.Runtime.InteropServices.DllImport("BriveriaSystemAnalysisRpcClient.dll",
        EntryPoint = "GetBatteryHealthModeFunc")]
        static extern long GetBatteryHealthModeFunc(IntPtr ptr);

        [System.Runtime.InteropServices.DllImport("BriveriaSystemAnalysisRpcClient.dll",
        EntryPoint = "GetQuietFanModeFunc")]
        static extern long GetQuietFanModeFunc(IntPtr ptr);

        [System.Runtime.InteropServices.DllImport("BriveriaSystemAnalysisRpcClient.dll",
        EntryPoint = "SetBatteryHealthFunc")]
        static extern long SetBatteryHealthFunc(int batteryHealthValue, IntPtr ptr);

        [System.Runtime.InteropServices.DllImport("BriveriaSystemAnalysisRpcClient.dll",
        EntryPoint = "SetQuietFanFunc")]
        static extern long SetQuietFanFunc(bool isEnableQuietFan, IntPtr ptr);

        /// <summary>
        /// Declared with Unicode strings and the Cdecl convention, like the other string-taking
        /// imports, while the remaining imports keep the DllImport defaults.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BriveriaSystemAnalysisRpcClient.dll",
        EntryPoint = "SetAppFolderFunc", CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern long SetAppFolderFunc(string folderString, IntPtr ptr);

        [System.Runtime.InteropServices.DllImport("BriveriaSystemAnalysisRpcClient.dll",
                EntryPoint = "GetSystemInfoDataFunc")]
        public static extern long GetSystemInfoDataFunc(IntPtr ptr);

        [System.Runtime.InteropServices.DllImport("BriveriaSystemAnalysisRpcClient.dll",
                EntryPoint = "GetVersionStringFunc")]
        private static extern long GetVersionStringFunc(IntPtr ptr);

        [System.Runtime.InteropServices.DllImport("BriveriaSystemAnalysisRpcClient.dll",
                EntryPoint = "SetMainSwitchByUserFunc")]
        static extern long SetMainSwitchByUserFunc(bool isEnableSwitch, IntPtr ptr);

        [System.Runtime.InteropServices.DllImport("BriveriaSystemAnalysisRpcClient.dll",
                EntryPoint = "GetMainSwitchByUserFunc")]
        static extern long GetMainSwitchByUserFunc(IntPtr ptr);

        [System.Runtime.InteropServices.DllImport("BriveriaSystemAnalysisRpcClient.dll",
                EntryPoint = "GetChassisTypesFunc")]
        private static extern long GetChassisTypesFunc(IntPtr ptr);

        [System.Runtime.InteropServices.DllImport("BriveriaSystemAnalysisRpcClient.dll",
                EntryPoint = "GetProductNameFunc")]
        private static extern long GetProductNameFunc(IntPtr ptr);

        /// <summary>
        /// status is written by the native side through the ref parameter; SetTaldeNoPP treats 1 as
        /// success and anything else as failure.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BriveriaSystemAnalysisRpcClient.dll",
                EntryPoint = "SetTaldeNoPPFunc", CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern long SetTaldeNoPPFunc(string windowsAccount, string appName, string appVersion, string localTime, bool isAgreePP, ref int status, IntPtr ptr);

        /// <summary>
        /// Writes into the caller's StringBuilder; InitFunction passes 256 both as the builder
        /// capacity and as size.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BriveriaSystemAnalysisRpcClient.dll",
                EntryPoint = "GetUUIDFunc", CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern long GetUUIDFunc(StringBuilder uuid, int size, IntPtr ptr);

        [System.Runtime.InteropServices.DllImport("BriveriaSystemAnalysisRpcClient.dll",
                EntryPoint = "SetCallback")]
        private static extern void SetCallback(Callback fn, IntPtr ptr);

        private delegate int Callback(long text);

        [System.Runtime.InteropServices.DllImport("BriveriaSystemAnalysisRpcClient.dll",
                EntryPoint = "SetCallbackForInt")]
        private static extern void SetCallbackForInt(CallbackForInt fn, IntPtr ptr);

        [System.Runtime.InteropServices.DllImport("BriveriaSystemAnalysisRpcClient.dll",
                EntryPoint = "SetCallbackForChar")]
        private static extern void SetCallbackForChar(CallbackForChar fn, IntPtr ptr);

        [System.Runtime.InteropServices.DllImport("BriveriaSystemAnalysisRpcClient.dll",
                EntryPoint = "SetCallbackForBoolean")]
        private static extern void SetCallbackForBoolean(CallbackForBoolean fn, IntPtr ptr);

        /// <summary>
        /// Each callback receives a value and the function number it answers; every handler
        /// switches on that number and returns 0.
        /// </summary>
        private delegate int CallbackForInt(int data, int func);
        private delegate int CallbackForChar(string data, int func);

        private delegate int CallbackForBoolean(bool boolValue, int func);

        /// <summary>
        /// Takes a JSON request in input and writes a JSON reply into output; size is the output
        /// capacity, 1024 at every call site.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BriveriaSystemAnalysisRpcClient.dll",
                EntryPoint = "BigDataServiceCallFunc", CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern long BigDataServiceCallFunc(StringBuilder inputString, StringBuilder outputString, int size, IntPtr ptr);

        /// <summary>
        /// Kept in static fields so the delegates stay reachable for the garbage collector while
        /// native code holds pointers to them; a delegate collected after registration would leave
        /// the library calling freed code.
        /// </summary>
        private static CallbackForInt mInstanceForInt;
        private static CallbackForChar mInstanceForChar;
        private static CallbackForBoolean mInstanceForBoolean;

        /// <summary>
        /// volatile so that the read outside the lock in Instance sees a fully published reference.
        /// </summary>
        private static volatile SystemInfoService instance;
        /// <summary>
        /// IntPtr.Zero means InitializeFunc has not run or returned zero; most methods test this
        /// and skip native calls when it is zero.
        /// </summary>
        private static IntPtr rpc_client = IntPtr.Zero;
        private const string className = "SystemInfoService";

        private static object syncRoot = new object();

        /// <summary>
        /// Updated as a side effect of each GetVersionStatusAsync run.
        /// </summary>
        public VersionStatus currentVersionStatus = VersionStatus.Consistency;

        /// <summary>
        /// Double-checked locking: the outer null test avoids taking the lock on later reads, and
        /// the inner test stops two racing threads from each creating an instance and initializing
        /// RPC twice.
        /// </summary>
        public static SystemInfoService Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "Instance");

                            // The instance is stored before RPC setup, so if InitializeFunc
                            // throws, the exception is only logged and this instance is still
                            // returned, with rpc_client zero and isRpcConnectOk still false.
                            instance = new SystemInfoService();

                            try
                            {
                                rpc_client = InitializeFunc();

                                if (rpc_client != IntPtr.Zero)
                                {
                                    isRpcConnectOk = true;

                                    // Registration needs the handle, so it follows the zero check;
                                    // each delegate goes into its static field before native code
                                    // receives it.
                                    mInstanceForInt = new CallbackForInt(HandlerForInt);
                                    SetCallbackForInt(mInstanceForInt, rpc_client);

                                    mInstanceForChar = new CallbackForChar(HandlerForChar);
                                    SetCallbackForChar(mInstanceForChar, rpc_client);

                                    mInstanceForBoolean = new CallbackForBoolean(HandlerForBoolean);
                                    SetCallbackForBoolean(mInstanceForBoolean, rpc_client);
                                }
                                else
                                {
                                    MetroEventSource.Log.FunctionInner(className, "Init RPC server error.\n", "Instance");
                                    isRpcConnectOk = false;
                                }

                                MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "Instance");
                            }
                            catch (Exception ex)
                            {
                                MetroEventSource.Log.FunctionException(className, ex.Message, ex.StackTrace, "Instance");
                            }
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// True when either device flag is set; the bitwise | evaluates both properties, unlike ||.
        /// </summary>
        private IAsyncOperation<bool> IsDeviceExistAsync()
        {
            return Task.Run(() =>
            {
                return (BRIVERIADevice.Instance.DeviceExist) | (BRIVERIADevice.Instance.Device2018Exist);
            }).AsAsyncOperation();
        }

        /// <summary>
        /// Private so that the only instance comes from Instance, which also performs the RPC
        /// setup.
        /// </summary>
        private SystemInfoService()
        {

        }

        // Check device is available
        public IAsyncOperation<ServiceStatus> IsAvailableAsync()
        {
            // Checks run in the order hardware, handle, connection flag, so a missing device
            // reports HardwareNotAvailable even when RPC also failed; both software checks give
            // the same result.
            return Task.Run(async () =>
            {
                MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "IsAvailable");

                if (!await IsDeviceExistAsync())
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "IsAvailable");
                    return ServiceStatus.HardwareNotAvailable;
                }

                if (rpc_client == IntPtr.Zero)
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "IsAvailable");
                    return ServiceStatus.SoftwareNotAvailable;
                }

                if (!isRpcConnectOk)
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "IsAvailable");
                    return ServiceStatus.SoftwareNotAvailable;
                }

                MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "IsAvailable");

                return ServiceStatus.Available;
            }).AsAsyncOperation();
        }

        /// <summary>
        /// Classifies the cached service version without querying it; call GetServiceVersionAsync
        /// first, or an empty version yields Consistency.
        /// </summary>
        public IAsyncOperation<VersionStatus> GetVersionStatusAsync()
        {
            return Task.Run(() =>
            {
                MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetVersionStatusAsync");
                if (systemInfoServiceVersion != null)
                {
                    int serviceMajorVersion;
                    // Example: "1.0.10" splits to "1", parses as 1, then matches the exact-string
                    // check and yields OtherIssue; an empty version splits to "", fails TryParse
                    // and falls through to Consistency. The parsed major number is only logged.
                    if (int.TryParse(systemInfoServiceVersion.Split('.')[0], out serviceMajorVersion))
                    {
                        MetroEventSource.Log.FunctionInner(className, string.Format("serviceMajorVersion = {0}", serviceMajorVersion), "GetVersionStatusAsync");

                        // Check service version
                        if (systemInfoServiceVersion == "1.0.10" || systemInfoServiceVersion == "1.0.12")
                        {
                            currentVersionStatus = VersionStatus.OtherIssue;
                            return VersionStatus.OtherIssue;
                        }
                    }
                    else
                    {
                        MetroEventSource.Log.FunctionInner(className, "get Major Version Error", "GetVersionStatusAsync");
                    }
                }
                MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetVersionStatusAsync");

                currentVersionStatus = VersionStatus.Consistency;
                return VersionStatus.Consistency;
            }).AsAsyncOperation();
        }



        /// <summary>
        /// Resets the battery and fan values, fetches the service version, and then, unless the
        /// version is 1.0.10 or 1.0.12, hands the app's local folder path to the library and
        /// fetches a UUID.
        /// </summary>
        public async Task InitFunction()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "InitFunction");

            // Init data value
            battery_power = -1;
            is_fan_trigger = -1;

            try
            {
                // InitializeFunc
                if (rpc_client != IntPtr.Zero)
                {
                    // A fresh empty object, so GetSystemInfo does not return null before function
                    // 5 answers.
                    sysInfo = new SystemInfoObject();

                    // The version is fetched first because it decides whether the folder and UUID
                    // steps run at all.
                    await GetServiceVersionAsync();

                    // For these two versions the folder and UUID steps are skipped, leaving
                    // randomUuid as it was, which is null on a first run, so GetRandomUuid returns
                    // empty.
                    if (systemInfoServiceVersion != "1.0.10" && systemInfoServiceVersion != "1.0.12")
                    {
                        if (BRIVERIADevice.IsDevice2018ExistAsync())
                        {
                            // BigData
                            await BigDataServiceCallFuncStringAsync(8, 1, ApplicationData.Current.LocalFolder.Path); // SetAppFolderFunc 
                            await BigDataServiceCallFuncStringAsync(16, 1); // GetUUIDFunc
                        }
                        else
                        {
                            SetAppFolderFunc(ApplicationData.Current.LocalFolder.Path, rpc_client);

                            //Define a random UUID for Eula infor by click leave eula button
                            randomUuid = new StringBuilder(256);
                            GetUUIDFunc(randomUuid, 256, rpc_client);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MetroEventSource.Log.FunctionException(className, ex.Message, ex.StackTrace, "InitFunction");
            }

            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "InitFunction");
        }

        /// <summary>
        /// Fills the cached model, family, chassis, serial, battery, fan and product values, plus
        /// the MB flag on the JSON path. The legacy path stops at the first nonzero status, so
        /// every value after the failing call keeps its previous content. The JSON path sends all
        /// eight requests, because each call catches its own errors.
        /// </summary>
        public async Task GetSysInfo()
        {
            try
            {
                MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetSysInfo");

                if (rpc_client != IntPtr.Zero)
                {
                    if (BRIVERIADevice.IsDevice2018ExistAsync())
                    {
                        // BigData
                        await BigDataServiceCallFuncStringAsync(0, 1); // GetModelNameFunc
                        await BigDataServiceCallFuncStringAsync(2, 1); // GetFamilyNameFunc
                        await BigDataServiceCallFuncStringAsync(12, 1); // GetChassisTypesFunc
                        await BigDataServiceCallFuncStringAsync(1, 1); // GetSerialNamerFunc
                        await BigDataServiceCallFuncStringAsync(3, 1); // GetBatteryHealthModeFunc
                        await BigDataServiceCallFuncStringAsync(4, 1); // GetQuietFanModeFunc
                        await BigDataServiceCallFuncStringAsync(13, 1); // GetProductNameFunc
                        await BigDataServiceCallFuncStringAsync(22, 1); // GetMBFunc                        
                    }
                    else
                    {
                        long rpcStatus = -1;
                        // Model Name
                        rpcStatus = GetModelNameFunc(rpc_client);
                        updateRpcConnectStatus(rpcStatus, "GetModelNameFunc");
                        if (rpcStatus != 0)
                        {
                            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetSysInfo");
                            return;
                        }

                        // Family Name
                        rpcStatus = GetFamilyNameFunc(rpc_client);
                        updateRpcConnectStatus(rpcStatus, "GetFamilyNameFunc");
                        if (rpcStatus != 0)
                        {
                            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetSysInfo");
                            return;
                        }

                        //GetChassisTypesFunc
                        rpcStatus = GetChassisTypesFunc(rpc_client);
                        updateRpcConnectStatus(rpcStatus, "GetChassisTypesFunc");
                        if (rpcStatus != 0)
                        {
                            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetSysInfo");
                            return;
                        }

                        // Serial Name
                        rpcStatus = GetSerialNamerFunc(rpc_client);
                        updateRpcConnectStatus(rpcStatus, "GetSerialNamerFunc");
                        if (rpcStatus != 0)
                        {
                            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetSysInfo");
                            return;
                        }

                        // Battery Health
                        rpcStatus = GetBatteryHealthModeFunc(rpc_client);
                        updateRpcConnectStatus(rpcStatus, "GetBatteryHealthModeFunc");
                        if (rpcStatus != 0)
                        {
                            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetSysInfo");
                            return;
                        }

                        // Quiet Fan
                        rpcStatus = GetQuietFanModeFunc(rpc_client);
                        updateRpcConnectStatus(rpcStatus, "GetQuietFanModeFunc");
                        if (rpcStatus != 0)
                        {
                            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetSysInfo");
                            return;
                        }

                        //GetProductNameFunc
                        rpcStatus = GetProductNameFunc(rpc_client);
                        updateRpcConnectStatus(rpcStatus, "GetProductNameFunc");
                        if (rpcStatus != 0)
                        {
                            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetSysInfo");
                            return;
                        }
                    }
                }

                MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetSysInfo");
            }
            catch (Exception ex)
            {
                MetroEventSource.Log.FunctionException(className, ex.Message, ex.StackTrace, "GetSysInfo");
            }
        }

        /// <summary>
        /// Uses only the legacy entry points, with no JSON branch. On any failure or a missing
        /// handle both battery and fan values go back to -1, even a battery value the first call
        /// may already have stored.
        /// </summary>
        public async Task GetRPCHwAdjustInfo()
        {
            await Task.Run(() =>
            {
                MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetRPCHwAdjustInfo");

                if (rpc_client != IntPtr.Zero)
                {
                    long rpcStatus = -1;

                    // Battery Health
                    rpcStatus = GetBatteryHealthModeFunc(rpc_client);
                    updateRpcConnectStatus(rpcStatus, "GetBatteryHealthModeFunc");
                    if (rpcStatus != 0)
                    {
                        // Init data value
                        battery_power = -1;
                        is_fan_trigger = -1;
                        // Returning here skips the fan query and the closing log entry.
                        return;
                    }

                    // Quiet Fan
                    rpcStatus = GetQuietFanModeFunc(rpc_client);
                    updateRpcConnectStatus(rpcStatus, "GetQuietFanModeFunc");
                    if (rpcStatus != 0)
                    {
                        // Init data value
                        battery_power = -1;
                        is_fan_trigger = -1;
                    }
                }
                else
                {
                    // Init data value
                    battery_power = -1;
                    is_fan_trigger = -1;
                }

                MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetRPCHwAdjustInfo");
            });
        }

        /// <summary>
        /// Refreshes sysInfo: function 5 on the JSON path, otherwise GetSystemInfoDataFunc, whose
        /// data is stored by HandlerForChar case 5.
        /// </summary>
        public async Task GetRPCHwInfo()
        {
            if (BRIVERIADevice.IsDevice2018ExistAsync())
            {
                MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetRPCHwInfo");
                await BigDataServiceCallFuncStringAsync(5, 1); // RPC async function
                MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetRPCHwInfo");
            }
            else
            {
                long rpcStatus = -1;
                await Task.Run(() =>
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetRPCHwInfo");
                    if (rpc_client != IntPtr.Zero)
                    {
                        try
                        {
                            rpcStatus = GetSystemInfoDataFunc(rpc_client);
                            updateRpcConnectStatus(rpcStatus, "GetSystemInfoDataFunc");

                            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetRPCHwInfo");
                        }
                        catch (Exception ex)
                        {
                            MetroEventSource.Log.FunctionException(className, ex.Message, ex.StackTrace, "GetRPCHwInfo");
                            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetRPCHwInfo");
                        }
                    }
                    else
                    {
                        // Without a handle sysInfo is reset to an empty object rather than keeping
                        // an older reply.
                        sysInfo = new SystemInfoObject();
                        MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetRPCHwInfo");
                    }
                });
            }
        }

        /// <summary>
        /// Fills systemInfoServiceVersion, which InitFunction and GetVersionStatusAsync read;
        /// InitFunction awaits this itself, and without a handle the version stays as it was.
        /// </summary>
        public async Task GetServiceVersionAsync()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetServiceVersionAsync");

            if (rpc_client != IntPtr.Zero)
            {
                if (BRIVERIADevice.IsDevice2018ExistAsync())
                {
                    await BigDataServiceCallFuncStringAsync(9, 1); // GetVersionStringFunc
                }
                else
                {
                    long rpcStatus = -1;
                    // Get DLL version
                    rpcStatus = GetVersionStringFunc(rpc_client);
                    updateRpcConnectStatus(rpcStatus, "GetVersionStringFunc");
                }
            }

            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetServiceVersionAsync");
        }

        /// <summary>
        /// Legacy entry point only: rpcStatus is captured by the lambda and read after the await,
        /// so the status check sees the thread-pool call's result.
        /// </summary>
        public async Task SetBatMode(int mode)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetBatMode");

            if (rpc_client != IntPtr.Zero)
            {
                long rpcStatus = -1;
                await Task.Run(() =>
                {
                    // SetBatHealth
                    rpcStatus = SetBatteryHealthFunc(mode, rpc_client);
                });
                updateRpcConnectStatus(rpcStatus, "SetBatteryHealthFunc");
                await SystemInfoService.Instance.IsAvailableAsync();
            }

            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetBatMode");
        }

        /// <summary>
        /// Same pattern as SetBatMode, for the quiet-fan flag.
        /// </summary>
        public async Task SetQuietFanMode(bool mode)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetQuietFanMode");

            if (rpc_client != IntPtr.Zero)
            {
                long rpcStatus = -1;
                await Task.Run(() =>
                {
                    // SetQuietFanFunc
                    rpcStatus = SetQuietFanFunc(mode, rpc_client);
                });
                updateRpcConnectStatus(rpcStatus, "SetQuietFanFunc");
                await SystemInfoService.Instance.IsAvailableAsync();
            }

            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetQuietFanMode");
        }

        /// <summary>
        /// Returns whether the main-switch change was accepted, as stored by the JSON reply or by
        /// HandlerForBoolean case 10.
        /// </summary>
        public async Task<bool> SetMainSwitchByUserAsync(bool isEnableSwitch)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetMainSwitchByUserAsync");

            //Call SetMainSwitch
            if (rpc_client != IntPtr.Zero)
            {
                // Cleared before the request so a failed call returns false rather than an earlier
                // result; with a zero handle this step is skipped and the last stored value is
                // returned.
                setMainSwitchStatus = false;

                if (BRIVERIADevice.IsDevice2018ExistAsync())
                {
                    // Example: true is sent as p1 "1"; a reply with status Success then sets the
                    // result to true, and any other status sets it to false.
                    string wifiOffloadString = isEnableSwitch ? "1" : "0";
                    await BigDataServiceCallFuncStringAsync(10, 1, wifiOffloadString);    // SetMainSwitchByUserFunc
                }
                else
                {
                    long rpcStatus = -1;
                    // SetMainSwitch
                    rpcStatus = SetMainSwitchByUserFunc(isEnableSwitch, rpc_client);
                    updateRpcConnectStatus(rpcStatus, "SetMainSwitchByUserFunc");
                }
            }

            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetMainSwitchByUserAsync");
            return setMainSwitchStatus;
        }

        /// <summary>
        /// Refreshes getMainSwitchStatus through function 11; callers read it afterwards through
        /// GetMainSwitchByUser.
        /// </summary>
        public async Task GetMainSwitchValueAsync()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetMainSwitchValueAsync");

            // Call GetMainSwitchByUser
            if (rpc_client != IntPtr.Zero)
            {
                if (BRIVERIADevice.IsDevice2018ExistAsync())
                {
                    await BigDataServiceCallFuncStringAsync(11, 1); // GetMainSwitchByUserFunc
                }
                else
                {
                    long rpcStatus = -1;
                    await Task.Run(() =>
                    {
                        // GetMainSwitch
                        rpcStatus = GetMainSwitchByUserFunc(rpc_client);
                    });
                    updateRpcConnectStatus(rpcStatus, "GetMainSwitchByUserFunc");
                }
            }

            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetMainSwitchValueAsync");
        }

        /// <summary>
        /// Returns the cached value with no request; false until a function 11 answer arrives.
        /// </summary>
        public bool GetMainSwitchByUser()
        {
            return getMainSwitchStatus;
        }

        /// <summary>
        /// Called by native code with the function number in func; only 3 and 4 are stored, and
        /// other numbers are logged and ignored.
        /// </summary>
        private static int HandlerForInt(int data, int func)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "HandlerForInt");
            MetroEventSource.Log.FunctionInner(className, string.Format("HandlerForInt, : data = {0}, func = {1}", data, func), "HandlerForInt");

            switch (func)
            {
                // BAT
                case 3:
                    //Function : GetBatteryHealthModeFunc
                    battery_power = data;
                    MetroEventSource.Log.FunctionInner(className, string.Format("Battery Health = {0}", data), "HandlerForInt");
                    break;

                // QUT
                case 4:
                    //Function : GetQuietFanModeFunc
                    is_fan_trigger = data;
                    MetroEventSource.Log.FunctionInner(className, string.Format("Quiet fan mode = {0}", data), "HandlerForInt");
                    break;
                default:
                    break;
            }

            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "HandlerForInt");
            return 0;
        }

        /// <summary>
        /// Uses the same function numbers as the JSON path, so either path fills the same fields.
        /// The try block keeps a failing case 5 parse logged here instead of letting the exception
        /// leave the callback.
        /// </summary>
        private static int HandlerForChar(string data, int func)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "HandlerForChar");
            MetroEventSource.Log.FunctionInner(className, string.Format("HandlerForChar, data = {0}, func = {1}", data, func), "HandlerForChar");

            try
            {
                switch (func)
                {
                    // SYS modle & board name
                    case 0:
                        //Function : GetModelNameFunc
                        model_name = data;
                        MetroEventSource.Log.FunctionInner(className, string.Format("Model name = {0}", data), "HandlerForChar");
                        break;
                    case 1:
                        //Function : GetSerialNamerFunc
                        serial_number = data;
                        MetroEventSource.Log.FunctionInner(className, string.Format("Serial number = {0}", data), "HandlerForChar");
                        break;
                    case 5:
                        //Function : GetSystemInfoDataFunc
                        sysInfo = JsonConvert.DeserializeObject<SystemInfoObject>(data);
                        MetroEventSource.Log.FunctionInner(className, string.Format("Family name = {0}", data), "HandlerForChar");
                        break;
                    case 9:
                        //Function : GetVersionStringFunc
                        systemInfoServiceVersion = data;
                        MetroEventSource.Log.FunctionInner(className, string.Format("SystemInfo service version {0}", data), "HandlerForChar");
                        break;

                    case 2:
                        //Function : GetFamilyNameFunc
                        family_name = data;
                        MetroEventSource.Log.FunctionInner(className, string.Format("family_name {0}", data), "HandlerForChar");
                        break;
                    case 12:
                        //Function : GetChassisTypesFunc
                        chassisTypes = data;
                        MetroEventSource.Log.FunctionInner(className, string.Format("chassisTypes {0}", data), "HandlerForChar");
                        break;
                    case 13:
                        //Function : GetProductNameFunc
                        productName = data;
                        MetroEventSource.Log.FunctionInner(className, string.Format("productName {0}", data), "HandlerForChar");
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                MetroEventSource.Log.FunctionException("SystemInfoService HandlerForChar:", ex.Message, ex.StackTrace, "HandlerForChar");
            }

            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "HandlerForChar");

            return 0;
        }

        /// <summary>
        /// Only func 10 (set result) and 11 (read value) are stored; other numbers are logged and
        /// ignored.
        /// </summary>
        private static int HandlerForBoolean(bool boolValue, int func)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "HandlerForBoolean");
            MetroEventSource.Log.FunctionInner(className, string.Format("HandlerForBoolean, bool = {0}, func = {1}", boolValue, func), "HandlerForBoolean");

            switch (func)
            {
                case 10:
                    //Function : SetMainSwitchByUserFunc
                    setMainSwitchStatus = boolValue;
                    MetroEventSource.Log.FunctionInner(className, string.Format("Set main switch = {0}", setMainSwitchStatus), "HandlerForBoolean");
                    break;
                case 11:
                    //Function : GetMainSwitchByUserFunc
                    getMainSwitchStatus = boolValue;
                    MetroEventSource.Log.FunctionInner(className, string.Format("Get main switch status = {0}", getMainSwitchStatus), "HandlerForBoolean");
                    break;
                default:
                    break;
            }

            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "HandlerForBoolean");

            return 0;
        }

        /// <summary>
        /// These getters return cached fields without querying; text values stay empty and numbers
        /// -1 until the matching request answers.
        /// </summary>
        public string GetChassisTypes()
        {
            return chassisTypes;
        }

        public string GetModelName()
        {
            return model_name;
        }

        public string GetSerialNumber()
        {
            return serial_number;
        }

        public string GetFamilyName()
        {
            return family_name;
        }

        public int GetBatteryPower()
        {
            return battery_power;
        }

        public int GetIsFanTrigger()
        {
            return is_fan_trigger;
        }

        public string GetProductName()
        {
            return productName;
        }
        /// <summary>
        /// Null if InitFunction and GetRPCHwInfo have not run and no function 5 answer has arrived.
        /// </summary>
        public SystemInfoObject GetSystemInfo()
        {
            return sysInfo;
        }

        public string GetSystemInfoServiceVersion()
        {
            return systemInfoServiceVersion;
        }

        /// <summary>
        /// Filled only by function 18 through GetWifiCardNameAsync, which sends nothing on legacy
        /// devices, so the value stays empty there.
        /// </summary>
        public string GetWifiCardName()
        {
            return wifiCardName;
        }

        /// <summary>
        /// Closes the native handle; an exception from the call, such as a missing library, is
        /// logged instead of thrown.
        /// </summary>
        public void closeRSM()
        {
            try
            {
                MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "closeRSM");

                CloseRpcFunc(rpc_client);

                MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "closeRSM");
            }
            catch (Exception ex)
            {
                MetroEventSource.Log.FunctionException(className, ex.Message, ex.StackTrace, "closeRSM");
            }
        }

        /// <summary>
        /// Returns the UUID text from InitFunction or a function 16 reply, or an empty string while
        /// none has been stored.
        /// </summary>
        public string GetRandomUuid()
        {
            string randomUuidString = "";
            if (randomUuid == null)
            {
                randomUuidString = "";
            }
            else
            {
                randomUuidString = randomUuid.ToString();
            }

            // Random UUID for Eula infor by click leave eula button
            return randomUuidString;
        }

        /// <summary>
        /// Example: status 5 from GetModelNameFunc clears isRpcConnectOk and is logged; status 1783
        /// is only logged, so availability is unaffected; 0 does nothing.
        /// </summary>
        private void updateRpcConnectStatus(long rpcStatus, string functionName)
        {
            if (rpcStatus != 0)
            {
                if (rpcStatus == 1783)
                {
                    MetroEventSource.Log.FunctionInner(className, string.Format("Error code : 1783 , rpcStatus = {0}, functionName = {1}", rpcStatus, functionName), "updateRpcConnectStatus");
                }
                else
                {
                    isRpcConnectOk = false;
                    MetroEventSource.Log.FunctionInner(className, string.Format("isRpcConnectOk = false, rpcStatus = {0}, functionName = {1}", rpcStatus, functionName), "updateRpcConnectStatus");
                }
            }
        }

        /// <summary>
        /// On newer devices the result is whatever setTaldeNoPPStatus holds after the call; if
        /// the request is skipped or fails before status parsing, an earlier call's value is
        /// returned.
        /// </summary>
        public IAsyncOperation<bool> SetTaldeNoPP(string windowsAccount, string appName, string appVersion, string localTime, bool isAgreePP)
        {
            // Legacy path: true only when the native call returns status 0 and writes 1 into
            // status; an interop exception or a nonzero status gives false.
            if (BRIVERIADevice.IsDevice2018ExistAsync())
            {
                return Task.Run(async () =>
                {
                    string isAgreePPStatus = isAgreePP ? "1" : "0";
                    await BigDataServiceCallFuncStringAsync(17, 1, windowsAccount, appName, appVersion, localTime, isAgreePPStatus); // SetTaldeNoPPFunc
                    return setTaldeNoPPStatus;
                }).AsAsyncOperation();
            }
            else
            {
                // The cast selects the Task.Run overload that takes a synchronous Func<bool>.
                return Task.Run((Func<bool>)(() =>
                {
                    int status = 0;
                    long rpcStatus = -1;
                    try
                    {
                        rpcStatus = SetTaldeNoPPFunc(windowsAccount, appName, appVersion, localTime, isAgreePP, ref status, rpc_client);
                    }
                    catch (Exception ex)
                    {
                        MetroEventSource.Log.FunctionException(className, ex.Message, ex.StackTrace, "SetTaldeNoPP");
                        return false;
                    }

                    updateRpcConnectStatus(rpcStatus, "SetTaldeNoPP");

                    if (rpcStatus != 0)
                    {
                        return false;
                    }

                    if (status == 1)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                })).AsAsyncOperation();
            }
        }
        /// <summary>
        /// Example: function 3, version 1 and no parameters build an object with function 3 and
        /// version 1 as JSON numbers and a parameter object holding p1 to p5 as empty strings;
        /// every parameter key is always present.
        /// </summary>
        private string CreateInputJsonString(int function, int version, string p1 = "", string p2 = "", string p3 = "", string p4 = "", string p5 = "")
        {
            JsonObject jsonInputRoot = new JsonObject();
            jsonInputRoot.SetNamedValue("function", JsonValue.CreateNumberValue(function));
            jsonInputRoot.SetNamedValue("version", JsonValue.CreateNumberValue(version));
            JsonObject jsonInputParameter = new JsonObject();
            jsonInputParameter.SetNamedValue("p1", JsonValue.CreateStringValue(p1));
            jsonInputParameter.SetNamedValue("p2", JsonValue.CreateStringValue(p2));
            jsonInputParameter.SetNamedValue("p3", JsonValue.CreateStringValue(p3));
            jsonInputParameter.SetNamedValue("p4", JsonValue.CreateStringValue(p4));
            jsonInputParameter.SetNamedValue("p5", JsonValue.CreateStringValue(p5));

            jsonInputRoot.SetNamedValue("parameter", jsonInputParameter);

            return jsonInputRoot.ToString();
        }

        /// <summary>
        /// Sends function 14 with the enum's integer value as p1. Unlike
        /// BigDataServiceCallFuncStringAsync, it checks neither device nor handle and parses no
        /// reply, so no cached value changes.
        /// </summary>
        public async Task SetQuietFanBigData(QFMode quietFanMode)
        {
            await Task.Run(() =>
            {
                MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetQuietFanBigData");
                // 256 is only the builder's starting capacity; a longer request string still fits.
                StringBuilder input = new StringBuilder(CreateInputJsonString(14, 1, ((int)quietFanMode).ToString()), 256);
                StringBuilder output = new StringBuilder(1024);
                BigDataServiceCallFunc(input, output, 1024, rpc_client);
                MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetQuietFanBigData");
            });
        }

        /// <summary>
        /// Same as SetQuietFanBigData, with function 15 and the battery-health enum value as p1.
        /// </summary>
        public async Task SetBatteryHealthBigData(BatHealthChargeMode batteryHealthMode)
        {
            await Task.Run(() =>
            {
                MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SetBatteryHealthBigData");
                StringBuilder input = new StringBuilder(CreateInputJsonString(15, 1, ((int)batteryHealthMode).ToString()), 256);
                StringBuilder output = new StringBuilder(1024);
                BigDataServiceCallFunc(input, output, 1024, rpc_client);
                MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SetBatteryHealthBigData");
            });
        }

        /// <summary>
        /// Requests the Wi-Fi card name as function 18; on legacy devices nothing is sent and
        /// wifiCardName stays as it was.
        /// </summary>
        public async Task GetWifiCardNameAsync()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetWifiCardNameAsync");
            await BigDataServiceCallFuncStringAsync(18, 1); // GetWifiCardNameFunc
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetWifiCardNameAsync");
        }

        /// <summary>
        /// Sends one numbered request as JSON, waits for the reply on the thread pool and stores
        /// the reply's p1 in the field for that function number. Errors are logged, not thrown.
        /// </summary>
        public async Task BigDataServiceCallFuncStringAsync(int function, int version, string p1 = "", string p2 = "", string p3 = "", string p4 = "", string p5 = "")
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "BigDataServiceCallFuncStringAsync");

            // On legacy devices or without a handle nothing is sent and no field changes.
            if (BRIVERIADevice.IsDevice2018ExistAsync() && rpc_client != IntPtr.Zero)
            {
                try
                {
                    long rpcStatus = -1;

                    string jsonInputString = CreateInputJsonString(function, version, p1, p2, p3, p4, p5);

                    StringBuilder input = new StringBuilder(jsonInputString, 256);
                    StringBuilder output = new StringBuilder(1024);

                    // The captured rpcStatus is read after the await, so the check below sees the
                    // native result.
                    await Task.Run(() =>
                    {
                        rpcStatus = BigDataServiceCallFunc(input, output, 1024, rpc_client);
                    });


                    // Any nonzero status resets battery and fan values to -1, whatever the
                    // function number was.
                    if (rpcStatus != 0)
                    {
                        string functionName = "BigDataServiceCallFuncStringAsync , function : " + function + ", version : " + version;
                        updateRpcConnectStatus(rpcStatus, functionName);

                        // Init data value
                        battery_power = -1;
                        is_fan_trigger = -1;

                        MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "BigDataServiceCallFuncStringAsync");
                        return;
                    }

                    // The reply's parameter is itself a JSON string, and p1 is read from it.
                    // Example: status Success with parameter {"p1":"2"} for function 3 sets
                    // battery_power to 2. GetNamedString throws on a missing or non-string key,
                    // which the catch below logs.
                    JsonObject jsonResponseRoot = JsonObject.Parse(output.ToString());
                    string status = jsonResponseRoot.GetNamedString("status");
                    string resultData = "";
                    // Any status other than Success leaves resultData empty, which clears text
                    // fields such as model_name, but the numeric and boolean fields keep their
                    // values because of their empty checks.
                    if (status == "Success")
                    {
                        string jsonResponseParameter = jsonResponseRoot.GetNamedString("parameter");
                        string parameterResult = "";
                        // An empty parameter string yields empty result data even on Success.
                        if (jsonResponseParameter != "")
                        {
                            parameterResult = JsonObject.Parse(jsonResponseParameter.ToString()).GetNamedString("p1");
                        }
                        resultData = parameterResult;
                    }
                    else
                    {
                        resultData = "";
                    }

                    switch (function)
                    {
                        // SYS modle & board name
                        case 0:
                            //Function : GetModelNameFunc
                            model_name = resultData;
                            break;
                        case 1:
                            //Function : GetSerialNamerFunc
                            serial_number = resultData;
                            break;
                        case 2:
                            //Function : GetFamilyNameFunc
                            family_name = resultData;
                            break;
                        case 3:
                            //Function : GetBatteryHealthModeFunc
                            if (resultData != "")
                            {
                                // Int32.Parse throws on non-numeric text; the catch logs it and
                                // battery_power keeps its value.
                                battery_power = Int32.Parse(resultData);
                            }
                            break;
                        case 4:
                            //Function : GetQuietFanModeFunc
                            if (resultData != "")
                            {
                                is_fan_trigger = Int32.Parse(resultData);
                            }
                            break;
                        case 5:
                            //Function : GetSystemInfoDataFunc
                            if (resultData != "")
                            {
                                sysInfo = JsonConvert.DeserializeObject<SystemInfoObject>(resultData);
                            }
                            break;
                        case 9:
                            //Function : GetVersionStringFunc
                            systemInfoServiceVersion = resultData;
                            break;
                        case 10:
                            //Function : SetMainSwitchByUserFunc
                            if (status == "Success")
                            {
                                setMainSwitchStatus = true;
                            }
                            else
                            {
                                setMainSwitchStatus = false;
                            }
                            break;
                        case 11:
                            //Function : GetMainSwitchByUserFunc
                            if (resultData != "")
                            {
                                // Boolean.Parse accepts only true or false text, in any case;
                                // other text throws and is logged.
                                getMainSwitchStatus = Boolean.Parse(resultData);
                            }
                            break;
                        case 12:
                            //Function : GetChassisTypesFunc
                            chassisTypes = resultData;
                            break;
                        case 13:
                            //Function : GetProductNameFunc
                            productName = resultData;
                            break;
                        case 16:
                            //Function : GetUUIDFunc
                            randomUuid = new StringBuilder(resultData);
                            break;
                        case 17:
                            //Function : SetTaldeNoPPFunc
                            if (status == "Success")
                            {
                                setTaldeNoPPStatus = true;
                            }
                            else
                            {
                                setTaldeNoPPStatus = false;
                            }
                            break;
                        case 18:
                            //Function : GetWifiCardNameFunc
                            wifiCardName = resultData;
                            break;
                        case 22:
                            //Function : Is MB
                            if (resultData == "1")
                            {
                                isMB = true;
                            }
                            else
                            {
                                isMB = false;
                            }
                            break;
                        // Function 8 and any unlisted number fall here and change no field.
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    MetroEventSource.Log.FunctionException(className, ex.Message, ex.StackTrace, "BigDataServiceCallFuncStringAsync");
                }
            }

            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "BigDataServiceCallFuncStringAsync");
        }

        /// <summary>
        /// False unless function 22 answered with "1"; the flag is never requested on legacy
        /// devices.
        /// </summary>
        public bool IsMB()
        {
            return isMB;
        }
    }
}
