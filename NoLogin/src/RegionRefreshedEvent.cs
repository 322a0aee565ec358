namespace NoLogin
{
    /// <summary>
    /// Raised when the CN or WW region list has been refreshed.
    /// </summary>
    public delegate void RegionRefreshedEvent(bool isCN);
}
