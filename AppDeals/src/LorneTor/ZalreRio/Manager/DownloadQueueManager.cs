/*
 * Tracks apps that are being downloaded or installed in one shared queue keyed by AppID.
 * DownloadQueueManager is a lazily created singleton whose UpdateDownloadQueueManagerAsync wraps
 * qualifying AppItems in DownloadItem objects. Each DownloadItem listens to its AppItem's status
 * changes, starts installation by reflection once the download finishes, and sends analytics
 * events. It removes itself from the queue through Context.RemoveFromQueue on install, pause or
 * failure, and removal disposes it, which detaches its status handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BI.Event.Defines;
using GiftBox.Backend.ProtoBufSerializer;
using GiftBox.Common;
using AppDeals;
using AppDeals.Utils;
using System.Threading;

namespace LorneTor.ZalreRio.Manager
{
    /// <summary>
    /// Wraps one queued AppItem and reacts to its status events from construction until Dispose.
    /// </summary>
    public sealed class DownloadItem : IDisposable
    {
        // private
        private AppItem _appItem;

        #region constructor & destructor
        public DownloadItem(AppItem appItem)
        {
            this._appItem = appItem;
            _appItem.AppStatusChangedEvent += AppStatusChangedEvent;                                  
        }

        ~DownloadItem()
        {
        }
        #endregion

        #region public function
        public string GetItemDisplayName()
        {
            return _appItem.DisplayName;
        }
        public void Dispose()
        {
            // Unsubscribing stops this handler from firing once the item has left the queue;
            // SuppressFinalize skips the empty finalizer.
            _appItem.AppStatusChangedEvent -= AppStatusChangedEvent;                       
            GC.SuppressFinalize(this);
        }
        #endregion

        #region private function
        private void AppStatusChangedEvent(object sender, AppStatus e)
        {
            // STATUS_IN_PROGRESS, STATUS_INSTALLING and STATUS_UNINSTALLED keep the item queued.
            // STATUS_INSTALLED reports success and then removes it, while paused, failed and
            // STATUS_INSTALLED_SUCCEED remove it without a report. Removal disposes this object,
            // so no further statuses reach it.
            switch(e)
            {
                case AppStatus.STATUS_DOWNLOADED:                    
                    OnDownloadedGoInstall();
                    break;
                case AppStatus.STATUS_INSTALLED:
                    OnInstallSuccess();
                    DownloadQueueManager.Context.RemoveFromQueue(_appItem);
                    break;
                case AppStatus.STATUS_IN_PROGRESS: break;
                case AppStatus.STATUS_INSTALLING: break;
                case AppStatus.STATUS_UNINSTALLED: break;
                case AppStatus.STATUS_PAUSED:
                case AppStatus.STATUS_FAILED:
                case AppStatus.STATUS_INSTALLED_SUCCEED:
                    DownloadQueueManager.Context.RemoveFromQueue(_appItem);
                    break;
                default:
                    break;
            }       

        }

        private void OnDownloadedGoInstall()
        {
            try
            {
                MiscUtils.WriteAppDealsLog("Downloaded and begin to install", "OnDownloadedGoInstall", 70);
                
                AppItemForBI installItem = new AppItemForBI();
                installItem.installAppItem = _appItem;

                // Reports the finished download to analytics with the app's name and AppID before
                // installation is requested.
                AppDealsPlugin.Instance().SendBI(BI_SUBJECTS.TALDENO_APPSTORE, _appItem.DisplayName, BI_PAGES.TALDENO_APPSTORE_APP_DETAIL, BI_BEHAVIOR.Download, _appItem.AppID, string.Empty, 1);

                // Looks up InstallAppWithoutDownloadV2Async_Json on the RPC object by name and
                // calls it with the region and the AppItemForBI serialized to JSON. The returned
                // value is discarded, so this method does not wait for installation. If the method
                // is not found, GetMethod returns null and the call throws, which lands in the
                // catch below.
                _ = ZalreRioAdapter.Context.RpcInstanceObj.GetType().GetMethod("InstallAppWithoutDownloadV2Async_Json").Invoke(ZalreRioAdapter.Context.RpcInstanceObj, new object[] {
                                                                    AppDealsPlugin.Instance().webApiRegion,
                                                                    JsonSerializer.ToJSON<AppItemForBI>(installItem),
                                                                    null,
                                                                    null });

                MiscUtils.WriteAppDealsLog("Downloaded and begin to install: InstallAppWithoutDownloadV2Async_Json called", "OnDownloadedGoInstall", 92);
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "", "OnDownloadedGoInstall", 96);
            }
           
        }

        private void OnInstallSuccess()
        {
            try
            {
                AppItemForBI installItem = new AppItemForBI();
                installItem.installAppItem = _appItem;
                // Sends the InstallSuccess analytics event; any exception is logged here, so the
                // queue removal that follows in the caller still runs.
                AppDealsPlugin.Instance().SendBI(BI_SUBJECTS.TALDENO_APPSTORE, _appItem.DisplayName, BI_PAGES.TALDENO_APPSTORE_APP_DETAIL, BI_BEHAVIOR.InstallSuccess, _appItem.AppID, string.Empty, 1);
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "", "OnInstallSuccess", 117);
            }
        }

        private void OnProgressReport(double progress)
        {
        }

        #endregion

    }

    /*
     *  DownloadQueueManager
     */
    public sealed class DownloadQueueManager
    {
        #region public static member data
        public static DownloadQueueManager Context 
        { 
            get 
            { 
                return LazyInstance.Value; 
            } 
        }

        #endregion

        #region private static member data
        /// <summary>
        /// Lazy&lt;T&gt; defaults to thread-safe creation, so the private constructor, and with it
        /// the semaphores, runs once on first access to Context.
        /// </summary>
        private static readonly Lazy<DownloadQueueManager> LazyInstance = new Lazy<DownloadQueueManager>(() => { return new DownloadQueueManager(); });
        /// <summary>
        /// Static dictionary from AppID to DownloadItem, so each app appears at most once.
        /// </summary>
        private static Dictionary<string, DownloadItem> _downloadQueue = new Dictionary<string, DownloadItem>();

        /// <summary>
        /// Adding and removing both take the add semaphore, so an add and a remove never run at
        /// the same time on the dictionary.
        /// </summary>
        private static SemaphoreSlim _queueAddSemaphore = null;
        private static SemaphoreSlim _queueRemoveSemaphore = null;
        #endregion

        #region constructor & destructor
        private DownloadQueueManager() 
        {     
            _queueAddSemaphore = new SemaphoreSlim(1);
            _queueRemoveSemaphore = new SemaphoreSlim(1);
        }

        ~DownloadQueueManager()
        {
            try
            {
                // Need to control the releasing because of the 
                // this destruction function will be called from a random thread
                if (_queueAddSemaphore != null)
                {
                    _queueAddSemaphore.Release();
                    _queueAddSemaphore.Dispose();
                    _queueAddSemaphore = null;
                }
                if (_queueRemoveSemaphore != null)
                {
                    _queueRemoveSemaphore.Release();
                    _queueRemoveSemaphore.Dispose();
                    _queueRemoveSemaphore = null;
                }

                _downloadQueue.Clear();
                _downloadQueue = null;
            }
            catch(Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "", "Finalize", 167);
            }
            finally
            {
                Dispose();
            }
        }
        #endregion

        #region public function
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or observe its completion; the item is
        /// added only after the semaphore is acquired.
        /// </summary>
        public async void UpdateDownloadQueueManagerAsync(AppItem updateItem)
        {
            // For the case APPS type, since it is already in the app store, no need to download/install.

            if(updateItem == null)
            {
                return;
            }

            // Items of the ASDEALS type are skipped as well, so neither type ever enters the
            // queue.
            if(updateItem.AppType == Application_Type.APPLICATION_TYPE_ASDEALS ||
               updateItem.AppType == Application_Type.APPLICATION_TYPE_APPS )
            {
                return;
            }

            await _queueAddSemaphore.WaitAsync();

            try
            {
                // Only these four statuses enqueue; any other status, such as a finished download
                // or install, leaves the queue unchanged here.
                switch (updateItem.Status)
                {
                    case AppStatus.STATUS_UNINSTALLED:
                    case AppStatus.STATUS_IN_PROGRESS:
                    case AppStatus.STATUS_INSTALLING:
                    case AppStatus.STATUS_PENDING:
                        AddToQueue(updateItem);
                        break;
                }
            }
            catch(Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "", "UpdateDownloadQueueManagerAsync", 209);
            }
            finally
            {
                _queueAddSemaphore.Release();
            }
        }

        private static void AddToQueue(AppItem updateItem)
        {
            // Duplicates are ignored: a second update for an AppID already queued neither resets
            // its progress to 0 nor creates a second DownloadItem, so the first wrapper's
            // subscription stays the only one.
            if (!_downloadQueue.ContainsKey(updateItem.AppID))
            {
                updateItem.ProgressPercentage = 0;
                _downloadQueue.Add(updateItem.AppID, new DownloadItem(updateItem));
            }
        }

        public int GetQueueCount()
        {
            return _downloadQueue.Count;
        }

        /// <summary>
        /// Returns the live dictionary itself, so callers see later additions and removals.
        /// </summary>
        public Dictionary<string, DownloadItem> GetQueue()
        {
            return _downloadQueue;
        }

        public async void RemoveFromQueue(AppItem updateItem)
        {
            // Takes the same semaphore as adding, so a remove waits for any add in progress; an
            // AppID not in the queue leaves everything unchanged.
            await _queueAddSemaphore.WaitAsync();

            try
            {
                if (_downloadQueue.ContainsKey(updateItem.AppID))
                {
                    DownloadItem item = _downloadQueue[updateItem.AppID];
                    _downloadQueue.Remove(updateItem.AppID);

                    if(item != null)
                        item.Dispose();
                }
                  
            }
            catch(Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "", "RemoveFromQueue", 254);
            }
            finally
            {
                _queueAddSemaphore.Release();
            }
        }
        #endregion
       
    }
}
