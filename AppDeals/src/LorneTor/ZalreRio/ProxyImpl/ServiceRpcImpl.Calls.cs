/*
 * Implements the RPC interface by forwarding each call to LoopbackManager.Instance, mostly
 * catching exceptions so that failures become no result, null, an empty string or false. Update
 * messages arrive as UTF-8 XML bytes through either OnLoopbackManagerUpdateEvent or
 * OnLoopbackManagerUpdate, and both handle them the same way. They parse the root element and
 * branch on its K attribute. For AppStatus they write the new status onto the matching AppItem in
 * the adapter's product feed on the UI thread; for Reboot they send a reboot prompt.
 */
using LorneTor.ZalreRio.Manager;
using AppDeals.Utility;
using System.Text;
using System;
using System.Threading.Tasks;
using GiftBox.Common;
using GiftBox.Common.VersionContract;
using LoopbackLib;
using Windows.ApplicationModel;
using System.Reflection;
using System.Xml.Linq;

namespace LorneTor.ZalreRio.ProxyImpl
{
    public sealed partial class ServiceRpcImpl : IRpcInterface
    {
        /// <summary>
        /// Task.Run moves the call off the caller's context; there is no catch, so failures reach
        /// the awaiting caller.
        /// </summary>
        public async Task<ProductFeedItem> GetStoreRecommendAppsAsync()
        {
                return await Task.Run(async () =>
                {
                    return await LoopbackManager.Instance.GetStoreRecommendAppsAsync();
                });
        }

        /// <summary>
        /// Exceptions are swallowed, so the returned task completes normally even when installation
        /// fails. The download and install methods below behave the same way.
        /// </summary>
        public async Task InstallAppAsync(AppItemForBI appItem, Action<double> downloadProgressReport, Action<double> serviceProgressReport)
        {
            try
            {
                await LoopbackManager.Instance.InstallAppAsync(appItem, downloadProgressReport, serviceProgressReport);
            }
            catch (Exception)
            {
            }
        }

        public async Task DownloadAppAsync(AppItemForBI appItem, Action<double> downloadProgressReport, Action<double> serviceProgressReport)
        {
            try
            {
                await LoopbackManager.Instance.DownloadAppAsync(appItem, downloadProgressReport, serviceProgressReport);
            }
            catch (Exception)
            {
            }
        }

