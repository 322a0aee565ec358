/*
 * Drives the ZenleRen registration and install flow through LoopbackManager. GetCurrentPageStatus
 * picks the page from a DWORD flag in the registry, which GetRegisterStatusAsync reads when
 * nothing is cached, reconciles with IsZenleRenInstalled and writes back; SetIsFinishedStatusAsync
 * overwrites both the flag and the cache. InstallZenleRenApp fetches the recommended-apps feed,
 * looks for ZENLEREN_ID and sends a Download request. Status reports then come back through
 * SetAppItemStatus, which keeps the tracked _zenleRenItem and raises EventStatus. All state is
 * static and shared by every caller in the process, including the token sources that
 * CancelGetInstallZenleRenApp cancels.
 */
using RalraLor.CydaVia;
using RalraLor.Common.LoopbackManager;
using GiftBox.Common;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using static RalraLor.CydaVia.MetroEventSource;

namespace RalraLor.ZenleRen
{
    internal static class ZenleRenAPI
    {
        public delegate void EventHandlerAppStatus(AppStatus status);
        /// <summary>
        /// Raised only from SetAppItemStatus, and only with Installing, Installed or InstallFailed:
        /// a Downloaded report is passed on as Installing and a DownloadFailed report as
        /// InstallFailed.
        /// </summary>
        public static event EventHandlerAppStatus EventStatus;
        /// <summary>
        /// Null means no install is being tracked. The first status report in SetAppItemStatus sets
        /// it, and it is cleared on Installed, on a failure, on InstalledNoLaunch or on cancel;
        /// IsZenleRenDownloading and IsZenleRenInstalling read only this field.
        /// </summary>
        private static AppItem _zenleRenItem = null;
        /// <summary>
        /// Compared as a string with each feed entry's AppID, and sent as the item id in the
        /// Download and Cancel requests.
        /// </summary>
        internal static readonly string ZENLEREN_ID = "17522";

        static class Registry
        {
            /// <summary>
            /// Holds the page flag as a DWORD, namely a PageStatus number, which
            /// SetIsFinishedStatusAsync and GetRegisterStatusAsync both write.
            /// </summary>
            public static readonly string IsFinishedZenleRen = @"SOFTWARE\BRIVERIA\BRIVERIA System Control Interface\BriveriaSoftwareManager\CalveVio\isFinishedZenleRen";
            /// <summary>
            /// Fallback location for the software tag, read only when the ZenleRen key below gives
            /// nothing.
            /// </summary>
            public static readonly string Softwaretag = @"SOFTWARE\Intel security\PEF\OEM\Softwaretag";
            public static readonly string Softwaretag_ZenleRen = @"SOFTWARE\ZenleRen\PEF\OEM\Softwaretag";

            /// <summary>
            /// IsZenleRenInstalled reads this value as a string and the next one as a DWORD, and
            /// treats either one being present as installed.
            /// </summary>
            public static readonly string Publisher_ZenleRen = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\MSC\Publisher";
            public static readonly string New_Publisher_ZenleRen = @"SOFTWARE\ZenleRen\WPS\OEM\InstallStatus";
        }

        /// <summary>
        /// The numbers are stored in the DWORD flag, so NotInstalled goes to the registry as
        /// int.MaxValue and comes back from it as that number.
        /// </summary>
        public enum PageStatus
        {
            NotInstalled = int.MaxValue,
            Register = 0,
            // Registration page (installed, not yet registered): the name the pages test for.
            Uploaded = Register,
            Completed = 1,
            /// <summary>
            /// A stored 2 is treated like a stored 0 by GetRegisterStatusAsync, which then checks
            /// the installation again instead of keeping it.
            /// </summary>
            CheckingFailed = 2,
        }

