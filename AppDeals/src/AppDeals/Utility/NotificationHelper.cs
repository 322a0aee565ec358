/*
 * Holds the text for a Windows toast notification and schedules it through
 * `ToastNotificationManager`. Title, content, two button labels and their argument strings are set
 * through properties (all start empty) and must be set before one of the Send methods is called.
 * Each Send method builds toast XML from these values and schedules it `scheduleTime` seconds from
 * now. The combobox variant adds a snooze selection and tags the toast from `LeftButtonParam`,
 * clearing any earlier toast with that tag first; the plain variant sets no tag. Both swallow
 * every exception, so a failed send is silent.
 */
using System;
using System.Collections.Generic;
using System.Security;
using Windows.UI.Notifications;

namespace AppDeals.Utility
{
    /// <summary>
    /// Notification message handle
    /// This class coordinate Project TaldeNo to show Toast Notification
    /// </summary>
    public sealed class NotificationHelper : IDisposable
    {
        /// <summary>
        /// Backing fields for the properties below; these values are escaped only when the toast
        /// XML is built, so raw text may be stored here.
        /// </summary>
        private string _title;
        private string _content;
        private string _leftButton;
        private string _leftButtonParam;
        private string _rightButton;
        private string _rightButtonParam;

        public NotificationHelper()
        {
            _title = string.Empty;
            _content = string.Empty;
            _leftButton = string.Empty;
            _leftButtonParam = string.Empty;
            _rightButton = string.Empty;
            _rightButtonParam = string.Empty;

        }

        /// <summary>
        /// Pop up toast notification message, with ComboboxActivateAction (1 select box, 2 buttons)
        /// </summary>
        /// <param name="scheduleTime"></param>
        public void SendComboboxNotification( int scheduleTime = 1)
        {
            // `scheduleTime` is in seconds; the default of 1 schedules the toast about one second
            // from now. Any exception from parsing or scheduling is caught and ignored below.
            try
            {
                //Write toast string
                string remindMeInStr = AppDeals.Resources.Resource.RemindMeIn_bg;
                // The toast text is escaped before it is spliced into XML, so a title, content,
                // label or argument may contain '<', '&' or '"'.
                string toastStr = $"<toast launch=\"ALU_toast_taldeno\"><visual><binding template=\"ToastGeneric\"><text>{SecurityElement.Escape(_title)}</text><text>{SecurityElement.Escape(_content)}</text></binding></visual><actions><input id=\"snoozeTime\" type=\"selection\" defaultInput=\"10\" title=\"{SecurityElement.Escape(remindMeInStr)}\"><selection id=\"10\" content=\"10 minutes\" /><selection id=\"60\" content=\"1 hour\" /><selection id=\"240\" content=\"4 hours\" /></input><action content=\"{SecurityElement.Escape(_leftButton)}\" arguments=\"{SecurityElement.Escape(_leftButtonParam)}\" activationType=\"background\" /><action content=\"{SecurityElement.Escape(_rightButton)}\" arguments=\"{SecurityElement.Escape(_rightButtonParam)}\" hint-inputId=\"snoozeTime\" activationType=\"background\" /></actions><audio src=\"ms-winsoundevent:Notification.Reminder\"/></toast>";

                // The right button carries `hint-inputId="snoozeTime"`, so its activation comes
                // with the chosen selection id ("10", "60" or "240"). Both actions use background
                // activation.
                var xml = new Windows.Data.Xml.Dom.XmlDocument();
                // `LoadXml` throws on malformed XML, and that exception lands in the empty catch.
                xml.LoadXml(toastStr);

                //schedule notification 
                var schedule_time = DateTimeOffset.Now.AddSeconds(scheduleTime);
                var scheduledToast = new ScheduledToastNotification(xml, schedule_time);              
                // `Next(1000, 10000)` excludes its upper bound, so the id is a number from 1000 to
                // 9999 as a string.
                scheduledToast.Id = new Random().Next(1000, 10000).ToString();
                // For example, a `LeftButtonParam` of "42" gives the tag "ALU_42".
                scheduledToast.Tag = "ALU_" + _leftButtonParam;
                // Removing pending scheduled toasts and shown history entries with the same tag
                // before adding means resending replaces the earlier reminder instead of stacking
                // a second one.
                RemovetScheduledToast(scheduledToast.Tag);
                ToastNotificationManager.History.Remove(scheduledToast.Tag);
                ToastNotificationManager.CreateToastNotifier().AddToSchedule(scheduledToast);
                       
            }
            catch (Exception){}
        }


