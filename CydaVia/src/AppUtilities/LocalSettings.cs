using Windows.Storage;

namespace AppUtilities
{
    /// <summary>
    /// The app's key/value local settings (the WinRT local settings container), as one shared instance.
    /// </summary>
    public class LocalSettings
    {
        public static LocalSettings Instance { get; } = new LocalSettings();

        private static ApplicationDataContainer Container
        {
            get { return ApplicationData.Current.LocalSettings; }
        }

        public bool ContainsKey(string key)
        {
            return Container.Values.ContainsKey(key);
        }

        /// <summary>
        /// Reading a key that is not stored throws, as the container does.
        /// </summary>
        public object this[string key]
        {
            get { return Container.Values[key]; }
            set { Container.Values[key] = value; }
        }
    }
}