        /// <summary>
        /// Boxed value whose type varies: null before the first read, a uint read from the
        /// registry, an int from SetIsFinishedStatusAsync or from Convert, or a PageStatus after a
        /// reconcile. Any non-null value skips the registry read.
        /// </summary>
        private static object _oRegisterStatusCache = null;
        /// <summary>
        /// Gets the current page status.
        /// </summary>
        /// <returns>The current page status.</returns>
        public static async Task<PageStatus> GetCurrentPageStatus()
        {
            try
            {
                // When LaunchLoopbackmanager is false, the registry is not consulted and the
                // registration page is always chosen.
                if (CalveVioApp.LaunchLoopbackmanager)
                {
                    PageStatus iStatus = await GetRegisterStatusAsync();

                    if (iStatus == PageStatus.NotInstalled || iStatus == PageStatus.CheckingFailed)
                    {
                        iStatus = PageStatus.NotInstalled; // some conditions which causes checking failed (like network disconnect) .. install page still need to be shown
                    }

                    return iStatus;
                }
                else
                {
                    return PageStatus.Register;
                }
            }
            catch (Exception ex)
            {
                // Any failure falls back to the registration page, not to the install page.
                Logger.WriteErrorLog("get zenleren page error", ex.Message);
                return PageStatus.Register;
            }
        }

        /// <summary>
        /// Null until the first GetSoftwaretagAsync call completes. After that it holds the result,
        /// possibly empty, for the rest of the process.
        /// </summary>
        static string _softwaretag = null;
        public static async Task<string> GetSoftwaretagAsync()
        {
            if (_softwaretag != null)
                return _softwaretag;

            // The ZenleRen key is read first and the Intel security key only when the first is null
            // or empty; an empty result from both is cached as an empty string, so neither key is
            // read again in this process.
            string new_softwaretag = await LoopbackManager.ReadRegistry(Registry.Softwaretag_ZenleRen
                , RegistryValueKind.String).ContinueWith((t) => Convert.ToString(t.Result) ?? string.Empty);

            if (string.IsNullOrEmpty(new_softwaretag))
            {
                new_softwaretag = await LoopbackManager.ReadRegistry(Registry.Softwaretag
                    , RegistryValueKind.String).ContinueWith((t) => Convert.ToString(t.Result) ?? string.Empty);
            }
            _softwaretag = new_softwaretag;

            return _softwaretag;
        }

        public static Task<bool> SetIsFinishedStatusAsync(PageStatus status)
        {
            try
            {
                // The cache is updated before the write is attempted, so GetRegisterStatusAsync
                // uses the new value even if the write task reports false. NotInstalled is written
                // as int.MaxValue.
                int value = (int)status;
                _oRegisterStatusCache = value;
               return LoopbackManager.WriteRegistry(Registry.IsFinishedZenleRen
                    , value, RegistryValueKind.DWord);
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog("Set ZenleRen finished status excption", ex.Message);
                return Task.FromResult(false);
            }
        }

        /// <summary>
        /// Registers the asynchronous.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        public static Task<bool> RegisterAsync(IDictionary<string, object> parameters)
        {
            try
            {
                // A missing key throws KeyNotFoundException and the method returns false. A value
                // of another type becomes null through the as cast and is still sent.
                string sFirstName = parameters["FirstName"] as string;
                string sLastName = parameters["LastName"] as string;
                string sEmail = parameters["EMail"] as string;

                MetroEventSource.Log.FunctionInner("ZenleRenAPI", string.Format("FirstName={0}, LastName={1}, EMail={2}", sFirstName, sLastName, sEmail) , "RegisterAsync");

                var sItem = new HelloAppInfo
                {
                    Name = HelloApp.ZenleRen,
                    FirstName = sFirstName,
                    LastName = sLastName,
                    Email = sEmail
                };

                // Registration is carried out as an InstallHelloApp call with the name and e-mail
                // attached. Its task is returned as is, so exceptions thrown inside it are not
                // caught by this method.
                return LoopbackManager.InstallHelloApp(sItem);
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog("Zenleren register exception", ex.Message);
                return Task.FromResult(false);
            }
        }

