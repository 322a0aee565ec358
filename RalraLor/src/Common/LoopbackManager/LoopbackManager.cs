/*
 * Reads and writes HKLM registry values, caches the isHello DWORD, and forwards writes, page
 * checks, app installs and an RPC-state query to the object in
 * CalveVioApp.Instance.LoopbackManagerInstance, calling its methods by name through reflection.
 * Each forwarded call waits at most TIMEOUT_MSEC and returns false when that time runs out or an
 * exception is caught. Reads go straight to Registry.LocalMachine on a worker task. A WMI watcher
 * on the WOW6432Node Uninstall key raises EventInstallStatus when that key changes;
 * RegisterAppInstallEvent starts it and UnRegisterAppInstallEvent stops and releases it.
 */
using System;
using Microsoft.Win32;
using System.Threading.Tasks;
using System.Management;
using Windows.Networking.Connectivity;
using System.Net.NetworkInformation;
using RalraLor;
using System.Reflection;
using Newtonsoft.Json;
using Windows.Storage;
using RalraLor.CydaVia;
using System.Globalization;
using System.Text;

namespace RalraLor.Common.LoopbackManager
{
    public static class LoopbackManager
    {
        /// <summary>
        /// Wait limit of 60 seconds for each forwarded call. On timeout the underlying task is not
        /// cancelled and keeps running.
        /// </summary>
        public const int TIMEOUT_MSEC = 60000;
        /// <summary>
        /// Null means isHello has not been read yet. After the first read the value comes only from
        /// here, so later registry changes made elsewhere are not seen unless SetIsHelloAsync
        /// updates it.
        /// </summary>
        static uint? _IsHelloCache = null;
        public static class RegistryKey
        {
            public static readonly string IsHello = @"SOFTWARE\BRIVERIA\BRIVERIA System Control Interface\PelriRio\isHello";
            public static readonly string NoHello = @"SOFTWARE\BRIVERIA\BRIVERIA System Control Interface\PelriRio\CalveVio\noHello";
            /// <summary>
            /// Unlike the two paths above, this is a key with no value name; only the WMI watcher
            /// uses it.
            /// </summary>
            public static readonly string Check_Msi64_Root = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
        }

        public static async Task<uint> GetIsHelloAsync()
        {
            try
            {
                if (_IsHelloCache == null)
                {
                    // A missing value or a failed read gives null, which maps to 0. That 0 is
                    // cached too, so a value written later by another process is not picked up.
                    var IsHello = await ReadRegistry(RegistryKey.IsHello, RegistryValueKind.DWord).ContinueWith(task => task.Result == null ? 0 : (uint)task.Result);
                    _IsHelloCache = IsHello;
                }

                return _IsHelloCache.Value;
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog("get ishello exception", ex.Message);
                return 0;
            }
        }

        public static async Task<uint> SetIsHelloAsync(uint isHello)
        {
            try
            {
                // The write is skipped only when the cache is loaded and equal. With an empty
                // cache every call writes.
                if (_IsHelloCache.HasValue && _IsHelloCache.Value == isHello)
                {
                    return _IsHelloCache.Value;
                }

                // The continuation ignores the bool from WriteRegistry, so the cache takes the
                // requested value whatever the write reported, including after a timeout.
                var bReturn = await LoopbackManager.WriteRegistry(LoopbackManager.RegistryKey.IsHello, isHello, RegistryValueKind.DWord).ContinueWith(task => isHello);
                _IsHelloCache = bReturn;

                // Only value 2 also leaves a marker file in the app's local folder. OpenIfExists
                // lets repeated calls succeed. A failure here is only logged, and the method still
                // returns 2.
                if (isHello == 2)
                {
                    try
                    {
                        await ApplicationData.Current.LocalFolder.CreateFileAsync("DoNotShowHello.txt", CreationCollisionOption.OpenIfExists);
                        Logger.WriteLog("created DoNotShowHello.txt");
                    }
                    catch (Exception ex)
                    {
                        MetroEventSource.Log.FunctionInner("CalveVioApp", "DoNotShowHello.txt Write error:" + ex.Message, "SetIsHelloAsync");
                    }
                }

                return _IsHelloCache.Value;
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog("set is hello exception", ex.Message);
                return 0;
            }
        }

