namespace GiftBox.Common
{
    /// <summary>
    /// GiftBox Core update Result
    /// </summary>
    public enum GiftBoxCoreResult : byte
    {
        // On Success
        Success = 0,
        NetworkError = 1,
        // Get'ing or Download'ing or Install'ing failed
        ServerError = 2,
        UnknownError = 3,
        UnsupportCommandError = 4,
        /// ASUSID not found
        NotLoginASUSIDError = 5,
        /// Others
        Error = 6
    }
}