        /// <summary>
        /// CheckZenleRenIdExist: Check ZenleRen ID exist or not
        /// </summary>
        /// <returns>true if ID exist, false if ID doesn't exist</returns>
        public static async Task<bool> CheckZenleRenIdExist()
        {
            try
            {
                return await Task.Run(() =>
                {
                    Logger.WriteLog("Start checking ZenleRenID");
                    bool bIsZenleRenIdExist = false;
                    // The feed call is looked up by name through reflection and its Task's Result
                    // is read, which blocks this pool thread until the feed arrives.
                    var getProductAsync = CalveVioApp.Instance.LoopbackManagerInstance.GetType()
                                           .GetMethod("GetStoreRecommendAppsV2Async_Json")
                                           .Invoke(CalveVioApp.Instance.LoopbackManagerInstance, new object[] { CalveVioApp.Instance.WebApiRegion }) as Task;
                    string jsonResult = (string)getProductAsync.GetType().GetProperty("Result").GetValue(getProductAsync);
                    ProductFeedItem item = JsonSerializer.DeserializeJSon<ProductFeedItem>(jsonResult);

                    // A feed that deserializes to null gives false. The catch also returns false
                    // when the reflection lookup or Result throws.
                    if (item == null)
                    {
                        return false;
                    }

                    // The scan stops at the first matching AppID; the flag carries the inner break
                    // out to the outer loop.
                    for (int i = 0; i < item.AppFeeds.Count; i++)
                    {
                        for (int j = 0; j < item.AppFeeds[i].AppList.Count; j++)
                        {
                            if (item.AppFeeds[i].AppList[j].AppID == ZENLEREN_ID)
                            {
                                Logger.WriteLog("ZenleRen ID exist, finish checking");
                                bIsZenleRenIdExist = true;
                                break;
                            }
                        }
                        if (bIsZenleRenIdExist)
                        {
                            break;
                        }
                    }

                    if (bIsZenleRenIdExist)
                    {
                        return true;
                    }

                    Logger.WriteLog("ZenleRen ID not found, finish checking");
                    return false;
                });
            }
            catch (Exception)
            {
                return false;
            }
        }

        public enum InstallStatus
        {
            Error_RPC = 0,
            Error_Network = 1,
            OK = 2,
            // Names the pages test for: both are the Error_RPC result (service down, or the
            // product missing from the feed).
            Error_RPC_Disconnect = Error_RPC,
            Error_ProductCode = Error_RPC
        }

        public static async Task<InstallStatus> InstallZenleRenApp()
        {
            // Stays Error_RPC unless the continuation assigns it before the timeout. If the
            // timeout wins, the caller therefore gets Error_RPC whatever the task later finds.
            var installStatus = InstallStatus.Error_RPC;

            var cancellationTokenSource = new CancellationTokenSource();
            // Registered so CancelGetInstallZenleRenApp can cancel this request; sources are never
            // removed here, only by that method.
            _cancellationTokenList.Add(cancellationTokenSource);

            var installTaskZenleRen = Task.Run(() =>
            {
                // The order of checks decides the result: with no network the answer is
                // Error_Network even when the RPC is also down.
                if (!LoopbackManager.IsNetworkConnected())
                {
                    MetroEventSource.Log.FunctionInner("ZenleRenAPI", "Network is disconnected, return", "InstallZenleRenApp");
                    return InstallStatus.Error_Network;
                }

                if (!LoopbackManager.GetLoopbackManagerRpcState())
                {
                    MetroEventSource.Log.FunctionInner("ZenleRenAPI", "SwManager Rpc is disconnected, return", "InstallZenleRenApp");
                    return InstallStatus.Error_RPC;
                }
                
                // Same reflective feed call as CheckZenleRenIdExist; reading Result blocks until
                // the feed arrives.
                var getProductAsync = CalveVioApp.Instance.LoopbackManagerInstance.GetType()
                                                      .GetMethod("GetStoreRecommendAppsV2Async_Json")
                                                      .Invoke(CalveVioApp.Instance.LoopbackManagerInstance, new object[] { CalveVioApp.Instance.WebApiRegion }) as Task;

                string jsonResult = (string)getProductAsync.GetType().GetProperty("Result").GetValue(getProductAsync);

                // A cancel requested while the feed was loading is reported as Error_Network, the
                // same value as a missing network.
                if (cancellationTokenSource == null || cancellationTokenSource != null && cancellationTokenSource.Token.IsCancellationRequested == true)
                {
                    MetroEventSource.Log.FunctionInner("ZenleRenAPI", "into cancel case", "InstallZenleRenApp");
                    return InstallStatus.Error_Network;
                }

                ProductFeedItem item = JsonSerializer.DeserializeJSon<ProductFeedItem>(jsonResult);

                for (int i = 0; i < item.AppFeeds.Count; i++)
                {
                    for (int j = 0; j < item.AppFeeds[i].AppList.Count; j++)
                    {
                        if (item.AppFeeds[i].AppList[j].AppID == ZENLEREN_ID)
                        {
                            // The whole feed, not just the ZenleRen entry, is sent with the Download
                            // request.
                            string sItem = JsonSerializer.ToJSON<ProductFeedItem>(item);
                            CalveVioApp.Instance.SendAppDealsItemStatusById(ZENLEREN_ID, "Download", sItem);

                            return InstallStatus.OK;
                        }
                        else
                        {
                            // Cancellation is checked again after each entry that does not match,
                            // so a cancel during the scan also returns Error_Network.
                            if (cancellationTokenSource != null)
                            {
                                if (cancellationTokenSource.Token.IsCancellationRequested)
                                {
                                    MetroEventSource.Log.FunctionInner("ZenleRenAPI", "into cancel case", "InstallZenleRenApp");
                                    return InstallStatus.Error_Network;
                                }
                                else
                                    continue;
                            }
                            else
                            {
                                MetroEventSource.Log.FunctionInner("ZenleRenAPI", "into cancel case", "InstallZenleRenApp");
                                return InstallStatus.Error_Network;
                            }
                        }
                    }
                }

                // Reached when the feed has no ZenleRen entry.
                return InstallStatus.Error_RPC;
            }, cancellationTokenSource.Token).ContinueWith((t) => installStatus = t.Result);

            // When the delay finishes first, the install task keeps running, and anything its
            // continuation assigns after this point is never returned.
            if (await Task.WhenAny(installTaskZenleRen, Task.Delay(LoopbackManager.TIMEOUT_MSEC)) != installTaskZenleRen)
            {
                Logger.WriteLog("InstallZenleRenApp timeout");
            }

            return installStatus;
        }

