namespace NoLogin
{
    /// <summary>
    /// "status" of the BriveriaAdobeStatus push (SetPluginData). The host may also send 17 and 39.
    /// </summary>
    public enum Briveria_Adobe_Status
    {
        NotInit = -2,
        Activated = -1,
        NextAvailable = 0,
        NotOfferd = 1
    }
}
