/*
 * Holds the control settings sent by the tracking server and answers the filter questions the
 * transmitter asks before each send. UpdateConfig replaces or refreshes the settings from a server
 * reply. SaveConfig and LoadConfig keep them as JSON, encrypted through AesUwpEncryptDecrypt, in a
 * file under a given directory. The filter methods read the settings. All of this lives in one
 * static field shared by every caller, and a config whose version is 0 counts as absent.
 */
using BusinessIntelligence.Collection;
using Newtonsoft.Json;
using System;
using System.IO;

namespace JalleMex.Collection.ControlConfig
{
    public class ConfigUtils
    {
        private const string _className = "ConfigUtils";
        public const string CONFIG_FILE_EXTENSION = ".config";
        public const string CONFIG_FILE_NAME = "bi_local.config";
        /// <summary>
        /// Age limit of 168 hours (7 × 24), after which CheckForceUploadTime treats the settings as
        /// stale.
        /// </summary>
        private const int _maxHours = 7 * 24;

        /// <summary>
        /// Null until ResetConfig, LoadConfig or UpdateConfig assigns it; a ConfigVersion of 0 is
        /// treated the same as no config at all.
        /// </summary>
        private static ControlConfigField _controlConfig;

        public static ControlConfigField ControlConfig => _controlConfig;

        public static void ResetConfig()
        {
            _controlConfig = new ControlConfigField();
        }

        /// <summary>
        /// An empty or version-0 reply only refreshes ConfigTime. With no current config, or a
        /// different version, the reply's values replace everything. The same version just
        /// refreshes ConfigTime. For example, current version 4 and reply 5 give new settings,
        /// while reply 4 only moves the time, which restarts the seven-day window.
        /// </summary>
        public static void UpdateConfig(ControlCodeDto dto)
        {
            try
            {
                if (dto == null || dto.ConfigVersion == 0)
                {
                    // Stored as UTC text without a zone marker; CheckForceUploadTime parses it
                    // back and compares it with UtcNow.
                    _controlConfig.ConfigTime = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
                    return;
                }
                if (_controlConfig == null || _controlConfig.ConfigVersion == 0)
                {
                    _controlConfig = new ControlConfigField()
                    {
                        ConfigVersion = dto.ConfigVersion,
                        Blacklisted = dto.Blacklisted,
                        UploadPeriod = dto.UploadPeriod,
                        ConfigTime = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"),
                        IsBlockedUUID = dto.IsBlockedUUID
                    };
                    return;
                }
                if (_controlConfig.ConfigVersion != dto.ConfigVersion)
                {
                    _controlConfig = new ControlConfigField()
                    {
                        ConfigVersion = dto.ConfigVersion,
                        Blacklisted = dto.Blacklisted,
                        UploadPeriod = dto.UploadPeriod,
                        ConfigTime = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"),
                        IsBlockedUUID = dto.IsBlockedUUID
                    };
                    return;
                }
                _controlConfig.ConfigTime = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes nothing when the directory is missing or there is no config; any IO or encryption
        /// failure is swallowed.
        /// </summary>
        public static void SaveConfig(string biDir)
        {
            try
            {
                string localPath = string.Empty;
                if (Directory.Exists(biDir))
                {
                    localPath = Path.Combine(biDir, CONFIG_FILE_NAME);
                    if (_controlConfig != null)
                    {
                        string result = JsonConvert.SerializeObject(_controlConfig);
                        string encodedContent = AesUwpEncryptDecrypt.Context.Encrypt(result);
                        File.WriteAllText(localPath, encodedContent);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns true only when the file decrypts to a config with a nonzero version, though the
        /// field is assigned whatever the file yields. When biDir does not exist, localPath stays
        /// empty, the StreamReader constructor throws and the catch returns false.
        /// </summary>
        public static bool LoadConfig(string biDir)
        {
            try
            {
                string localPath = string.Empty;
                if (Directory.Exists(biDir))
                {
                    localPath = Path.Combine(biDir, CONFIG_FILE_NAME);
                    if (!File.Exists(localPath))
                    {
                        return false;
                    }
                }
                string result = string.Empty;
                using (StreamReader stream = new StreamReader(localPath))
                {
                    if ((result = stream?.ReadToEnd()) != null)
                    {
                        _controlConfig = JsonConvert.DeserializeObject<ControlConfigField>(AesUwpEncryptDecrypt.Context.Decrypt(result));
                        if (_controlConfig != null &&
                            _controlConfig.ConfigVersion != 0)
                        {
                            stream?.Close();
                            return true;
                        }
                    }
                    stream?.Close();
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Returns false when subjectNo appears in the blacklisted subjects; the Transmitter calls
        /// it only after CheckForceUploadTime returned false, which requires a non-null config.
        /// </summary>
        public static bool FilterBlacklist(int subjectNo)
        {
            foreach (var item in _controlConfig.Blacklisted.Subjects)
            {
                if (subjectNo == item) return false;
            }
            return true;
        }

        /// <summary>
        /// Lets everything through when there is no usable config. Otherwise it rejects when the
        /// UUID is blocked, or when the track ID or model exactly matches a blacklist entry
        /// (case-sensitive). Each list has its own catch, so a null list is skipped and the other
        /// list is still checked.
        /// </summary>
        public static bool ValidateBIByConfig(string trackID, string model)
        {
            // check config: make sure that it needed upload to server.
            try
            {
                if (_controlConfig == null || _controlConfig.ConfigVersion == 0)
                {
                    return true;
                }
                if (_controlConfig.IsBlockedUUID)
                {
                    return false;
                }
                try
                {
                    foreach (var item in _controlConfig.Blacklisted.TrackIds)
                    {
                        if (trackID == item) return false;
                    }
                }
                catch (Exception)
                {
                }
                try
                {
                    foreach (var item in _controlConfig.Blacklisted.Models)
                    {
                        if (model == item) return false;
                    }
                }
                catch (Exception)
                {
                }
            }
            catch (Exception)
            {
            }
            return true;
        }

        /// <summary>
        /// True means the blacklists are bypassed: there is no usable config, ConfigTime does not
        /// parse under the current culture, or it is more than 168 hours old. For example, a config
        /// refreshed 170 hours ago gives true and one refreshed 100 hours ago gives false.
        /// </summary>
        public static bool CheckForceUploadTime()
        {
            if (_controlConfig == null || _controlConfig.ConfigVersion == 0)
            {
                return true;
            }
            if (DateTime.TryParse(_controlConfig.ConfigTime, out DateTime configTime))
            {
                if (DateTime.UtcNow > configTime + TimeSpan.FromHours(_maxHours))
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
            return false;
        }
    }
}