        public static void CancelGetInstallZenleRenApp()
        {
            MetroEventSource.Log.FunctionInAndOut("ZenleRenAPI", InAndOut.In, "CancelGetInstallZenleRenApp");

            // Cancels every source InstallZenleRenApp has registered so far. The running tasks
            // notice only at their next IsCancellationRequested check; they are not stopped at
            // once.
            foreach (CancellationTokenSource cs in _cancellationTokenList)
            {
                cs.Cancel();
            }
            // Once the list is cleared, a later call cancels only the requests started after this
            // one.
            _cancellationTokenList.Clear();
            MetroEventSource.Log.FunctionInAndOut("ZenleRenAPI", InAndOut.Out, "CancelGetInstallZenleRenApp");
        }

        /// <summary>
        /// Canceling install ZenleRen app.
        /// </summary>
        public static void CancelInstallZenleRenApp()
        {
            // Runs on the thread pool and returns at once, so the caller gets no result and sees
            // no error.
            Task.Run(() =>
            {
                // With the RPC down, nothing is sent and the tracked item is kept, so
                // IsZenleRenDownloading keeps its value.
                if (LoopbackManager.GetLoopbackManagerRpcState() == false)
                {
                    MetroEventSource.Log.FunctionInner("ZenleRenAPI", "SwManager Rpc is disconnected, return", "CancelInstallZenleRenApp");
                    return;
                }

                // The cancel request is sent even before the first status report has created the
                // tracked item.
                if (_zenleRenItem != null)
                {
                    _zenleRenItem.Status = AppStatus.DownloadFailed;
                }
                CalveVioApp.Instance.SendAppDealsItemStatusById(ZENLEREN_ID, "Cancel", null);

                // Clearing the item makes IsZenleRenDownloading false. A later status report would
                // start tracking a fresh item.
                _zenleRenItem = null;
            });
        }

