namespace CustomerSupport
{
    /// <summary>
    /// Which header button a TopButtonItem stands for.
    /// </summary>
    public enum CSTopButtonIndex
    {
        FAQ,
        FAQ2,
        RMServiceBtn,
        NewServiceFlow
    }
}
