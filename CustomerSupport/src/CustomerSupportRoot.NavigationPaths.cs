/*
 * Builds JSON commands that ask the "MainWindow" target to reset navigation or go back a number of
 * steps, switches the selected plugin menu entry, and splits navigation paths into base path,
 * relative path and query parameters. Commands are raised through
 * Plugin.EventRequestPluginDataInvoke inside Application.Current.Dispatcher.Invoke, so they run on
 * the UI thread while the caller blocks. Both path parsers return a dynamic JObject with BasePath,
 * RelativePath and Params, and differ only in where the base path ends.
 */
using System;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using System.Web;
using System.Windows;
using CustomerSupport;
using Newtonsoft.Json.Linq;

namespace CustomerSupport
{
    public partial class CustomerSupportRoot
    {

        public void ResetNavgation(VelraLio.EventHandlerReceivePluginData receiveEvent)
        {
            JObject Command = new JObject();
            Command.Add("Command", "ResetNavgation");
            Command.Add("Version", "1.0.0.0");
            // An empty Parameters array is still sent, so every command carries the same three
            // fields.
            Command.Add("Parameters", new JArray());
            Application.Current.Dispatcher.Invoke(new Action(() => {
                Plugin.EventRequestPluginDataInvoke(PluginID, "MainWindow", Command, receiveEvent);
            }));
        }
        public void NavigateBack(int backcounts, VelraLio.EventHandlerReceivePluginData receiveEvent = null)
        {
            JObject Command = new JObject();
            // The command string is "NavigationBack", not the method name.
            Command.Add("Command", "NavigationBack");
            Command.Add("Version", "1.0.0.0");
            JArray Params = new JArray();
            // Parameters holds a single object, e.g. backcounts 2 gives [{"BackCounts":2}].
            Params.Add(new JObject(new JProperty("BackCounts", backcounts)));
            Command.Add("Parameters", Params);
            Application.Current.Dispatcher.Invoke(new Action(() => {
                Plugin.EventRequestPluginDataInvoke(PluginID, "MainWindow", Command, receiveEvent);
            }));
        }

        private dynamic ParseCommPath(string commPath)
        {

            dynamic data = new JObject();
            data.BasePath = commPath;
            data.RelativePath = string.Empty;
            data.Params = new JArray();

            // Only the first "/" splits, so "Home/Page/Sub?a=1&b=2" gives BasePath "Home",
            // RelativePath "Page/Sub", Params [{"a":"1"},{"b":"2"}]; with no "/" the whole string,
            // including any "?", stays in BasePath.
            int pathDivider = commPath.IndexOf("/");
            if (pathDivider != -1)
            {
                data.BasePath = commPath.Substring(0, pathDivider);
                string relativePath = commPath.Substring(pathDivider + 1);
                data.RelativePath = relativePath;
                int paramsDivider = relativePath.IndexOf("?");
                if (paramsDivider != -1)
                {
                    data.RelativePath = relativePath.Substring(0, paramsDivider);
                    // The substring keeps the leading "?", which ParseQueryString drops; a
                    // repeated key yields its values joined by commas.
                    NameValueCollection queryList = HttpUtility.ParseQueryString(relativePath.Substring(paramsDivider));
                    foreach (var query in queryList.AllKeys)
                    {
                        // ParseQueryString files a bare item such as "flag" under a null key, and
                        // such items are skipped.
                        if (query == null) continue;
                        data.Params.Add(new JObject(new JProperty(query, queryList[query])));
                    }
                }
            }
            return data;
        }

        public void SwitchPluginMenu(int index)
        {
            HideCSPages();
            ShowFunctionFail(false);
            Log(string.Format("SwitchPluginMenu Switch Plugin to {0}", index));
            // The menu index also picks the plugin from Plugin.UIChildPlugins, so both lists share
            // one order.
            PluginMenu.SelectedIndex = index;
            IgnoreTableChangeBI = true;
            VelraLio.IASUSPlugin PluginIns = Plugin.UIChildPlugins[index];
            ResetPluginImage();
            SetPluginImage(PluginIns);  
            SendMenuClickEvent(PluginIns);
            ShowTabContrlHeader(true);
            // Tips are shown only for the first menu entry and only while
            // QuickTipsForCustomerSupport is set.
            if (QuickTipsForCustomerSupport && index == 0)
            {
                CSTips.Visibility = Visibility.Visible;
            }
        }

        private dynamic ParseProtocalPath(string commPath)
        {

            dynamic data = new JObject();
            data.BasePath = commPath;
            data.RelativePath = string.Empty;
            data.Params = new JArray();

            int basePathDivider = commPath.IndexOf("://");
            int pathDivider = commPath.IndexOf("/", basePathDivider + 3);
            if (pathDivider != -1)
            {
                data.BasePath = commPath.Substring(0, pathDivider);
                string relativePath = commPath.Substring(pathDivider + 1);
                data.RelativePath = relativePath;
                int paramsDivider = relativePath.IndexOf("?");
                if (paramsDivider != -1)
                {
                    data.RelativePath = relativePath.Substring(0, paramsDivider);
                    NameValueCollection queryList = HttpUtility.ParseQueryString(relativePath.Substring(paramsDivider));
                    foreach (var query in queryList.AllKeys)
                    {
                        if (query == null) continue;
                        data.Params.Add(new JObject(new JProperty(query, queryList[query])));
                    }
                }
            }
            return data;

        }   
    }
}
