using System.Runtime.Serialization;

namespace GiftBox.Common
{
    /// <summary>
    /// GDPR record sent to the service; cusid is the customer id whose data it concerns.
    /// </summary>
    public class BriveriaGdprInfo
    {
        public string cusid { get; set; }
    }

    /// <summary>
    /// Reply to GetASUSIDHistory; no code in this repo reads its fields (the _Json call hands the
    /// raw reply on).
    /// </summary>
    public class ASUSIDHistory
    {
    }

    /// <summary>
    /// Reply to GetDeviceUUID; no code in this repo reads its fields.
    /// </summary>
    public class DeviceData
    {
    }

    /// <summary>
    /// Request of UpgradeServiceAsync; no caller in this repo fills it.
    /// </summary>
    public class UpgradeServiceInfo
    {
    }

    /// <summary>
    /// Driver list request. The oid of 0 and the false flag are left out of the JSON as defaults;
    /// the member names, misspelling included, are the keys the service reads.
    /// </summary>
    [DataContract]
    public class GetDriverListRequest
    {
        public GetDriverListRequest()
        {
            this.oid = 0;
            this.ln = "en";
            this.modelname = "default";
            this.enable_update_fileter = false;
        }
        [DataMember(Order = 1, EmitDefaultValue = false)]
        public int oid;
        [DataMember(Order = 2, EmitDefaultValue = false)]
        public string ln;
        [DataMember(Order = 3, EmitDefaultValue = false)]
        public string modelname;
        [DataMember(Order = 4, EmitDefaultValue = false)]
        public bool enable_update_fileter { get; set; }
    }
}

namespace GiftBox.Common.VersionContract
{
    /// <summary>
    /// Version contract exchanged with the service: the caller fills target, minimum and its own
    /// (confirm) version; the reply carries the service's version and whether the check passed.
    /// </summary>
    public class VersionContractInfo
    {
        public string targetVersion { get; set; }
        public string minVersion { get; set; }
        public string confirmVersion { get; set; }
        public string remoteVersion { get; set; }
        public bool result { get; set; }
    }
}

namespace GiftBox.Common.LegacyInfo
{
    /// <summary>
    /// Reply to GetLegacyInfo; no code in this repo reads its fields.
    /// </summary>
    public class LegacyInfo
    {
    }
}
