/*
 * Reports and logs the toasts currently scheduled for notification, and shows an immediate notice
 * whose button opens an update page through a protocol link. ShowScheduledToasts first queries the
 * notifier for the running app's own identity and, if any step of that throws, repeats the same
 * query for one fixed application id; each attempt logs the count and every toast Id. Every step
 * and exception is appended to the SoftwareUpdate log through Utility.fileWrite, and neither
 * public method lets an exception escape.
 */
using System;
using System.Collections.Generic;
using System.Security;
using Windows.Data.Xml.Dom;
using Windows.UI.Notifications;


namespace LiveUpdateToastEXE.BackgroundTask
{
    class ToastMessage
    {
        const string className = "ToastMessage";

        /// <summary>
        /// 回傳已排程的通知數量，失敗時回傳 -1
        /// </summary>
        /// <returns></returns>
        public static int ShowScheduledToasts()
        {
            // Returns the count from the first attempt that succeeds, which is 0 when nothing is
            // scheduled; -1 means both attempts failed.
            try
            {
                writeLog("LiveUpdateToastEXE", "ShowScheduledToasts in", "ShowScheduledToasts");
                // Both attempts reuse these variables and the second overwrites them, so nothing
                // from a failed first attempt carries over.
                ToastNotifier toastNotifier = null;
                IReadOnlyList<ScheduledToastNotification> scheduledToastNotifications = null;
                int toastCount = 0;

                // 1. No specific AppId
                try
                {
                    // The inner catches only log which call failed and rethrow, so control reaches
                    // this attempt's outer catch, which logs again and falls through to the next
                    // attempt.
                    try
                    {
                        writeLog(className, $"ALU: No specific AppId", "CreateToastNotifier without AppId");
                        toastNotifier = ToastNotificationManager.CreateToastNotifier();
                    }
                    catch (Exception ex)
                    {
                        writeExceptionLog(className, $"ALU: Exception: {ex.Message}", ex.StackTrace, "CreateToastNotifier failed without AppId!");
                        throw ex;
                    }

                    try
                    {
                        writeLog(className, $"ALU: No specific AppId", "GetScheduledToastNotifications without AppId");
                        scheduledToastNotifications = toastNotifier.GetScheduledToastNotifications();
                    }
                    catch (Exception ex)
                    {
                        writeExceptionLog(className, $"ALU: Exception: {ex.Message}", ex.StackTrace, "GetScheduledToastNotifications without AppId!");
                        throw ex;
                    }

                    // The toasts are only counted and their Ids logged; none is shown, changed or
                    // removed.
                    toastCount = scheduledToastNotifications.Count;
                    writeLog(className, "ALU: toastCount = " + toastCount.ToString(), "ShowScheduledToasts without AppId");

                    for (int i = 0; i < toastCount; i++)
                    {
                        var toast = scheduledToastNotifications[i];
                        writeLog(className, "ALU: toast.Id = " + toast.Id, "ShowScheduledToasts without AppId");
                    }

                    // Returning here skips the fixed-id attempt, which runs only when the block
                    // above threw.
                    return toastCount;
                }
                catch (Exception ex)
                {
                    writeExceptionLog(className, $"ALU: Exception: {ex.Message}", ex.StackTrace, "ShowScheduledToasts without AppId");
                }


                // 2. With AppId
                try
                {
                    try
                    {
                        // This attempt targets a fixed application user model id instead of the
                        // calling process's identity; otherwise its flow mirrors the first.
                        writeLog(className, $"ALU: Input B9ECED6F.ASUSPCAssistant_qmba6cd70vzyy!App", "CreateToastNotifier with AppId");
                        toastNotifier = ToastNotificationManager.CreateToastNotifier("B9ECED6F.ASUSPCAssistant_qmba6cd70vzyy!App");
                    }
                    catch (Exception ex)
                    {
                        writeExceptionLog(className, $"ALU: Exception: {ex.Message}", ex.StackTrace, "CreateToastNotifier failed with AppId!");
                        throw ex;
                    }

                    try
                    {
                        writeLog(className, $"ALU: with AppId", "GetScheduledToastNotifications with AppId");
                        scheduledToastNotifications = toastNotifier.GetScheduledToastNotifications();
                    }
                    catch (Exception ex)
                    {
                        writeExceptionLog(className, $"ALU: Exception: {ex.Message}", ex.StackTrace, "GetScheduledToastNotifications with AppId!");
                        throw ex;
                    }

                    toastCount = scheduledToastNotifications.Count;
                    writeLog(className, "ALU: toastCount = " + toastCount.ToString(), "ShowScheduledToasts with AppId");

                    for (int i = 0; i < toastCount; i++)
                    {
                        var toast = scheduledToastNotifications[i];
                        writeLog(className, "ALU: toast.Id = " + toast.Id, "ShowScheduledToasts with AppId");
                    }

                    return toastCount;
                }
                catch (Exception ex)
                {
                    writeExceptionLog(className, $"ALU: Exception: {ex.Message}", ex.StackTrace, "ShowScheduledToasts with AppId");
                }

                // Reached only when both attempts threw.
                return -1;
            }
            catch (Exception ex)
            {
                writeExceptionLog(className, $"ALU: Exception: {ex.Message}", ex.StackTrace, "ShowScheduledToasts");
            }

            // Reached only if something outside the two attempts throws, giving the same -1 as a
            // double failure.
            return -1;
        }

