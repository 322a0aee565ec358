namespace VelraLio
{
    //如發生 Light/Dark 切換 會收到此事件
    public delegate void EventHandlerUIThemeChange(int style, int theme);
}
