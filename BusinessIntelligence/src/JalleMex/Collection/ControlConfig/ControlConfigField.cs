/*
 * Local copy of the server's control settings plus the time they were last confirmed;
 * BlacklistField holds the subject, track ID and model lists checked before sending.
 */
using System.Collections.Generic;

namespace JalleMex.Collection.ControlConfig
{
    public class ControlConfigField
    {
        public int ConfigVersion { get; set; }
        public int UploadPeriod { get; set; }
        public BlacklistField Blacklisted { get; set; }
        public ControlConfigField()
        {
            ConfigVersion = 0;
            UploadPeriod = 1;
            Blacklisted = new BlacklistField();
            ConfigTime = "2000-01-01 00:00:00";
            IsBlockedUUID = false;
        }
        public string ConfigTime { get; set; }
        public bool IsBlockedUUID { get; set; }
    }

    public class BlacklistField
    {
        public List<int> Subjects { get; set; }
        public List<string> TrackIds { get; set; }
        public List<string> Models { get; set; }
        /// <summary>
        /// The lists start empty rather than null, so lookups on a freshly constructed instance
        /// simply find no match.
        /// </summary>
        public BlacklistField()
        {
            Subjects = new List<int>();
            TrackIds = new List<string>();
            Models = new List<string>();
        }
    }
}
