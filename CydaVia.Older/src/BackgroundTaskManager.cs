/*
 * Registers and removes the app's Windows background tasks. Each public Add method picks a
 * trigger, and sometimes a system condition, and passes a task name to AddBackgroundTask or
 * AddBackgroundTaskWithCondition. Those first drop any existing registration with that name
 * through UnregBackgroundTask, then call the matching Reg method. The Reg methods resolve the name
 * to its entry point through FindTaskNameTaskEntryPoint and register it with
 * BackgroundTaskBuilder. Failures are logged through MetroEventSource and swallowed, so callers
 * get no signal when a registration fails. The seven-day warranty reminder also keeps its start
 * time in local app settings, so its countdown carries over when it is registered again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.ApplicationModel.Background;
using Windows.Storage;

#nullable enable

namespace CydaVia
{
    /// <summary>
    /// Holds no instance state; every registration lives in the system's
    /// BackgroundTaskRegistration.AllTasks, so separate instances of this class act on the same set
    /// of tasks.
    /// </summary>
    public sealed class BackgroundTaskManager
    {
        /// <summary>
        /// Passed as the source name on every log call in this class.
        /// </summary>
        private const string className = nameof(BackgroundTaskManager);
        /// <summary>
        /// Each task name below is paired with an entry point class only through
        /// FindTaskNameTaskEntryPoint; a name without a case there cannot be registered.
        /// </summary>
        private const string UpdateMsgCenterTaskEntryPoint = "PushNotificationBGTask.UpdateMsgCenterBGTask";
        private const string UpdateMsgCenterTaskName = "LorneTor_UpdateMsgCenterBGTask";
        private const string UpdatePusheIdTaskEntryPoint = "PushNotificationBGTask.UpdateWMSPushIdBGTask";
        private const string UpdatePushIdTaskName = "LorneTor_UpdatePushIdBGTask";
        private const string WarrantyNotifySevenDaysTaskEntryPoint = "PushNotificationBGTask.NotifyExtendWarrantySevenDayBGTask";
        private const string WarrantyNotifySevenDaysTaskName = "LorneTor_NotifyExtendWarrantyNotifySevenDays";
        private const string WarrantyNotifyTwoMonthsTaskEntryPoint = "PushNotificationBGTask.NotifyExtendWarrantyTwoMonthBGTask";
        private const string WarrantyNotifyTwoMonthsTaskName = "LorneTor_NotifyExtendWarrantyTwoMonths";
        private const string PushNotificationHandleBGTaskEntryPoint = "PushNotificationBGTask.PushNotificationHandleBGTask";
        private const string PushNotificationHandleBGTaskName = "LorneTor_PushNotificationHandleBGTask";
        private const string ToastNotificationClickedBGTaskEntryPoint = "PushNotificationBGTask.ToastNotificationClickedBGTask";
        private const string ToastNotificationClickedBGTaskName = "LorneTor_ToastNotificationClickedBGTask";
        private const string TimerTriggerBackgroundTaskEntryPoint = "ALU_BackgroundTask.TimeTriggerBackgroundTask";
        private const string TimerTriggerBackgroundTaskName = "TimerTriggerStartPeriodically";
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
        /// <summary>
        /// One trigger instance is shared by every AddUpdatePushIdTask call; 14400 minutes is 10
        /// days (14400 / 1440), and oneShot false makes it repeat.
        /// </summary>
        private static IBackgroundTrigger UpdatePushIdTaskTrigger = new TimeTrigger(14400, false);
        private const uint TenDays = 14400;
        /// <summary>
        /// Runs the task when the user acts on a toast notification; calling this again replaces
        /// the earlier registration.
        /// </summary>
        public void AddToastNotificationClickedBGTask()
        {
            AddBackgroundTask(ToastNotificationClickedBGTaskName, new ToastNotificationActionTrigger());
        }
        /// <summary>
        /// Runs the push handling task when a raw push notification arrives for the app.
        /// </summary>
        public void AddNotificationToastTriggerTask()
        {
            AddBackgroundTask(PushNotificationHandleBGTaskName, new PushNotificationTrigger());
        }
        /// <summary>
        /// The caller supplies the trigger, so this task's schedule is decided outside this class.
        /// </summary>
        public void AddUpdateMsgCenterTask(IBackgroundTrigger trigger)
        {
            AddBackgroundTask(UpdateMsgCenterTaskName, trigger);
        }
        public void AddUpdatePushIdTask()
        {
            AddBackgroundTask(UpdatePushIdTaskName, UpdatePushIdTaskTrigger);
        }
        /// <summary>
        /// 7 * 24 * 60 = 10080 minutes, the unit TimeTrigger takes for its freshness time.
        /// </summary>
        private const int SEVEN_DAYS = 7 * 24 * 60;
        /// <summary>
        /// Registers a full seven-day one-shot each call, ignoring any stored start time, and needs
        /// internet access to run.
        /// </summary>
        public void AddWarrantyNotifySevenDaysTask_old()
        {
            AddBackgroundTaskWithCondition(WarrantyNotifySevenDaysTaskName, new TimeTrigger(SEVEN_DAYS, true), new SystemCondition(SystemConditionType.InternetAvailable));
        }
        /// <summary>
        /// Schedules the one-shot seven-day warranty reminder so that repeated calls keep counting
        /// from the first registration instead of restarting the week. The first call stores
        /// RegisterSevenDay = true and the start time. Later calls subtract the elapsed minutes
        /// from 10080, with 15 as the floor. If RegisterSevenDay is stored as false, nothing is
        /// registered.
        /// </summary>
        public void AddWarrantyNotifySevenDaysTask()
        {
            // These values live in local settings, so they persist on this device across launches.
            var roamingSettings = ApplicationData.Current.LocalSettings;
            
            const uint seven_day = SEVEN_DAYS;
            uint timespan = seven_day;
            bool timespanNotify = false;

            if (((IDictionary<string, object>)roamingSettings.Values).ContainsKey("RegisterSevenDay"))
            {
                // The stored value must be a bool; the cast throws otherwise, and nothing in this
                // method catches it.
                timespanNotify = (bool)(((IDictionary<string, object>)roamingSettings.Values)["RegisterSevenDay"]);
                if (timespanNotify)
                {
                    // When the flag exists without a timestamp, the else branch starts the
                    // countdown now and uses the full week.
                    if (((IDictionary<string, object>)roamingSettings.Values).ContainsKey("RegisterSevenDayTime"))
                    {
                        var dt_str = ((IDictionary<string, object>)roamingSettings.Values)["RegisterSevenDayTime"] as string;
                        // The timestamp is written with the sortable "s" format by the branches of
                        // this method, and DateTime.Parse reads it back as local time.
                        DateTime dt = DateTime.Parse(dt_str);
                        TimeSpan nSpan = DateTime.Now - dt;
                        // Example: registered three days ago, the elapsed time is 4320 minutes;
                        // 10065 < 4320 is false, so the trigger is set for 10080 - 4320 = 5760
                        // minutes. Once more than 10065 minutes have passed, the delay drops to
                        // 15, the smallest freshness time TimeTrigger accepts.
                        if (seven_day - 15 < (uint)nSpan.TotalMinutes)//if RegisterSevenDay exists and data less than 15
                        {
                            timespan = 15; //unit minute
                        }
                        else
                        {
                            timespan = seven_day - (uint)nSpan.TotalMinutes;// if RegisterSevenDay exists and data > 15
                        }
                    }
                    else
                    {
                        ((IDictionary<string, object>)roamingSettings.Values)["RegisterSevenDayTime"] = DateTime.Now.ToString("s");
                        timespan = seven_day;
                    }
                }
            }
            else
            {
                // On the very first call, marks the reminder as wanted, records now as the start
                // and schedules the full 10080 minutes.
                timespanNotify = true;
                ((IDictionary<string, object>)roamingSettings.Values)["RegisterSevenDay"] = timespanNotify;
                ((IDictionary<string, object>)roamingSettings.Values)["RegisterSevenDayTime"] = DateTime.Now.ToString("s");
                timespan = seven_day;
            }

            // Reached with false only when a stored flag says so.
            if (timespanNotify == false)
                return;

            // Going through AddBackgroundTaskWithCondition replaces any earlier seven-day
            // registration, so the recomputed delay takes effect.
            AddBackgroundTaskWithCondition(WarrantyNotifySevenDaysTaskName, new TimeTrigger(timespan, true), new SystemCondition(SystemConditionType.InternetAvailable));
        }

        /// <summary>
        /// Uses the same task name and internet condition but fires once after 15 minutes, so it
        /// also replaces the real seven-day registration.
        /// </summary>
        public void AddWarrantyNotifySevenDaysTaskForDebug()
        {
            AddBackgroundTaskWithCondition(WarrantyNotifySevenDaysTaskName, new TimeTrigger(15, true), new SystemCondition(SystemConditionType.InternetAvailable));
        }

        /// <summary>
        /// Only unregisters; the RegisterSevenDay flag and start time stay in settings, so a later
        /// AddWarrantyNotifySevenDaysTask resumes the old countdown.
        /// </summary>
        public void RemoveWarrantyNotifySevenDaysTask()
        {
            UnregBackgroundTask(WarrantyNotifySevenDaysTaskName);
        }
        private const int ONE_MONTHS = 30 * 24 * 60;
        /// <summary>
        /// The trigger repeats every 15 minutes (oneShot false) and the task runs only while
        /// internet is available.
        /// </summary>
        public void AddWarrantyNotifyTwoMonthsTask()
        {
            AddBackgroundTaskWithCondition(WarrantyNotifyTwoMonthsTaskName, new TimeTrigger(15, false), new SystemCondition(SystemConditionType.InternetAvailable));
        }
        public void RemoveWarrantyNotifyTwoMonthsTask()
        {
            UnregBackgroundTask(WarrantyNotifyTwoMonthsTaskName);
        }
        /// <summary>
        /// Being async void, callers cannot await it or catch exceptions from the file lookups, and
        /// registration happens only after both lookups finish. A debug.txt or debug2018.txt file
        /// in the local folder shortens the periodic interval from 60 to 15 minutes; both variants
        /// need a connected user session.
        /// </summary>
        public async void AddTimerTriggerBackgroundTask()
        {
            var f = await ApplicationData.Current.LocalFolder.TryGetItemAsync("debug.txt");
            var f2 = await ApplicationData.Current.LocalFolder.TryGetItemAsync("debug2018.txt");

            if (f != null || f2 != null)
            {
                AddBackgroundTaskWithCondition(TimerTriggerBackgroundTaskName, new TimeTrigger(15, false), new SystemCondition(SystemConditionType.SessionConnected));
            }
            else
            {
                AddBackgroundTaskWithCondition(TimerTriggerBackgroundTaskName, new TimeTrigger(60, false), new SystemCondition(SystemConditionType.SessionConnected));
            }
        }
        /// <summary>
        /// Fires when a user session connects; oneShot false keeps it registered for every later
        /// connection.
        /// </summary>
        public void AddGaltenoBackgroundTask()
        {
            AddBackgroundTask(GaltenoBackgroundTaskName, new SystemTrigger(SystemTriggerType.SessionConnected, false));
        }
        /// <summary>
        /// One-shot, so it fires once about 15 minutes after registration and must be added again
        /// to run again.
        /// </summary>
        public void AddGaltenoBackgroundTimerTask()
        {
            AddBackgroundTask(GaltenoBackgroundTimerTaskName, new TimeTrigger(15, true));
        }
        /// <summary>
        /// 1 * 24 * 60 = 1440 minutes, so this repeats daily.
        /// </summary>
        public void AddTimerTriggerForRelayBackgroundTask()
        {
            AddBackgroundTask(TimerTriggerUpdateWNSForRelayTaskName, new TimeTrigger(1 * 24 * 60, false));
        }
        
        /// <summary>
        /// Registers two separate tasks, one for UserAway and one for UserPresent; each replaces
        /// only its own earlier registration.
        /// </summary>
        public void AddGaltenoUserWowBackgroundTask()
        {
            AddBackgroundTask(GaltenoUserAwayBackgroundTaskName, new SystemTrigger(SystemTriggerType.UserAway, false));
            AddBackgroundTask(GaltenoUserPresentBackgroundTaskName, new SystemTrigger(SystemTriggerType.UserPresent, false));
        }
        /// <summary>
        /// Builds and registers a task with a trigger only. An unknown name makes
        /// FindTaskNameTaskEntryPoint throw, which lands in the catch below, so nothing is
        /// registered and only a log entry remains.
        /// </summary>
        private void RegBackgroundTask(string taskName, IBackgroundTrigger trigger)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In);

            try
            {
                string[] taskNameTemp;
                taskNameTemp = FindTaskNameTaskEntryPoint(taskName);

                if (taskNameTemp != null)
                {
                    var builder = new BackgroundTaskBuilder();
                    builder.Name = taskNameTemp[0];
                    builder.TaskEntryPoint = taskNameTemp[1];
                    builder.SetTrigger(trigger);
                    builder.Register();
                    MetroEventSource.Log.FunctionInner(className,"RegBackgroundTask " + taskName);
                }
            }
            catch (Exception exc)
            {
                MetroEventSource.Log.FunctionException(className, exc.Message, exc.StackTrace);
            }

            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out);
        }

        /// <summary>
        /// Works like RegBackgroundTask but attaches one system condition, so the task runs only
        /// when the trigger fires and the condition holds.
        /// </summary>
        private void RegBackgroundTaskWithCondition(string taskName, IBackgroundTrigger trigger, IBackgroundCondition condition)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In);

            try
            {
                MetroEventSource.Log.FunctionInner(className, "RegBackgroundTaskWithCondition " + taskName);
                string[] taskNameTemp;
                taskNameTemp = FindTaskNameTaskEntryPoint(taskName);
                if (taskNameTemp != null)
                {
                    var builder = new BackgroundTaskBuilder();
                    builder.Name = taskNameTemp[0];
                    builder.TaskEntryPoint = taskNameTemp[1];
                    builder.AddCondition(condition);
                    builder.SetTrigger(trigger);
                    builder.Register();
                    MetroEventSource.Log.FunctionInner(className, "RegBackgroundTask " + taskName);
                }
            }
            catch (Exception exc)
            {
                MetroEventSource.Log.FunctionException(className, exc.Message, exc.StackTrace);
            }
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out);
        }

        /// <summary>
        /// Maps a known task name to a two-element array: [0] is the registration name, always the
        /// input itself, and [1] is the entry point class. A new task needs a constant pair and a
        /// case here.
        /// </summary>
        private string[] FindTaskNameTaskEntryPoint(string taskName)
        {
            string[] returnString=new string[2];
            switch (taskName)
            {
                case UpdateMsgCenterTaskName:
                    returnString[0] = UpdateMsgCenterTaskName;
                    returnString[1] = UpdateMsgCenterTaskEntryPoint;
                    return returnString;
                case UpdatePushIdTaskName:
                    returnString[0] = UpdatePushIdTaskName;
                    returnString[1] = UpdatePusheIdTaskEntryPoint;
                    return returnString;
                case WarrantyNotifySevenDaysTaskName:
                    returnString[0] = WarrantyNotifySevenDaysTaskName;
                    returnString[1] = WarrantyNotifySevenDaysTaskEntryPoint;
                    return returnString;
                case WarrantyNotifyTwoMonthsTaskName:
                    returnString[0] = WarrantyNotifyTwoMonthsTaskName;
                    returnString[1] = WarrantyNotifyTwoMonthsTaskEntryPoint;
                    return returnString;
                case PushNotificationHandleBGTaskName:
                    returnString[0] = PushNotificationHandleBGTaskName;
                    returnString[1] = PushNotificationHandleBGTaskEntryPoint;
                    return returnString;
                case ToastNotificationClickedBGTaskName:
                    returnString[0] = ToastNotificationClickedBGTaskName;
                    returnString[1] = ToastNotificationClickedBGTaskEntryPoint;
                    return returnString;
                case TimerTriggerBackgroundTaskName:
                    returnString[0] = TimerTriggerBackgroundTaskName;
                    returnString[1] = TimerTriggerBackgroundTaskEntryPoint;
                    return returnString;
                case TimerTriggerUpdateWNSForRelayTaskName:
                    returnString[0] = TimerTriggerUpdateWNSForRelayTaskName;
                    returnString[1] = TimerTriggerUpdateWNSForRelayEntryPoint;
                    return returnString; 
                case GaltenoBackgroundTaskName:
                    returnString[0] = GaltenoBackgroundTaskName;
                    returnString[1] = GaltenoBackgroundTaskEntryPoint;
                    return returnString; 
                case GaltenoBackgroundTimerTaskName:
                    returnString[0] = GaltenoBackgroundTimerTaskName;
                    returnString[1] = GaltenoBackgroundTimerTaskEntryPoint;
                    return returnString;
                case GaltenoUserAwayBackgroundTaskName:
                    returnString[0] = GaltenoUserAwayBackgroundTaskName;
                    returnString[1] = GaltenoUserAwayBackgroundTaskEntryPoint;
                    return returnString; 
                case GaltenoUserPresentBackgroundTaskName:
                    returnString[0] = GaltenoUserPresentBackgroundTaskName;
                    returnString[1] = GaltenoUserPresentBackgroundTaskEntryPoint;
                    return returnString; 
                // An unknown name is logged and then throws a plain Exception, which both Reg
                // methods catch.
                default:
                    MetroEventSource.Log.FunctionException(className, "throw an Exception");
                    throw new Exception();
            }
        }

        /// <summary>
        /// Looks in AllTasks for a registration with the same name and removes it first, so calling
        /// an Add method twice leaves one registration with the latest trigger rather than two,
        /// since the system does not reject duplicate names.
        /// </summary>
        private void AddBackgroundTask(string taskName,IBackgroundTrigger trigger)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In);

            try
            {
                bool isSTaskAvailable =
                    BackgroundTaskRegistration.AllTasks.Any(t => t.Value?.Name == taskName);

                if (isSTaskAvailable)
                {
                    UnregBackgroundTask(taskName);
                }
                RegBackgroundTask(taskName,trigger);
            }
            catch (Exception exc)
            {
                MetroEventSource.Log.FunctionException(className, exc.Message, exc.StackTrace);
            }
        }

        /// <summary>
        /// Does the same as AddBackgroundTask, but on the conditioned registration path.
        /// </summary>
        private void AddBackgroundTaskWithCondition(string taskName, IBackgroundTrigger trigger, IBackgroundCondition condition)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In);

            try
            {
                bool isSTaskAvailable = BackgroundTaskRegistration.AllTasks.Any(t => t.Value?.Name == taskName);

                if (isSTaskAvailable)
                {
                    UnregBackgroundTask(taskName);
                }
                RegBackgroundTaskWithCondition(taskName, trigger, condition);
            }
            catch (Exception exc)
            {
                MetroEventSource.Log.FunctionException(className, exc.Message, exc.StackTrace);
            }
        }

        /// <summary>
        /// Unregisters background task.
        /// </summary>
        /// <param name="taskName">Background task name.</param>
        public void UnregBackgroundTask(string taskName)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In);
            try
            {
                // Removes only the first registration with this name; passing true to Unregister
                // also cancels an instance that is running now. A missing task makes this a silent
                // no-op.
                var task = GetRegisteredTask(taskName);
                task?.Unregister(true);
            }
            catch (Exception exc)
            {
                MetroEventSource.Log.FunctionException(className, exc.Message, exc.StackTrace);
               
            }
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out);
        }

        /// <summary>
        /// Get registered background task with the specified name.
        /// </summary>
        private IBackgroundTaskRegistration GetRegisteredTask(string taskName)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In);

            // Scans linearly by name and returns the first match, or null. It has no catch of its
            // own and relies on its callers' try blocks.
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
