/*
 * Keeps a process-wide record of apps being deployed and apps already installed, driven by status
 * changes on AppItem objects. UpdateAppStatusAsync, serialized by one semaphore, adds an item to
 * the deploying dictionary when it reports Deploying. It removes the item on Installed, Failed,
 * Updatable or Activable and raises the add or remove events. A second semaphore guards the
 * installed dictionary, which SetInstalledAppItems rebuilds from a product feed and each
 * successful removal adds to. Each deploying entry wraps its item in a DeployingElement, whose
 * one-second DispatcherTimer moves a progress value up to at most 99 while the item is deploying.
 */
using AppDeals.Utils;
using GiftBox.Backend.ProtoBufSerializer;
using GiftBox.Common;
using Microsoft.Toolkit.Uwp.Notifications;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Windows.UI.Xaml;

namespace LorneTor.ZalreRio.Manager
{
    internal sealed partial class StoreAppDeployingManager : IDisposable
    {
        #region instance
        /// <summary>
        /// Lazy creates the single instance on first read of Context; its default mode is
        /// thread-safe, so concurrent first reads still build only one manager.
        /// </summary>
        private static readonly Lazy<StoreAppDeployingManager> LazyInstance = new Lazy<StoreAppDeployingManager>(() =>
        {
            return new StoreAppDeployingManager();
        });

        public static StoreAppDeployingManager Context
        {
            get
            {
                return LazyInstance.Value;
            }
        }
        #endregion

        /// <summary>
        /// Keyed by AppID; holds non-Bundle, non-Trial items from their Deploying status until a
        /// terminal status, and UpdateAppStatusAsync changes it only while holding _queueSemaphore.
        /// </summary>
        private Dictionary<string, DeployingElement> _deployingQueue;
        /// <summary>
        /// Keyed by AppID; replaced wholesale by SetInstalledAppItems and added to by
        /// RemoveFromDeployingQueue, both while holding _queueInstalledSemaphore.
        /// </summary>
        private Dictionary<string, AppItem> _historyQueue;
        /// <summary>
        /// An initial count of 1 makes each semaphore an async mutex: one for the deploying
        /// dictionary, one for the installed dictionary.
        /// </summary>
        private SemaphoreSlim _queueSemaphore;
        private SemaphoreSlim _queueInstalledSemaphore;

        /// <summary>
        /// Invoked with the AppItem right after it enters the deploying dictionary, still inside
        /// the queue semaphore.
        /// </summary>
        internal event DeployingAddHandle DeployingAddHandler = null;
        internal event DeployingRemoveHandle DeployingRemoveHandler = null;

        /// <summary>
        /// Both counts read the deploying dictionary directly without taking the semaphore.
        /// </summary>
        public int QueneCount
        {
            get
            {
                return _deployingQueue.Count;
            }
        }

        public int InProcessCount
        {
            get
            {
                return _deployingQueue.Count;
            }
        }

        #region constructor
        private StoreAppDeployingManager()
        {
            _deployingQueue = new Dictionary<string, DeployingElement>();
            _historyQueue = new Dictionary<string, AppItem>();
            _queueSemaphore = new SemaphoreSlim(1);
            _queueInstalledSemaphore = new SemaphoreSlim(1);
        }

