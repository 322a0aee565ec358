/*
 * Defines the protobuf contracts for a client report and for an encrypted envelope. The report
 * carries device details and a list of event groups. The envelope carries Code and Package
 * strings. ProtoMember numbers are the wire tags, so renumbering one breaks data that was already
 * serialized. In both classes the int constructor sets the format version used for new data. The
 * parameterless one sets -1, which stays unless the incoming data carries a value.
 */
using System;
using System.Security.Cryptography;
using ProtoBuf;
using System.Collections.Generic;

namespace BusinessIntelligence.ProtoBuf
{
    [ProtoContract]
    internal class BITrackingClientReportData
    {
        [ProtoMember(1)]
        public string Track_ID { get; set; }

        [ProtoMember(2)]
        public string Track_ProtocolVer { get; set; }

        [ProtoMember(3)]
        public Int64  Track_Serial_Count { get; set; }

        [ProtoMember(4)]
        public DateTime Client_utcDateTime { get; set; }

        [ProtoMember(5)]
        public string SerialNumber { get; set; }

        [ProtoMember(6)]
        public string Client_RandomUUID { get; set; }

        [ProtoMember(7)]
        public string Client_DeviceModel { get; set; }

        [ProtoMember(8)]
        public int Client_DeviceProductType { get; set; }

        [ProtoMember(9)]
        public string Client_CallerAppName { get; set; }

        [ProtoMember(10)]
        public DateTime Client_ManufacturingDate { get; set; }

        [ProtoMember(11)]
        public List<BITrackingEventConfigSet> BITrackingEventGroups { get; set; }

        [ProtoMember(12)]
        public int myFormatVer { get; set; }

        [ProtoMember(13)]
        public byte[] Code { get; set; }

        [ProtoMember(14)]
        public string Code2 { get; set; }

        [ProtoMember(15)]
        public string Code3 { get; set; }

        /// <summary>
        /// Defaults shared by both constructors: an empty group list, a placeholder manufacturing
        /// date, "n/a" as the UUID and empty strings. Track fields and SerialNumber stay null.
        /// </summary>
        public void BITrackingClientReportData_base()
        {
            this.BITrackingEventGroups = new List<BITrackingEventConfigSet>();
            this.Client_ManufacturingDate = new DateTime(1900, 1, 1);
            this.Client_RandomUUID = "n/a";
            this.Client_DeviceModel = string.Empty;
            this.Client_DeviceProductType = 0;
            this.Code2 = string.Empty;
            this.Code3 = string.Empty;
        }

        public BITrackingClientReportData()
        {
            this.BITrackingClientReportData_base();
            this.myFormatVer = -1;
        }

        /// <summary>
        /// The argument's value is never read; only choosing this overload matters, and it sets
        /// format version 2.
        /// </summary>
        public BITrackingClientReportData(int forSerialize)
        {
            this.BITrackingClientReportData_base();
            this.myFormatVer = 2;
        }

    }

    /// <summary>
    /// The envelope's Code defaults to empty. Its other strings stay null until assigned or read
    /// from data.
    /// </summary>
    [ProtoContract]
    public class BITrackingClientEncryptedData
    {
        [ProtoMember(1)]
        public string Track_ID { get; set; }

        [ProtoMember(2)]
        public string Track_ProtocolVer { get; set; }

        [ProtoMember(3)]
        public string Code { get; set; }

        [ProtoMember(4)]
        public string Package { get; set; }


        [ProtoMember(5)]
        public int myFormatVer { get; set; }

        public BITrackingClientEncryptedData()
        {
            this.Code = string.Empty;
            this.myFormatVer = -1;
        }


        /// <summary>
        /// The argument is ignored; this overload marks the envelope with format version 1.
        /// </summary>
        public BITrackingClientEncryptedData(int forSerialize)
        {
            this.Code = string.Empty;
            this.myFormatVer = 1;
        }
    }
}
