/*
 * Registers, replaces and removes the app's Windows background tasks, each known by a fixed name
 * that FindTaskNameTaskEntryPoint maps to the entry-point class the system runs. Public methods
 * pick a trigger, mostly a one-shot or repeating TimeTrigger counted in minutes, plus an optional
 * SystemCondition, and pass them to private helpers. The Add helpers unregister any registration
 * of that name first, while CheckAndAddBackgroundTaskWithCondition registers only when none
 * exists. BackgroundTaskBuilder does the registering, and lookup and removal search
 * BackgroundTaskRegistration.AllTasks by name. The registration and removal helpers log exceptions
 * through MetroEventSource or FileLogger3 rather than throwing them.
 */
using CydaVia.Utils;
using System;
using System.Diagnostics;
using System.Linq;
using Windows.ApplicationModel.Background;
using Windows.Storage;

namespace CydaVia
{
    /// <summary>
    /// 負責處理所有背景任務。
    /// </summary>
    public sealed class BackgroundTaskManager
    {
        /// <summary>
        /// Tag passed as the class name in every MetroEventSource event this class logs.
        /// </summary>
        private const string className = "BackgroundTaskManager";

        /// <summary>
        /// Each task has a Name and an EntryPoint. The Name is the key used to find, replace and
        /// remove its registration in BackgroundTaskRegistration.AllTasks, and the EntryPoint is
        /// the namespace-qualified class the system runs. FindTaskNameTaskEntryPoint pairs the two,
        /// so a new task needs both constants and a case there.
        /// </summary>
        private const string WarrantyNotifyFortyEightHoursTaskEntryPoint = "PushNotificationBGTask.NotifyExtendWarrantyFortyEightHourBGTask";
        private const string WarrantyNotifyFortyEightHoursTaskName = "LorneTor_NotifyExtendWarrantyNotifyFortyEightHours";
        // 七日保修的任務Class及Name
        private const string WarrantyNotifySevenDaysTaskEntryPoint = "PushNotificationBGTask.NotifyExtendWarrantySevenDayBGTask";
        private const string WarrantyNotifySevenDaysTaskName = "LorneTor_NotifyExtendWarrantyNotifySevenDays";
        // 兩個月保修的任務Class及Name
        private const string WarrantyNotifyTwoMonthsTaskEntryPoint = "PushNotificationBGTask.NotifyExtendWarrantyTwoMonthBGTask";
        private const string WarrantyNotifyTwoMonthsTaskName = "LorneTor_NotifyExtendWarrantyTwoMonths";
        // 春節保修的任務Class及Name
        private const string WarrantyNotifyPromorionCNYTaskEntryPoint = "PushNotificationBGTask.NotifyPromorionCNY";
        /// <summary>
        /// The first-run CNY task below has no entry point of its own and is mapped to
        /// WarrantyNotifyPromorionCNYTaskEntryPoint, so both names run the same class.
        /// </summary>
        private const string WarrantyNotifyPromorionCNYTaskName = "LorneTor_NotifyExtendWarrantyPromorionCNY";
        // 春節保修的任務Class及Name
        private const string WarrantyNotifyFirstPromorionCNYTaskName = "LorneTor_NotifyExtendWarrantyFirstPromorionCNY";
        // 聖誕節的任務Class及Name
        private const string WarrantyNotifyChristmasTaskEntryPoint = "PushNotificationBGTask.ChristmasPromotion";
        private const string WarrantyNotifyChristmasTaskName = "LorneTor_NotifyExtendWarrantyChristmasPromotion";

        // Win11升級的任務Class及Name
        private const string Win11UpgradeCheck_TaskEntryPoint = "PushNotificationBGTask.NotifyWin11Upgrade";
        /// <summary>
        /// This repeating check and the first-run name below both map to
        /// Win11UpgradeCheck_TaskEntryPoint and differ only in trigger: repeating here, one-shot
        /// after 15 minutes for the first-run task.
        /// </summary>
        private const string Win11UpgradeCheckTaskName = "LorneTor_Win11UpgradeCheckTaskName";
        private const string Win11UpgradeCheckFirstTaskName = "LorneTor_Win11UpgradeCheckFirstTask";

