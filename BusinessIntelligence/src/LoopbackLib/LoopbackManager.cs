/*
 * Wraps a local RPC connection to a background service in one shared object that UI code calls
 * with plain .NET types or JSON strings. Nearly every public method encodes its argument as UTF-8
 * JSON, raw UTF-8 text or a packed byte layout. It then passes that to SendCommandAndWaitAsync
 * with a command code and turns the reply into an object, string, flag or item status.
 * SendCommandAndWaitAsync checks, and if needed re-establishes, the connection before each
 * request, so a request made before Init still attempts to connect. Init is where the timeout flag
 * and optional debug mode are set. Service push messages, per-item status changes and connect or
 * disconnect notices reach UI code through UpdateEvent and RpcStateChangeEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ABM2.Network;
using GiftBox.Common;
using GiftBox.Common.CmdData;
using GiftBox.Common.LegacyInfo;
using GiftBox.Common.VersionContract;
using Windows.System;
using Windows.Storage;
using GiftBox.Backend.ProtoBufSerializer;
using GiftBox.Common.DriverDownloadList;
using GiftBox.Common.API;
using GiftBox.Common.Hello;

namespace LoopbackLib
{
    public class LoopbackManager
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default thread-safe mode runs the private constructor once, on
        /// first access to Instance, so the event subscriptions in the constructor are made once
        /// for the process.
        /// </summary>
        static readonly Lazy<LoopbackManager> LazyInstance = new Lazy<LoopbackManager>(() => new LoopbackManager());
        public static LoopbackManager Instance { get { return LazyInstance.Value; } }

        public static GiftBoxRpc RpcMgrInstance = GiftBoxRpc.Instance;
        /// <summary>
        /// Prefix of the registry paths used for the hello-app progress flags below; each use
        /// appends a backslash and a flag name to it.
        /// </summary>
        const string _asmRegPath = @"SOFTWARE\BRIVERIA\BRIVERIA System Control Interface\BriveriaSoftwareManager";

        /// <summary>
        /// Raised for service push messages, tagged "UpdateEvent" and carrying the raw binary
        /// content. It is also raised for status changes of items built from JSON, tagged "AppItem"
        /// and carrying the item as UTF-8 JSON.
        /// </summary>
        public event EventHandler<UpdateMessage> UpdateEvent = null;
        /// <summary>
        /// Mirrors the two connection notices the constructor subscribes to; values reach listeners
        /// through RpcStateChangeEvent.
        /// </summary>
        public enum RpcState
        {
            Disconnected = 0,
            Connected = 1,
        };
        public event EventHandler<RpcState> RpcStateChangeEvent;


        /// <summary>
        /// Private, so Instance is the only way to obtain an object. Hooks the connection notices
        /// of GiftBoxRpc and the push messages of ABMNetworkRpc into this instance's relay
        /// handlers.
        /// </summary>
        private LoopbackManager()
        {
            GiftBoxRpc.Instance.ServiceConnected += OnRpcServiceConnected;
            GiftBoxRpc.Instance.ServiceDisconnected += OnRpcServiceDisconnected;
            ABMNetworkRpc.Instance.UpdateMessageReceived += OnNetworkUpdateMessageReceived;
        }
        /// <summary>
        /// Removes the same three handlers that the constructor added.
        /// </summary>
        ~LoopbackManager()
        {
            GiftBoxRpc.Instance.ServiceConnected -= OnRpcServiceConnected;
            GiftBoxRpc.Instance.ServiceDisconnected -= OnRpcServiceDisconnected;
            ABMNetworkRpc.Instance.UpdateMessageReceived -= OnNetworkUpdateMessageReceived;
        }

        /// <summary>
        /// Routes log text through GiftBoxRpc's static tracer, so every log line here shares that
        /// output.
        /// </summary>
        public void TraceOut(string msg)
        {
            GiftBoxRpc.TraceOut(msg);
        }

        /// <summary>
        /// Returns whether the connection is usable. With debug mode on, it reports failure only
        /// when the enable request comes back with NetworkError.UNKNOWN, which
        /// SendCommandAndWaitAsync sets when no connection could be made. Without debug mode, it
        /// reports whether the RPC state is Connected right after InitAsync.
        /// </summary>
        public async Task<bool> Init(bool isEnableDebugMode, bool enableTimeout)
        {
            bool ret = true;

            TraceOut($"[UWP][LoopbackManager] Init(enableTimeout={enableTimeout}) In");
            // InitAsync runs before enableTimeout is assigned, so the flag applies to requests
            // sent afterwards, including the debug-mode request below.
            await ABMNetworkRpc.Instance.InitAsync();
            ABMNetworkRpc.Instance.enableTimeout = enableTimeout;

            if (isEnableDebugMode)
            {
                // The payload is the int 1 encoded by BitConverter as four bytes in machine byte
                // order.
                var ret_value = await SendCommandAndWaitAsync(GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.EnableDebugMode, BitConverter.GetBytes(0x1));
                // Any other error, such as a failed reply, leaves ret true.
                if (ret_value.Error == NetworkError.UNKNOWN)
                    ret = false;
            }
            else
            {
                ret = (NetworkRpcState.Connected == ABMNetworkRpc.Instance.RpcConnectState);
            }

            TraceOut($"[UWP][LoopbackManager] Init(enableTimeout={enableTimeout}), ret={ret} Out");
            return ret;
        }

        /// <summary>
        /// Asks the service for the ID record. Returns null when the request fails or the reply is
        /// empty, otherwise the UTF-8 JSON reply deserialized.
        /// </summary>
        public async Task<ASUSIDData> GetASUSID()
        {
            ASUSIDData idData = null;
            var ret = await SendCommandAndWaitAsync
                (GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.ReqGetASUSID, null);
            if (ret.Result && ret.ReplyBuffer != null && ret.ReplyBuffer.Length > 0)
            {
                idData = JsonSerializer.DeserializeJSon<ASUSIDData>(Encoding.UTF8.GetString(ret.ReplyBuffer));
            }
            return idData;
        }
        
        /// <summary>
        /// Wraps the string in an ID record and sends it as UTF-8 JSON. The reply is not examined,
        /// so the caller cannot tell whether the service accepted the value.
        /// </summary>
        public async Task SetASUSID(string cusID)
        {
            ASUSIDData data = new ASUSIDData();
            data.ASUSID = cusID;

            byte[] buf = Encoding.UTF8.GetBytes(JsonSerializer.ToJSON(data));
            await SendCommandAndWaitAsync(GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.SetAPPReqASUSID, buf);
        }
        /// <summary>
        /// Fetches the recommendation feed, then resolves each feed's app list against the feed's
        /// own AppItemList dictionary. Callers therefore receive the full items from that
        /// dictionary rather than the entries the service listed.
        /// </summary>
        public async Task<ProductFeedItem> GetStoreRecommendAppsAsync()
        {
            ProductFeedItem productFeed = null;
            var ret = await SendCommandAndWaitAsync
                (GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.GetStoreRecommendApps, null);
            if (ret.Result && ret.ReplyBuffer != null && ret.ReplyBuffer.Length > 0)
            {
                productFeed = JsonSerializer.DeserializeJSon<ProductFeedItem>(Encoding.UTF8.GetString(ret.ReplyBuffer));

                // Rebuilds every feed's list by AppID lookup. For example, a feed listing IDs A,
                // B, C with only A and C present in AppItemList ends up with the dictionary's
                // items for A and C, in that order, and B is dropped.
                foreach (var i in productFeed.AppFeeds)
                {
                    List<AppItem> appItemReal = new List<AppItem>();
                    foreach (var j in i.AppList)
                    {
                        // ContainsKey guards the indexer, so a missing ID is skipped instead of
                        // throwing KeyNotFoundException.
                        if (productFeed.AppItemList.ContainsKey(j.AppID))
                            appItemReal.Add(productFeed.AppItemList[j.AppID]);
                    }
                    // The list is replaced rather than edited in place, because the inner loop is
                    // still enumerating the old list.
                    i.AppList = appItemReal;
                }
            }
            return productFeed;
        }

        /// <summary>
        /// Same request as GetStoreRecommendAppsAsync, but the reply text is returned unchanged, so
        /// the AppID resolution done there is left to the caller. Returns null on failure or an
        /// empty reply.
        /// </summary>
        public async Task<string> GetStoreRecommendAppsAsync_Json()
        {
            string productFeed = null;
            var ret = await SendCommandAndWaitAsync
                (GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.GetStoreRecommendApps, null);
            if (ret.Result && ret.ReplyBuffer != null && ret.ReplyBuffer.Length > 0)
            {
                productFeed = Encoding.UTF8.GetString(ret.ReplyBuffer);
            }
            return productFeed;
        }
        /// <summary>
        /// Sends the region inside a request struct as UTF-8 JSON and returns the raw JSON reply,
        /// or null on failure or an empty reply.
        /// </summary>
        public async Task<string> GetStoreRecommendAppsV2Async_Json(string region)
        {
            string productFeed = null;
            GetStoreRecommendAppsV2RequestStruct payload = new GetStoreRecommendAppsV2RequestStruct();
            payload.region = region;
            byte[] payload_Byte = Encoding.UTF8.GetBytes(JsonSerializer.ToJSON(payload));
            var ret = await SendCommandAndWaitAsync
                ((GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.APPGetStoreRecommendAppsV2), payload_Byte);
            if (ret.Result && ret.ReplyBuffer != null && ret.ReplyBuffer.Length > 0)
            {
                productFeed = Encoding.UTF8.GetString(ret.ReplyBuffer);
            }
            return productFeed;
        }
        /// <summary>
        /// Same region request struct and reply handling as the V2 call, sent under a different
        /// command code.
        /// </summary>
        public async Task<string> GetStoreRecommendApps4EShopAsync_Json(string region)
        {
            string productFeed = null;
            GetStoreRecommendAppsV2RequestStruct payload = new GetStoreRecommendAppsV2RequestStruct();
            payload.region = region;
            byte[] payload_Byte = Encoding.UTF8.GetBytes(JsonSerializer.ToJSON(payload));
            var ret = await SendCommandAndWaitAsync
                ((GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.APPGetStoreRecommendApps4EShop), payload_Byte);
            if (ret.Result && ret.ReplyBuffer != null && ret.ReplyBuffer.Length > 0)
            {
                productFeed = Encoding.UTF8.GetString(ret.ReplyBuffer);
            }
            return productFeed;
        }
        /// <summary>
        /// Typed form of the history request; returns null on failure or an empty reply.
        /// </summary>
        public async Task<ASUSIDHistory> GetASUSIDHistory()
        {
            ASUSIDHistory history = null;
            var ret = await SendCommandAndWaitAsync
                (GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.GetASUSIDHistory, null);
            if (ret.Result && ret.ReplyBuffer != null && ret.ReplyBuffer.Length > 0)
            {
                history = JsonSerializer.DeserializeJSon<ASUSIDHistory>(Encoding.UTF8.GetString(ret.ReplyBuffer));
            }
            return history;
        }

        /// <summary>
        /// Same history request, returning the reply text without parsing it; null on failure or an
        /// empty reply.
        /// </summary>
        public async Task<string> GetASUSIDHistory_Json()
        {
            string history = null;
            var ret = await SendCommandAndWaitAsync
                (GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.GetASUSIDHistory, null);
            if (ret.Result && ret.ReplyBuffer != null && ret.ReplyBuffer.Length > 0)
            {
                history = Encoding.UTF8.GetString(ret.ReplyBuffer);
            }
            return history;
        }

        /// <summary>
        /// Web links never reach the service: their LaunchPath is opened with the system URI
        /// handler and the item's status is left as it was. Other items are sent whole as UTF-8
        /// JSON. The final Status comes from the AppItem in the reply, or is InstallFailed when the
        /// request fails, there is no reply, or the reply deserializes to null.
        /// </summary>
        public async Task InstallAppAsync(AppItemForBI appItem, Action<double> downloadProgressReport, Action<double> serviceProgressReport)
        {
            if (appItem.installAppItem.AppType == Application_Type.WEB_LINK)
            {
                if (!String.IsNullOrEmpty(appItem.installAppItem.LaunchPath))
                {
                    // new Uri throws UriFormatException for a malformed LaunchPath; nothing in
                    // this method catches it, so it reaches the caller.
                    await Launcher.LaunchUriAsync(new Uri(appItem.installAppItem.LaunchPath));
                }

                return;
            }

            var payload = Encoding.UTF8.GetBytes(JsonSerializer.ToJSON(appItem));
            // The download callback is wrapped only when one is given. Progress<T> invokes it on
            // the synchronization context captured at this point, so UI callers get updates on
            // their own thread.
            var downloadProgress = downloadProgressReport == null ? null : new Progress<double>(downloadProgressReport);
            var ret = await SendCommandAndWaitAsync
                (GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.InstallApp, payload, downloadProgress, new Progress<double>((prog) =>
                {
                    // Each value the service reports is cast to an AppStatus code and stored on
                    // the item before the optional callback sees it, so the item's Status follows
                    // the service while the request runs.
                    appItem.installAppItem.Status = (AppStatus)prog;
                    if (serviceProgressReport != null)
                        serviceProgressReport.Invoke(prog);
                }));

            // Unlike the typed getters, this check does not require a non-empty reply buffer
            // before deserializing.
            if (ret.Result && ret.ReplyBuffer != null)
            {
                AppItem appi = JsonSerializer.DeserializeJSon<AppItem>(Encoding.UTF8.GetString(ret.ReplyBuffer));
                // A null deserialization result counts as failure, so in this branch the item ends
                // with either the service's status or InstallFailed.
                appItem.installAppItem.Status = (appi == null) ? AppStatus.InstallFailed : appi.Status;
            }
            else
            {
                appItem.installAppItem.Status = AppStatus.InstallFailed;
            }
        }
        /// <summary>
        /// Same flow as InstallAppAsync, sent under the command for installing without a prior
        /// download; every failure path ends in InstallFailed.
        /// </summary>
        public async Task InstallAppWithoutDownloadAsync(AppItemForBI appItem, Action<double> downloadProgressReport, Action<double> serviceProgressReport)
        {
            if (appItem.installAppItem.AppType == Application_Type.WEB_LINK)
            {
                if (!String.IsNullOrEmpty(appItem.installAppItem.LaunchPath))
                {
                    await Launcher.LaunchUriAsync(new Uri(appItem.installAppItem.LaunchPath));
                }

                return;
            }

            var payload = Encoding.UTF8.GetBytes(JsonSerializer.ToJSON(appItem));
            var downloadProgress = downloadProgressReport == null ? null : new Progress<double>(downloadProgressReport);
            var ret = await SendCommandAndWaitAsync
                (GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.InstallAppWithoutDownload, payload, downloadProgress, new Progress<double>((prog) =>
                {
                    appItem.installAppItem.Status = (AppStatus)prog;
                    if (serviceProgressReport != null)
                        serviceProgressReport.Invoke(prog);
                }));

            if (ret.Result && ret.ReplyBuffer != null)
            {
                AppItem appi = JsonSerializer.DeserializeJSon<AppItem>(Encoding.UTF8.GetString(ret.ReplyBuffer));
                appItem.installAppItem.Status = (appi == null) ? AppStatus.InstallFailed : appi.Status;
            }
            else
            {
                appItem.installAppItem.Status = AppStatus.InstallFailed;
            }
        }
        /// <summary>
        /// JSON-string form of InstallAppWithoutDownloadAsync. The caller holds only a string, so
        /// the item built here is hooked to OnAppStatusChange and whatever it raises is broadcast
        /// on UpdateEvent as JSON tagged "AppItem".
        /// </summary>
        public async Task InstallAppWithoutDownloadAsync_Json(string appItem_string, Action<double> downloadProgressReport, Action<double> serviceProgressReport)
        {
            var appItem = JsonSerializer.DeserializeJSon<AppItemForBI>(appItem_string);
            // Added before the request is sent, so anything the item raises while the request runs
            // is relayed.
            appItem.installAppItem.AppStatusChangedEvent += OnAppStatusChange;
            
            if (appItem.installAppItem.AppType == Application_Type.WEB_LINK)
            {
                if (!String.IsNullOrEmpty(appItem.installAppItem.LaunchPath))
                {
                    await Launcher.LaunchUriAsync(new Uri(appItem.installAppItem.LaunchPath));
                }

                return;
            }

            // The item is serialized again rather than forwarding appItem_string, so the service
            // receives the serializer's form of the parsed item.
            var payload = Encoding.UTF8.GetBytes(JsonSerializer.ToJSON(appItem));
            var downloadProgress = downloadProgressReport == null ? null : new Progress<double>(downloadProgressReport);
            var ret = await SendCommandAndWaitAsync
                (GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.InstallAppWithoutDownload, payload, downloadProgress, new Progress<double>((prog) =>
                {
                    appItem.installAppItem.Status = (AppStatus)prog;
                    if (serviceProgressReport != null)
                        serviceProgressReport.Invoke(prog);
                }));

            if (ret.Result && ret.ReplyBuffer != null)
            {
                AppItem appi = JsonSerializer.DeserializeJSon<AppItem>(Encoding.UTF8.GetString(ret.ReplyBuffer));
                appItem.installAppItem.Status = (appi == null) ? AppStatus.InstallFailed : appi.Status;
            }
            else
            {
                appItem.installAppItem.Status = AppStatus.InstallFailed;
            }
        }
        /// <summary>
        /// Region-aware variant: the parsed item and the region travel together in one request
        /// struct under the V2 command; status handling matches
        /// InstallAppWithoutDownloadAsync_Json.
        /// </summary>
        public async Task InstallAppWithoutDownloadV2Async_Json(string region, string appItem_string, Action<double> downloadProgressReport, Action<double> serviceProgressReport)
        {
            var appItem = JsonSerializer.DeserializeJSon<AppItemForBI>(appItem_string);
            appItem.installAppItem.AppStatusChangedEvent += OnAppStatusChange;
            
            if (appItem.installAppItem.AppType == Application_Type.WEB_LINK)
            {
                if (!String.IsNullOrEmpty(appItem.installAppItem.LaunchPath))
                {
                    await Launcher.LaunchUriAsync(new Uri(appItem.installAppItem.LaunchPath));
                }

                return;
            }
            InstallAppWithoutDownloadV2RequestStruct payload = new InstallAppWithoutDownloadV2RequestStruct();
            payload.appItem4BI = appItem;
            payload.region = region;
            var ret_Data = Encoding.UTF8.GetBytes(JsonSerializer.ToJSON(payload));
            var downloadProgress = downloadProgressReport == null ? null : new Progress<double>(downloadProgressReport);
            var ret = await SendCommandAndWaitAsync
                ((GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.APPInstallAppWithoutDownloadV2), ret_Data, downloadProgress, new Progress<double>((prog) =>
                {
                    appItem.installAppItem.Status = (AppStatus)prog;
                    if (serviceProgressReport != null)
                        serviceProgressReport.Invoke(prog);
                }));

            if (ret.Result && ret.ReplyBuffer != null)
            {
                AppItem appi = JsonSerializer.DeserializeJSon<AppItem>(Encoding.UTF8.GetString(ret.ReplyBuffer));
                appItem.installAppItem.Status = (appi == null) ? AppStatus.InstallFailed : appi.Status;
            }
            else
            {
                appItem.installAppItem.Status = AppStatus.InstallFailed;
            }
        }
        /// <summary>
        /// Download-only counterpart of InstallAppAsync; every failure path sets DownloadFailed
        /// instead of InstallFailed.
        /// </summary>
        public async Task DownloadAppAsync(AppItemForBI appItem, Action<double> downloadProgressReport, Action<double> serviceProgressReport)
        {
            if (appItem.installAppItem.AppType == Application_Type.WEB_LINK)
            {
                if (!String.IsNullOrEmpty(appItem.installAppItem.LaunchPath))
                {
                    await Launcher.LaunchUriAsync(new Uri(appItem.installAppItem.LaunchPath));
                }

                return;
            }

            var payload = Encoding.UTF8.GetBytes(JsonSerializer.ToJSON(appItem));
            var downloadProgress = downloadProgressReport == null ? null : new Progress<double>(downloadProgressReport);
            var ret = await SendCommandAndWaitAsync
                (GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.DownloadApp, payload, downloadProgress, new Progress<double>((prog) =>
                {
                    appItem.installAppItem.Status = (AppStatus)prog;
                    if (serviceProgressReport != null)
                        serviceProgressReport.Invoke(prog);
                }));

            if (ret.Result && ret.ReplyBuffer != null)
            {
                AppItem appi = JsonSerializer.DeserializeJSon<AppItem>(Encoding.UTF8.GetString(ret.ReplyBuffer));
                appItem.installAppItem.Status = (appi == null) ? AppStatus.DownloadFailed : appi.Status;
            }
            else
            {
                appItem.installAppItem.Status = AppStatus.DownloadFailed;
            }
        }
        /// <summary>
        /// JSON-string form of DownloadAppAsync, with the same OnAppStatusChange relay as the other
        /// _Json variants.
        /// </summary>
        public async Task DownloadAppAsync_Json(string appItem_Json, Action<double> downloadProgressReport, Action<double> serviceProgressReport)
        {
            var appItem = JsonSerializer.DeserializeJSon<AppItemForBI>(appItem_Json);
            appItem.installAppItem.AppStatusChangedEvent += OnAppStatusChange;
            
            if (appItem.installAppItem.AppType == Application_Type.WEB_LINK)
            {
                if (!String.IsNullOrEmpty(appItem.installAppItem.LaunchPath))
                {
                    await Launcher.LaunchUriAsync(new Uri(appItem.installAppItem.LaunchPath));
                }

                return;
            }

            var payload = Encoding.UTF8.GetBytes(JsonSerializer.ToJSON(appItem));
            var downloadProgress = downloadProgressReport == null ? null : new Progress<double>(downloadProgressReport);
            var ret = await SendCommandAndWaitAsync
                (GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.DownloadApp, payload, downloadProgress, new Progress<double>((prog) =>
                {
                    appItem.installAppItem.Status = (AppStatus)prog;
                    if (serviceProgressReport != null)
                        serviceProgressReport.Invoke(prog);
                }));

            if (ret.Result && ret.ReplyBuffer != null)
            {
                AppItem appi = JsonSerializer.DeserializeJSon<AppItem>(Encoding.UTF8.GetString(ret.ReplyBuffer));
                appItem.installAppItem.Status = (appi == null) ? AppStatus.DownloadFailed : appi.Status;
            }
            else
            {
                appItem.installAppItem.Status = AppStatus.DownloadFailed;
            }
        }
        /// <summary>
        /// Region-aware download: the item and region go in one request struct under the V2
        /// download command; failures end in DownloadFailed.
        /// </summary>
        public async Task DownloadAppV2Async_Json(string region, string appItem_Json, Action<double> downloadProgressReport, Action<double> serviceProgressReport)
        {
            var appItem = JsonSerializer.DeserializeJSon<AppItemForBI>(appItem_Json);
            appItem.installAppItem.AppStatusChangedEvent += OnAppStatusChange;
           
            if (appItem.installAppItem.AppType == Application_Type.WEB_LINK)
            {
                if (!String.IsNullOrEmpty(appItem.installAppItem.LaunchPath))
                {
                    await Launcher.LaunchUriAsync(new Uri(appItem.installAppItem.LaunchPath));
                }

                return;
            }
            DownloadAppV2RequestStruct payload = new DownloadAppV2RequestStruct();
            payload.appItem4BI = appItem;
            payload.region = region;
            var ret_Data = Encoding.UTF8.GetBytes(JsonSerializer.ToJSON(payload));

            var downloadProgress = downloadProgressReport == null ? null : new Progress<double>(downloadProgressReport);
            var ret = await SendCommandAndWaitAsync
                (GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.APPDownloadAppV2, ret_Data, downloadProgress, new Progress<double>((prog) =>
                {
                    appItem.installAppItem.Status = (AppStatus)prog;
                    if (serviceProgressReport != null)
                        serviceProgressReport.Invoke(prog);
                }));

            if (ret.Result && ret.ReplyBuffer != null)
            {
                AppItem appi = JsonSerializer.DeserializeJSon<AppItem>(Encoding.UTF8.GetString(ret.ReplyBuffer));
                appItem.installAppItem.Status = (appi == null) ? AppStatus.DownloadFailed : appi.Status;
            }
            else
            {
                appItem.installAppItem.Status = AppStatus.DownloadFailed;
            }
        }
        /// <summary>
        /// Sends the item as UTF-8 JSON under LaunchApp; the reply is ignored.
        /// </summary>
        public async Task LaunchAppAsync(AppItem app)
        {
            var buf = Encoding.UTF8.GetBytes(JsonSerializer.ToJSON(app));
            await SendCommandAndWaitAsync(GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.LaunchApp, buf);
        }

        /// <summary>
        /// Sends the caller's string bytes unchanged under the same LaunchApp command. The string
        /// must already be the JSON the service expects, because it is not parsed here.
        /// </summary>
        public async Task LaunchAppAsync_Json(string app_string)
        {
            var buf = Encoding.UTF8.GetBytes(app_string);
            await SendCommandAndWaitAsync(GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.LaunchApp, buf);
        }

        /// <summary>
        /// Path overload: the text goes under LaunchPathProcess, not LaunchApp, and the reply is
        /// ignored.
        /// </summary>
        public async Task LaunchAppAsync(string path)
        {
            var buf = Encoding.UTF8.GetBytes(path);
            await SendCommandAndWaitAsync(GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.LaunchPathProcess, buf);
        }

        /// <summary>
        /// Opens only web-link items, through the system URI handler; other app types do nothing.
        /// Any exception, such as one from a malformed LaunchPath, is swallowed, so the caller
        /// never sees an error.
        /// </summary>
        public async Task LaunchAppByUriAsync(AppItem appItem)
        {
            try
            {
                if (appItem.AppType == Application_Type.WEB_LINK)
                {
                    if (!String.IsNullOrEmpty(appItem.LaunchPath))
                    {
                        await Launcher.LaunchUriAsync(new Uri(appItem.LaunchPath));
                    }
                    return;

                }

            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Same as LaunchAppByUriAsync, but the item is parsed inside the try, so a bad string or a
        /// null item is swallowed as well.
        /// </summary>
        public async Task LaunchAppByUriAsync_Json(string appItem_string)
        {
            try
            {
                var appItem = JsonSerializer.DeserializeJSon<AppItem>(appItem_string);
                if (appItem.AppType == Application_Type.WEB_LINK)
                {
                    if (!String.IsNullOrEmpty(appItem.LaunchPath))
                    {
                        await Launcher.LaunchUriAsync(new Uri(appItem.LaunchPath));
                    }
                    return;

                }

            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Typed legacy-info request; returns null on failure or an empty reply.
        /// </summary>
        public async Task<LegacyInfo> GetLegacyInfo()
        {
            LegacyInfo idData = null;
            var ret = await SendCommandAndWaitAsync
                (GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.GetLegacyInfo, null);
            if (ret.Result && ret.ReplyBuffer != null && ret.ReplyBuffer.Length > 0)
            {
                idData = JsonSerializer.DeserializeJSon<LegacyInfo>(Encoding.UTF8.GetString(ret.ReplyBuffer));
            }
            return idData;
        }
        /// <summary>
        /// Sends the caller's contract record as UTF-8 JSON. Returns the service's record parsed
        /// from the reply, or null on failure or an empty reply.
        /// </summary>
        public async Task<VersionContractInfo> InspectVersionContract(VersionContractInfo payload)
        {
            VersionContractInfo versionInfo = null;

            var buf = Encoding.UTF8.GetBytes(JsonSerializer.ToJSON(payload));
            var ret = await SendCommandAndWaitAsync
                (GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.InspectVersionContract, buf);
            if (ret.Result && ret.ReplyBuffer != null && ret.ReplyBuffer.Length > 0)
            {
                versionInfo = JsonSerializer.DeserializeJSon<VersionContractInfo>(Encoding.UTF8.GetString(ret.ReplyBuffer));
            }
            return versionInfo;
        }

        /// <summary>
        /// Null or empty page names return without contacting the service.
        /// </summary>
        public async Task SetCurrentViewPage(string viewPage)
        {
            if (string.IsNullOrEmpty(viewPage))
                return;
 
            var buf = Encoding.UTF8.GetBytes(viewPage);
            await SendCommandAndWaitAsync(GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.SetOpenPageAppCenterData, buf);
        }

        /// <summary>
        /// Sends the command with no payload and ignores the reply.
        /// </summary>
        public async Task SystemRebortAsync()
        {
            await SendCommandAndWaitAsync(GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.SystemReborst, null);
        }

        /// <summary>
        /// The flag is inverted on the wire: isLogIn true sends the int 0 and false sends 1, each
        /// as four machine-order bytes.
        /// </summary>
        public async Task SetPrivacyPolicyAsync(bool isLogIn)
        {
            var agree = isLogIn ? 0 : 1;
            await SendCommandAndWaitAsync(GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.SetPrivacyPolicy, BitConverter.GetBytes(agree));
        }
        /// <summary>
        /// Returns null on failure or an empty reply, otherwise the record parsed from the UTF-8
        /// JSON reply.
        /// </summary>
        public async Task<BriveriaGdprInfo> GetBriveriaGdprInfoAsync()
        {
            BriveriaGdprInfo gdprInfo = null;
            var ret = await SendCommandAndWaitAsync(GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.GetBriveriaGdprInfo, null);
            if (ret.Result && ret.ReplyBuffer != null && ret.ReplyBuffer.Length > 0)
            {
                gdprInfo = JsonSerializer.DeserializeJSon<BriveriaGdprInfo>(Encoding.UTF8.GetString(ret.ReplyBuffer));
            }
            return gdprInfo;
        }

        /// <summary>
        /// Sends the record as UTF-8 JSON; the reply is ignored.
        /// </summary>
        public async Task SetBriveriaGdprInfoAsync(BriveriaGdprInfo info)
        {
            var buf = Encoding.UTF8.GetBytes(JsonSerializer.ToJSON(info));
            await SendCommandAndWaitAsync(GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.SetBriveriaGdprInfo, buf);
        }

        /// <summary>
        /// Sends the upgrade request as UTF-8 JSON; the reply is not inspected.
        /// </summary>
        public async Task UpgradeServiceAsync(UpgradeServiceInfo info)
        {
            var buf = Encoding.UTF8.GetBytes(JsonSerializer.ToJSON(info));
            await SendCommandAndWaitAsync(GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.UpgradeService, buf);
        }

        /// <summary>
        /// Request and reply both travel as UTF-8 JSON; returns null on failure or an empty reply.
        /// </summary>
        public async Task<DriverDownloadList> GetDriverDownloadList(GetDriverListRequest request)
        {
            DriverDownloadList list = null;

            var buf = Encoding.UTF8.GetBytes(JsonSerializer.ToJSON(request));
            var ret = await SendCommandAndWaitAsync(GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.GetDriverDownloadList, buf);
            if (ret.Result && ret.ReplyBuffer != null && ret.ReplyBuffer.Length > 0)
            {
                list = JsonSerializer.DeserializeJSon<DriverDownloadList>(Encoding.UTF8.GetString(ret.ReplyBuffer));
            }
            return list;
        }
        /// <summary>
        /// Returns null on failure or an empty reply.
        /// </summary>
        public async Task<DeviceData> GetDeviceUUID()
        {
            DeviceData data = null;

            var ret = await SendCommandAndWaitAsync(GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.GetDeviceUUID, null);
            if (ret.Result && ret.ReplyBuffer != null && ret.ReplyBuffer.Length > 0)
            {
                data = JsonSerializer.DeserializeJSon<DeviceData>(Encoding.UTF8.GetString(ret.ReplyBuffer));
            }
            return data;
        }
        /// <summary>
        /// The app ID is sent as raw UTF-8 text, not wrapped in JSON.
        /// </summary>
        public async Task DownloadAppCancel(string appid)
        {
            var buf = Encoding.UTF8.GetBytes(appid);
            await SendCommandAndWaitAsync(GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.DownloadAppCancel, buf);
        }
        /// <summary>
        /// Decides whether a request may be sent; SendCommandAndWaitAsync calls it before each one.
        /// A connection in progress gets one 10 ms wait and is then read again, Connected returns
        /// true at once, and any other state starts a fresh InitAsync whose result is returned.
        /// Exceptions are logged and yield false.
        /// </summary>
        public async Task<bool> GetBriveriaSwManagerRpcState()
        {
            bool ret = false;
            TraceOut($"[UWP][LoopbackManager] GetBriveriaSwManagerRpcState: In!");
            try
            {
                if (NetworkRpcState.Connecting == ABMNetworkRpc.Instance.RpcConnectState)
                {
                    // Only one short wait is made: a connection still Connecting after 10 ms
                    // yields false, and the caller's request is not sent.
                    await Task.Delay(10);

                    ret = (ABMNetworkRpc.Instance.RpcConnectState == NetworkRpcState.Connected) ? true : false;
                }
                else if (NetworkRpcState.Connected == ABMNetworkRpc.Instance.RpcConnectState)
                {
                    ret = true;
                }
                else
                {
                    // A dropped or never-started connection is retried here, on the next request.
                    ret = await ABMNetworkRpc.Instance.InitAsync();
                }
            }
            catch (Exception e)
            {
                TraceOut($"[UWP][LoopbackManager] GetBriveriaSwManagerRpcState Exception: {e.Message}");
            }
            finally
            {
                TraceOut($"[UWP][LoopbackManager] GetBriveriaSwManagerRpcState: Out({ret})!");
            }

            return ret;
        }

        /// <summary>
        /// Second-version driver list: the request goes out as JSON and the parsed reply comes
        /// back, or null on failure or an empty reply.
        /// </summary>
        public async Task<DriverDownloadListV2> GetDriverDownloadListV2(GetDriverListRequest request)
        {
            DriverDownloadListV2 list = null;

            var buf = Encoding.UTF8.GetBytes(JsonSerializer.ToJSON(request));
            var ret = await SendCommandAndWaitAsync(GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.GetDriverDownloadListV2, buf);
            if (ret.Result && ret.ReplyBuffer != null && ret.ReplyBuffer.Length > 0)
            {
                list = JsonSerializer.DeserializeJSon<DriverDownloadListV2>(Encoding.UTF8.GetString(ret.ReplyBuffer));
            }
            return list;
        }

        /// <summary>
        /// Same request and reply types as GetDriverDownloadListV2, sent under the BIOS list
        /// command.
        /// </summary>
        public async Task<DriverDownloadListV2> GetBIOSDownloadListV2(GetDriverListRequest request)
        {
            DriverDownloadListV2 list = null;

            var buf = Encoding.UTF8.GetBytes(JsonSerializer.ToJSON(request));
            var ret = await SendCommandAndWaitAsync(GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.GetBIOSDownloadListV2, buf);
            if (ret.Result && ret.ReplyBuffer != null && ret.ReplyBuffer.Length > 0)
            {
                list = JsonSerializer.DeserializeJSon<DriverDownloadListV2>(Encoding.UTF8.GetString(ret.ReplyBuffer));
            }
            return list;
        }

        /// <summary>
        /// Raw-string form: the caller's JSON is sent unchanged and the reply text is returned.
        /// Unlike the other _Json getters, failure yields String.Empty rather than null.
        /// </summary>
        public async Task<string> GetDriverDownloadListV2_json(string requestJsonStr)
        {
            string resultJsonStr = String.Empty;

            var buf = Encoding.UTF8.GetBytes(requestJsonStr);
            var ret = await SendCommandAndWaitAsync(GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.GetDriverDownloadListV2, buf);
            if (ret.Result && ret.ReplyBuffer != null && ret.ReplyBuffer.Length > 0)
            {
                resultJsonStr = Encoding.UTF8.GetString(ret.ReplyBuffer);
            }
            return resultJsonStr;
        }
        /// <summary>
        /// BIOS counterpart of GetDriverDownloadListV2_json; also returns String.Empty on failure.
        /// </summary>
        public async Task<string> GetBIOSDownloadListV2_json(string requestJsonStr)
        {
            string resultJsonStr = String.Empty;

            var buf = Encoding.UTF8.GetBytes(requestJsonStr);
            var ret = await SendCommandAndWaitAsync(GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.GetBIOSDownloadListV2, buf);
            if (ret.Result && ret.ReplyBuffer != null && ret.ReplyBuffer.Length > 0)
            {
                resultJsonStr = Encoding.UTF8.GetString(ret.ReplyBuffer);
            }
            return resultJsonStr;
        }
        /// <summary>
        /// First-version driver list in raw-string form; returns String.Empty on failure.
        /// </summary>
        public async Task<string> GetDriverDownloadList_json(string requestJsonStr)
        {
            string resultJsonStr = String.Empty;

            var buf = Encoding.UTF8.GetBytes(requestJsonStr);
            var ret = await SendCommandAndWaitAsync(GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.GetDriverDownloadList, buf);
            if (ret.Result && ret.ReplyBuffer != null && ret.ReplyBuffer.Length > 0)
            {
                resultJsonStr = Encoding.UTF8.GetString(ret.ReplyBuffer);
            }
            return resultJsonStr;
        }
        /// <summary>
        /// Casts the integer to HelloApp without a range check; an undefined value falls to the
        /// default case and returns false.
        /// </summary>
        public async Task<bool> CheckHelloAppPage_Generic(int app)
        {
            return await CheckHelloAppPage((HelloApp)app);
        }
        /// <summary>
        /// Checks one hello app and, in some branches, records the outcome as a DWORD flag under
        /// _asmRegPath. Returns true only in the branches marked below, and false for the default
        /// case or any exception. WriteRegistry results are not checked, so a failed flag write
        /// does not change the returned value.
        /// </summary>
        public async Task<bool> CheckHelloAppPage(HelloApp app)
        {
            bool checkResult = false;
            try
            {
                switch (app)
                {
                    // Asks first whether a reset is needed. If yes, it checks installation:
                    // installed writes 2 and returns true, not installed writes 3. If no reset is
                    // needed, the Error decides the flag: UNKNOWN writes 0, RECEIVED_REPLY_FAILED
                    // writes 3, and anything else writes nothing. A failed or empty first reply
                    // writes nothing and returns false.
                    case HelloApp.Chrome:
                        var needToResetRet = await SendCommandAndWaitAsync(GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.GetDefaultBrowserNeedToReset, null);
                        if (needToResetRet.Result && needToResetRet.ReplyBuffer != null && needToResetRet.ReplyBuffer.Length > 0)
                        {
                            // Convert.ToBoolean on a byte is true for any nonzero value, so both 1
                            // and 255 mean yes.
                            if (Convert.ToBoolean(needToResetRet.ReplyBuffer[0]))
                            {
                                var hasInstalledRet = await SendCommandAndWaitAsync(GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.CheckChromeInstall, null);
                                if (hasInstalledRet.Result && hasInstalledRet.ReplyBuffer != null && hasInstalledRet.ReplyBuffer.Length > 0)
                                {
                                    if (Convert.ToBoolean(hasInstalledRet.ReplyBuffer[0]))
                                    {
                                        await WriteRegistry(_asmRegPath + @"\isFinishedChrome", 2, RegistryValueKind.DWord);
                                        checkResult = true;
                                    }
                                    else
                                    {
                                        await WriteRegistry(_asmRegPath + @"\isFinishedChrome", 3, RegistryValueKind.DWord);
                                    }
                                }
                            }
                            else
                            {
                                if (needToResetRet.Error == NetworkError.UNKNOWN)
                                {
                                    await WriteRegistry(_asmRegPath + @"\isFinishedChrome", 0, RegistryValueKind.DWord);
                                }
                                else if (needToResetRet.Error == NetworkError.RECEIVED_REPLY_FAILED)
                                {
                                    await WriteRegistry(_asmRegPath + @"\isFinishedChrome", 3, RegistryValueKind.DWord);
                                }
                            }
                        }

                        break;
                    // A successful, non-empty reply whose Error is UNKNOWN writes 2 and returns
                    // false. Otherwise a nonzero first byte returns true. No flag is written for a
                    // zero byte or a failed request.
                    case HelloApp.Dropbox:
                        var hasDropboxInstalledRet = await SendCommandAndWaitAsync(GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.CheckDropboxInstall, null);
                        if (hasDropboxInstalledRet.Result && hasDropboxInstalledRet.ReplyBuffer != null && hasDropboxInstalledRet.ReplyBuffer.Length > 0)
                        {
                            if (hasDropboxInstalledRet.Error == NetworkError.UNKNOWN)
                            {
                                await WriteRegistry(_asmRegPath + @"\isFinishedDropbox", 2, RegistryValueKind.DWord);
                            }
                            else if (Convert.ToBoolean(hasDropboxInstalledRet.ReplyBuffer[0]))
                            {
                                checkResult = true;
                            }
                        }
                        break;
                    // This case writes no flag; it returns true only for a successful, non-empty
                    // reply whose first byte is nonzero.
                    case HelloApp.ZenleRen:
                        var ret = await SendCommandAndWaitAsync(GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.CheckZenleRenInstall, null);
                        if (ret.Result && ret.ReplyBuffer != null && ret.ReplyBuffer.Length > 0
                            && Convert.ToBoolean(ret.ReplyBuffer[0]))
                        {
                            checkResult = true;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
                checkResult = false;
            }

            return checkResult;
        }

        /// <summary>
        /// Decodes the bytes as UTF-8 JSON into a HelloAppInfo and delegates. The decoding runs
        /// outside InstallHelloApp's try, so an exception thrown while parsing reaches the caller.
        /// </summary>
        public async Task InstallHelloApp_Json(byte[] appInfo_byte)
        {
            var appInfo = JsonSerializer.DeserializeJSon<HelloAppInfo>(Encoding.UTF8.GetString(appInfo_byte));
            await InstallHelloApp(appInfo);
        }
        /// <summary>
        /// Writes progress flags under _asmRegPath and asks the service to install the chosen app.
        /// Every exception is swallowed and nothing is returned, so callers learn the outcome only
        /// through CheckHelloAppPage or the flags themselves.
        /// </summary>
        public async Task InstallHelloApp(HelloAppInfo appInfo)
        {
            try
            {
                switch (appInfo.Name)
                {
                    case HelloApp.Chrome:
                        // Flag 4 is written before the install command, so it is already set while
                        // the install runs; the install reply is ignored.
                        await WriteRegistry(_asmRegPath + @"\isFinishedChrome", 4, RegistryValueKind.DWord);
                        await SendCommandAndWaitAsync(GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.InstallChrome, null);
                        break;
                    case HelloApp.Dropbox:
                        // The URL and flag 1 are stored first; the same URL is then sent as UTF-8
                        // text with the install command.
                        await WriteRegistry(_asmRegPath + @"\dropboxUrl", appInfo.Url, RegistryValueKind.String);
                        await WriteRegistry(_asmRegPath + @"\isFinishedDropbox", 1, RegistryValueKind.DWord);
                        var buffer = Encoding.UTF8.GetBytes(appInfo.Url);
                        await SendCommandAndWaitAsync(GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.InstallDropbox, buffer);
                        return;
                    case HelloApp.ZenleRen:
                        // The three registration values are written concurrently through separate
                        // requests. Task.WhenAll waits for all of them, and any false result
                        // returns before the finished flag, so that flag is set only when all
                        // three writes succeeded.
                        var tasks = new List<Task<bool>>();
                        var t1 = WriteRegistry(@"Software\PartnerShared\Registration\First Name", appInfo.FirstName, RegistryValueKind.String);
                        tasks.Add(t1);

                        var t2 = WriteRegistry(@"Software\PartnerShared\Registration\Last Name", appInfo.LastName, RegistryValueKind.String);
                        tasks.Add(t2);

                        var t3 = WriteRegistry(@"Software\PartnerShared\Registration\Email", appInfo.Email, RegistryValueKind.String);
                        tasks.Add(t3);

                        var ret = await Task.WhenAll(tasks);
                        if (ret.Any(result => result == false))
                        {
                            return;
                        }

                        await WriteRegistry(_asmRegPath + @"\isFinishedZenleRen", 1, RegistryValueKind.DWord);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Casts the integer to RegistryValueKind for callers that cannot pass the enum;
        /// WriteRegistry encodes only DWord and String.
        /// </summary>
        public async Task<bool> WriteRegistry_Generic(string path, object value, int valueKind_int)
        {
            RegistryValueKind kind = (RegistryValueKind)valueKind_int;
            return await WriteRegistry(path, value, kind);
        }

        /// <summary>
        /// Packs the path, value and kind into one buffer, sends it, and returns true only when the
        /// reply's first byte is nonzero. Any kind other than DWord or String leaves valueBytes
        /// null, so the buffer-size line throws and the catch returns false.
        /// </summary>
        public async Task<bool> WriteRegistry(string path, object value, RegistryValueKind valueKind)
        {
            bool result = false;
            try
            {
                var pathArray = Encoding.UTF8.GetBytes(path);
                var kind = Convert.ToByte(valueKind);
                byte[] valueBytes = null;

                if (valueKind == RegistryValueKind.DWord)
                {
                    // Convert.ToUInt32 accepts values from 0 to 4294967295; negative or larger
                    // values throw OverflowException, and the call returns false.
                    valueBytes = BitConverter.GetBytes(Convert.ToUInt32(value));
                }
                else if (valueKind == RegistryValueKind.String)
                {
                    var str = value.ToString();
                    valueBytes = Encoding.UTF8.GetBytes(str);
                }

                // Layout is one path-length byte, the path, a two-byte value length, the value,
                // then one kind byte: four bytes beyond path and value. For a 3-byte path and a
                // DWORD the buffer is 11 bytes: index 0 holds 3, indexes 1 to 3 the path, 4 to 5
                // the length 4, 6 to 9 the value, and 10 the kind.
                var buffer = new byte[pathArray.Length + valueBytes.Length + 1 + 1 + 2];
                // Convert.ToByte throws OverflowException for a UTF-8 path longer than 255 bytes,
                // which the catch turns into false.
                buffer[0] = Convert.ToByte(pathArray.Length);
                pathArray.CopyTo(buffer, 1);
                // The value length is written as a 16-bit unsigned integer in machine byte order,
                // immediately after the path.
                BitConverter.GetBytes((ushort)valueBytes.Length).CopyTo(buffer, pathArray.Length + 1);
                valueBytes.CopyTo(buffer, pathArray.Length + 3);
                buffer[buffer.Length - 1] = kind;

                var ret = await SendCommandAndWaitAsync(GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.WriteRegistry, buffer);
                if (ret.Result && ret.ReplyBuffer != null && ret.ReplyBuffer.Length > 0
                    && Convert.ToBoolean(ret.ReplyBuffer[0]))
                {
                    result = true;
                }
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        public async Task<object> ReadRegistry_Generic(string path, int valueKind_int)
        {
            return await ReadRegistry(path, (RegistryValueKind)valueKind_int);
        }

        /// <summary>
        /// Sends the path and a kind byte, then decodes the reply by kind. DWord reads the first
        /// four bytes as an unsigned integer, and String decodes the whole reply as UTF-16
        /// (Encoding.Unicode). Null results from a failed request, a non-NONE error, an empty
        /// reply, any other kind, or an exception such as a DWord reply shorter than four bytes.
        /// </summary>
        public async Task<object> ReadRegistry(string path, RegistryValueKind valueKind)
        {
            object result = null;
            try
            {
                var pathArray = Encoding.UTF8.GetBytes(path);
                var kind = Convert.ToByte(valueKind);

                // No length prefix here: the path bytes are followed by the kind as the last byte,
                // so a 3-byte path gives a 4-byte buffer.
                var buffer = new byte[pathArray.Length + 1];
                pathArray.CopyTo(buffer, 0);
                buffer[pathArray.Length] = kind;

                var ret = await SendCommandAndWaitAsync(GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.ReadRegistry, buffer);
                if (ret.Result && ret.ReplyBuffer != null && ret.ReplyBuffer.Length > 0
                    && ret.Error == NetworkError.NONE)
                {
                    if (valueKind == RegistryValueKind.DWord)
                    {
                        result = BitConverter.ToUInt32(ret.ReplyBuffer, 0);
                    }
                    else if (valueKind == RegistryValueKind.String)
                    {
                        result = Encoding.Unicode.GetString(ret.ReplyBuffer);
                    }
                }
            }
            catch (Exception)
            {
                result = null;
            }

            return result;
        }

        /// <summary>
        /// Returns true only when the reply's first four bytes, read as a machine-order Int32,
        /// equal 1. A failed request is logged with its error text and returns false. A reply
        /// shorter than four bytes throws inside the try and is logged, leaving false.
        /// </summary>
        public async Task<bool> CheckLiveUpdateSupported()
        {
            var result = false;
            try
            {
                var ret = await SendCommandAndWaitAsync(GiftBox.Common.ServiceCommand.GiftBoxServiceCommand.CheckLiveUpdateSupported, null);
                if (!ret.Result)
                {
                    TraceOut($"CheckLiveUpdateSupported() -> [{NetworkErrorHelper.GetNetworkErrorMessage(ret.Error)}]");
                    return result;
                }

                if (ret.ReplyBuffer != null && ret.ReplyBuffer.Length > 0
                    && ret.Error == NetworkError.NONE)
                {
                    var val = BitConverter.ToInt32(ret.ReplyBuffer, 0);
                    result = (val == 0x00000001) ? true : false;

                    TraceOut($"CheckLiveUpdateSupported() -> reply [0x{val.ToString("X")}]");
                }
            }
            catch(Exception e)
            {
                TraceOut($"CheckLiveUpdateSupported() -> exception [{e}]");
            }

            return result;
        }
        /// <summary>
        /// Overload without progress reporting, used by every request that needs no progress.
        /// </summary>
        private async Task<NetworkRequestResult> SendCommandAndWaitAsync(GiftBox.Common.ServiceCommand.GiftBoxServiceCommand cmd, byte[] buffer)
        {
            return await SendCommandAndWaitAsync(cmd, buffer, null, null);
        }

        /// <summary>
        /// Gate for every request: when the connection check fails, nothing is sent and a result
        /// with Error UNKNOWN is returned. Init and the first hello-app case treat that error as
        /// the not-connected signal.
        /// </summary>
        private async Task<NetworkRequestResult> SendCommandAndWaitAsync(GiftBox.Common.ServiceCommand.GiftBoxServiceCommand cmd, byte[] buffer, IProgress<double> sendProgress, IProgress<double> serviceProgress)
        {
            NetworkRequestResult ret = new NetworkRequestResult();
            if (!await GetBriveriaSwManagerRpcState())
            {
                ret.Error = NetworkError.UNKNOWN;
                TraceOut($"[UWP][LoopbackManager] SendCommandAndWaitAsync: NetworkError.UNKNOWN!");

                return ret;
            }

            // The command enum is cast to a byte, so only its low eight bits go on the wire; the
            // first argument is always 0 here.
            ret = await ABMNetworkRpc.Instance.SendRequestAndWait((ushort)0, (byte)cmd, buffer, sendProgress, serviceProgress);

            return ret;
        }

        /// <summary>
        /// Relays a service push message to UpdateEvent, tagged "UpdateEvent", with the message's
        /// binary content passed through unchanged.
        /// </summary>
        private void OnNetworkUpdateMessageReceived(object sender, ServiceMessage e)
        {
            TraceOut($"[UWP][LoopbackManager] OnNetworkUpdateMessageReceived: {UpdateEvent}");
            if (UpdateEvent != null)
                UpdateEvent?.Invoke(this, new UpdateMessage("UpdateEvent", null, e.BinaryContent));
        }

        /// <summary>
        /// Serializes the sender as UTF-8 JSON and raises UpdateEvent tagged "AppItem", so the new
        /// status travels inside the serialized item.
        /// </summary>
        void OnAppStatusChange(object sender, AppStatus status)
        {
            var appi = sender as AppItem;
                  
            byte[] bufout = Encoding.UTF8.GetBytes(JsonSerializer.ToJSON(appi));
            if (UpdateEvent != null)
                UpdateEvent?.Invoke(this, new UpdateMessage("AppItem", null, bufout));

        }

        /// <summary>
        /// Forwards the connection notice to RpcStateChangeEvent. A subscriber's exception is
        /// logged here instead of propagating back into the RPC layer that raised the notice.
        /// </summary>
        void OnRpcServiceConnected(object sender, ServiceMessageRpc e)
        {
            TraceOut($"[UWP][LoopbackManager] OnRpcServiceConnected!");
            try
            {
                RpcStateChangeEvent?.Invoke(this, RpcState.Connected);
            }
            catch (Exception ex)
            {
                TraceOut($"[UWP][LoopbackManager] OnRpcServiceConnected Exception: {ex.Message}");
            }
        }
        /// <summary>
        /// Disconnect counterpart of OnRpcServiceConnected, with the same logging of subscriber
        /// exceptions.
        /// </summary>
        void OnRpcServiceDisconnected(object sender, ServiceMessageRpc e)
        {
            TraceOut($"[UWP][LoopbackManager] OnRpcServiceDisconnected!");
            try
            {
                RpcStateChangeEvent?.Invoke(this, RpcState.Disconnected);
            }
            catch (Exception ex)
            {
                TraceOut($"[UWP][LoopbackManager] OnRpcServiceDisconnected Exception: {ex.Message}");
            }
        }
    }
}
