/*
 * The contract each plugin implements so a host can wire plugins together. The host gives a plugin
 * its ID and communication path, hands over child plugins, and forwards language, theme and data
 * changes through the callbacks. Plugins ask for other plugins' data or UI by raising the request
 * events. These carry a receiver path and the delegate the target answers through, while the Get
 * methods answer direct queries with JSON.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json.Linq;

namespace VelraLio
{
    public interface IASUSPlugin
    {
        // PluginData相關 事件
        event EventHandlerReceivePluginData EventReceivePluginData;
        event EventHandlerRequestPluginData EventRequestPluginData;

        // 界面UI 相關 事件
        event EventHandlerReceivePluginUI EventReceivePluginUI;
        event EventHandlerRequestPluginUI EventRequestPluginUI;

        // LoadingPage
        event EventHandlerLoadingPageShow EventAppLoadingPageShow;

        void Initial();
        int GetPluginID();

        string GetPluginName();
        string GetPluginDisplayName();
        /// <summary>
        /// Takes the same style and theme values that UIThemeChangeCallback receives.
        /// </summary>
        JObject GetPluginIcon(int style, int theme);
        JObject GetPluginData(int senderID, JObject jsonRequest);
        JObject GetChildPluginPath();

        /// <summary>
        /// Besides returning the UI object, this takes the handler through which the results of
        /// operating that UI are sent back.
        /// </summary>
        object GetPluginUI(int senderID, JObject jsonRequest, EventHandlerReceivePluginUIResult resultHandler);

        void SetPluginID(int pluginID);
        void SetPluginCOMMPath(string pluginCOMMPath);
        void SetPluginData(int senderID, JObject jsonRequest, object obj = null);
        void SetPluginUpdateMsg(int msg);

        void SetChildPlugin(IEnumerable<IASUSPlugin> childPlugins);
        
        void LanguageChangeCallback(object sender, string languageCode);
        void ReceivePluginDataCallback(int dataFromID, JObject jsonReceiveData);
        void ReceivePluginUICallback(int uiFromID, object uiObject);
        void UIThemeChangeCallback(int style, int theme);
    }
}
