using Newtonsoft.Json.Linq;

namespace NoLogin
{
    /// <summary>
    /// Raised by the plugin when data pushed to it (GetPluginData / SetPluginData) changes the model.
    /// </summary>
    public delegate void EventHandlerModelDataChanged(int senderID, JObject jsonArg, object obj, bool bSetPluginData);
}