        public static async Task<object> ReadRegistry(string path, RegistryValueKind valueKind)
        {
            // Runs on the thread pool. Any exception inside is logged and gives a null result.
            return await Task<object>.Factory.StartNew(() =>
            {
                try
                {
                    // The last path segment is the value name. For example, "...\PelriRio\isHello"
                    // opens key "...\PelriRio" and reads value "isHello". A path with no backslash
                    // makes Substring throw, which ends in a null result.
                    var key = path.Substring(0, path.LastIndexOf("\\"));
                    var value = path.Substring(path.LastIndexOf("\\") + 1);

                    var regKey = Registry.LocalMachine.OpenSubKey(key);

                    if (regKey != null && regKey.GetValue(value) != null)
                    {
                        switch (valueKind)
                        {
                            case RegistryValueKind.String:
                                return Convert.ToString(regKey.GetValue(value));
                            case RegistryValueKind.DWord:
                                // GetValue returns a DWORD as int, so a stored value with the high
                                // bit set is negative. Convert.ToUInt32 then throws
                                // OverflowException, and the catch below turns that into null.
                                return Convert.ToUInt32(regKey.GetValue(value));
                            default:
                                return regKey.GetValue(value);
                        }
                    }
                    else
                    {
                        Logger.WriteLog(string.Format("key or value is null:{0} and {1}", key, value));
                    }
                }
                catch (Exception ex)
                {
                    Logger.WriteErrorLog("ReadRegistry", ex.Message);  
                    Logger.WriteErrorLog("ReadRegistry", string.Format("path:{0}", path));  
                }

                return null;
            });

        }

        public delegate void EventHandlerInstallStatus();
        /// <summary>
        /// Raised from Watcher_EventArrived on the WMI callback thread, so subscribers run on that
        /// thread.
        /// </summary>
        public static event EventHandlerInstallStatus EventInstallStatus;


        public static async Task<bool> WriteRegistry(string path, object value, RegistryValueKind valueKind)
        {
            bool bResult = false;

            try
            {
                // If the instance is null, GetType throws NullReferenceException instead, and the
                // catch returns false.
                if (CalveVioApp.Instance.LoopbackManagerInstance.GetType() == null)
                {
                    Logger.WriteLog("LoopbackManagerInstance is null, return");
                    return false;
                }

                // Looked up by name at run time. If the method is missing, GetMethod gives null,
                // Invoke throws, and the catch returns false.
                var methodWriteRegistry = CalveVioApp.Instance.LoopbackManagerInstance.GetType().GetMethod("WriteRegistry_Generic");

                // The continuation copies the inner result into bResult. If the inner task faults,
                // reading t.Result faults the continuation. WhenAny does not rethrow that fault,
                // so bResult stays false.
                var taskWriteRegistry = ((Task<bool>)methodWriteRegistry.Invoke(CalveVioApp.Instance.LoopbackManagerInstance, new object[] { path, value, valueKind })).ContinueWith(t => bResult = t.Result);

                // If the delay finishes first, the method returns bResult as it stands at that
                // moment, which is false unless the continuation has just run.
                if (await Task.WhenAny(taskWriteRegistry, Task.Delay(TIMEOUT_MSEC)) != taskWriteRegistry)
                {
                    Logger.WriteLog("WriteRegistry timeout");
                }
                return bResult;
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog("WriteRegistry", ex.Message);
                return bResult;
            }
        }

        public static async Task<bool> CheckHelloAppPage(HelloApp app)
        {
            bool bReturn = false;

            try
            {
                var methodCheckPage = CalveVioApp.Instance.LoopbackManagerInstance.GetType().GetMethod("CheckHelloAppPage_Generic");

                // Same pattern as WriteRegistry: a result only counts if it arrives within the
                // timeout, and any fault leaves false.
                var taskCheckAppPage = ((Task<bool>)methodCheckPage.Invoke(CalveVioApp.Instance.LoopbackManagerInstance, new object[] { app })).ContinueWith(t => bReturn = t.Result);
                if (await Task.WhenAny(taskCheckAppPage, Task.Delay(TIMEOUT_MSEC)) != taskCheckAppPage)
                {
                    Logger.WriteLog("CheckHelloAppPage timeout");
                }
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog("CheckHelloAppPage", ex.Message);
            }

            return bReturn;
        }

        public static async Task<bool> InstallHelloApp(HelloAppInfo appInfo)
        {
            var bSuccess = false;
            try
            {
                Logger.WriteLog("Into Install HelloApp");
                Logger.WriteLog("JsonConvert.SerializeObject:" + JsonConvert.SerializeObject(appInfo));

                var methodInstallJson = CalveVioApp.Instance.LoopbackManagerInstance.GetType().GetMethod("InstallHelloApp_Json");

                // The app info goes across as UTF-8 JSON bytes. Success means only that the task
                // ran to completion; a faulted or cancelled task gives false.
                var taskInstallApp = ((Task)methodInstallJson.Invoke(CalveVioApp.Instance.LoopbackManagerInstance, new object[] { Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(appInfo)) })).ContinueWith(t => bSuccess = t.Status == TaskStatus.RanToCompletion);
                if (await Task.WhenAny(taskInstallApp, Task.Delay(TIMEOUT_MSEC)) != taskInstallApp)
                {
                    Logger.WriteLog("InstallHelloApp timeout");
                }

                return bSuccess;
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog("InstallHelloApp", ex.Message);
                return bSuccess;
            }
        }