        /// <summary>
        /// Shows a long-duration toast at once with title, content and a fixed third line, whose
        /// single button launches the update page through protocol activation; failures are logged,
        /// not thrown.
        /// </summary>
        public static void showNoInternetToast(string title, string content, string btnContent)
        {
            try
            {
                // title, content and btnContent are XML-escaped before being inserted, so quotes,
                // < or & in a value do not break the toast markup.
                string strXml = $@"<toast launch='ALU_toast_background' activationType='foreground' duration='long'>
                                                <visual>
                                                    <binding template='ToastGeneric'>
                                                        <text>{SecurityElement.Escape(title)}</text>
                                                        <text>{SecurityElement.Escape(content)}</text>
                                                        <text>TaldeNo</text>
                                                    </binding>
                                                </visual>
                                                <actions>
                                                    <action
                                                        content='{SecurityElement.Escape(btnContent)}'
                                                        arguments = 'briveria-support://LiveUpdate/UpdatePage'
                                                        activationType = 'Protocol'
                                                     />
                                                </actions>
                                            </toast>";


                var doc = new XmlDocument();
                doc.LoadXml(strXml);
                var toast = new ToastNotification(doc);
                // A fixed tag plus the History.Remove call means a newer notice replaces any
                // earlier one still in the notification list.
                toast.Tag = "ALU_NoInternet";
                ToastNotificationManager.History.Remove(toast.Tag);
                var notifier = ToastNotificationManager.CreateToastNotifier();
                notifier.Show(toast);
            }
            catch (Exception ex)
            {
                writeExceptionLog(className, $"ALU: Exception: {ex.Message}", ex.StackTrace, "showNoInternetToast");
            }
        }


        /// <summary>
        /// Same line format as LanguageManager's helper; the className parameter shadows the class
        /// constant, so each caller picks the label. Wait blocks until the line is written, and any
        /// exception is dropped so logging cannot break the caller.
        /// </summary>
        private static void writeLog(string className, string message, string funcName)
        {
            try
            {
                string time = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                Utility.fileWrite(string.Format("[{0}] className={1} | message={2} | funcName={3}", time, className, message, funcName), "SoftwareUpdate").Wait();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Like writeLog, with the stack trace added as an extra field.
        /// </summary>
        private static void writeExceptionLog(string className, string message, string stackTrace, string funcName)
        {
            try
            {
                string time = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                Utility.fileWrite(string.Format("[{0}] className={1} | message={2} | stackTrace={3} | funcName={4}", time, className, message, stackTrace, funcName), "SoftwareUpdate").Wait();
            }
            catch (Exception) { }
        }
    }
}
