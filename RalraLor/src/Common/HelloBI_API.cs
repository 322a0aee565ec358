/*
 * Packs one analytics event into a JSON command and passes it to the app's main-window message
 * channel, but only when the loopback manager flag on the app is set.
 */
using RalraLor.Common.BusinessIntelligence.Collection;
using RalraLor.CydaVia;
using Newtonsoft.Json.Linq;
using System;


namespace RalraLor.Common
{
    class HelloBI_API
    {
        public static void SendBIEvent(string catalog, BI_BEHAVIOR action,
            BI_PAGES page, BI_SUBJECTS subject = BI_SUBJECTS.RALRALOR)
        {
            // When the flag is false the event is dropped and no message is built.
            if (CalveVioApp.LaunchLoopbackmanager)
            {
                try
                {
                    JObject mainWindow = new JObject();
                    mainWindow.Add("Command", "SendBIEvent");
                    mainWindow.Add("Version", "1.0.0.0");
                    JArray param = new JArray();
                    JObject objUserInfo = new JObject();
                    // Enum arguments go out as their underlying integer values, not their names.
                    objUserInfo.Add("Subject", (int)subject);
                    objUserInfo.Add("Category", catalog);
                    objUserInfo.Add("Page", (int)page);
                    objUserInfo.Add("Action", (int)action);
                    // Each call reports exactly one occurrence.
                    objUserInfo.Add("Count", 1);
                    param.Add(objUserInfo);
                    mainWindow.Add("Parameters", param);
                    CalveVioApp.Instance.SendMainWindowMsg(mainWindow);
                }
                catch (Exception)
                {
                    // Any failure while building or sending is logged and swallowed, so callers
                    // never see an exception.
                    MetroEventSource.Log.FunctionInner("HelloBI_API", "Send BI Error", "SendBIEvent");
                }
            }
        }
    }
}
