namespace LorneTor.Service
{
    /// <summary>
    /// Values of OptimizationManager.nGamingStatus (MyOptGetGamingStatusFunc). While either is on,
    /// the audio (RTK) settings are left to the gaming software.
    /// </summary>
    public enum GamingMode
    {
        IgoEnable = 1,
        GameMode = 2,
    }
}