        /// <summary>
        /// Returns true when `toastHistory` holds at least one toast whose tag equals
        /// `currentToast`'s tag, and false otherwise.
        /// </summary>
        private bool findRedundantToast(ScheduledToastNotification currentToast, List<ToastNotification> toastHistory)
        {
            string iToastTag = currentToast.Tag;

            List<ToastNotification> selectHistoryList = toastHistory.FindAll(t => { return t.Tag == currentToast.Tag; });
            if(selectHistoryList == null)
            {
                return false;
            }
            else
            {
                if(selectHistoryList.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Compares the tag of each toast in the list from `GetScheduledToastNotifications` and
        /// removes every match, not just the first. The `==` comparison is ordinal and
        /// case-sensitive, and the count is read once before the loop.
        /// </summary>
        public void RemovetScheduledToast (string toastTag)
        {
            ToastNotifier notifier = ToastNotificationManager.CreateToastNotifier();
            var scheduledToasts = notifier.GetScheduledToastNotifications();

            for (int i = 0, count = scheduledToasts.Count; i < count; i++)
            {
                var scheduledToast = scheduledToasts[i];

                if (scheduledToast.Tag == toastTag)
                {
                    notifier.RemoveFromSchedule(scheduledToast);
                }
            }
        }

        /// <summary>
        /// Pop up toast notification message, with ImmediateActivateAction (2 buttons)
        /// </summary>
        /// <param name="scheduleTime"></param>
        public void SendNotification(int scheduleTime = 1)
        {

            // Unlike the combobox variant, no tag is set and nothing is removed first, so repeated
            // calls queue separate toasts. The left action has no `activationType`, so it uses the
            // default foreground activation.
            try
            {
                //Write toast string
                string toastStr = $"<toast launch=\"app-defined-string\"><visual><binding template=\"ToastGeneric\"><text>{SecurityElement.Escape(_title)}</text><text>{SecurityElement.Escape(_content)}</text></binding></visual><actions><action content=\"{SecurityElement.Escape(_leftButton)}\" arguments=\"{SecurityElement.Escape(_leftButtonParam)}\" /><action content=\"{SecurityElement.Escape(_rightButton)}\" arguments=\"{SecurityElement.Escape(_rightButtonParam)}\" activationType=\"background\" /></actions><audio src=\"ms-winsoundevent:Notification.Reminder\"/></toast>";              

                var xml = new Windows.Data.Xml.Dom.XmlDocument();
                xml.LoadXml(toastStr);
                var toast = new ToastNotification(xml);

                var schedule_time = DateTimeOffset.Now.AddSeconds(scheduleTime);
                var scheduledToast = new ScheduledToastNotification(xml, schedule_time);

                // The id is drawn the same way, from 1000 to 9999.
                scheduledToast.Id = new Random().Next(1000, 10000).ToString();
                ToastNotificationManager.CreateToastNotifier().AddToSchedule(scheduledToast);

            }
            catch (Exception){}

        }

        /// <summary>
        /// Only suppresses finalization; the class holds no handles, so calling `Dispose` has no
        /// other effect.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        #region Property
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
            }
        }
        public string Content
        {
            get { return _content; }
            set
            {
                _content = value;
            }
        }

        public string LeftButton
        {
            get { return _leftButton; }
            set
            {
                _leftButton = value;
            }
        }
        public string RightButton
        {
            get { return _rightButton; }
            set
            {
                _rightButton = value;
            }
        }
        /// <summary>
        /// Changing this also changes the tag that `SendComboboxNotification` uses to find and
        /// replace earlier toasts.
        /// </summary>
        public string LeftButtonParam
        {
            get { return _leftButtonParam; }
            set
            {
                _leftButtonParam = value;
            }
        }
        public string RightButtonParam
        {
            get { return _rightButtonParam; }
            set
            {
                _rightButtonParam = value;
            }
        }
        #endregion
    }
}