        /// <summary>
        /// Synchronous: it blocks the calling thread for up to TIMEOUT_MSEC.
        /// </summary>
        public static bool GetLoopbackManagerRpcState()
        {
            bool bSwManagerRpcState = false;
            try
            {
                var getSWManager = Task.Run(() =>
                {
                    // The returned task's result type is not known at compile time, so Result is
                    // read through reflection. Reading it blocks this worker until the call
                    // finishes, and a fault there leaves the flag false.
                    var rpcStateTask = (Task)CalveVioApp.Instance.LoopbackManagerInstance.GetType().GetMethod("GetBriveriaSwManagerRpcState").Invoke(CalveVioApp.Instance.LoopbackManagerInstance, null);
                    PropertyInfo prop = rpcStateTask.GetType().GetProperty("Result");
                    bSwManagerRpcState = (bool)prop.GetValue(rpcStateTask);
                });

                // Blocking on .Result here does not throw when getSWManager faults, because
                // WhenAny only completes; a fault just leaves the flag false.
                if(Task.WhenAny(getSWManager, Task.Delay(TIMEOUT_MSEC)).Result != getSWManager)
                {
                    Logger.WriteLog("GetSoftwareManagerRpcState timeout");
                }
            }
            catch (Exception ex)
            {
                MetroEventSource.Log.FunctionException("LoopbackManager", ex.Message, "GetSoftwareManagerRpcState exception", "GetLoopbackManagerRpcState");
                 Logger.WriteErrorLog("GetSoftwareManagerRpcState exception", ex.Message);  
                bSwManagerRpcState = false;
            }
            MetroEventSource.Log.FunctionInner("LoopbackManager", "GetSoftwareManagerRpcState::" + bSwManagerRpcState, "GetLoopbackManagerRpcState");

            Logger.WriteLog("after GetLoopbackManagerRpcState");
            return bSwManagerRpcState;
        }

        public static bool IsNetworkConnected()
        {
            try
            {
                var internetconnectionPorfile = NetworkInformation.GetInternetConnectionProfile();

                // Both checks must pass. A null profile, or a profile with no adapter, gives false
                // through the null-conditional.
                return (internetconnectionPorfile?.NetworkAdapter != null) && NetworkInterface.GetIsNetworkAvailable();
            }
            catch (Exception ex)
            {
                MetroEventSource.Log.FunctionException("LoopbackManager", ex.Message, ex.StackTrace,
                    "IsNetworkConnected");
                return false;
            }
        }
        /// <summary>
        /// Only one watcher is held at a time; null means none is registered.
        /// </summary>
        static ManagementEventWatcher _watcherAppInstalled = null;
        public static bool HasRegisterAppInstalled()
        {
            return (_watcherAppInstalled != null);
        }

        public static void RegisterAppInstallEvent()
        {
            try
            {
                // Once a watcher is stored, later calls do nothing. If Start throws, the field
                // still holds that watcher, so HasRegisterAppInstalled reports true and no new
                // watcher is created.
                if (_watcherAppInstalled == null)
                {
                    // WQL string literals need escaped backslashes, so "SOFTWARE\WOW6432Node\..."
                    // is passed as "SOFTWARE\\WOW6432Node\\...".
                    _watcherAppInstalled = new ManagementEventWatcher(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                        "SELECT * FROM RegistryKeyChangeEvent " +
                        " WHERE Hive = 'HKEY_LOCAL_MACHINE' AND KeyPath = '{0}'",
                         RegistryKey.Check_Msi64_Root.Replace("\\", "\\\\")));

                    _watcherAppInstalled.EventArrived += Watcher_EventArrived;
                    _watcherAppInstalled.Start();
                }
            }
            catch (Exception ex)
            {
                MetroEventSource.Log.FunctionException("LoopbackManager", ex.Message, "capture RegistryKeyChangeEvent excption", "RegisterAppInstallEvent");
                Logger.WriteErrorLog("capture RegistryKeyChangeEvent excption", ex.Message);
            }
        }

        public static void UnRegisterAppInstallEvent()
        {
            // Does nothing when no watcher is held. The handler is detached before Stop and
            // Dispose, and the field is cleared so RegisterAppInstallEvent can create a new
            // watcher.
            if (_watcherAppInstalled != null)
            {
                _watcherAppInstalled.EventArrived -= Watcher_EventArrived;
                _watcherAppInstalled.Stop();
                _watcherAppInstalled.Dispose();
                _watcherAppInstalled = null;
            }
        }

        static void Watcher_EventArrived(object sender, EventArrivedEventArgs e)
        {
            MetroEventSource.Log.FunctionInner("LoopbackManager", "captured WOW6432Node application install/uninstall event", "Watcher_EventArrived");

            try
            {
                    // Without subscribers, the event is only traced. An exception thrown by a
                    // subscriber is logged rather than passed back to WMI.
                    if (EventInstallStatus != null)
                    {
                        EventInstallStatus();
                    }
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog("watch zenleren event exception", ex.Message);
            }
        }

    }
}