        public async Task InstallAppWithoutDownloadAsync(AppItemForBI appItem, Action<double> downloadProgressReport, Action<double> serviceProgressReport)
        {
            try
            {
                await LoopbackManager.Instance.InstallAppWithoutDownloadAsync(appItem, downloadProgressReport, serviceProgressReport);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns null when the loopback call throws.
        /// </summary>
        public async Task<DeviceData> GetDeviceUUID()
        {
            try
            {
                return await LoopbackManager.Instance.GetDeviceUUID();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Being async void, callers cannot await the launch or see its failure.
        /// </summary>
        public async void LaunchAppAsync(AppItem appItem)
        {
            try
            {
                await LoopbackManager.Instance.LaunchAppAsync(appItem);
            }
            catch (Exception)
            {
            }
        }

        public async Task LaunchAppByUriAsync(AppItem appItem)
        {
            try
            {
                await LoopbackManager.Instance.LaunchAppByUriAsync(appItem);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Also async void: the cancel request is issued without any completion or error reaching
        /// the caller.
        /// </summary>
        public async void DownloadAppCancelAsync(string appId)
        {
            try
            {
                await LoopbackManager.Instance.DownloadAppCancel(appId);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sends id as cusid in the GDPR info before requesting the history. A failure in either
        /// call returns null.
        /// </summary>
        public async Task<ASUSIDHistory> GetAccountHistoryList(string id)
        {
            return await Task.Run(async () =>
            {
                try
                {
                    var des = new GiftBox.Common.BriveriaGdprInfo();
                    des.cusid = id;
                    await LoopbackManager.Instance.SetBriveriaGdprInfoAsync(des);
                    return await LoopbackManager.Instance.GetASUSIDHistory();
                }
                catch (Exception)
                {
                    return null;
                }
            });
        }

        /// <summary>
        /// Target and minimum versions are sent empty; confirmVersion is the package version
        /// formatted as Major.Minor.Build.Revision, for example 1.2.3.0.
        /// </summary>
        public async Task<string> SendVersionContractAsync()
        {
            return await Task.Run(async () => {
                string result = string.Empty;
                try
                {
                    var clientContract = new VersionContractInfo();
                    clientContract.targetVersion = "";
                    clientContract.minVersion = "";
                    try
                    {
                        var currentPacakge = Package.Current;
                        var cpV = currentPacakge.Id.Version;
                        clientContract.confirmVersion = String.Format("{0}.{1}.{2}.{3}", cpV.Major, cpV.Minor, cpV.Build, currentPacakge.Id.Version.Revision);
                    }
                    catch
                    {
                        // Reached when Package.Current throws, such as when running without
                        // package identity; the assembly version string is also four-part.
                        string srcV = GetType().Assembly.GetName().Version.ToString();
                        clientContract.confirmVersion = srcV;
                    }
                    // A null reply is turned into an exception so that it also yields an empty
                    // string; otherwise the result is the service's remoteVersion.
                    var serviceContract = await LoopbackManager.Instance.InspectVersionContract(clientContract);
                    if (serviceContract == null)
                    {
                        throw new Exception("serviceContract is null");
                    }
                    result = serviceContract.remoteVersion;
                    var retValue = serviceContract.result;
                }
                catch (Exception)
                {
                    result = string.Empty;
                }
                return result;
            });

        }

        /// <summary>
        /// Returns false if reading the state throws, whereas RpcConnectStatus lets the exception
        /// propagate.
        /// </summary>
        public bool GetConnectStatus()
        {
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

        public bool RpcConnectStatus
        {
            get
            {
                return LoopbackManager.RpcMgrInstance.GetConnectSate();
            }
        }

        public async Task<bool> GetBriveriaSwManagerRpcState()
        {
            return await LoopbackManager.Instance.GetBriveriaSwManagerRpcState();
        }

        /// <summary>
        /// Drops messages with no content, or any message while the adapter's product feed is not
        /// loaded. A missing K attribute or malformed XML throws inside the try and is only traced.
        /// </summary>
        private async void OnLoopbackManagerUpdateEvent(object sender, UpdateMessage e)
        {
             await Task.Run(()=> {
                try
                {
                    if (e.BinaryContent == null || ZalreRioAdapter.Context.StorexAppList?.ProductFeed == null)
                    {
                        return;
                    }
                    var item = XElement.Parse(Encoding.UTF8.GetString(e.BinaryContent));
                    switch (item.Attribute("K").Value)
                    {
                        case "AppStatus":
                            {
                                LoopbackManager.Instance.TraceOut("[UWP]UpdateEvent:AppStatus: " + item.ToString());
                                UpdateAppStatus(item);
                            }
                            break;
                        // Messages keyed by package family name are traced but change no state.
                        case "AppStatusByPFN":
                            LoopbackManager.Instance.TraceOut("[UWP]UpdateEvent:AppStatusByPFN");
                            break;
                        case "Reboot":
                            {
                                LoopbackManager.Instance.TraceOut("[UWP]UpdateEvent:Reboot");
                                ShowReootNotification();
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    LoopbackManager.Instance.TraceOut("[UWP][ServiceRpcImpl] Exception: " + ex.Message);
                }

            });
        }

        /// <summary>
        /// Does the same parsing and dispatch as OnLoopbackManagerUpdateEvent for raw bytes handed
        /// over directly.
        /// </summary>
        public async void OnLoopbackManagerUpdate(byte[] obj)
        {
            await Task.Run(() => {
                try
                {
                    if (obj == null || ZalreRioAdapter.Context.StorexAppList?.ProductFeed == null)
                    {
                        return;
                    }
                    var item = XElement.Parse(Encoding.UTF8.GetString(obj));
                    switch (item.Attribute("K").Value)
                    {
                        case "AppStatus":
                            {
                                LoopbackManager.Instance.TraceOut("[UWP]UpdateEvent:AppStatus: " + item.ToString());
                                UpdateAppStatus(item);
                            }
                            break;
                        case "AppStatusByPFN":
                            LoopbackManager.Instance.TraceOut("[UWP]UpdateEvent:AppStatusByPFN");
                            break;
                        case "Reboot":
                            {
                                LoopbackManager.Instance.TraceOut("[UWP]UpdateEvent:Reboot");
                                ShowReootNotification();
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    LoopbackManager.Instance.TraceOut("[UWP][ServiceRpcImpl] Exception: " + ex.Message);
                }
            });
        }

        private async void UpdateAppStatus(XElement item)
        {
            var id = item.Attribute("I").Value;
            if (ZalreRioAdapter.Context.StorexAppList.ProductFeed.AppItemList.ContainsKey(id))
            {
                await Windows.ApplicationModel.Core.CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () =>
                {
                    ZalreRioAdapter.Context.StorexAppList.ProductFeed.AppItemList[id].Status = (GiftBox.Common.AppStatus)int.Parse(item.Value);
                });
            }
        }

        /// <summary>
        /// Builds the prompt on the UI thread with a Cancel button that has an empty parameter and
        /// a Reboot button whose parameter is "reboot". The using block disposes the helper right
        /// after sending.
        /// </summary>
        private async void ShowReootNotification()
        {
            await Windows.ApplicationModel.Core.CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () =>
            {
                using (NotificationHelper helper = new NotificationHelper())
                {
                    helper.Title = "TaldeNo";
                    helper.Content = "One of your downloaded apps needs you to reboot to start working, do you want to reboot now?";
                    helper.LeftButton = "Cancel";
                    helper.LeftButtonParam = string.Empty;
                    helper.RightButton = "Reboot";
                    helper.RightButtonParam = "reboot";
                    helper.SendNotification(1);
                }
            });
        }
    }
}
