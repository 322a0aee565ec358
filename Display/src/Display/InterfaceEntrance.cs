/*
 * Exposes the Display module to a host as an MEF-exported IASUSPlugin. The host asks GetPluginUI
 * for the "GetMainUI" command to obtain one lazily created MainWindow, and pushes language and
 * theme changes through the two callbacks, which forward them to that window once it exists.
 * Incoming data messages reach ReceivePluginDataCallback, which answers "QueryStopPlugin" and
 * "StopPlugin" by sending a Status OK message to the "MainWindow" path. The constructor publishes
 * the instance through a static field so other code can reach it via Instance(). The
 * outgoing-request helpers log and swallow any exception raised by the host's handlers.
 */
using VelraLio;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Windows;
using System.Windows.Controls;

namespace Display
{
    /// <summary>
    /// The Export attribute lets MEF composition find this class as the plugin implementation.
    /// </summary>
    [Export(typeof(VelraLio.IASUSPlugin))]
    public sealed class InterfaceEntrance : IASUSPlugin
    {
        /// <summary>
        /// The constructor subscribes this class's own callbacks to the two receive events, and
        /// those events are handed to the host as reply handlers, so replies come back into
        /// ReceivePluginDataCallback and ReceivePluginUICallback.
        /// </summary>
        public event EventHandlerReceivePluginData EventReceivePluginData;
        public event EventHandlerRequestPluginData EventRequestPluginData;
        public event EventHandlerReceivePluginUI EventReceivePluginUI;
        public event EventHandlerRequestPluginUI EventRequestPluginUI;
        public event EventHandlerLoadingPageShow EventAppLoadingPageShow;

        /// <summary>
        /// Last theme applied; it starts at 0, so a first UIThemeChangeCallback with theme 0 counts
        /// as no change and is ignored.
        /// </summary>
        public int themeType = 0;

        /// <summary>
        /// Written by the constructor, so Instance() returns null until an instance is built and
        /// afterwards returns the most recently constructed one.
        /// </summary>
        static private InterfaceEntrance _InterfaceEntrance = null;
        static public InterfaceEntrance Instance()
        {
            return _InterfaceEntrance;
        }

        /// <summary>
        /// Null until the first "GetMainUI" request, then reused for every later one.
        /// </summary>
        private MainWindow _MainWindow;

        public String pluginCommPath = "MainWindow:AltaVia:EvdaTro";
        public String parrentPluginComm = "MainWindow:AltaVia";
        public String pageName = "EvdaTro";
        /// <summary>
        /// Sender id attached to every outgoing request; SetPluginID replaces the default.
        /// </summary>
        public int pluginId = 10;
        /// <summary>
        /// Starts empty, so any first language code other than an empty one is treated as a change.
        /// </summary>
        public String languageCode = "";
        public const string getIconCmd = "GetIcon";

        public InterfaceEntrance()
        {
            _InterfaceEntrance = this;

            EventReceivePluginData += ReceivePluginDataCallback;
            EventReceivePluginUI += ReceivePluginUICallback;
        }

        public void Initial()
        {
        }

        public int GetPluginID()
        {
            return pluginId;
        }

        public string GetPluginName()
        {
            return pageName;
        }

        public string GetPluginDisplayName()
        {
            return pageName;
        }

        public JObject GetPluginIcon(int style, int theme)
        {
            JObject jsonRequest = null;

            return jsonRequest;
        }

        public JObject GetPluginData(int senderID, JObject jsonRequest)
        {
            JObject jsonObj = null;

            return jsonObj;
        }

        public JObject GetChildPluginPath()
        {
            return null;
        }

        public object GetPluginUI(int senderID, JObject jsonRequest, EventHandlerReceivePluginUIResult resultHandler)
        {
            // Only the "GetMainUI" command is served; any other command gets null.
            var cmd = (String)jsonRequest["Command"];
            if (cmd == "GetMainUI")
            {
                if (_MainWindow == null)
                {
                    _MainWindow = new MainWindow();
                }

                return _MainWindow;
            }

            return null;
        }

        public void SetPluginID(int pluginID)
        {
            this.pluginId = pluginID;
        }

        public void SetPluginCOMMPath(string pluginCOMMPath)
        {
            this.pluginCommPath = pluginCOMMPath;
        }

        public void SetPluginData(int senderID, JObject jsonRequest, object obj = null)
        {
        }

        public void SetPluginUpdateMsg(int msg)
        {
        }

        public void SetChildPlugin(IEnumerable<IASUSPlugin> childPlugins)
        {

        }

