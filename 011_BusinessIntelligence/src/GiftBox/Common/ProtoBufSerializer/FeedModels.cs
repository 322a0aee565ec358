using System.Collections.Generic;
using GiftBox.Backend.ProtoBufSerializer;
using ProtoBuf;

namespace GiftBox.Common.ProtoBufSerializer
{
    /// <summary>
    /// Feed records in the protobuf wire format: the ProtoMember numbers are the format, so they
    /// are never reused or renumbered. New records are written as format version 2.
    /// </summary>
    [ProtoContract]
    public class AppFeeds
    {
        public AppFeeds()
        {
            this.feedmetadata = new Dictionary<string, FeedMetadata>();
            this.apps = new List<string>();
            this.myFormatVer = 2;
        }
        [ProtoMember(1)]
        public string name { get; set; }
        [ProtoMember(2)]
        public Dictionary<string, FeedMetadata> feedmetadata { get; set; }
        [ProtoMember(3)]
        public List<string> apps { get; set; }
        [ProtoMember(4)]
        public int myFormatVer { get; set; }
    }

    [ProtoContract]
    public class FeedMetadata
    {
        public FeedMetadata(){
            myFormatVer = 2;
        }

        [ProtoMember(1)]
        public string title { get; set; }

        [ProtoMember(2)]
        public string description { get; set; }

        [ProtoMember(3)]
        public string img { get; set; }

        [ProtoMember(4)]
        public string color { get; set; }

        [ProtoMember(5)]
        public int myFormatVer { get; set; }
    }

    /// <summary>
    /// An app another app needs; strings default to empty and pid to -1 (no process).
    /// </summary>
    [ProtoContract]
    public class DependencyData
    {
        public DependencyData()
        {
            name = "";
            atDashBoard = false;
            version = "";
            type = Application_Type.DESKTOP_APP;
            id = "";
            installedFile = "";
            installCmd = "";
            unInstallCmd = "";
            installPackage = "";
            pid = -1;
            myFormatVer = 2;
        }

        [ProtoMember(1)]
        public string name { get; set; }
        [ProtoMember(2)]
        public bool atDashBoard { get; set; }

        [ProtoMember(3)]
        public string version { get; set; }
        [ProtoMember(4)]
        public Application_Type type { get; set; } = Application_Type.DESKTOP_APP;

        [ProtoMember(5)]
        public string id { get; set; }

        [ProtoMember(6)]
        public string installedFile { get; set; }

        [ProtoMember(7)]
        public string installCmd { get; set; }

        [ProtoMember(8)]
        public string unInstallCmd { get; set; }

        [ProtoMember(9)]
        public string installPackage { get; set; }

        [ProtoMember(10)]
        public int pid { get; set; }

        [ProtoMember(11)]
        public int myFormatVer { get; set; }
    }
}
