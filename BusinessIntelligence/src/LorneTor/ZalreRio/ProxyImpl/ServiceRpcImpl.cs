/*
 * Adapts app requests to the shared LoopbackManager singleton and relays its update messages back
 * as .NET events. Most methods forward one call to LoopbackManager.Instance, several of them
 * wrapped in Task.Run so the work runs on a pool thread. Install, download and launch methods
 * swallow every exception, so failure shows up only as a missing effect or a null or empty result.
 * ServiceRpcInit is the only place that subscribes OnLoopbackManagerUpdateEvent to
 * LoopbackManager.Instance.UpdateEvent, so LoopbackManagerUpdateEvent fires only after that call
 * succeeds.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Foundation.Collections;

using GiftBox.Common;
using GiftBox.Common.VersionContract;

using LoopbackLib;

namespace LorneTor.ZalreRio.ProxyImpl
{
    /// <summary>
    /// ServiceRpcImpl.
    /// </summary>
    public sealed class ServiceRpcImpl : IRpcInterface
    {
        //Message Indication
        /// <summary>
        /// Communication message event.
        /// </summary>
        public event EventHandler<UpdateEventEventArgs> LoopbackManagerUpdateEvent;
       
        //Methods
        /// <summary>
        /// Used to initialize the connection between the app and the Briveria Service.
        /// </summary>
        /// <param name="enableTimeout">Whether the RPC timeout is enabled</param>
        /// <returns></returns>
        public async Task<bool> ServiceRpcInit(bool enableTimeout)
        {
            // The init work runs on a pool thread; the outer await unwraps the inner task, so the
            // caller receives the bool directly.
            return await Task.Run(async () =>
            {
                var init = false;

                try
                {
                    var returnVal = false;
                    // Removing the handler first, then adding it back later, leaves one
                    // subscription however many times ServiceRpcInit is called.
                    LoopbackManager.Instance.UpdateEvent -= OnLoopbackManagerUpdateEvent;

                    // Debug mode is always off here; the method's own flag is passed through as
                    // the timeout switch.
                    returnVal = await LoopbackManager.Instance.Init(isEnableDebugMode: false, enableTimeout);

                    // When Init reports false, the current RPC state is queried instead, so a
                    // session that is already connected still counts as success.
                    if (!returnVal) //If fail to connect to RPC
                    {
                        returnVal = await LoopbackManager.Instance.GetBriveriaSwManagerRpcState();
                    }

                    Thread.Sleep(20);

                    LoopbackManager.Instance.UpdateEvent += OnLoopbackManagerUpdateEvent;
                    init = returnVal;
                }
                catch (Exception)
                {
                    // Any exception is logged, then replaced by a new generic exception, so
                    // callers see a throw rather than false; the original exception is not
                    // attached.
                    init = false;
                    LoopbackManager.Instance.TraceOut("[UWP][ServiceRpcImpl] Briveria Service Manager Init fail!");
                    throw new Exception("Briveria Service Manager Init fail!");
                }

                // True only when Init or the fallback state query returned true.
                return init;
            });
        }
        /// <summary>
        /// For testing to using re content.
        /// </summary>
        /// <returns></returns>
        private ProductFeedItem getFakeRecommandAppForEmulator()
        {
            string json = "";
                return GiftBox.Common.JsonSerializer.DeserializeJSon<ProductFeedItem>(json);
        }
        /// <summary>
        /// Get recommend apps information for store recommend from Briveria service.
        /// </summary>
        /// <returns>Recommended apps returned by Briveria service</returns>
        public async Task<ProductFeedItem> GetStoreRecommendAppsAsync()
        {
            // Unlike the install and download methods, there is no try/catch here, so a failure in
            // LoopbackManager reaches the caller.
            return await Task.Run(async () =>
            {
                return await LoopbackManager.Instance.GetStoreRecommendAppsAsync();
            });
        }

        /// <summary>
        /// Same as GetStoreRecommendAppsAsync but returns the raw JSON text; exceptions also
        /// propagate.
        /// </summary>
        public async Task<string> GetStoreRecommendAppsAsync_Json()
        {
            return await Task.Run(async () =>
            {
                return await LoopbackManager.Instance.GetStoreRecommendAppsAsync_Json();
            });
        }

        /// <summary>
        /// The region string is passed through unchanged; no check is made on null or empty values.
        /// </summary>
        public async Task<string> GetStoreRecommendAppsV2Async_Json(string region)
        {
            return await Task.Run(async () =>
            {
                return await LoopbackManager.Instance.GetStoreRecommendAppsV2Async_Json(region);
            });
        }

        /// <summary>
        /// Same forwarding pattern as the V2 call, with the region passed through unchanged.
        /// </summary>
        public async Task<string> GetStoreRecommendApps4EShopAsync_Json(string region)
        {
            return await Task.Run(async () =>
            {
                return await LoopbackManager.Instance.GetStoreRecommendApps4EShopAsync_Json(region);
            });
        }

        /// <summary>
        /// Install specific app.
        /// </summary>
        /// <param name="appItem">App item.</param>
        /// <param name="downloadProgressReport">Call back for download progress.</param>
        /// <param name="serviceProgressReport">Call back for service progress.</param>
        public async Task InstallAppAsync(AppItemForBI appItem, Action<double> downloadProgressReport, Action<double> serviceProgressReport)
        {
            // Exceptions are discarded, so the returned task always completes successfully; the
            // progress callbacks are the only sign that work happened.
            try {
                await LoopbackManager.Instance.InstallAppAsync(appItem, downloadProgressReport, serviceProgressReport);
            } catch (Exception) {        
            }       
        }
        /// <summary>
        /// Download specific app.
        /// </summary>
        /// <param name="appItem">App item.</param>
        /// <param name="downloadProgressReport">Call back for download progress.</param>
        /// <param name="serviceProgressReport">Call back for service progress.</param>
        public async Task DownloadAppAsync(AppItemForBI appItem, Action<double> downloadProgressReport, Action<double> serviceProgressReport)
        {
            // Same error handling as InstallAppAsync: a failed download is indistinguishable from
            // a finished one.
            try {
                await LoopbackManager.Instance.DownloadAppAsync(appItem, downloadProgressReport, serviceProgressReport);
            } catch (Exception) {
            }
        }

        /// <summary>
        /// The JSON string goes through unparsed; any parse error inside LoopbackManager is
        /// swallowed by the catch.
        /// </summary>
        public async Task DownloadAppAsync_Json(string appItem_Json, Action<double> downloadProgressReport, Action<double> serviceProgressReport)
        {

            try
            {
                await LoopbackManager.Instance.DownloadAppAsync_Json(appItem_Json, downloadProgressReport, serviceProgressReport);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Region and JSON are forwarded as given; errors are swallowed like the other download
        /// calls.
        /// </summary>
        public async Task DownloadAppV2Async_Json(string region, string appItem_Json, Action<double> downloadProgressReport, Action<double> serviceProgressReport)
        {

            try
            {
                await LoopbackManager.Instance.DownloadAppV2Async_Json(region, appItem_Json, downloadProgressReport, serviceProgressReport);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Installs without starting a download first; exceptions are discarded.
        /// </summary>
        public async Task InstallAppWithoutDownloadAsync(AppItemForBI appItem, Action<double> downloadProgressReport, Action<double> serviceProgressReport)
        {
            try {
                await LoopbackManager.Instance.InstallAppWithoutDownloadAsync(appItem, downloadProgressReport, serviceProgressReport);
            } catch (Exception) {
            }
        }

        /// <summary>
        /// JSON form of InstallAppWithoutDownloadAsync; failures leave no trace for the caller.
        /// </summary>
        public async Task InstallAppWithoutDownloadAsync_Json(string appItem, Action<double> downloadProgressReport, Action<double> serviceProgressReport)
        {
            try
            {
                await LoopbackManager.Instance.InstallAppWithoutDownloadAsync_Json(appItem, downloadProgressReport, serviceProgressReport);
            } catch (Exception) {
            }
        }


        /// <summary>
        /// Region-aware JSON install; same silent error handling.
        /// </summary>
        public async Task InstallAppWithoutDownloadV2Async_Json(string region, string appItem, Action<double> downloadProgressReport, Action<double> serviceProgressReport)
        {
            try
            {
                await LoopbackManager.Instance.InstallAppWithoutDownloadV2Async_Json(region, appItem, downloadProgressReport, serviceProgressReport);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the device data from the service, or null when the call throws, so callers must
        /// check for null.
        /// </summary>
        public async Task<DeviceData> GetDeviceUUID()
        {
            try
            {
                return await LoopbackManager.Instance.GetDeviceUUID();
            }
            catch (Exception)
            {
            }
            // Reached only after an exception was caught.
            return null;
        }
         /// <summary>
        /// Launch specific app.
        /// </summary>
        /// <param name="appItem">App item.</param>
        public async void LaunchAppAsync(AppItem appItem)
        {
            // async void: the caller cannot await or observe completion, and exceptions are caught
            // here because nothing else could receive them.
            try
            {
                await LoopbackManager.Instance.LaunchAppAsync(appItem);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// JSON form of LaunchAppAsync with the same fire-and-forget behavior.
        /// </summary>
        public async void LaunchAppAsync_Json(string appItem)
        {
            try
            {
                await LoopbackManager.Instance.LaunchAppAsync_Json(appItem);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Launch specific app by using URI.
        /// </summary>
        /// <param name="appItem">App item.</param>
        public async Task LaunchAppByUriAsync(AppItem appItem)
        {
            // Unlike LaunchAppAsync this returns a Task, so callers can await it, though errors
            // are still swallowed.
            try
            {
                await LoopbackManager.Instance.LaunchAppByUriAsync(appItem);
            }
            catch (Exception)
            {
            }
        }
        
        /// <summary>
        /// JSON form of LaunchAppByUriAsync; awaitable, errors discarded.
        /// </summary>
        public async Task LaunchAppByUriAsync_Json(string appItem)
        {
            try
            {
                await LoopbackManager.Instance.LaunchAppByUriAsync_Json(appItem);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Cancel specific app's downloading.
        /// </summary>
        /// <param name="appId">Releted app's Id.</param>
        public async void DownloadAppCancelAsync(string appId)
        {
            // Fire-and-forget cancel; the caller cannot learn whether it reached the service.
            try
            {
                await LoopbackManager.Instance.DownloadAppCancel(appId); ;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Get BRIVERIA ID history.
        /// </summary>
        /// <param name="id">Customer id.</param>      
        /// <returns></returns>
        public async Task<ASUSIDHistory> GetAccountHistoryList(string id)
        {
            // Two steps in order: the customer id is first stored through
            // SetBriveriaGdprInfoAsync, since GetASUSIDHistory takes no id argument and can only
            // see it through that earlier call.
            return await Task.Run(async () =>
            {
                try
                {
                    var info = new BriveriaGdprInfo();
                    info.cusid = id;
                    await LoopbackManager.Instance.SetBriveriaGdprInfoAsync(info);
                    return await LoopbackManager.Instance.GetASUSIDHistory();
                }
                catch (Exception)
                {
                }

                // Null means either step threw; no history and a failure look the same.
                return null;
            });
        }

        /// <summary>
        /// Same two-step sequence as GetAccountHistoryList, returning the history as JSON text or
        /// null on failure.
        /// </summary>
        public async Task<string> GetAccountHistoryList_Json(string id)
        {
            return await Task.Run(async () =>
            {
                try
                {
                    var info = new BriveriaGdprInfo();
                    info.cusid = id;
                    await LoopbackManager.Instance.SetBriveriaGdprInfoAsync(info);
                    return await LoopbackManager.Instance.GetASUSIDHistory_Json();
                }
                catch (Exception)
                {
                }
                return null;
            });
        }
        /// <summary>
        /// Check version contract with Briveria Store Service.
        /// </summary>
        /// <returns>Remote version reported by the service, empty on failure</returns>
        public async Task<string> SendVersionContractAsync()
        {
            // Sends this app's version to the service and returns the version the service reports
            // back.
            return await Task.Run(async () =>
            {
                var appVer = string.Empty;

                try
                {
                    var serviceContract = new VersionContractInfo();
                    // Target and minimum versions are sent empty; only confirmVersion carries
                    // data.
                    serviceContract.targetVersion = "";
                    serviceContract.minVersion = "";
                    try
                    {
                        Windows.ApplicationModel.Package package = Windows.ApplicationModel.Package.Current;
                        Windows.ApplicationModel.PackageId packageId = package.Id;
                        serviceContract.confirmVersion = $"{packageId.Version.Major}.{packageId.Version.Minor}.{packageId.Version.Build}.{package.Id.Version.Revision}";
                  
                    }
                    catch
                    {
                        // Used when reading the package identity throws, such as when the app runs
                        // without package identity; the executing assembly's version string takes
                        // its place.
                        string ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                        serviceContract.confirmVersion = ver;
                    }

                    var  retValue = await LoopbackManager.Instance.InspectVersionContract(serviceContract);

                    // A null reply is turned into an exception so the outer catch handles it like
                    // any other failure.
                    if(retValue == null)
                    {
                        throw new Exception("serviceContract is null");
                    }
                    appVer = retValue.remoteVersion;
                    var isSuccess = retValue.result;
                }
                catch (Exception)
                {
                    //default version 
                    appVer = string.Empty;
                }

                // The service's remote version, or an empty string when anything above failed.
                return appVer;
            });
        }
  
        /// <summary>
        /// Whether the service session is open; any exception from the RPC manager reads as "not
        /// connected".
        /// </summary>
        public bool GetConnectStatus()
        {
            // Synchronous check on the RPC manager instance rather than the LoopbackManager
            // instance used elsewhere.
            bool retValue = false;
            try
            {
                retValue = LoopbackManager.RpcMgrInstance.GetConnectSate();
            }
            catch (Exception)
            {
                retValue = false;
            }

            return retValue;
        }

        /// <summary>
        /// Check rpc status with Briveria ASM Service.
        /// </summary>
        /// <returns>true if connection is OK</returns>
        public async Task<bool> GetBriveriaSwManagerRpcState()
        {
            // No catch here, so an exception from the state query reaches the caller;
            // ServiceRpcInit uses the same query as its fallback.
            return await LoopbackManager.Instance.GetBriveriaSwManagerRpcState();
        }


        //Message Handler
        private async void OnLoopbackManagerUpdateEvent(object sender, UpdateMessage e)
        {
            // The relay runs on a pool thread, so subscribers are invoked off the thread that
            // raised UpdateEvent.
            await Task.Run(() =>
            {
                try
                {
                    // Messages without binary content are dropped and never reach subscribers.
                    if (e.BinaryContent == null)
                    {
                        return;
                    }

                    // Arguments are built only when someone is subscribed; the contract becomes
                    // the type and the binary content is passed on unchanged.
                    if (LoopbackManagerUpdateEvent != null)
                    {
                        var args = new UpdateEventEventArgs();
                        args.type = e.Contract;
                        args.ByteEventUpdate = e.BinaryContent;
                        LoopbackManagerUpdateEvent?.Invoke(this, args);
                    }
                }
                catch (Exception ex)
                {
                    // Because Invoke runs inside the try, exceptions thrown by subscribers are
                    // logged here as well and never rethrown.
                    LoopbackManager.Instance.TraceOut("[UWP][ServiceRpcImpl] Exception: " + ex.Message);
                }
            });

        }
    }
}