        ~StoreAppDeployingManager()
        {
            try
            {
                if (_queueSemaphore != null)
                {
                    _queueSemaphore.Release();
                    _queueSemaphore.Dispose();
                    _queueSemaphore = null;
                }

                if (_deployingQueue != null)
                {
                    _deployingQueue.Clear();
                    _deployingQueue = null;
                }
            }
            catch (Exception ex)
            {
                ex.WriteExceptionLog();
            }
            finally
            {
                Dispose();
            }
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        #endregion

        #region method
        /// <summary>
        /// Bundle and Trial apps are never tracked. Because the method is async void, callers
        /// cannot await it, and concurrent calls are serialized only by _queueSemaphore.
        /// </summary>
        public async void UpdateAppStatusAsync(object Item)
        {
            if (Item == null)
            {
                return;
            }

            var updateItem = Item as AppItem;
            if (updateItem.AppType == Application_Type.Bundle || updateItem.AppType == Application_Type.Trial)
            {
                return;
            }
            await _queueSemaphore.WaitAsync();
            try
            {
                // Statuses other than the five listed leave the deploying dictionary untouched.
                switch (updateItem.Status)
                {
                    case AppStatus.Deploying:
                        {
                            AddToDeployingQueue(updateItem);

                        }
                        break;
                    case AppStatus.Installed:
                    case AppStatus.Failed:
                    case AppStatus.Updatable:
                    case AppStatus.Activable:
                        {
                            RemoveFromDeployingQueue(updateItem);

                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                ex.WriteExceptionLog();
            }
            finally
            {
                _queueSemaphore.Release();
            }

        }

        /// <summary>
        /// Returns a new list, so callers can enumerate it while the dictionary keeps changing
        /// under the semaphore.
        /// </summary>
        public List<AppItem> GetDeployingQueueItems()
        {
            return _deployingQueue.Values.Select(c => c.AppElement).ToList();
        }
        public List<AppItem> GetInstalledQueueItems()
        {
            return _historyQueue.Values.Select(d => d).ToList();
        }

        /// <summary>
        /// Runs on the thread pool and keeps only non-null items whose status is Installed or
        /// Activable. For example, a feed with statuses Installed, Deploying and Activable gives
        /// two entries. If ToDictionary throws, for example on a duplicate AppID, the exception is
        /// logged and the old dictionary remains, already cleared.
        /// </summary>
        internal async void SetInstalledAppItems(ProductFeedItem productFeed)
        {
            await Task.Run(async () =>
            {
                await _queueInstalledSemaphore.WaitAsync();
                try
                {

                    _historyQueue.Clear();
                    _historyQueue = productFeed.AppItemList.Values.Where(x => x != null && (x.Status == AppStatus.Installed || x.Status == AppStatus.Activable))
                                                                           .Select(x => x).ToDictionary(x => x.AppID, x => x);

                }
                catch (Exception ex)
                {
                    ex.WriteExceptionLog();
                }
                finally
                {
                    _queueInstalledSemaphore.Release();
                }
            });
        }
        #endregion

        #region InstallationCenter
        private sealed partial class DeployingElement : IDisposable
        {
            /// <summary>
            /// Holds the AppItem for as long as it sits in the deploying dictionary and reacts to
            /// its status events.
            /// </summary>
            private AppItem _element;
            private DispatcherTimer _dispatcherTimer;
            private int _progress;

            public AppItem AppElement
            {
                get
                {
                    return _element;
                }
            }

            /// <summary>
            /// Subscribes before the timer exists, and resets both the item's download percentage
            /// and the local counter to 0 so every deployment starts from zero.
            /// </summary>
            public DeployingElement(AppItem element)
            {
                _element = element;
                _element.AppStatusChangedEvent += AppStatusChangedEvent;
                _dispatcherTimer = new DispatcherTimer();
                _dispatcherTimer.Tick += dispatcherTimerTick;
                _dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 1);
                _element.DownloadProgressPercentage = _progress = 0;
            }

            public void Dispose()
            {
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// The IsEnabled check means repeated Deploying notifications neither restart the timer
            /// nor reset the counter.
            /// </summary>
            private void StartTick()
            {
                if (!_dispatcherTimer.IsEnabled)
                {
                    _dispatcherTimer.Start();
                }
            }

            /// <summary>
            /// Each one-second tick adds 1 and clamps at 99. After 98 ticks progress is 98; tick 99
            /// gives 99, and later ticks raise it to 100 and set it back to 99, so the timer alone
            /// never reports completion.
            /// </summary>
            private void dispatcherTimerTick(object sender, object e)
            {
                if (++_progress >= 99)
                {
                    _element.ProgressPercentage = _progress = 99;
                }
                else
                {
                    _element.ProgressPercentage = _progress;
                }
                _element.Status = _element.Status;
            }

            /// <summary>
            /// The event may come from any thread, so the timer start or stop is queued on the main
            /// view's CoreDispatcher and runs on the UI thread.
            /// </summary>
            private async void AppStatusChangedEvent(object sender, AppStatus e)
            {
                await Windows.ApplicationModel.Core.CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () =>
                {
                    try
                    {
                        switch (e)
                        {
                            case AppStatus.Deploying:
                                StartTick();
                                break;
                            case AppStatus.Installed:
                            case AppStatus.Failed:
                            case AppStatus.Updatable:
                            case AppStatus.Activable:
                                StopTick();
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        ex.WriteUnhandleExceptionLog("Dispatcher", "AppStatusChangedEvent");
                    }
                });
            }
        }
        #endregion

        #region UpdateQueue
        /// <summary>
        /// A repeated Deploying status for an AppID already queued is ignored, so the progress
        /// reset and the add event happen once per deployment.
        /// </summary>
        private void AddToDeployingQueue(AppItem updateItem)
        {
            if (!_deployingQueue.ContainsKey(updateItem.AppID))
            {
                updateItem.ProgressPercentage = 0;
                _deployingQueue.Add(updateItem.AppID, new DeployingElement(updateItem));
                if (DeployingAddHandler != null)
                {
                    DeployingAddHandler(updateItem);
                }
            }
        }

        /// <summary>
        /// The entry leaves the deploying dictionary before the first await, so a repeated terminal
        /// status for the same app finds nothing. Because this method is async void,
        /// UpdateAppStatusAsync releases its semaphore without waiting for the history step. Only
        /// Installed and Activable raise the remove event, enter the history and build a toast;
        /// Failed and Updatable just drop the entry.
        /// </summary>
        private async void RemoveFromDeployingQueue(AppItem updateItem)
        {
            if (_deployingQueue.ContainsKey(updateItem.AppID))
            {
                var ds = _deployingQueue[updateItem.AppID];
                _deployingQueue.Remove(updateItem.AppID);
                try
                {
                    await _queueInstalledSemaphore.WaitAsync();
                    if (updateItem.Status == AppStatus.Installed || updateItem.Status == AppStatus.Activable)
                    {
                        if (DeployingRemoveHandler != null)
                        {
                            DeployingRemoveHandler(updateItem);
                        }
                        if (!_historyQueue.ContainsKey(updateItem.AppID))
                        {
                            _historyQueue.Add(updateItem.AppID, updateItem);
                        }
                        ShowLaunchToast(updateItem.DisplayName, updateItem.CurrentMuiData.Icon, updateItem.LaunchPath);
                    }
                }
                catch (Exception ex)
                {
                    ex.WriteExceptionLog();
                }
                finally
                {
                    // The wrapper is disposed whatever final status the app reached.
                    if (ds != null)
                    {
                        ds.Dispose();
                    }
                    _queueInstalledSemaphore.Release();
                }
            }
        }

        /// <summary>
        /// Adds only Installed items, not Activable ones; Dictionary.Add throws if the AppID is
        /// already in the history.
        /// </summary>
        private void UpdateHistoryQueue(Dictionary<string, AppItem> list)
        {
            foreach (var item in list)
            {
                if (item.Value != null && item.Value.Status == AppStatus.Installed)
                {
                    _historyQueue.Add(item.Value.AppID, item.Value);
                }
            }
        }
        #endregion

        #region Toast
        /// <summary>
        /// The icon path first has doubled backslashes collapsed, then single backslashes turned
        /// into forward slashes, so a\\b\\c.png becomes a\b\c.png and then a/b/c.png. The toast
        /// carries the app name, the text "Installed", the icon as app logo, and launchPath as its
        /// launch argument.
        /// </summary>
        private void ShowLaunchToast(string appName, string icon, string launchPath)
        {
            icon = icon.Replace("\\\\", "\\").Replace("\\", "/");
            ToastContent toastContent = new ToastContent()
            {
                Launch = launchPath,
                Visual = new ToastVisual()
                {
                    BindingGeneric = new ToastBindingGeneric()
                    {
                        Children =
                                                {
                                                    new AdaptiveText()
                                                    {
                                                        Text = appName
                                                    },
                                                    new AdaptiveText()
                                                    {
                                                        Text = "Installed"
                                                    }
                                                },
                        AppLogoOverride = new ToastGenericAppLogo()
                        {
                            Source = icon,
                            HintCrop = ToastGenericAppLogoCrop.Default
                        }
                    }
                },

            };
        }
        #endregion
    }
}
