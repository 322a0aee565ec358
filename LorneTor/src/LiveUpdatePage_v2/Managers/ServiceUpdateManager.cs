using LorneTor.LiveUpdatePage_v2.UpdatePage;
using LorneTor.Service;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace LorneTor.LiveUpdatePage_v2.Managers
{
    /// <summary>
    /// Sends the Essentials update requests to the live-update service and follows them until the
    /// service is idle again, then sets each row's state (installed rows leave the list, failed
    /// rows ask for a retry, rows waiting for a restart say so) and refreshes the page through the
    /// callbacks given to init. Also sends the restart and shutdown toasts.
    /// </summary>
    public class ServiceUpdateManager
    {
        private static Lazy<ServiceUpdateManager> lazy = new Lazy<ServiceUpdateManager>();
        public static ServiceUpdateManager Instance
        {
            get { return lazy.Value; }
        }

        private const string className = "ServiceUpdateManager";
        /// <summary>How often the service is asked whether it is still updating (ms).</summary>
        private const int PollInterval = 1000;

        private Dispatcher dispatcher;
        private ObservableCollection<CanUpdateService> serviceList;
        private Action refreshTotalServiceStatus;
        private Action refreshLiveUpdateLog;
        private readonly List<CanUpdateService> pendingList = new List<CanUpdateService>();
        private readonly object pendingLock = new object();
        private Task monitorTask = null;

        /// <summary>True while a row has been sent to the service and its result is not in yet.</summary>
        public bool haveServicePending
        {
            get { lock (pendingLock) { return pendingList.Count > 0; } }
        }

        /// <summary>True when an installed row waits for a restart.</summary>
        public bool NeedReboot { get; set; }

        public void init(Dispatcher dispatcher, ObservableCollection<CanUpdateService> serviceList, Action refreshTotalServiceStatus, Action refreshLiveUpdateLog)
        {
            this.dispatcher = dispatcher;
            this.serviceList = serviceList;
            this.refreshTotalServiceStatus = refreshTotalServiceStatus;
            this.refreshLiveUpdateLog = refreshLiveUpdateLog;
        }

        public void pendingToUpdate(CanUpdateService item)
        {
            lock (pendingLock)
            {
                if (!pendingList.Contains(item))
                {
                    pendingList.Add(item);
                }
            }
        }

        /// <summary>
        /// Asks the service to install one row. False when the request was refused; the row then
        /// shows retry.
        /// </summary>
        public async Task<bool> startUpdateServiceAsync(CanUpdateService item)
        {
            string funcName = "startUpdateServiceAsync";
            uint result = await Task.Run(() => LiveUpdateManager.Instance.requestUpdateService(item.luItem));
            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, item.Name + " AddUpdateRequest: " + result.ToString(), funcName);
            if (result != ALU_Service.Instance.DEF_ERROR_SUCCESS)
            {
                lock (pendingLock)
                {
                    pendingList.Remove(item);
                }
                item.setAnimationState(ANIMATION_STATE.NeedRetry);
                refreshTotalServiceStatus?.Invoke();
                return false;
            }
            startMonitor();
            return true;
        }

        /// <summary>
        /// On page init: while the service is still installing (requests from an earlier visit),
        /// every row is shown waiting and followed to the end.
        /// </summary>
        public Task<uint> reloadUpdatingItemsFromALU()
        {
            return Task.Run(() =>
            {
                try
                {
                    if (!ALU_Service.ALU_rpcClient.IsUpdating())
                    {
                        return ALU_Service.Instance.DEF_ERROR_SUCCESS;
                    }
                    List<CanUpdateService> rows = dispatcher.Invoke(() => serviceList.ToList());
                    foreach (CanUpdateService row in rows)
                    {
                        pendingToUpdate(row);
                        dispatcher.Invoke(() => row.setAnimationState(ANIMATION_STATE.Waiting));
                    }
                    startMonitor();
                    return ALU_Service.Instance.DEF_ERROR_SUCCESS;
                }
                catch (Exception ex)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, "reloadUpdatingItemsFromALU", ex.StackTrace);
                }
                return ALU_Service.Instance.DEF_ERROR_FAIL;
            });
        }

        private void startMonitor()
        {
            lock (pendingLock)
            {
                if (monitorTask == null || monitorTask.IsCompleted)
                {
                    monitorTask = Task.Run(monitorPendingItems);
                }
            }
        }

        /// <summary>
        /// Waits until the service is idle, then reads what is still upgradable: a pending row that
        /// is gone was installed (it leaves the list, or waits for a restart when the service has
        /// flagged one); a row still offered failed.
        /// </summary>
        private async Task monitorPendingItems()
        {
            string funcName = "monitorPendingItems";
            try
            {
                while (haveServicePending)
                {
                    await waitServiceIdle();
                    ALU_Service.ALU_rpcClient.GetUpgradableItems(ALU_Service.ALU_rpcClient.GetRunningMode());
                    HashSet<string> stillOffered = new HashSet<string>(ALU_Service.ALU_rpcClient.m_Items.Select(i => i.wszName));
                    bool restartFlagged = ALU_Service.ALU_rpcClient.CheckIfRebootFileExist() || ALU_Service.ALU_rpcClient.CheckIfBIOSFileExist();
                    List<CanUpdateService> finished;
                    lock (pendingLock)
                    {
                        finished = pendingList.ToList();
                        pendingList.Clear();
                    }
                    dispatcher.Invoke(() =>
                    {
                        foreach (CanUpdateService row in finished)
                        {
                            if (stillOffered.Contains(row.Name))
                            {
                                row.setAnimationState(ANIMATION_STATE.NeedRetry);
                            }
                            else if (restartFlagged)
                            {
                                row.setAnimationState(ANIMATION_STATE.NeedRestart);
                            }
                            else
                            {
                                serviceList.Remove(row);
                            }
                        }
                        refreshLiveUpdateLog?.Invoke();
                        refreshTotalServiceStatus?.Invoke();
                    });
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "finished: " + finished.Count + ", restart: " + restartFlagged, funcName);
                    if (restartFlagged)
                    {
                        SendSystemRebootToast(3);
                    }
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, funcName, ex.StackTrace);
            }
        }

        /// <summary>
        /// Gives the service a moment to pick the request up, then waits while it reports updating.
        /// </summary>
        private async Task waitServiceIdle()
        {
            await Task.Delay(PollInterval * 3);
            while (ALU_Service.ALU_rpcClient.IsUpdating())
            {
                await Task.Delay(PollInterval);
            }
        }

        /// <summary>
        /// VER1 service: waits for the running update to end and returns what it left to do:
        /// DEF_ERROR_SHUTDOWN2_NEEDED (BIOS restart), DEF_ERROR_REBOOT_NEEDED,
        /// DEF_ERROR_SHUTDOWN_NEEDED, or DEF_UPDATE_SUCCEED.
        /// </summary>
        public async Task<uint> monitorUpdatingTaskVer1()
        {
            try
            {
                await waitServiceIdle();
                if (ALU_Service.ALU_rpcClient.CheckIfBIOSFileExist())
                {
                    return ALU_Service.Instance.DEF_ERROR_SHUTDOWN2_NEEDED;
                }
                if (ALU_Service.ALU_rpcClient.CheckIfRebootFileExist())
                {
                    return ALU_Service.Instance.DEF_ERROR_REBOOT_NEEDED;
                }
                if (ALU_Service.ALU_rpcClient.CheckIfShutdownFileExist())
                {
                    return ALU_Service.Instance.DEF_ERROR_SHUTDOWN_NEEDED;
                }
                return ALU_Service.Instance.DEF_UPDATE_SUCCEED;
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, "monitorUpdatingTaskVer1", ex.StackTrace);
            }
            return ALU_Service.Instance.DEF_ERROR_FAIL;
        }

        /// <summary>
        /// VER1 service: asks it to install every upgradable item at once and waits for the end.
        /// </summary>
        public async Task<uint> UpdateAllItemVer1Task()
        {
            try
            {
                uint result = await Task.Run(() =>
                {
                    ALU_Service.ALU_rpcClient.m_UpdateItems.Clear();
                    ALU_Service.ALU_rpcClient.m_UpdateItems.AddRange(ALU_Service.ALU_rpcClient.m_Items);
                    return ALU_Service.ALU_rpcClient.AddUpdateRequest(3, ALU_Service.ALU_rpcClient.GetRunningMode(), (uint)ALU_Service.ALU_rpcClient.m_UpdateItems.Count);
                });
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "AddUpdateRequest: " + result.ToString(), "UpdateAllItemVer1Task");
                if (result != ALU_Service.Instance.DEF_ERROR_SUCCESS)
                {
                    return ALU_Service.Instance.DEF_ERROR_FAIL;
                }
                return await monitorUpdatingTaskVer1();
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, "UpdateAllItemVer1Task", ex.StackTrace);
            }
            return ALU_Service.Instance.DEF_ERROR_FAIL;
        }

        /// <summary>
        /// Schedules the "restart now / postpone" toast in scheduleTime seconds. Its buttons come
        /// back to the toast helper (017) as "-LiveUpdate -reboot" and "-LiveUpdate -postpone_reboot".
        /// </summary>
        public void SendSystemRebootToast(int scheduleTime)
        {
            sendPostponableToast(scheduleTime, "RebootDescrip_Toast", "RebootBtnContent_bg", "reboot");
        }

        /// <summary>
        /// Same as SendSystemRebootToast, for a shutdown.
        /// </summary>
        public void SendNormalShutdownToast(int scheduleTime)
        {
            sendPostponableToast(scheduleTime, "ShutDownDescrip_Toast", "ShutDownBtnContent_bg", "shutdown");
        }

        private void sendPostponableToast(int scheduleTime, string contentKey, string buttonKey, string action)
        {
            LiveUpdateResourceManager loader = LiveUpdateManager.Instance.resourceLoader ?? new LiveUpdateResourceManager();
            NotificationHelper nh = new NotificationHelper()
            {
                Title = "Live Update",
                Content = loader.GetString(contentKey),
                LeftButton = loader.GetString(buttonKey),
                LeftButtonParam = "-LiveUpdate -" + action,
                RightButton = loader.GetString("PostponeBtnContent_bg"),
                RightButtonParam = "-LiveUpdate -postpone_" + action
            };
            nh.SendComboboxNotification(scheduleTime);
        }
    }
}
