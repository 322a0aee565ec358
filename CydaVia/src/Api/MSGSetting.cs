namespace CydaVia.Api
{
    /// <summary>
    /// Environment switch of the member-center and message-center services: production unless isDev is set.
    /// </summary>
    public static class MSGSetting
    {
        public static bool isDev = false;

        /// <summary>
        /// Filled into the {0} of the account-server URL: empty for production.
        /// </summary>
        public static string MSG_isDev
        {
            get { return isDev ? "dev" : string.Empty; }
        }

        /// <summary>
        /// API version filled into the message-center base URL.
        /// </summary>
        public const string MSG_Version = "v1";
    }
}