        private const string CrmProgramTaskEntryPoint = "PushNotificationBGTask.NotifyCrmProgram";
        private const string CrmProgramTaskName = "LorneTor_CrmProgramTaskName";
        // BRIVERIA Hall notification 任務Class及Name
        private const string BRIVERIAHallTaskEntryPoint = "PushNotificationBGTask.NotifyBRIVERIAHallBGTask";
        private const string BRIVERIAHallTaskName = "BriveriaHallNotification";

        /// <summary>
        /// Registered with a PushNotificationTrigger rather than a timer, so it runs when a raw
        /// push notification arrives for the app.
        /// </summary>
        private const string WowPushNotificationHandleTaskEntryPoint = "GaltenoUserWowBackgroundTask.WowWakeBackgroundTask";
        private const string WowPushNotificationHandleTaskName = "GaltenoWowPushNotificationTask";

        /// <summary>
        /// Has no fixed trigger; AddUpdateMsgCenterTask takes the trigger from its caller.
        /// </summary>
        private const string UpdateMsgCenterTaskEntryPoint = "PushNotificationBGTask.UpdateMsgCenterBGTask";
        private const string UpdateMsgCenterTaskName = "LorneTor_UpdateMsgCenterBGTask";

        #region Galteno background task
        /// <summary>
        /// Registered by AddTimerTriggerBackgroundTask with a 15- or 60-minute repeating trigger
        /// and removed by RemoveGenerBackgroundTask.
        /// </summary>
        private const string TimerTriggerBackgroundTaskEntryPoint = "ALU_BackgroundTask.TimeTriggerBackgroundTask";
        private const string TimerTriggerBackgroundTaskName = "TimerTriggerStartPeriodically";

        /// <summary>
        /// Registered by AddTimerTriggerForRelayBackgroundTask to repeat once a day.
        /// </summary>
        private const string TimerTriggerUpdateWNSForRelayEntryPoint = "UpdateWNSPushIdBGForRelayTask.UpdateWNSPushIdBGForRelayTask";
        private const string TimerTriggerUpdateWNSForRelayTaskName = "TimerTriggerUpdateWNSPushIdBGForRelay";

        private const string GaltenoBackgroundTaskEntryPoint = "GaltenoBackgroundTask.GaltenoRebootBackgroundTask";
        private const string GaltenoBackgroundTaskName = "GaltenoRebootBackgroundTask";

        private const string GaltenoBackgroundTimerTaskEntryPoint = "GaltenoBackgroundTask.GaltenoTimerBackgroundTask";
        private const string GaltenoBackgroundTimerTaskName = "GaltenoTimerBackgroundTask";

        private const string GaltenoUserAwayBackgroundTaskEntryPoint = "GaltenoUserWowBackgroundTask.GaltenoUserAwayBackgroundTask";
        private const string GaltenoUserAwayBackgroundTaskName = "GaltenoUserAwayBackgroundTask";

        private const string GaltenoUserPresentBackgroundTaskEntryPoint = "GaltenoUserWowBackgroundTask.GaltenoUserPresentBackgroundTask";
        private const string GaltenoUserPresentBackgroundTaskName = "GaltenoUserPresentBackgroundTask";

        #endregion

        // 與伺服器端的PushId比較的時間頻率為10天一次。
        private const uint TenDays = (14400); // 10 days
        // 保修通知一：目前時間距離保固結束時間小於48小時，則為保固剩餘48小時
        private const int FORTY_EIGHT_HOURS = 2880;
        // 保修通知二：目前時間距離保固結束時間小於7天，則為保固剩餘7天
        private const int SEVEN_DAYS = 7 * 24 * 60;
        // 促銷資訊：目前時間距離促銷結束時間小於14天，則為最後14天
        private const int FOURTEEN_DAYS = 14 * 24 * 60;
        // 春節檔促銷資訊：
        private const int FIFTEEN_DAYS = 15 * 24 * 60;

        /// <summary>
        /// 30 days in minutes, 30*24*60 = 43200, the same unit TimeTrigger takes for the constants
        /// above.
        /// </summary>
        private const int ONE_MONTHS = 30 * 24 * 60;

        // 這個是與伺服器通訊的時間頻率，暫定與PushId時間頻率為10天相同。
        private static IBackgroundTrigger UpdatePushIdTaskTrigger = new TimeTrigger(TenDays, false);

