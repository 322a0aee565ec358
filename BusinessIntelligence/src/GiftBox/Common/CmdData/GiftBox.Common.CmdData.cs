using System.Runtime.Serialization;


namespace GiftBox.Common.CmdData
{
    /// <summary>
    /// the BRIVERIA id data contract
    /// </summary>
    [DataContract]
    public class ASUSIDData
    {
        /// <summary>
        /// BRIVERIA id
        /// </summary>
        [DataMember]
        public string ASUSID { get; set; }
        /// <summary>
        /// BRIVERIA Email
        /// </summary>
        [DataMember]
        public string Email { get; set; }
        /// <summary>
        /// Ticket has no summary, unlike the other members.
        /// </summary>
        [DataMember]
        public string Ticket { get; set; }
    }
}
