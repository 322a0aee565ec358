using Newtonsoft.Json.Linq;

namespace VelraLio
{
    //Plugin 使用此Event 回傳資料
    public delegate void EventHandlerReceivePluginData(int dataFromID, JObject jsonReceiveData);
}