        /// <summary>
        /// Each call cancels and drops any existing registration of the push task and registers it
        /// again with a new PushNotificationTrigger.
        /// </summary>
        public void AddWowNotificationTriggerTask()
        {
            try
            {
                AddBackgroundTask(WowPushNotificationHandleTaskName, new PushNotificationTrigger());
            }
            catch (Exception e)
            {
                // Catches failures from constructing the trigger, since AddBackgroundTask handles
                // its own errors internally.
                FileLogger3.WriteExceptionLog(FileLogger3.Module_Api3, e, "AddWowNotificationTriggerTask");
            }
        }
        /// <summary>
        /// Registers a one-shot task that fires once after about 2880 minutes (48 hours) and only
        /// while Internet is available. An existing registration is replaced, so calling again
        /// restarts the wait.
        /// </summary>
        public void AddWarrantyNotifyFortyEightHoursTask()
        {
            AddBackgroundTaskWithCondition(WarrantyNotifyFortyEightHoursTaskName, new TimeTrigger(FORTY_EIGHT_HOURS, true), new SystemCondition(SystemConditionType.InternetAvailable));
        }

        /// <summary>
        /// Removes only the first registration with this name; RemoveAllTask clears every
        /// duplicate.
        /// </summary>
        public void RemoveWarrantyNotifyFortyEightHoursTask()
        {
            UnregBackgroundTask(WarrantyNotifyFortyEightHoursTaskName);
        }

        /// <summary>
        /// One-shot after SEVEN_DAYS, 7*24*60 = 10080 minutes, with Internet required; a repeat
        /// call replaces the pending registration and restarts the wait.
        /// </summary>
        public void AddWarrantyNotifySevenDaysTask()
        {
            AddBackgroundTaskWithCondition(WarrantyNotifySevenDaysTaskName, new TimeTrigger(SEVEN_DAYS, true), new SystemCondition(SystemConditionType.InternetAvailable));
        }

        /// <summary>
        /// UnregBackgroundTask removes only the first registration it finds with a name, so this
        /// calls it repeatedly, one registration per pass, until none with the name remains.
        /// </summary>
        public void RemoveAllTask(string taskName)
        {
            try
            {
                while (true)
                {
                    // The loop ends as soon as Any finds no entry with a non-null value whose Name
                    // matches.
                    if (BackgroundTaskRegistration.AllTasks.Any(t => t.Value != null && t.Value.Name == taskName) == false)
                        break;

                    UnregBackgroundTask(taskName);
                }
            }
            catch (Exception e)
            {
                // An exception from the lookup or the removal ends the loop here and is only
                // logged.
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "RemoveAllTask");
            }
        }

        public void RemoveWarrantyNotifySevenDaysTask()
        {
            UnregBackgroundTask(WarrantyNotifySevenDaysTaskName);
        }

        /// <summary>
        /// Repeating trigger every SEVEN_DAYS (10080 minutes) with no system condition; any
        /// existing registration is replaced.
        /// </summary>
        public void AddWarrantyNotifyTwoMonthsTask()
        {
            AddBackgroundTask(WarrantyNotifyTwoMonthsTaskName, new TimeTrigger(SEVEN_DAYS, false));
        }

        public void RemoveWarrantyNotifyTwoMonthsTask()
        {
            UnregBackgroundTask(WarrantyNotifyTwoMonthsTaskName);
        }

