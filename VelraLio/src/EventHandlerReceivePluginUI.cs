namespace VelraLio
{
    //Plugin 使用此Event 回傳主畫面要顯示的 UI 元件
    public delegate void EventHandlerReceivePluginUI(int uiFromID, object uiObject);
}
