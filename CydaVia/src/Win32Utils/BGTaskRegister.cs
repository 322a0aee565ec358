/*
 * Registers the app's background tasks through BackgroundTaskManager. ResetPromotionTask adds the
 * recurring promotion task, plus the first-promotion task the first time it runs.
 * InitBackgroundTask adds two other trigger tasks.
 */
using CydaVia;
using System.Windows;
using Windows.ApplicationModel.Background;

namespace Win32Utils
{
    public static class BGTaskRegister
    {
        public static void ResetPromotionTask()
        {
            BackgroundTaskManager BackgroundTask = new BackgroundTaskManager();
            uint interval = 43200;
            if (CydaVia.Params.CountryParams.RegionCode.Current == "zh-Hans-CN")
            {
                // 7 * 24 * 60 = 10080, used in place of 43200 when the current region code is
                // zh-Hans-CN.
                interval = 7 * 24 * 60; // promotion every 7 day
            }

            BackgroundTask.AddWarrantyNotifyPromorionCNYTask(interval);
            // The FirstPromorionCNY setting records that the first-promotion task was added, so
            // later calls skip adding it again.
            if (!Windows.Storage.ApplicationData.Current.LocalSettings.Values.ContainsKey("FirstPromorionCNY"))
            {
                BackgroundTask.AddWarrantyNotifyFirstPromorionCNYTask();
                Windows.Storage.ApplicationData.Current.LocalSettings.Values["FirstPromorionCNY"] = "start";
            }
        }

        public static void InitBackgroundTask()
        {
            BackgroundTaskManager BackgroundTask = new BackgroundTaskManager();
            BackgroundTask.AddWowNotificationTriggerTask();
            BackgroundTask.AddTimerTriggerForRelayBackgroundTask();
        }
    }
}
