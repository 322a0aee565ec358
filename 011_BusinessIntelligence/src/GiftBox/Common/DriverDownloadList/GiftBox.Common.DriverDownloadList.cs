using System.Runtime.Serialization;
using System.Collections.Generic;

namespace GiftBox.Common.DriverDownloadList
{
    [DataContractAttribute]
    public class FileObject
    {
        /// <summary>
        /// The list starts empty rather than null, so callers can add to Files without a null
        /// check.
        /// </summary>
        public FileObject()
        {
            this.Files = new List<FileObjectData>();
        }
        /// <summary>
        /// The finalizer clears and drops the list only when it is present; it changes nothing in
        /// the serialized shape.
        /// </summary>
        ~FileObject()
        {
            if (Files != null)
            {
                Files.Clear();
                Files = null;
            }
        }
        /// <summary>
        /// With EmitDefaultValue false, a null Name is left out of the output rather than written
        /// as null.
        /// </summary>
        [DataMemberAttribute(Order = 1, EmitDefaultValue = false)]
        public string Name { get; set; }

        /// <summary>
        /// A Count of zero is not written, since zero is the default for uint.
        /// </summary>
        [DataMemberAttribute(Order = 2, EmitDefaultValue = false)]
        public uint Count { get; set; }

        [DataMemberAttribute(Order = 3, EmitDefaultValue = false)]
        public List<FileObjectData> Files { get; set; }
    }

    /// <summary>
    /// Count is stored separately from Obj, so nothing here keeps the two in step.
    /// </summary>
    [DataContractAttribute]
    public class ResultData
    {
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
        [DataMemberAttribute(Order = 1, EmitDefaultValue = false)]
        public int Count { get; set; }

        [DataMemberAttribute(Order = 2, EmitDefaultValue = false)]
        public List<FileObject> Obj { get; set; }
    }

    /// <summary>
    /// Top-level reply shape: Result holds the payload, Status and Message hold the outcome.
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
    /// attributes. Result is typed as ResultData, not ResultCpuData.
    /// </summary>
    public class CpuNameV2
    {
        [DataMemberAttribute(Order = 1, EmitDefaultValue = false)]
        public ResultData Result { get; set; }

        [DataMemberAttribute(Order = 2, EmitDefaultValue = false)]
        public string Status { get; set; }

        [DataMemberAttribute(Order = 3, EmitDefaultValue = false)]
        public string Message { get; set; }
    }

    [DataContractAttribute]
    public class DeviceInstance
    {
        [DataMemberAttribute(Order = 1, EmitDefaultValue = false)]
        public string device_id { get; set; }

        [DataMemberAttribute(Order = 2, EmitDefaultValue = false)]
        public string driver_version { get; set; }
    }

    [DataContractAttribute]
    public class DeviceInstanceList
    {
        /// <summary>
        /// Starts with an empty device list so entries can be added at once.
        /// </summary>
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
        /// This member is a public field, not a property; DataMember applies to it all the same.
        /// </summary>
        [DataMemberAttribute(Order = 2, EmitDefaultValue = false)]
        public List<DeviceInstance> device_list;
    }
}
