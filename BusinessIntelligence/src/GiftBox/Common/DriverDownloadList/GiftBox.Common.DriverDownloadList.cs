/*
 * Defines the data contracts for driver download list replies. The first shape is
 * DriverDownloadList, with flat FileType and FileList entries. The V2 shape nests
 * DriverDownloadListV2, then ResultData, then FileObject groups, then FileObjectData files. Other
 * replies cover CPU names and a device instance list. Every member has EmitDefaultValue set to
 * false, so null strings, empty references, 0 and false are left out when written. Constructors
 * pre-create the lists, so objects built in code start with empty collections. The data contract
 * serializers create instances without running constructors, so a list missing from the input
 * stays null.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace GiftBox.Common.DriverDownloadList
{
    /// <summary>
    /// One named group of V2 files; Count is stored as its own value and not derived from Files.
    /// </summary>
    [DataContractAttribute]
    public class FileObject
    {
        public FileObject()
        {
            this.Files = new List<FileObjectData>();
        }
        /// <summary>
        /// The finalizer runs when the garbage collector collects the object. Because it clears the
        /// Files list in place, any other holder of the same list also sees it emptied.
        /// </summary>
        ~FileObject()
        {
            if (Files != null)
            {
                Files.Clear();
                Files = null;
            }
        }
        [DataMemberAttribute(Order = 1, EmitDefaultValue = false)]
        public string Name { get; set; }

        /// <summary>
        /// Count is unsigned, and a value of 0 is not written.
        /// </summary>
        [DataMemberAttribute(Order = 2, EmitDefaultValue = false)]
        public uint Count { get; set; }

        [DataMemberAttribute(Order = 3, EmitDefaultValue = false)]
        public List<FileObjectData> Files { get; set; }
    }

    /// <summary>
    /// An entry of this type holds a single hardware id string. Both the FileListData and
    /// FileObjectData hardware lists use it.
    /// </summary>
    [DataContract]
    public class HardwareInfo
    {
        [DataMember(Order = 1, EmitDefaultValue = false)]
        public string hardwareid { get; set; }
    }

    /// <summary>
    /// Holds two URLs, Global and China. With EmitDefaultValue false, either one is omitted when it
    /// is null.
    /// </summary>
    [DataContract]
    public class DownloadUrl
    {
        [DataMember(Order = 1, EmitDefaultValue = false)]
        public string Global { get; set; }
        [DataMember(Order = 2, EmitDefaultValue = false)]
        public string China { get; set; }
    }

    /// <summary>
    /// One downloadable file of a V2 list. The members without DataMember hold state worked out
    /// locally after the reply is read; they never go to or come from JSON.
    /// </summary>
    [DataContract]
    public class FileObjectData
    {
        /// <summary>
        /// The Target strings start as empty strings, not null, and the two bool flags start false.
        /// UpdateDeviceDriverVersion is left null, and the two DateTime members keep
        /// default(DateTime), which is DateTime.MinValue.
        /// </summary>
        public FileObjectData()
        {
            this.DownloadUrl = new DownloadUrl();
            this.HardwareInfoList = new List<HardwareInfo>();
            this.TargetDeviceID = "";
            this.TargetDeviceDriverVersion = "";
            this.TargetCanUpdate = false;
            this.TargetIsRedPoint = false;
            this.UpdateDeviceDriverExtSWID = "";
        }

        [DataMember(Order = 1, EmitDefaultValue = false)]
        public string Id { get; set; }
        [DataMember(Order = 2, EmitDefaultValue = false)]
        public string Version { get; set; }
        [DataMember(Order = 3, EmitDefaultValue = false)]
        public string Title { get; set; }
        [DataMember(Order = 4, EmitDefaultValue = false)]
        public string Description { get; set; }
        [DataMember(Order = 5, EmitDefaultValue = false)]
        public string FileSize { get; set; }
        [DataMember(Order = 6, EmitDefaultValue = false)]
        public string ReleaseDate { get; set; }
        /// <summary>
        /// IsRelease is a uint rather than a bool, and 0 is omitted on write.
        /// </summary>
        [DataMember(Order = 7, EmitDefaultValue = false)]
        public uint IsRelease { get; set; }
        [DataMember(Order = 8, EmitDefaultValue = false)]
        public string PosType { get; set; }
        [DataMember(Order = 9, EmitDefaultValue = false)]
        public DownloadUrl DownloadUrl { get; set; }
        [DataMember(Order = 10, EmitDefaultValue = false)]
        public List<HardwareInfo> HardwareInfoList { get; set; }
        [DataMember(Order = 11, EmitDefaultValue = false)]
        public string INFDate { get; set; }
        [DataMember(Order = 12, EmitDefaultValue = false)]
        public string SWID { get; set; }

        public string TargetDeviceID { get; set; }
        public string TargetDeviceDriverVersion { get; set; }
        public DateTime TargetDeviceDriverDate { get; set; }
        public bool TargetCanUpdate { get; set; }
        public string UpdateDeviceDriverVersion { get; set; }
        public DateTime UpdateDeviceDriverDate { get; set; }
        public bool TargetIsRedPoint { get; set; }
        public string UpdateDeviceDriverExtSWID { get; set; }
    }

    /// <summary>
    /// A category entry of the first list shape. Its count, t_count, is carried as a string, not a
    /// number.
    /// </summary>
    [DataContract]
    public class FileTypeData
    {
        [DataMember(Order = 1, EmitDefaultValue = false)]
        public string t_id { get; set; }
        [DataMember(Order = 2, EmitDefaultValue = false)]
        public string t_name { get; set; }
        [DataMember(Order = 3, EmitDefaultValue = false)]
        public string t_count { get; set; }
    }

    /// <summary>
    /// A file entry of the first list shape, with lowercase flat members. Sizes, the date and the
    /// two positions are all kept as strings.
    /// </summary>
    [DataContract]
    public class FileListData
    {
        public FileListData()
        {
            this.HardwareInfoList = new List<HardwareInfo>();
        }

        [DataMember(Order = 1, EmitDefaultValue = false)]
        public string t_id { get; set; }
        [DataMember(Order = 2, EmitDefaultValue = false)]
        public string version { get; set; }
        [DataMember(Order = 3, EmitDefaultValue = false)]
        public string title { get; set; }
        [DataMember(Order = 4, EmitDefaultValue = false)]
        public string description { get; set; }
        [DataMember(Order = 5, EmitDefaultValue = false)]
        public string f_size { get; set; }
        [DataMember(Order = 6, EmitDefaultValue = false)]
        public string f_size_ori { get; set; }
        [DataMember(Order = 7, EmitDefaultValue = false)]
        public string r_date { get; set; }
        [DataMember(Order = 8, EmitDefaultValue = false)]
        public string f_pos_cn { get; set; }
        [DataMember(Order = 9, EmitDefaultValue = false)]
        public string f_pos_gl { get; set; }
        [DataMember(Order = 10, EmitDefaultValue = false)]
        public List<HardwareInfo> HardwareInfoList { get; set; }
    }

    /// <summary>
    /// Reply of the first driver list command (GetDriverDownloadList). A ReturnCode or DataAmount
    /// of 0 is not written when serialized.
    /// </summary>
    [DataContract]
    public class DriverDownloadList
    {
        /// <summary>
        /// The lists start empty. DataAmount and ReturnCode start at 0, which the attributes keep
        /// out of serialized output.
        /// </summary>
        public DriverDownloadList()
        {
            this.FileType = new List<FileTypeData>();
            this.FileList = new List<FileListData>();
            this.DataAmount = 0;
            this.ReturnCode = 0;
        }

        [DataMember(Order = 1, EmitDefaultValue = false)]
        public List<FileTypeData> FileType { get; set; }
        [DataMember(Order = 2, EmitDefaultValue = false)]
        public List<FileListData> FileList { get; set; }
        [DataMember(Order = 3, EmitDefaultValue = false)]
        public int DataAmount { get; set; }
        [DataMember(Order = 4, EmitDefaultValue = false)]
        public int ReturnCode { get; set; }
        [DataMember(Order = 5, EmitDefaultValue = false)]
        public string ReturnMsg { get; set; }
    }

    [DataContractAttribute]
    public class ResultData
    {
        /// <summary>
        /// The finalizer below, like the one in FileObject, empties Obj in place once the object is
        /// collected.
        /// </summary>
        public ResultData()
        {
            this.Obj = new List<FileObject>();
        }
        ~ResultData()
        {
            if (Obj != null)
            {
                Obj.Clear();
                Obj = null;
            }
        }
        /// <summary>
        /// Nothing here keeps Count equal to Obj.Count; each holds whatever was read or set.
        /// </summary>
        [DataMemberAttribute(Order = 1, EmitDefaultValue = false)]
        public int Count { get; set; }

        [DataMemberAttribute(Order = 2, EmitDefaultValue = false)]
        public List<FileObject> Obj { get; set; }
    }

    /// <summary>
    /// The top of the V2 reply. Result is null when the input has no Result member, because no
    /// constructor sets it.
    /// </summary>
    [DataContractAttribute]
    public class DriverDownloadListV2
    {
        [DataMemberAttribute(Order = 1, EmitDefaultValue = false)]
        public ResultData Result { get; set; }

        [DataMemberAttribute(Order = 2, EmitDefaultValue = false)]
        public string Status { get; set; }

        [DataMemberAttribute(Order = 3, EmitDefaultValue = false)]
        public string Message { get; set; }
    }

    /// <summary>
    /// This type has the same single Name member as CpuObject, but the list in ResultCpuData holds
    /// CpuObject.
    /// </summary>
    [DataContractAttribute]
    public class CpuObjectData
    {
        [DataMemberAttribute(Order = 1, EmitDefaultValue = false)]
        public string Name { get; set; }
    }

    [DataContractAttribute]
    public class CpuObject
    {
        [DataMemberAttribute(Order = 1, EmitDefaultValue = false)]
        public string Name { get; set; }
    }

    /// <summary>
    /// Pairs the CPU name list with a FaqLink string. The list is emptied by the finalizer in the
    /// same way as in ResultData.
    /// </summary>
    [DataContractAttribute]
    public class ResultCpuData
    {
        public ResultCpuData()
        {
            this.Obj = new List<CpuObject>();
        }
        ~ResultCpuData()
        {
            if (Obj != null)
            {
                Obj.Clear();
                Obj = null;
            }
        }
        [DataMemberAttribute(Order = 1, EmitDefaultValue = false)]
        public List<CpuObject> Obj { get; set; }

        [DataMemberAttribute(Order = 2, EmitDefaultValue = false)]
        public string FaqLink { get; set; }
    }
    /// <summary>
    /// This type has no DataContract attribute, so the serializer does not read its DataMember
    /// attributes.
    /// </summary>
    public class CpuNameV2
    {
        [DataMemberAttribute(Order = 1, EmitDefaultValue = false)]
        public ResultCpuData Result { get; set; }

        [DataMemberAttribute(Order = 2, EmitDefaultValue = false)]
        public string Status { get; set; }

        [DataMemberAttribute(Order = 3, EmitDefaultValue = false)]
        public string Message { get; set; }
    }

    /// <summary>
    /// Holds a device id together with a driver version string.
    /// </summary>
    [DataContractAttribute]
    public class DeviceInstance
    {
        [DataMemberAttribute(Order = 1, EmitDefaultValue = false)]
        public string device_id { get; set; }

        [DataMemberAttribute(Order = 2, EmitDefaultValue = false)]
        public string driver_version { get; set; }
    }

    /// <summary>
    /// The constructor makes device_list empty. The finalizer clears it, as in the other list
    /// holders.
    /// </summary>
    [DataContractAttribute]
    public class DeviceInstanceList
    {
        public DeviceInstanceList()
        {
            this.device_list = new List<DeviceInstance>();
        }

        ~DeviceInstanceList()
        {
            if (device_list != null)
            {
                device_list.Clear();
                device_list = null;
            }
        }

        [DataMemberAttribute(Order = 1, EmitDefaultValue = false)]
        public string get_list_status { get; set; }

        /// <summary>
        /// device_list is a public field, not a property. DataMember applies to fields too, so it
        /// is still serialized, with Order 2.
        /// </summary>
        [DataMemberAttribute(Order = 2, EmitDefaultValue = false)]
        public List<DeviceInstance> device_list;
    }
}
