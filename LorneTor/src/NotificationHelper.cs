/*
 * Builds Windows toast notifications and schedules, shows or cancels them. Callers set the six
 * text properties, then call SendComboboxNotification, which builds toast XML with a delay
 * selection box labelled through LiveUpdateResourceManager. It schedules the toast scheduleTime
 * seconds ahead under the tag "ALU_" plus the left button parameter. SendCloseEventToast shows a
 * one-line toast at once under a fixed tag. Both send methods first clear any delivered toast with
 * the same tag and log exceptions instead of throwing. RemovetScheduledToast cancels pending
 * scheduled toasts by tag and has no catch.
 */
using System;
using System.Security;
using Windows.Data.Xml.Dom;
using Windows.UI.Notifications;

namespace LorneTor
{
    public class NotificationHelper
    {
        public string Title { get; set; }
        public string Content { get; set; }
        public string LeftButton { get; set; }
        public string LeftButtonParam { get; set; }
        public string RightButton { get; set; }
        public string RightButtonParam { get; set; }

        string className = "NotificationHelper";
        public NotificationHelper() { }

        public void SendComboboxNotification(int scheduleTime)
        {
            string methodName = "SendComboboxNotification";
            try
            {
                // Constructing this may read the stored language and write shared language and
                // flow-direction state if none is set yet.
                LiveUpdateResourceManager LUResourceManager = new LiveUpdateResourceManager();

                var title = Title;
                var content = Content;
                var leftButton = LeftButton;
                var leftButtonParam = LeftButtonParam;
                var rightButton = RightButton;
                var rightButtonParam = RightButtonParam;

                // Basic toast XML
                string toastXmlString =
                        $@"<toast launch=""ALU_toast_taldeno"">
                    <visual>
                    <binding template=""ToastText04"">
                      <text id=""1"">{SecurityElement.Escape(title)}</text>
                      <text id=""2"">{SecurityElement.Escape(content)}</text>
                    </binding>
                  </visual>
                  <actions>  
                    <input id=""snoozeTime"" type=""selection"" defaultInput=""10"" title = ""{LUResourceManager.GetString("RemindMeIn_bg")}"">
                      <selection id=""10"" content=""{LUResourceManager.GetString("uid_10Minutes.Content")}"" />
                      <selection id=""60"" content=""{LUResourceManager.GetString("uid_1hour.Content")}""/>
                      <selection id=""240"" content=""{LUResourceManager.GetString("uid_4hour.Content")}""/>
                    </input>
                    <action content=""{SecurityElement.Escape(leftButton)}"" arguments=""{SecurityElement.Escape(leftButtonParam)}"" activationType=""background""/>
                    <action content=""{SecurityElement.Escape(rightButton)}"" arguments=""{SecurityElement.Escape(rightButtonParam)}"" hint-inputId=""snoozeTime"" activationType=""background""/>
                  </actions>
                  <audio src=""ms-winsoundevent:Notification.Reminder""/>
                </toast>";

                // Parse the string into an XML document
                XmlDocument toastDOM = new XmlDocument();
                // Title, Content and the button strings are XML-escaped before being inserted, so
                // quotes, < or & in a value do not make LoadXml throw.
                // Selection ids are minutes (10, 60, 240); the right button sends the chosen id
                // through hint-inputId, and 10 is preselected.
                toastDOM.LoadXml(toastXmlString);

                // scheduleTime counts seconds from the local now. For example, 30 delivers the
                // toast half a minute later.
                var dateoffset = DateTime.Now.AddSeconds(scheduleTime);
                // Create the toast notification
                var toast = new Windows.UI.Notifications.ScheduledToastNotification(toastDOM, dateoffset);
                // The same tag string is what RemovetScheduledToast must receive to cancel this
                // toast before it fires.
                toast.Tag = "ALU_" + leftButtonParam;
                // The id is random in the range 1000 to 9999 and is not checked for uniqueness.
                string id = (new Random()).Next(1000, 10000).ToString();
                toast.Id = id;

                // Clears a delivered toast with the same tag from history, so only the newest
                // reminder for this parameter remains after delivery.
                ToastNotificationManager.History.Remove(toast.Tag);


                // Show the toast notification
                ToastNotificationManager.CreateToastNotifier().AddToSchedule(toast);
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, categoryName: className, ex.Message, methodName, ex.StackTrace);
            }
        }


        public void SendCloseEventToast(string message)
        {
            string methodName = "SendCloseEventToast";
            try
            {
                // Basic toast XML
                var toastXml = ToastNotificationManager.GetTemplateContent(ToastTemplateType.ToastText01);

                // Set text values of toast
                var textNodes = toastXml.GetElementsByTagName("text");
                // The ToastText01 template has a single text element, so index 0 is the only slot.
                // The message is added as a text node, which needs no XML escaping.
                textNodes[0].AppendChild(toastXml.CreateTextNode(message));

                // Create the toast notification
                var toast = new ToastNotification(toastXml)
                {
                    Tag = "MyASUSALU_Close"
                };
                // Because the tag is fixed, each close toast replaces the previous one in history.
                ToastNotificationManager.History.Remove(toast.Tag);

                // Show the toast notification
                ToastNotificationManager.CreateToastNotifier().Show(toast);
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, categoryName: className, ex.Message, methodName, ex.StackTrace);
            }
        }

        /// <summary>
        /// Tags are compared exactly. Toasts scheduled by SendComboboxNotification carry the "ALU_"
        /// prefix, so callers must pass that full tag.
        /// </summary>
        public void RemovetScheduledToast(string toastTag)
        {
            var notifier = ToastNotificationManager.CreateToastNotifier();

            // Get all of the notifications currently in the schedule
            var scheduled = notifier.GetScheduledToastNotifications();

            // Go through each one, 
            var numNotifications = scheduled.Count;
            // Every scheduled toast whose tag matches is removed, not only the first one.
            for (var i = 0; i < numNotifications; i++)
            {
                if (scheduled[i].Tag == toastTag)
                {
                    notifier.RemoveFromSchedule(scheduled[i]);
                }
            }
        }
    }
}
