/*
 * Builds a toast with a title, a text line, a snooze selection list and two background-activated
 * buttons from properties the caller sets beforehand, then schedules it to appear a given number
 * of seconds from now. The list title and its three labels come from LanguageManager, while button
 * text and arguments come from the LeftButton and RightButton properties. Any exception is
 * swallowed, so the caller cannot tell whether scheduling happened.
 */
using System;
using System.Resources;
using System.Reflection;
using System.Security;
using Windows.Data.Xml.Dom;
using Windows.UI.Notifications;

namespace LiveUpdateToastEXE.BackgroundTask
{
    /// <summary>
    /// 通知會跳出Combobox
    /// </summary>
    public class NotificationHelper
    {

        public string Title { get; set; }
        public string Content { get; set; }
        public string LeftButton { get; set; }
        public string LeftButtonParam { get; set; }
        public string RightButton { get; set; }
        public string RightButtonParam { get; set; }

        public void SendComboboxNotification(int scheduleTime)
        {

            try
            {
                // The selection ids 10, 60 and 240 are what the right button reports through
                // hint-inputId, with 10 preselected; the left button carries no input.
                string RemindMeIn_bg = LanguageManager.Instance.GetStringByCurrentCulture("RemindMeIn_bg");
                string uid_10Minutes_Content = LanguageManager.Instance.GetStringByCurrentCulture("uid_10Minutes.Content");
                string uid_1hour = LanguageManager.Instance.GetStringByCurrentCulture("uid_1hour.Content");
                string uid_4hour = LanguageManager.Instance.GetStringByCurrentCulture("uid_4hour.Content");


                // The text of the <input title> element should be displayed above the selection list.
                string toastXmlString = $@"<toast launch=""ALU_toast_taldeno""><visual><binding template=""ToastText04""><text id=""1"">{SecurityElement.Escape(Title)}</text><text id=""2"">{SecurityElement.Escape(Content)}</text></binding></visual><actions><input id=""snoozeTime"" type=""selection"" defaultInput=""10"" title=""{RemindMeIn_bg}""><selection id=""10"" content=""{uid_10Minutes_Content}"" /><selection id=""60"" content=""{uid_1hour}"" /><selection id=""240"" content=""{uid_4hour}"" /></input><action content=""{SecurityElement.Escape(LeftButton)}"" arguments=""{SecurityElement.Escape(LeftButtonParam)}"" activationType=""background"" /><action content=""{SecurityElement.Escape(RightButton)}"" arguments=""{SecurityElement.Escape(RightButtonParam)}"" hint-inputId=""snoozeTime"" activationType=""background"" /></actions><audio src=""ms-winsoundevent:Notification.Reminder""/></toast>";

                var doc = new XmlDocument();
                doc.LoadXml(toastXmlString);

                // Create the toast
                var scheduledToast = new ScheduledToastNotification(doc, DateTime.Now.AddSeconds(scheduleTime));

                // The tag ties this toast to LeftButtonParam, and the History.Remove below clears
                // a displayed toast with the same tag, so sending again with the same parameter
                // replaces the earlier one in the notification list.
                scheduledToast.Tag = "ALU_" + LeftButtonParam;
                Random rnd = new Random();
                // Next excludes its upper bound, so the Id is a four-digit string from 1000 to
                // 9999.
                var scheduledToastId = rnd.Next(1000, 10000).ToString();
                scheduledToast.Id = scheduledToastId;
                ToastNotificationManager.History.Remove(scheduledToast.Tag);

                // Show/Snooze the toast
                var notifier = ToastNotificationManager.CreateToastNotifier();
                notifier.AddToSchedule(scheduledToast);
            }
            catch (Exception ex)
            { }
        }
    }
}
