/*
 * Protobuf contract for one dependency of an app: its name, version, type, id, installed file,
 * install and uninstall commands, and package. The constructor sets the strings to "", pid to -1
 * and myFormatVer to 2. protobuf-net runs it before reading, so any field missing from the data
 * keeps these values.
 */
using ProtoBuf;
using GiftBox.Backend.ProtoBufSerializer;

namespace GiftBox.Common.ProtoBufSerializer
{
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

        /// <summary>
        /// The ProtoMember numbers identify fields in the encoded data: renaming a property keeps
        /// stored data readable, but changing a number does not.
        /// </summary>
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
