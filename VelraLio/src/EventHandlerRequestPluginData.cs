using Newtonsoft.Json.Linq;

namespace VelraLio
{
    //Plugin 請求 要 Plugin 的DATA
    //接收端的Plugin 在接到 要求後 透過 EventHandlerReceivePluginData
    //回傳Data
    public delegate void EventHandlerRequestPluginData(int senderID, string receiverPath, JObject jsonRequest,EventHandlerReceivePluginData receiveEvent);
}
