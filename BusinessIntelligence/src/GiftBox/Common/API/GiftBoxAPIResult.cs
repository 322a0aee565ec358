namespace GiftBox.Common.API
{
    /// <summary>
    /// GiftBox API Services Result
    /// </summary>
    public enum GiftBoxAPIResult
    {
        // On Success
        Success = 0,
        // OnError
        NetworkError = 1,
        // OnError
        ServerError = 2,
        // OnError
        UnknownError = 3,

        SignProfileDownloadFailed = 4,
        SignProfileUnzipFailed = 5,
        BadProfileSignature = 6,
    }
}
