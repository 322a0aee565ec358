/*
 * Holds process-wide analytics settings as a lazily created singleton: OS build, caller app and
 * service versions, UI language, device and server details, and flags such as InitRpcService. The
 * constructor fills the OS version, app version and language from the platform, and the setters
 * normalise empty input. SetUserConfig updates one setting on the thread pool and raises
 * UserConfigurationNotifyHandler only when the normalised value really changed.
 */
using System;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.Globalization;
using Windows.System.Profile;
using Windows.Foundation;
using Windows.System.UserProfile;
using BusinessIntelligence.Transmission;

namespace BusinessIntelligence.Collection
{
    class UserConfiguration
    {
        private static readonly Lazy<UserConfiguration> LazyInstance = new Lazy<UserConfiguration>(() => new UserConfiguration());

        public static UserConfiguration Context
        {
            get { return LazyInstance.Value; }
        }

        public event EventHandler UserConfigurationNotifyHandler;

        private string _uiLanguage = string.Empty;
        private string _callerAppVersion = string.Empty;
        private string _callerServiceVersion = string.Empty;
        private string _callerOSVersion = string.Empty;
        private string _deviceID = string.Empty;
        private int _biServer;
        private string _wwServerDomain = string.Empty;
        private string _cnServerDomain = string.Empty;
        internal string TrackID { get; set; } = "Unknwon TrackID";
        internal const string TRACK_PROTOCOL_VER = "4.0";
        internal string TrackProtocolVer { get; set; } = TRACK_PROTOCOL_VER;
        internal string RandomUUID { get; set; } = string.Empty;
        internal string DeviceModel { get; set; } = string.Empty;
        internal DateTime ManufacturingDate { get; set; } = new DateTime(1900, 1, 1);

        internal UserConfiguration()
        {
            _callerOSVersion = getWindowsBuildVersion();
            _callerAppVersion = getCallerAppVersion();
            _uiLanguage = getLanguageCode("");
        }

        /// <summary>
        /// Every assignment goes through getLanguageCode, so an empty value re-reads the system
        /// language instead of being stored.
        /// </summary>
        internal string UILanguage
        {
            get { return _uiLanguage; }
            set
            {
                _uiLanguage = getLanguageCode(value);
            }
        }
        internal string CallerAppVersion
        {
            get { return _callerAppVersion; }
            // Null or empty is stored as Unknown, so once set this never reads back as empty.
            set { _callerAppVersion = string.IsNullOrEmpty(value) ? "Unknown" : value; }
        }
        internal string CallerServiceVersion
        {
            get { return _callerServiceVersion; }
            set { _callerServiceVersion = string.IsNullOrEmpty(value) ? "Unknown" : value; }
        }
        internal string CallerOSVersion
        {
            get { return _callerOSVersion; }
            set { _callerOSVersion = string.IsNullOrEmpty(value) ? "Unknown" : value; }
        }
        internal string DeviceID
        {
            get { return _deviceID; }
            // Null becomes empty, so readers never see null here.
            set { _deviceID = string.IsNullOrEmpty(value) ? string.Empty : value; }
        }
        internal int BIServer
        {
            get { return _biServer; }
            set { _biServer = value; }
        }
        internal string WWServerDomain
        {
            get { return _wwServerDomain; }
            set { _wwServerDomain = string.IsNullOrEmpty(value) ? string.Empty : value; }
        }
        internal string CNServerDomain
        {
            get { return _cnServerDomain; }
            set { _cnServerDomain = string.IsNullOrEmpty(value) ? string.Empty : value; }
        }
        internal bool GdprFlag { get; set; }
        internal bool InitRpcService { get; set; }
        internal int DeviceProductType { get; set; }

