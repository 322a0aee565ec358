namespace NoLogin
{
    /// <summary>
    /// Raised by the plugin when the web API region switches between "WW" and "CN".
    /// </summary>
    public delegate void EventHandlerWebApiRegionChanged(string fromWebApiRegion, string toWebApiRegion);
}
