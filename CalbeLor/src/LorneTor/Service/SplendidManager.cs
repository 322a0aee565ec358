/*
 * Drives an external Splendid service through native RPC client libraries, keeping one connection
 * handle and the last-read display modes in static fields. On first access, the singleton tries
 * the V1 library, falls back to the older one, and records in g_bUseV1 which succeeded. It then
 * reads the starting color, enhance, eyecare and manual modes, and every later RPC goes to the
 * library chosen then. IsAvailableAsync, GetVersionStatusAsync and the setters refresh or change
 * that state and pass RPC result codes to updateRpcConnectStatus, which can clear isRpcConnectOk.
 * Without a handle, availability falls back to a package check started by the constructor.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Windows.Foundation;
using WpfApp1.CydaVia;
using Windows.System;

namespace LorneTor.Service
{
    public class SplendidManager : IService
    {
        public enum CheckResultType 
        {
            Wait,           // Need to check the result.
            ShowSplendid,   // Show Splendid OSD.
            HideSplendid    //needn't show Splendid OSD.
        }

        /// <summary>
        /// The raw codes read back in this class line up with these members: color 1, 2, 6, 7 with
        /// Normal, Vivid, Manual and EyeCare, and enhance 3, 4, 30 with the two Video_Enhance
        /// values and Not_Support.
        /// </summary>
        public enum ModeType
        {
            Unknow = 0,      
            Normal_Mode = 1, 
            Vivid_Mode = 2,
            Video_Enhance_on = 3,
            Video_Enhance_off = 4,
            Reset_Color_Mode = 5, 
            Manual_Mode = 6,
            EyeCare_Mode = 7, 
            Not_Support = 30 
        }

        //-------------------------------------------------------------------
        // RPC functions
        //-------------------------------------------------------------------
        [DllImport("BriveriaSplendidRpcClient.dll", EntryPoint = "RpcClientInitialize")]
        private static extern long RpcClientInitialize(out IntPtr rpcClient);

        /// <summary>
        /// In this set and the V1 set below, each entry point returns a status code.
        /// updateRpcConnectStatus treats 0 as success.
        /// </summary>
        [DllImport("BriveriaSplendidRpcClient.dll", EntryPoint = "RpcClientClose")]
        private static extern long RpcClientClose(IntPtr rpcClient);

        [DllImport("BriveriaSplendidRpcClient.dll", EntryPoint = "GetSplendidVersion")]
        private static extern long GetSplendidVersion(IntPtr RpcClientHandle, [Out] long[] version);

        [DllImport("BriveriaSplendidRpcClient.dll", EntryPoint = "SendSplendidModeType")]
        private static extern long SendSplendidModeType(IntPtr rpcClient, int mode_type, ref int IsServiceReady);

        [DllImport("BriveriaSplendidRpcClient.dll", EntryPoint = "GetSplendidColorModeType")]
        private static extern long GetSplendidColorModeType(IntPtr RpcClientHandle, ref long mode_type);

        [DllImport("BriveriaSplendidRpcClient.dll", EntryPoint = "GetSplendidEnhanceModeType")]
        private static extern long GetSplendidEnhanceModeType(IntPtr RpcClientHandle, ref long mode_type);

        [DllImport("BriveriaSplendidRpcClient.dll", EntryPoint = "CheckOtherAPPInstalled")]
        private static extern long CheckOtherAPPInstalled(IntPtr RpcClientHandle, ref int check_result);

        [DllImport("BriveriaSplendidRpcClient.dll", EntryPoint = "SplendidWriteSettingFunc", CharSet = CharSet.Ansi)]
        private static extern long SplendidWriteSettingFunc(IntPtr RpcClientHandle, string a, string b);


        //-------------------------------------------------------------------
        // RPC functions V1
        //-------------------------------------------------------------------
        [DllImport("BriveriaSplendidRpcClientEx.dll", EntryPoint = "RpcClientInitializeV1")]
        private static extern long RpcClientInitializeV1(out IntPtr rpcClient);

        /// <summary>
        /// Mirrors the older imports with V1-suffixed entry points and adds eyecare and manual
        /// getters and setters that have no counterpart above. Instance picks one set through
        /// g_bUseV1, and no shown code changes that choice afterwards.
        /// </summary>
        [DllImport("BriveriaSplendidRpcClientEx.dll", EntryPoint = "RpcClientCloseV1")]
        private static extern long RpcClientCloseV1(IntPtr rpcClient);

        [DllImport("BriveriaSplendidRpcClientEx.dll", EntryPoint = "GetSplendidVersionV1")]
        private static extern long GetSplendidVersionV1(IntPtr RpcClientHandle, [Out] long[] version);

        [DllImport("BriveriaSplendidRpcClientEx.dll", EntryPoint = "SendSplendidModeTypeV1")]
        private static extern long SendSplendidModeTypeV1(IntPtr rpcClient, int mode_type, ref int IsServiceReady);

        [DllImport("BriveriaSplendidRpcClientEx.dll", EntryPoint = "GetSplendidColorModeTypeV1")]
        private static extern long GetSplendidColorModeTypeV1(IntPtr RpcClientHandle, ref long mode_type);

        [DllImport("BriveriaSplendidRpcClientEx.dll", EntryPoint = "GetSplendidEnhanceModeTypeV1")]
        private static extern long GetSplendidEnhanceModeTypeV1(IntPtr RpcClientHandle, ref long mode_type);

        [DllImport("BriveriaSplendidRpcClientEx.dll", EntryPoint = "CheckOtherAPPInstalledV1")]
        private static extern long CheckOtherAPPInstalledV1(IntPtr RpcClientHandle, ref int check_result);

        [DllImport("BriveriaSplendidRpcClientEx.dll", EntryPoint = "SplendidWriteSettingFuncV1", CharSet = CharSet.Ansi)]
        private static extern long SplendidWriteSettingFuncV1(IntPtr RpcClientHandle, string a, string b);

        [DllImport("BriveriaSplendidRpcClientEx.dll", EntryPoint = "GetSplendidEyecareModeV1", CharSet = CharSet.Ansi)]
        private static extern long GetSplendidEyecareModeV1(IntPtr RpcClientHandle, ref int mode);

        [DllImport("BriveriaSplendidRpcClientEx.dll", EntryPoint = "GetSplendidManualModeV1", CharSet = CharSet.Ansi)]
        private static extern long GetSplendidManualModeV1(IntPtr RpcClientHandle, ref int mode);

        [DllImport("BriveriaSplendidRpcClientEx.dll", EntryPoint = "SetSplendidEyecareModeV1")]
        private static extern long SetSplendidEyecareModeV1(IntPtr rpcClient, int mode);

        [DllImport("BriveriaSplendidRpcClientEx.dll", EntryPoint = "SetSplendidManualModeV1")]
        private static extern long SetSplendidManualModeV1(IntPtr rpcClient, int mode);
        //-------------------------------------------------------------------

        public static bool isRpcConnectOk = false;


        private const string className = "SplendidManager";

        // use RPC V1 instead of the old RPC to connect to service
        private static Boolean g_bUseV1 = false;

        /// <summary>
        /// -1 in the value fields means unknown or unsupported. Any other stored eyecare value lies
        /// in 0..4, and any other stored manual value lies in 0..100.
        /// </summary>
        public static bool bSupportSplendidManual = false;
        public static int nSplendidManual = -1;
        public static bool bSupportSplendidEyecare = false;
        public static int nSplendidEyecare = -1;

        /// <summary>
        /// IntPtr.Zero means no connection was made. GetSplendidModeStatus and IsAvailableAsync
        /// skip their RPC calls in that case.
        /// </summary>
        private static IntPtr rpc_client;
        private static object syncRoot = new Object();
        private static volatile SplendidManager instance;

        /// <summary>
        /// These hold translated codes, not the raw RPC values. For example, color code 1 is stored
        /// as 2 and enhance code 3 is stored as 5; -1 means no recognised mode.
        /// </summary>
        public static int splendidStatus = -1;    
        public static int tru2lifeStatus = -1;

        /// <summary>
        /// Filled by CheckOtherAPPInstalled. IsAvailableAsync reads only the value 1 as available.
        /// </summary>
        public static int otherAppInstall = 0;

        /// <summary>
        /// IsGameVisualInstalledCheck is async void, so the constructor returns at its first await.
        /// IsGameVisualInstalled is set later and may still read false right after construction.
        /// </summary>
        private SplendidManager()
        {
            IsGameVisualInstalledCheck();
        }

        public static SplendidManager Instance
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
                            // The instance is assigned before the connection attempt. If anything
                            // below throws, the outer catch logs it and this instance is still
                            // returned. Later accesses then find it non-null and never retry the
                            // connection.
                            instance = new SplendidManager();
                            try
                            {
                                MetroEventSource.Log.FunctionInner(className, "Try V1", "Instance");
                                rpc_client = IntPtr.Zero;
                                try
                                {
                                    // Only DllNotFoundException is caught here, so a missing V1
                                    // library leads on to the older library. Other exceptions
                                    // reach the outer catch and skip the fallback. The return code
                                    // is not checked; success is judged only by a non-zero handle.
                                    RpcClientInitializeV1(out rpc_client);
                                }
                                catch (DllNotFoundException dllEx)
                                {
                                    MetroEventSource.Log.FunctionException(className, dllEx.Message, dllEx.StackTrace, "Instance");
                                    rpc_client = IntPtr.Zero;
                                }
                                if (!rpc_client.Equals(IntPtr.Zero))
                                {
                                    MetroEventSource.Log.FunctionInner(className, "V1 OK!!", "Instance");
                                    isRpcConnectOk = true;
                                    g_bUseV1 = true;

                                    long nMode = 0;
                                    GetSplendidColorModeTypeV1(rpc_client, ref nMode);
                                    // For example, nMode 2 becomes splendidStatus 3. A code not
                                    // listed here leaves splendidStatus as it was, which is -1 on
                                    // first access.
                                    if (nMode == 1)
                                    {
                                        splendidStatus = 2;
                                    }
                                    else if (nMode == 2)
                                    {
                                        splendidStatus = 3;
                                    }
                                    else if (nMode == 6)
                                    {
                                        splendidStatus = 6;
                                    }
                                    else if (nMode == 7)
                                    {
                                        splendidStatus = 7;
                                    }



                                    long nMode_2 = 0;
                                    GetSplendidEnhanceModeTypeV1(rpc_client, ref nMode_2);
                                    // Enhance code 3 maps to 5, 4 stays 4, and 30 maps to -1. Any
                                    // other code leaves tru2lifeStatus unchanged.
                                    if (nMode_2 == 3)
                                    {
                                        tru2lifeStatus = 5;
                                    }
                                    else if (nMode_2 == 4)
                                    {
                                        tru2lifeStatus = 4;
                                    }
                                    else if (nMode_2 == 30)
                                    {
                                        tru2lifeStatus = -1;
                                    }


                                    // Splendid Eyecare Mode
                                    int nData = -1;
                                    GetSplendidEyecareModeV1(rpc_client, ref nData);

                                    nSplendidEyecare = nData;
                                    if (nData == -2)
                                    {
                                        nSplendidEyecare = -1;
                                    }

                                    // Any value outside 0..4, including -2, ends as -1 with
                                    // eyecare marked unsupported. A value of 3, for example, is
                                    // kept and sets bSupportSplendidEyecare.
                                    if ((nData < 0) || (nData > 4))
                                    {
                                        nSplendidEyecare = -1;
                                        bSupportSplendidEyecare = false;
                                    }
                                    else
                                    {
                                        bSupportSplendidEyecare = true;
                                    }
                                    MetroEventSource.Log.FunctionInner(className, string.Format("GetSplendidEyecareModeV1, nData = {0}", nData), "Instance");

                                    // Splendid Manual Mode
                                    nData = -1;
                                    GetSplendidManualModeV1(rpc_client, ref nData);

                                    nSplendidManual = nData;
                                    if (nData == -2)
                                    {
                                        nSplendidManual = -1;
                                    }

                                    // Same rule with the range 0..100: 50 is kept and marks manual
                                    // mode supported, while 101 or -2 becomes -1 and unsupported.
                                    if ((nData < 0) || (nData > 100))
                                    {
                                        nSplendidManual = -1;
                                        bSupportSplendidManual = false;
                                    }
                                    else
                                    {
                                        bSupportSplendidManual = true;
                                    }
                                    MetroEventSource.Log.FunctionInner(className, string.Format("GetSplendidManualModeV1, nData = {0}", nData), "Instance");

                                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "Instance");
                                    // Returning inside the lock releases it and skips the
                                    // older-library path below.
                                    return instance;
                                }

                                // The older library has no eyecare or manual calls, so on this
                                // path those flags keep their defaults: false and -1. A missing
                                // older library throws here and is handled only by the outer
                                // catch.
                                g_bUseV1 = false;
                                MetroEventSource.Log.FunctionInner(className, "Try Old", "Instance");
                                rpc_client = IntPtr.Zero;
                                RpcClientInitialize(out rpc_client);
                                if (!rpc_client.Equals(IntPtr.Zero))
                                {
                                    MetroEventSource.Log.FunctionInner(className, "Old OK!!", "Instance");
                                    isRpcConnectOk = true;

                                    long nMode = 0;
                                    GetSplendidColorModeType(rpc_client, ref nMode);
                                    // Only color codes 1 and 2 are translated on this path; codes
                                    // 6 and 7 leave splendidStatus unchanged.
                                    if (nMode == 1)
                                    {
                                        splendidStatus = 2;
                                    }
                                    else if (nMode == 2)
                                    {
                                        splendidStatus = 3;
                                    }

                                    long nMode_2 = 0;
                                    GetSplendidEnhanceModeType(rpc_client, ref nMode_2);
                                    if (nMode_2 == 3)
                                    {
                                        tru2lifeStatus = 5;
                                    }
                                    else if (nMode_2 == 4)
                                    {
                                        tru2lifeStatus = 4;
                                    }
                                    else if (nMode_2 == 30)
                                    {
                                        tru2lifeStatus = -1;
                                    }
                                }
                                else
                                {
                                    // Every path that misses both libraries ends here, and
                                    // IsAvailableAsync then relies on the package check.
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

        // 取得現在splendid狀態
        public void GetSplendidModeStatus()
        {
            // Unlike the first-access reads in Instance, any unrecognised code here resets the
            // cached value to -1. For example, color code 5 gives splendidStatus -1. Eyecare and
            // manual values are refreshed only on the V1 library, and nothing is refreshed without
            // a handle.
            if (!rpc_client.Equals(IntPtr.Zero))
            {
                long nMode = 0;
                if (g_bUseV1)
                {
                    GetSplendidColorModeTypeV1(rpc_client, ref nMode);
                }
                else
                {
                    GetSplendidColorModeType(rpc_client, ref nMode);
                }

                if (nMode == 1)
                {
                    splendidStatus = 2;
                }
                else if (nMode == 2)
                {
                    splendidStatus = 3;
                }
                else if (nMode == 6)
                {
                    splendidStatus = 6;
                }
                else if (nMode == 7)
                {
                    splendidStatus = 7;
                }
                else
                {
                    splendidStatus = -1;
                }

                long nMode_2 = 0;
                if (g_bUseV1)
                {
                    GetSplendidEnhanceModeTypeV1(rpc_client, ref nMode_2);
                }
                else
                {
                    GetSplendidEnhanceModeType(rpc_client, ref nMode_2);
                }

                if (nMode_2 == 3)
                {
                    tru2lifeStatus = 5;
                }
                else if (nMode_2 == 4)
                {
                    tru2lifeStatus = 4;
                }
                else
                {
                    tru2lifeStatus = -1;
                }

                // Repeats the range rules from Instance: eyecare in 0..4 and manual in 0..100,
                // otherwise -1 and unsupported.
                if (g_bUseV1)
                {
                    int nData = -1;
                    GetSplendidEyecareModeV1(rpc_client, ref nData);

                    nSplendidEyecare = nData;
                    if (nData == -2)
                    {
                        nSplendidEyecare = -1;
                    }

                    if ((nData < 0) || (nData > 4))
                    {
                        nSplendidEyecare = -1;
                        bSupportSplendidEyecare = false;
                    }
                    else
                    {
                        bSupportSplendidEyecare = true;
                    }
                    MetroEventSource.Log.FunctionInner(className, string.Format("GetSplendidEyecareModeV1, nData = {0}", nData), "GetSplendidModeStatus");

                    // Splendid Manual Mode
                    nData = -1;
                    GetSplendidManualModeV1(rpc_client, ref nData);

                    nSplendidManual = nData;
                    if (nData == -2)
                    {
                        nSplendidManual = -1;
                    }

                    if ((nData < 0) || (nData > 100))
                    {
                        nSplendidManual = -1;
                        bSupportSplendidManual = false;
                    }
                    else
                    {
                        bSupportSplendidManual = true;
                    }
                    MetroEventSource.Log.FunctionInner(className, string.Format("GetSplendidManualModeV1, nData = {0}", nData), "GetSplendidModeStatus");

                }
            }
        }

        /// <summary>
        /// Runs on the thread pool. It refreshes the cached modes first, so GetSplendidStatus and
        /// GetTru2lifeStatus read fresh values once the operation completes.
        /// </summary>
        public IAsyncOperation<ServiceStatus> IsAvailableAsync()
        {
            return System.Threading.Tasks.Task.Run(() =>
            {
                MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "IsAvailableAsync");

                GetSplendidModeStatus();

                if (!rpc_client.Equals(IntPtr.Zero))
                {
                    if (g_bUseV1)
                    {
                        CheckOtherAPPInstalledV1(rpc_client, ref otherAppInstall);
                    }
                    else
                    {
                        CheckOtherAPPInstalled(rpc_client, ref otherAppInstall);
                    }
                    MetroEventSource.Log.FunctionInner(className, "otherAppInstall is " + otherAppInstall, "IsAvailableAsync");

                    // Only 1 counts as available. The default 0, or any other value the call
                    // leaves, is reported as OtherServiceExist.
                    if (otherAppInstall == 1)
                    {
                        return ServiceStatus.Available;
                    }
                    else
                    {
                        return ServiceStatus.OtherServiceExist;
                    }
                }

                MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "IsAvailableAsync");
                // Reached only without a handle. The result then depends on the package check
                // started in the constructor.
                if (IsGameVisualInstalled)
                {
                    return ServiceStatus.OtherServiceExist;
                }
                else
                {
                    return ServiceStatus.SoftwareNotAvailable;
                }

            }).AsAsyncOperation();
        }

        /// <summary>
        /// The version is only logged: Consistency is returned whatever the call gives back. The
        /// lasting effect is that a non-zero RPC code goes through updateRpcConnectStatus.
        /// </summary>
        public IAsyncOperation<VersionStatus> GetVersionStatusAsync()
        {
            return Task.Run(() =>
            {
                MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetVersionStatusAsync");

                // Four slots are handed to the native call, and only the first is read, as the
                // major version.
                long[] version = new long[4];
                long lResult = 0;

                if (g_bUseV1)
                {
                    lResult = GetSplendidVersionV1(rpc_client, version);
                }
                else
                {
                    lResult = GetSplendidVersion(rpc_client, version);
                }

                if (lResult == 0)
                {
                    int serviceMajorVersion = (int)version[0];
                    MetroEventSource.Log.FunctionInner(className, string.Format("splendid serviceMajorVersion = {0}", serviceMajorVersion), "GetVersionStatusAsync");
                }
                else
                {
                    MetroEventSource.Log.FunctionInner(className, "splendid get Major Version Error", "GetVersionStatusAsync");
                }

                updateRpcConnectStatus(lResult, "GetSplendidVersion");

                MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetVersionStatusAsync");
                return VersionStatus.Consistency;
            }).AsAsyncOperation();
        }

        // Set Splendid Mode
        public long SetSplendidMode(int mode_type)
        {
            MetroEventSource.Log.FunctionInner(className, string.Format("SetSplendidMode, mode_type = {0}", mode_type), "SetSplendidMode");

            int nIsServiceReady = 0;
            long rpcResult = 0;
            if (g_bUseV1)
            {
                rpcResult = SendSplendidModeTypeV1(rpc_client, mode_type, ref nIsServiceReady);
            }
            else
            {
                rpcResult = SendSplendidModeType(rpc_client, mode_type, ref nIsServiceReady);
            }
            updateRpcConnectStatus(rpcResult, "SetSplendidMode");
            return rpcResult;
        }

        // Set Splendid Eyecare Mode
        public long SetSplendidEyecareMode(int nValue)
        {
            MetroEventSource.Log.FunctionInner(className, string.Format("SetSplendidEyecareMode, nValue = {0}", nValue), "SetSplendidEyecareMode");

            long rpcResult = 0;

            // On the older library nothing is sent and rpcResult stays 0, which
            // updateRpcConnectStatus treats as success.
            if (g_bUseV1)
            {
                rpcResult = SetSplendidEyecareModeV1(rpc_client, nValue);
            }

            updateRpcConnectStatus(rpcResult, "SetSplendidEyecareMode");
            return rpcResult;
        }

        // Set Splendid Manual Mode
        public long SetSplendidManualMode(int nValue)
        {
            MetroEventSource.Log.FunctionInner(className, string.Format("SetSplendidManualMode, nValue = {0}", nValue), "SetSplendidManualMode");

            long rpcResult = 0;

            // Same as the eyecare setter: without V1 the call contacts nothing and returns 0.
            if (g_bUseV1)
            {
                rpcResult = SetSplendidManualModeV1(rpc_client, nValue);
            }

            updateRpcConnectStatus(rpcResult, "SetSplendidManualMode");
            return rpcResult;
        }


        /// <summary>
        /// Returns the cached translated code. IsAvailableAsync or GetSplendidModeStatus refresh
        /// it.
        /// </summary>
        public int GetSplendidStatus()
        {
            return splendidStatus;
        }

        public int GetTru2lifeStatus()
        {
            return tru2lifeStatus;
        }

        public static bool IsGameVisualInstalled = false;

        /// <summary>
        /// Checks the two package families one after the other and sets the flag if either reports
        /// installed. IsAppInstalledAsync catches its own exceptions, so each check yields true or
        /// false.
        /// </summary>
        public async void IsGameVisualInstalledCheck()
        {
            bool check_1 = await IsAppInstalledAsync("B9ECED6F.ROGGameVisual_qmba6cd70vzyy");
            bool check_2 = await IsAppInstalledAsync("B9ECED6F.Splendid_qmba6cd70vzyy");

            IsGameVisualInstalled = check_1 || check_2;
        }

        /// <summary>
        /// Asks the launcher whether the named package could handle a fixed mailto URI. Available
        /// and NotSupported both show that the package was found, so both count as installed. Any
        /// other status, or an exception, gives false.
        /// </summary>
        public static async System.Threading.Tasks.Task<bool> IsAppInstalledAsync(string packageName)
        {
            try
            {
                var uriToLaunch = new Uri(@"mailto:user@mail.example");

                var status = await Launcher.QueryUriSupportAsync(uriToLaunch, LaunchQuerySupportType.Uri, packageName);

                // If it finds the exact Package it was supposed
                if (status == LaunchQuerySupportStatus.Available || status == LaunchQuerySupportStatus.NotSupported)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                MetroEventSource.Log.FunctionException(className, ex.Message, ex.StackTrace, "IsAppInstalledAsync");
                return false;
            }
        }

        /// <summary>
        /// Always returns false and stores nothing.
        /// </summary>
        public bool WriteInfoForTray(string key, string value)
        {
            // Splendid do not support this function.
            return false;
        }
        /// <summary>
        /// A code of 0 changes nothing. Code 1783 is logged but leaves isRpcConnectOk as it is. Any
        /// other non-zero code clears the flag, and only the connection setup in Instance sets it
        /// to true.
        /// </summary>
        private void updateRpcConnectStatus(long rpcStatus, string functionName)
        {
            if (rpcStatus == 0)
            {
                return;
            }
            else if (rpcStatus == 1783)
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
}