        public void LanguageChangeCallback(object sender, string languageCode)
        {
            // Repeating the same language code is ignored. The code is stored even before the
            // window exists; a window created later applies it when it is made.
            if (this.languageCode != languageCode)
            {
                this.languageCode = languageCode;

                if (_MainWindow == null)
                {
                    return;
                }

                // The update is queued on the application dispatcher at Background priority, so it
                // runs on the UI thread after this method returns; the lambda uses the parameter
                // value passed to this call.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    _MainWindow.SetLanguage(languageCode);
                }));
            }
        }

        public void ReceivePluginDataCallback(int dataFromID, JObject jsonReceiveData)
        {
            var cmd = (string)jsonReceiveData["Command"];

            // Replies to a stop query by sending the answer back to the "MainWindow" path.
            if (cmd == "QueryStopPlugin")
            {
                try
                {
                    //1.1 Request MainWindow QueryStopPlugin 
                    int status = 1;

                    JObject jsonRequest = new JObject();
                    jsonRequest.Add("Command", "QueryStopPlugin");
                    jsonRequest.Add("Version", "1.0.0.0");
                    jsonRequest.Add("Parameters", new JArray());

                    if (status != 0)// OK
                    {
                        JArray paramJArray = (JArray)jsonRequest["Parameters"];
                        JObject json = new JObject();
                        json.Add("Status", "OK");
                        paramJArray.Add(json);

                    }
                    else//BUSY
                    {
                        JArray paramJArray = (JArray)jsonRequest["Parameters"];
                        JObject json = new JObject();
                        json.Add("Status", "BUSY");
                        json.Add("Description", new JArray("A Busy Description 1", "A Busy Description 2", "A Busy Description 3"));
                        paramJArray.Add(json);
                    }

                    // Passing EventReceivePluginData as the reply handler routes any response back
                    // into this same method.
                    EventRequestPluginData?.Invoke(pluginId, "MainWindow", jsonRequest, EventReceivePluginData);
                }
                catch (Exception ex)
                {
                    // Failures are logged and not rethrown, so the host's call into this callback
                    // does not fail.
                    Log.LogManager.Log("Message = " + ex.Message + ", StackTrace = " + ex.StackTrace, Log.LogManager.LogLevel.Exception, "ReceivePluginDataCallback");
                }
            }

            //Step2. Current Plugin receive 「Stop」Message
            else if (cmd == "StopPlugin")
            {
                try
                {
                    //1.1 Send Message to request MainWindow StopPlugin
                    JObject jsonRequestAll = new JObject();
                    // Same message shape as the stop-query reply, with Command "StopPlugin" and
                    // Status OK.
                    jsonRequestAll.Add("Command", "StopPlugin");
                    jsonRequestAll.Add("Version", "1.0.0.0");
                    jsonRequestAll.Add("Parameters", new JArray());

                    JArray paramJArray = (JArray)jsonRequestAll["Parameters"];
                    JObject json = new JObject();
                    json.Add("Status", "OK");
                    paramJArray.Add(json);

                    EventRequestPluginData?.Invoke(pluginId, "MainWindow", jsonRequestAll, EventReceivePluginData);
                }
                catch (Exception ex)
                {
                    Log.LogManager.Log("Message = " + ex.Message + ", StackTrace = " + ex.StackTrace, Log.LogManager.LogLevel.Exception, "ReceivePluginDataCallback");
                }
            }
        }

        public void ReceivePluginUICallback(int uiFromID, object uiObject)
        {

        }

        public void UIThemeChangeCallback(int style, int theme)
        {
            // A repeated theme value is ignored. The value is stored even before the window
            // exists; a window created later applies it when it is made.
            if (themeType != theme)
            {
                themeType = theme;

                if (_MainWindow == null)
                {
                    return;
                }

                // Unlike the language change, the theme is applied directly on the calling thread.
                _MainWindow.SetTheme(theme);
            }
        }

        public void RequestPluginData(string receiverPath, JObject jsonObject, EventHandlerReceivePluginData receiveEvent)
        {
            try
            {
                // The caller supplies the reply handler here; InvokeEventRequestPluginData instead
                // routes replies to this class's own receive event.
                EventRequestPluginData?.Invoke(pluginId, receiverPath, jsonObject, receiveEvent);
            }
            catch (Exception exc)
            {
                Log.LogManager.Log("Message = " + exc.Message + ", StackTrace = " + exc.StackTrace, Log.LogManager.LogLevel.Exception, "RequestPluginData");
            }
        }

        public void InvokeEventRequestPluginData(string receiverPath, JObject jsonRequest)
        {
            try
            {
                EventRequestPluginData?.Invoke(pluginId, receiverPath, jsonRequest, this.EventReceivePluginData);
            }
            catch (Exception exc)
            {
                Log.LogManager.Log("Message = " + exc.Message + ", StackTrace = " + exc.StackTrace, Log.LogManager.LogLevel.Exception, "InvokeEventRequestPluginData");
            }
        }

        public void InvokeEventRequestPluginUI(string receiverPath, JObject jsonRequest)
        {
            try
            {
                // Replies go to EventReceivePluginUI, to which the constructor subscribed
                // ReceivePluginUICallback.
                EventRequestPluginUI?.Invoke(pluginId, receiverPath, jsonRequest, this.EventReceivePluginUI, null);
            }
            catch (Exception exc)
            {
                Log.LogManager.Log("Message = " + exc.Message + ", StackTrace = " + exc.StackTrace, Log.LogManager.LogLevel.Exception, "InvokeEventRequestPluginUI");
            }
        }

        public void InvokeEventAppLoadingPageShow(int style, string loadingText)
        {
            try
            {
                // The style and loading text are passed unchanged to whatever handler the host
                // subscribed.
                EventAppLoadingPageShow?.Invoke(style, loadingText);
            }
            catch (Exception exc)
            {
                Log.LogManager.Log("Message = " + exc.Message + ", StackTrace = " + exc.StackTrace, Log.LogManager.LogLevel.Exception, "InvokeEventAppLoadingPageShow");
            }
        }
    }
}