        public static async void SetAppItemStatus(Object result)
        {
            if (_zenleRenItem == null)
            {
                // result must be the UTF-8 bytes of an AppItem in JSON. The first report keeps the
                // whole item, and later reports copy only their Status into it.
                _zenleRenItem = JsonSerializer.DeserializeJSon<AppItem>(Encoding.UTF8.GetString((byte[])result));
            }
            _zenleRenItem.Status = JsonSerializer.DeserializeJSon<AppItem>(Encoding.UTF8.GetString((byte[])result)).Status;

            int itemStatus = (int)_zenleRenItem.Status;
            MetroEventSource.Log.FunctionInner("ZenleRenAPI", string.Format("SetAppItemStatus item status value:{0}", itemStatus), "SetAppItemStatus");
            // Example: a Downloaded report sets the item to Installing and raises Installing. An
            // Installed report raises Installed and then stops tracking the item.
            switch (_zenleRenItem.Status)
            {
                case AppStatus.Installing:
                    EventStatus?.Invoke(AppStatus.Installing);
                    break;
                case AppStatus.Downloaded:
                    MetroEventSource.Log.FunctionInner("ZenleRenAPI", "AppStatus.Downloaded, set installing", "SetAppItemStatus");
                    // Downloaded is shown as Installing, so IsZenleRenInstalling turns true as soon
                    // as the download ends.
                    _zenleRenItem.Status = AppStatus.Installing;
                    EventStatus?.Invoke(AppStatus.Installing);
                    break;
                case AppStatus.Installed:
                    MetroEventSource.Log.FunctionInner("ZenleRenAPI", "AppStatus.Installed, clear zenleren item", "SetAppItemStatus");
                    // The event is raised before the item is cleared, so handlers still see
                    // IsZenleRenDownloading as true. In the failure case below, the item is
                    // cleared first.
                    EventStatus?.Invoke(AppStatus.Installed);
                    _zenleRenItem = null;
                    break;
                case AppStatus.DownloadFailed:
                case AppStatus.InstallFailed:
                    MetroEventSource.Log.FunctionInner("ZenleRenAPI", "Into failed status:" + _zenleRenItem.Status.ToString(), "SetAppItemStatus");
                    // Both DownloadFailed and InstallFailed reach handlers as InstallFailed.
                    _zenleRenItem = null;
                    EventStatus?.Invoke(AppStatus.InstallFailed);
                    break;
                case AppStatus.InstalledNoLaunch:
                    MetroEventSource.Log.FunctionInner("ZenleRenAPI", "AppStatus.InstalledNoLaunch, check ZenleRen install registry", "SetAppItemStatus");
                    MetroEventSource.Log.FunctionInner("ZenleRenAPI", "Into InstalledNoLaunch status:" + _zenleRenItem.Status.ToString() , "SetAppItemStatus");
                    // InstalledNoLaunch is settled by the registry check rather than by the report
                    // itself: a registry entry found gives Installed, otherwise InstallFailed. The
                    // item is cleared either way.
                    if (await IsZenleRenInstalled())
                    {
                        Logger.WriteLog("AppDeals InstallNoLaunch Case, ZenleRen registry exist");
                        EventStatus?.Invoke(AppStatus.Installed);
                        _zenleRenItem = null;
                    }
                    else
                    {
                        Logger.WriteLog("AppDeals InstallNoLaunch Case, ZenleRen registry does not exist");
                        _zenleRenItem = null;
                        EventStatus?.Invoke(AppStatus.InstallFailed);
                    }
                    break;
                default:
                    break;
            }
        }

        public static bool IsZenleRenDownloading()
        {
            // True for any tracked item whatever its status, including Installing.
            return _zenleRenItem == null ? false : true;
        }

        public static bool IsZenleRenInstalling()
        {
            // True only while the tracked item's status is Installing, which includes a Downloaded
            // report converted to Installing.
            return (_zenleRenItem == null || _zenleRenItem.Status != AppStatus.Installing) ? false : true;
        }

        public static async Task<bool> IsZenleRenInstalled()
        {
            try
            {
                // The value's presence is what counts, not its contents; either the old or the new
                // key is enough to report ZenleRen as installed.
                bool old_registry = await LoopbackManager.ReadRegistry(Registry.Publisher_ZenleRen
                    , RegistryValueKind.String).ContinueWith((task) => (task.Result != null));

                bool new_registry = await LoopbackManager.ReadRegistry(Registry.New_Publisher_ZenleRen
                    , RegistryValueKind.DWord).ContinueWith((task) => (task.Result != null));

                Logger.WriteLog($"Old ZenleRen Install path exist:{old_registry} New ZenleRen Install path exist:{new_registry}");
                // The two reads run one after the other. An exception in either one makes the
                // catch return false.
                return old_registry || new_registry;
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog("get zenleren installed failed", ex.Message);
                return false;
            }
        }

