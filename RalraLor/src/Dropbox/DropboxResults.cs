namespace RalraLor.Dropbox
{
    /// <summary>
    /// Result of a Dropbox call that ended without an HTTP error status (success, or a server or
    /// install failure). DropboxPageViewModel reads it through dynamic and copies its properties,
    /// in declaration order, into ExecutionResult.ExtraData.
    /// </summary>
    internal sealed class DropboxResult<TIsSuccess, TErrorMessage>
    {
        public TIsSuccess IsSuccess { get; }

        public TErrorMessage ErrorMessage { get; }

        public DropboxResult(TIsSuccess isSuccess, TErrorMessage errorMessage)
        {
            IsSuccess = isSuccess;
            ErrorMessage = errorMessage;
        }
    }

    /// <summary>
    /// Result of a Dropbox call answered with an HTTP error status: the server's message and the
    /// status code, which the page maps to its own texts (409, 400).
    /// </summary>
    internal sealed class DropboxErrorResult<TIsSuccess, TErrorMessage, TStatusCode>
    {
        public TIsSuccess IsSuccess { get; }

        public TErrorMessage ErrorMessage { get; }

        public TStatusCode StatusCode { get; }

        public DropboxErrorResult(TIsSuccess isSuccess, TErrorMessage errorMessage, TStatusCode statusCode)
        {
            IsSuccess = isSuccess;
            ErrorMessage = errorMessage;
            StatusCode = statusCode;
        }
    }
}