        /// <summary>
        /// The version string is a 64-bit number holding four 16-bit fields, highest first. For
        /// 281483566841860 the masks and shifts yield 1, 2, 3 and 4, so the result is 1.2.3.4.
        /// </summary>
        private string getWindowsBuildVersion()
        {
            ulong version = ulong.Parse(AnalyticsInfo.VersionInfo.DeviceFamilyVersion);
            ulong major = (version & 0xFFFF000000000000L) >> 48;
            ulong minor = (version & 0x0000FFFF00000000L) >> 32;
            ulong build = (version & 0x00000000FFFF0000L) >> 16;
            ulong revision = version & 0x000000000000FFFFL;
            return $"{major}.{minor}.{build}.{revision}";
        }
        /// <summary>
        /// Reading the package identity throws when the process has no app package, and the
        /// executing assembly's version is used instead.
        /// </summary>
        private string getCallerAppVersion()
        {

            try
            {
                var ver = Package.Current;
                return $"{ver.Id.Version.Major}.{ver.Id.Version.Minor}.{ver.Id.Version.Build}.{ver.Id.Version.Revision}";
            }
            catch (Exception)
            {
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }
        /// <summary>
        /// With no argument, the app's language override wins over the user's first preferred
        /// language, and CurrentCulture is used if either lookup throws. Chinese tags go through
        /// CheckChinese, and any other tag longer than two characters is cut to its language part:
        /// en-US becomes en, while zh-Hans-CN becomes zh-CN.
        /// </summary>
        private string getLanguageCode(string language = "")
        {
            string langStr;
            if (string.IsNullOrEmpty(language))
            {
                try
                {
                    if (string.IsNullOrEmpty(ApplicationLanguages.PrimaryLanguageOverride))
                    {
                        langStr = GlobalizationPreferences.Languages[0];
                    }
                    else
                    {
                        langStr = ApplicationLanguages.PrimaryLanguageOverride;
                    }
                }
                catch
                {
                    langStr = System.Globalization.CultureInfo.CurrentCulture.Name;
                }
            }
            else
            {
                langStr = language;
            }
            if (langStr.Substring(0, 2) == "zh")
            {
                langStr = CheckChinese(langStr);
            }
            else if (langStr.Length > 2)
            {
                langStr = langStr.Substring(0, 2);
            }
            return langStr;
        }

        /// <summary>
        /// Drops the script subtag from TW, CN and HK tags. Any other Chinese tag, such as zh-Hans
        /// alone, is returned unchanged.
        /// </summary>
        private string CheckChinese(string defaultLanguage)
        {
            if (defaultLanguage == "zh-Hant-TW" || defaultLanguage == "zh-Hans-TW")
            {
                defaultLanguage = "zh-TW";
            }
            else if (defaultLanguage == "zh-Hans-CN" || defaultLanguage == "zh-Hant-CN")
            {
                defaultLanguage = "zh-CN";
            }
            else if (defaultLanguage == "zh-Hans-HK" || defaultLanguage == "zh-Hant-HK")
            {
                defaultLanguage = "zh-HK";
            }
            return defaultLanguage;
        }
        /// <summary>
        /// Runs on the thread pool and gives the caller no completion to wait on. A non-string info
        /// becomes null through the as cast and then takes the setter's default, and ConfigType
        /// values without a case change nothing. The comparison uses the normalised value, so
        /// setting CallerAppVersion to null while it already reads Unknown is not a change and
        /// raises no event.
        /// </summary>
        public async void SetUserConfig<T>(ConfigType typeId, T info)
        {
            await Task.Run(() =>
            {
                bool isModified = false;
                // Exceptions are swallowed, but the finally block still raises the event if a
                // field had already changed before the failure.
                try
                {
                    switch (typeId)
                    {
                        case ConfigType.Language:
                            string oldLanguage = UILanguage;
                            UILanguage = info as string;
                            if (oldLanguage != UILanguage)
                            {
                                isModified = true;
                            }
                            break;
                        case ConfigType.CallerAppVersion:
                            string oldAppVersion = CallerAppVersion;
                            CallerAppVersion = info as string;
                            if (oldAppVersion != CallerAppVersion)
                            {
                                isModified = true;
                            }
                            break;
                        case ConfigType.CallerServiceVersion:
                            string oldServiceVersion = CallerServiceVersion;
                            CallerServiceVersion = info as string;
                            if (oldServiceVersion != CallerServiceVersion)
                            {
                                isModified = true;
                            }
                            break;
                        case ConfigType.DeviceID:
                            string oldDeviceID = DeviceID;
                            DeviceID = info as string;
                            if (oldDeviceID != DeviceID)
                            {
                                isModified = true;
                            }
                            break;
                    }
                }
                catch (Exception)
                {

                }
                finally
                {
                    if (UserConfigurationNotifyHandler != null)
                    {
                        if (isModified)
                        {
                            // Passes this singleton as sender, and the recorder's handler casts it
                            // back to read the new settings.
                            UserConfigurationNotifyHandler(this, new EventArgs());
                        }
                    }
                }
            });
        }
    }
}