        /// <summary>
        /// The period is in minutes and repeats. An existing registration is replaced, so calling
        /// again with another period changes the interval and restarts it.
        /// </summary>
        public void AddWarrantyNotifyPromorionCNYTask(uint period)
        {
            AddBackgroundTaskWithCondition(WarrantyNotifyPromorionCNYTaskName, new TimeTrigger(period, false), new SystemCondition(SystemConditionType.InternetAvailable));
        }
        /// <summary>
        /// Unlike AddWarrantyNotifyPromorionCNYTask, this keeps an existing registration unchanged,
        /// so the period only applies when none exists. The default is 24*60 = 1440 minutes, once a
        /// day.
        /// </summary>
        public void CheckAndAddPromorionCNYTask(uint period=(24*60))
        {
            CheckAndAddBackgroundTaskWithCondition(WarrantyNotifyPromorionCNYTaskName, new TimeTrigger(period, false), new SystemCondition(SystemConditionType.InternetAvailable));
        }
        public void CheckAndAddChristmasTask()
        {
            // Keeps any existing registration, otherwise registers one that repeats every 5 days (7200 minutes).
            CheckAndAddBackgroundTaskWithCondition(WarrantyNotifyChristmasTaskName, new TimeTrigger(5*24*60, false), null);
        }
        /// <summary>
        /// The default period is 14*24*60 = 20160 minutes (14 days), and Internet is required. An
        /// existing registration keeps its old trigger, so a different period takes effect only
        /// after RemoveWin11UpgradeCheckTask.
        /// </summary>
        public void CheckAndAddWin11UpgradeCheckTask(uint period = (14 * 24 * 60))
        {
            CheckAndAddBackgroundTaskWithCondition(Win11UpgradeCheckTaskName, new TimeTrigger(period, false), new SystemCondition(SystemConditionType.InternetAvailable));
        }

        /// <summary>
        /// One-shot run about 15 minutes after registration, Internet required, using the same
        /// entry point as the repeating CNY task. A repeat call restarts the 15 minutes.
        /// </summary>
        public void AddWarrantyNotifyFirstPromorionCNYTask()
        {
            AddBackgroundTaskWithCondition(WarrantyNotifyFirstPromorionCNYTaskName, new TimeTrigger(15, true), new SystemCondition(SystemConditionType.InternetAvailable));
        }

        /// <summary>
        /// Removes the repeating CNY task only; the first-run task has its own name and is removed
        /// by RemoveWarrantyFirstNotifyPromorionCNYTask.
        /// </summary>
        public void RemoveWarrantyNotifyPromorionCNYTask()
        {
            UnregBackgroundTask(WarrantyNotifyPromorionCNYTaskName);
        }

        public void RemoveWarrantyChristmasTask()
        {
            UnregBackgroundTask(WarrantyNotifyChristmasTaskName);
        }


        /// <summary>
        /// Removes the repeating check only; the one-shot first-run task is removed by
        /// RemoveWin11UpgradeCheckFirstTask.
        /// </summary>
        public void RemoveWin11UpgradeCheckTask()
        {
            UnregBackgroundTask(Win11UpgradeCheckTaskName);
        }

        public void RemoveWarrantyFirstNotifyPromorionCNYTask()
        {
            UnregBackgroundTask(WarrantyNotifyFirstPromorionCNYTaskName);
        }

        /// <summary>
        /// One-shot about 15 minutes after registration with Internet required. It replaces an
        /// earlier first-run registration of the same name.
        /// </summary>
        public void AddWin11UpgradeCheckFirstTask()
        {
            AddBackgroundTaskWithCondition(Win11UpgradeCheckFirstTaskName, new TimeTrigger(15, true), new SystemCondition(SystemConditionType.InternetAvailable));
        }

        public void RemoveWin11UpgradeCheckFirstTask()
        {
            UnregBackgroundTask(Win11UpgradeCheckFirstTaskName);
        }

        /// <summary>
        /// Repeats every 21600 minutes (15 days) with no system condition, and replaces any
        /// existing registration.
        /// </summary>
        public void AddCrmProgramTask()
        {
            AddBackgroundTask(CrmProgramTaskName, new TimeTrigger(21600, false));
        }
        public void RemoveCrmProgramTask()
        {
            UnregBackgroundTask(CrmProgramTaskName);
        }

        /// <summary>
        /// One-shot about 60 minutes after registration, with no condition; calling again restarts
        /// the hour.
        /// </summary>
        public void AddBRIVERIAHallTask()
        {
            AddBackgroundTask(BRIVERIAHallTaskName, new TimeTrigger(1 * 60, true));
        }

        /// <summary>
        /// Accepts any trigger type and registers it without a condition, replacing any
        /// registration of the name.
        /// </summary>
        public void AddUpdateMsgCenterTask(IBackgroundTrigger trigger)
        {
            AddBackgroundTask(UpdateMsgCenterTaskName, trigger);
        }

