namespace NoLogin
{
    /// <summary>
    /// Raised when the OOBE first-launch check is done (or skipped).
    /// </summary>
    public delegate void OobeTaskFinnishedEvent();
}
