using Newtonsoft.Json.Linq;

namespace VelraLio
{
    //Plugin 往上請求 要 Plugin的UI
    public delegate void EventHandlerRequestPluginUI(int senderID, string receiverPath, JObject jsonRequest, EventHandlerReceivePluginUI receiveUIEvent, EventHandlerReceivePluginUIResult receiveUIResultEvent);
}
