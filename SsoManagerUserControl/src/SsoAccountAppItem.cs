namespace SsoManagerUserControl
{
    /// <summary>
    /// An app signed in with an SSO account: launched through LaunchURI, or opened in the Store by
    /// its package family name when it is not installed.
    /// </summary>
    public class SsoAccountAppItem
    {
        public string AppName { get; set; }

        public string PFN { get; set; }

        public string LaunchURI { get; set; }
    }
}
