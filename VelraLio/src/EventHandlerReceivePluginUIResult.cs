using Newtonsoft.Json.Linq;

namespace VelraLio
{
    //Plugin操作UI後 再回傳的Result資料
    public delegate void EventHandlerReceivePluginUIResult(int uiFromID,JObject jsonResult);
}