        /// <summary>
        /// Repeats every 60*24 = 1440 minutes (once a day), with no condition, replacing any
        /// existing registration.
        /// </summary>
        public void AddTimerTriggerForRelayBackgroundTask()
        {
            AddBackgroundTask(TimerTriggerUpdateWNSForRelayTaskName, new TimeTrigger(60*24, false));
        }

        /// <summary>
        /// The live-update timer task: every 60 minutes, or 15 when a debug file is in the local folder.
        /// </summary>
        public async void AddTimerTriggerBackgroundTask()
        {
            // Being async void, the method returns to its caller at this first await, and the
            // registration happens only after both file lookups finish.
            var f = await ApplicationData.Current.LocalFolder.TryGetItemAsync("debug.txt");
            var f2 = await ApplicationData.Current.LocalFolder.TryGetItemAsync("debug2018.txt");
            // If either debug file exists the interval is 15 minutes, otherwise 60. For example,
            // only "debug2018.txt" present still gives 15.
            uint minutes = (f != null || f2 != null) ? 15u : 60u;
            // The SessionConnected condition holds runs until a user session is connected.
            // Replacing the existing registration applies the newly chosen interval.
            AddBackgroundTaskWithCondition(TimerTriggerBackgroundTaskName, new TimeTrigger(minutes, false), new SystemCondition(SystemConditionType.SessionConnected));
        }

        /// <summary>Removes the live-update timer task registered by an earlier start.</summary>
        public void RemoveGenerBackgroundTask()
        {
            UnregBackgroundTask(TimerTriggerBackgroundTaskName);
        }

