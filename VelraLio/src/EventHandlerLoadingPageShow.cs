namespace VelraLio
{
    //Plugin使用此Event告訴Main Host 有一個 Loading畫面要出現
    //Style: 0: CircleSpin ,1: StextText
    public delegate void EventHandlerLoadingPageShow(int style, string loadingText);
}