        private static async Task<PageStatus> GetRegisterStatusAsync()
        {
            // Kept so the end of the method can decide whether the value changed and must be
            // written back.
            var origin_oRegisterStatusCache_Value = _oRegisterStatusCache;
            if (_oRegisterStatusCache == null)
            {
                 // Read only when nothing is cached. A missing value leaves the cache null and
                 // leads to the installation check below.
                 _oRegisterStatusCache = await LoopbackManager.ReadRegistry(Registry.IsFinishedZenleRen, RegistryValueKind.DWord);
            }
            
            try
            {
                if (_oRegisterStatusCache != null)
                {
                    Logger.WriteLog("_oRegisterStatusCache value: " + _oRegisterStatusCache.ToString());
                }
                else
                {
                    Logger.WriteLog("_oRegisterStatusCache null");
                }
            }
            catch (Exception e)
            {
                Logger.WriteErrorLog("_oRegisterStatusCache value error", e.Message);
            }

            // The registry read returns a DWORD as a boxed uint, while SetIsFinishedStatusAsync
            // caches a boxed int, so 0 is compared as both; a boxed value only equals a value of
            // the same type, so a boxed int 2 would not match uint 2 and goes to the Convert branch.
            if (_oRegisterStatusCache == null || _oRegisterStatusCache.Equals(0) || _oRegisterStatusCache.Equals(0u) || _oRegisterStatusCache.Equals(uint.Parse("2")))
            {
                bool isZenleRenInstalled = await IsZenleRenInstalled();
                Logger.WriteLog("ZenleRen installed: " + isZenleRenInstalled.ToString());

                // Installed means the registration page. Not installed means the install page.
                if (isZenleRenInstalled)
                {
                    _oRegisterStatusCache = PageStatus.Register;

                }
                else
                {
                    // A stored 0 is rewritten right away as int.MaxValue. A null or a 2 is stored
                    // only by the write-back step below.
                    if (_oRegisterStatusCache != null && (_oRegisterStatusCache.Equals(0) || _oRegisterStatusCache.Equals(0u)))
                    {
                        await LoopbackManager.WriteRegistry(Registry.IsFinishedZenleRen, int.MaxValue, RegistryValueKind.DWord);
                    }
                    _oRegisterStatusCache = PageStatus.NotInstalled;
                }
            }
            else
            {
                // Any other value, such as a stored 1 (Completed) or int.MaxValue, is kept and
                // becomes a boxed int. A cached PageStatus from an earlier reconcile also lands
                // here, because it equals neither 0 nor 0u.
                _oRegisterStatusCache = System.Convert.ToInt32(_oRegisterStatusCache);
            }

            try
            {
                Logger.WriteLog("_oRegisterStatusCache value:" + _oRegisterStatusCache?.ToString());

                // On the first call the original is null, so the value is always written back.
                // Later calls write when the boxed value changed in type or number, for example a
                // cached PageStatus.Register becoming int 0.
                if (origin_oRegisterStatusCache_Value == null || !origin_oRegisterStatusCache_Value.Equals(_oRegisterStatusCache))
                {
                    Logger.WriteLog("Write IsFinichedZenleRen value");
                    await LoopbackManager.WriteRegistry(Registry.IsFinishedZenleRen, _oRegisterStatusCache, RegistryValueKind.DWord);
                }
            }
            catch (Exception e)
            {
                Logger.WriteErrorLog("_oRegisterStatusCache value failed", e.Message);
            }

            // Only a boxed int or a boxed PageStatus can reach this point, and both unbox to
            // PageStatus.
            return (PageStatus)_oRegisterStatusCache;
        }

        private static void OnDownloadProgressReport(double value)
        {
            // Logs the download progress value and changes no state.
            MetroEventSource.Log.FunctionInner("ZenleRenAPI", "OnDownloadProgressReport progress report:" + value.ToString(), "OnDownloadProgressReport");
        }

        private static void OnServiceProgressReport(double value)
        {
            // Logs the service progress value and changes no state.
            MetroEventSource.Log.FunctionInner("ZenleRenAPI", "OnServiceProgressReport progress report:" + value.ToString(), "OnServiceProgressReport");
        }

        /// <summary>
        /// InstallZenleRenApp adds a source for each request, and only CancelGetInstallZenleRenApp
        /// empties the list.
        /// </summary>
        private static List<CancellationTokenSource> _cancellationTokenList = new List<CancellationTokenSource>();
    }
}