        /// <summary>
        /// Builds and registers one task without conditions; it does not check for an existing
        /// registration, which its callers do first. For an unknown name, the exception from
        /// FindTaskNameTaskEntryPoint is caught below, so nothing is registered and only the logs
        /// show it.
        /// </summary>
        private void RegBackgroundTask(String taskName, IBackgroundTrigger trigger)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "RegBackgroundTask");
            try
            {
                // result[0] is the task name, result[1] the entry-point class.
                string[] task = FindTaskNameTaskEntryPoint(taskName);

                if (task != null)
                {

                    BackgroundTaskBuilder builder = new BackgroundTaskBuilder();
                    builder.Name = task[0];
                    builder.TaskEntryPoint = task[1];
                    builder.SetTrigger(trigger);

                    // Register is the step that adds the task to AllTasks; the builder settings
                    // before it have no effect on the system until this call.
                    builder.Register();
                    MetroEventSource.Log.FunctionInner(className, "RegBackgroundTask " + taskName, "RegBackgroundTask");

                    FileLogger3.WriteLog(FileLogger3.Module_Api3, "Add background task " + taskName);
                }
            }
            catch (Exception e)
            {
                FileLogger3.WriteApiExceptionLog(e, "Exception", "RegBackgroundTask", 321);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "RegBackgroundTask");
            }
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "RegBackgroundTask");
        }

        /// <summary>
        /// Same as RegBackgroundTask plus one system condition.
        /// CheckAndAddBackgroundTaskWithCondition sends a null condition to RegBackgroundTask
        /// instead of here.
        /// </summary>
        private void RegBackgroundTaskWithCondition(String taskName, IBackgroundTrigger trigger, IBackgroundCondition condition)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "RegBackgroundTaskWithCondition");
            try
            {
                MetroEventSource.Log.FunctionInner(className, "RegBackgroundTaskWithCondition " + taskName, "RegBackgroundTaskWithCondition");
                string[] task = FindTaskNameTaskEntryPoint(taskName);

                if (task != null)
                {

                    BackgroundTaskBuilder builder = new BackgroundTaskBuilder();
                    builder.Name = task[0];
                    builder.TaskEntryPoint = task[1];
                    // With a condition added, a trigger firing starts the task only when the
                    // condition also holds.
                    builder.AddCondition(condition);
                    builder.SetTrigger(trigger);

                    builder.Register();
                    MetroEventSource.Log.FunctionInner(className, "RegBackgroundTask " + taskName, "RegBackgroundTaskWithCondition");

                    FileLogger3.WriteLog(FileLogger3.Module_Api3, "Add background task " + taskName);
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "RegBackgroundTaskWithCondition");
            }
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "RegBackgroundTaskWithCondition");
        }


        /// <summary>
        /// Maps a task name to a two-element array of {name, entry point}, where the returned name
        /// equals the one passed in. An unknown name logs an event and throws a plain Exception,
        /// which the registration methods catch.
        /// </summary>
        private string[] FindTaskNameTaskEntryPoint(string taskName)
        {
            string[] result = new string[2];

            switch (taskName)
            {
                case WarrantyNotifyFortyEightHoursTaskName:
                    result[0] = WarrantyNotifyFortyEightHoursTaskName;
                    result[1] = WarrantyNotifyFortyEightHoursTaskEntryPoint;
                    return result;
                case WarrantyNotifySevenDaysTaskName:
                    result[0] = WarrantyNotifySevenDaysTaskName;
                    result[1] = WarrantyNotifySevenDaysTaskEntryPoint;
                    return result;
                case WarrantyNotifyTwoMonthsTaskName:
                    result[0] = WarrantyNotifyTwoMonthsTaskName;
                    result[1] = WarrantyNotifyTwoMonthsTaskEntryPoint;
                    return result;
                case WarrantyNotifyPromorionCNYTaskName:
                    result[0] = WarrantyNotifyPromorionCNYTaskName;
                    result[1] = WarrantyNotifyPromorionCNYTaskEntryPoint;
                    return result;
                case WarrantyNotifyFirstPromorionCNYTaskName:
                    result[0] = WarrantyNotifyFirstPromorionCNYTaskName;
                    result[1] = WarrantyNotifyPromorionCNYTaskEntryPoint;
                    return result;
                case WarrantyNotifyChristmasTaskName:
                    result[0] = WarrantyNotifyChristmasTaskName;
                    result[1] = WarrantyNotifyChristmasTaskEntryPoint;
                    return result;
                case Win11UpgradeCheckTaskName:
                    result[0] = Win11UpgradeCheckTaskName;
                    result[1] = Win11UpgradeCheck_TaskEntryPoint;
                    return result;
                case Win11UpgradeCheckFirstTaskName:
                    result[0] = Win11UpgradeCheckFirstTaskName;
                    result[1] = Win11UpgradeCheck_TaskEntryPoint;
                    return result;
                case CrmProgramTaskName:
                    result[0] = CrmProgramTaskName;
                    result[1] = CrmProgramTaskEntryPoint;
                    return result;
                case BRIVERIAHallTaskName:
                    result[0] = BRIVERIAHallTaskName;
                    result[1] = BRIVERIAHallTaskEntryPoint;
                    return result;
                case WowPushNotificationHandleTaskName:
                    result[0] = WowPushNotificationHandleTaskName;
                    result[1] = WowPushNotificationHandleTaskEntryPoint;
                    return result;
                case TimerTriggerBackgroundTaskName:
                    result[0] = TimerTriggerBackgroundTaskName;
                    result[1] = TimerTriggerBackgroundTaskEntryPoint;
                    return result;
                case TimerTriggerUpdateWNSForRelayTaskName:
                    result[0] = TimerTriggerUpdateWNSForRelayTaskName;
                    result[1] = TimerTriggerUpdateWNSForRelayEntryPoint;
                    return result;
                case UpdateMsgCenterTaskName:
                    result[0] = UpdateMsgCenterTaskName;
                    result[1] = UpdateMsgCenterTaskEntryPoint;
                    return result;
                case GaltenoBackgroundTaskName:
                    result[0] = GaltenoBackgroundTaskName;
                    result[1] = GaltenoBackgroundTaskEntryPoint;
                    return result;
                case GaltenoBackgroundTimerTaskName:
                    result[0] = GaltenoBackgroundTimerTaskName;
                    result[1] = GaltenoBackgroundTimerTaskEntryPoint;
                    return result;
                case GaltenoUserAwayBackgroundTaskName:
                    result[0] = GaltenoUserAwayBackgroundTaskName;
                    result[1] = GaltenoUserAwayBackgroundTaskEntryPoint;
                    return result;
                case GaltenoUserPresentBackgroundTaskName:
                    result[0] = GaltenoUserPresentBackgroundTaskName;
                    result[1] = GaltenoUserPresentBackgroundTaskEntryPoint;
                    return result;
                default:
                    // Nothing is returned for unknown names; the throw below stops the caller
                    // before any builder is created.
                    MetroEventSource.Log.FunctionException(className, "throw an Exception", "", "FindTaskNameTaskEntryPoint");
                    throw new Exception();
            }
        }

        /// <summary>
        /// Replace semantics: if a registration with the name exists, it is unregistered through
        /// UnregBackgroundTask, cancelling a running instance, before a new one is registered with
        /// the given trigger.
        /// </summary>
        private void AddBackgroundTask(String taskName, IBackgroundTrigger trigger)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "AddBackgroundTask");
            try
            {
                // Registrations with a null value are skipped in the name check.
                if (BackgroundTaskRegistration.AllTasks.Any(t => t.Value != null && t.Value.Name == taskName))
                {
                    FileLogger3.WriteLog(FileLogger3.Module_Api3, "Remove background task " + taskName);
                    UnregBackgroundTask(taskName);
                }
                RegBackgroundTask(taskName, trigger);
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "AddBackgroundTask");
            }
        }

        /// <summary>
        /// Same replace-then-register order as AddBackgroundTask, ending in a registration that
        /// carries the given condition.
        /// </summary>
        private void AddBackgroundTaskWithCondition(String taskName, IBackgroundTrigger trigger, IBackgroundCondition condition)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "AddBackgroundTaskWithCondition");
            try
            {
                if (BackgroundTaskRegistration.AllTasks.Any(t => t.Value != null && t.Value.Name == taskName))
                {
                    FileLogger3.WriteLog(FileLogger3.Module_Api3, "Remove background task " + taskName);
                    UnregBackgroundTask(taskName);
                }
                RegBackgroundTaskWithCondition(taskName, trigger, condition);
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "AddBackgroundTaskWithCondition");
            }
        }

        /// <summary>
        /// Registers only when no registration with the name exists, otherwise it leaves the old
        /// one and its trigger untouched. A null condition selects the unconditioned path.
        /// </summary>
        private void CheckAndAddBackgroundTaskWithCondition(String taskName, IBackgroundTrigger trigger, IBackgroundCondition condition)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "CheckAndAddBackgroundTaskWithCondition");
            try
            {
                if (!BackgroundTaskRegistration.AllTasks.Any(t => t.Value != null && t.Value.Name == taskName))
                {
                    FileLogger3.WriteLog(FileLogger3.Module_Api3, "Add background task " + taskName);
                    if (condition != null)
                    {
                        RegBackgroundTaskWithCondition(taskName, trigger, condition);
                    }
                    else
                    {
                        RegBackgroundTask(taskName, trigger);
                    }
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "CheckAndAddBackgroundTaskWithCondition");
            }
        }

        /// <summary>
        /// Finds the first registration with the name through GetRegisteredTask and unregisters it;
        /// when no registration has the name, it does nothing.
        /// </summary>
        public void UnregBackgroundTask(String taskName)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "UnregBackgroundTask");
            try
            {
                IBackgroundTaskRegistration task = GetRegisteredTask(taskName);
                if (task != null)
                {
                    task.Unregister(true); // true =Cancel a running background task.
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "UnregBackgroundTask");
            }
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "UnregBackgroundTask");
        }

        /// <summary>
        /// Unregisters every registration whose name matches in a single pass over AllTasks, unlike
        /// UnregBackgroundTask, which stops at the first match.
        /// </summary>
        public void UnregAllBackgroundTask(String taskName)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "UnregAllBackgroundTask");
            try
            {
                foreach (var task in BackgroundTaskRegistration.AllTasks.Values)
                {
                    if (task.Name == taskName)
                    {
                        task.Unregister(true);
                    }
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "UnregAllBackgroundTask");
            }
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "UnregAllBackgroundTask");
        }

        /// <summary>
        /// Linear search that returns the first registration whose Name matches, or null when none
        /// does.
        /// </summary>
        private IBackgroundTaskRegistration GetRegisteredTask(String taskName)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetRegisteredTask");
            foreach (var cur in BackgroundTaskRegistration.AllTasks.Values)
            {
                if (cur.Name == taskName)
                {
                    return cur;
                }
            }
            return null;
        }

    }
}
