/*
 * Holds a shipment's forwarder, tracking, pickup and arrival dates, service, payment and issue
 * details as strings, filled from a dynamically typed object passed to the constructor.
 */
namespace CustomerSupport.MaintenanceService.Api.RepairProgress
{
    public class ForwarderInfo
    {
        public string forwarder { get; set; }
        public string trackType { get; set; }
        public string trackNo { get; set; }
        public string pickedupDate { get; set; }
        public string arrivedDate { get; set; }
        public string serviceType { get; set; }
        public string payMethod { get; set; }
        public string issueUser { get; set; }
        public string issueTime { get; set; }
        public string generateReturnTicket { get; set; }
        public string partShipDate { get; set; }
        public string cargoTotalQty { get; set; }
        /// <summary>
        /// Each member of jobject is resolved at runtime and converted to string on assignment, so
        /// a mistyped name still compiles, and what an absent or non-string member yields depends
        /// on the object passed in.
        /// </summary>
        public ForwarderInfo(dynamic jobject)
        {
            this.forwarder = jobject.forwarder;
            this.trackType = jobject.trackType;
            this.trackNo = jobject.trackNo;
            this.pickedupDate = jobject.pickedupDate;
            this.arrivedDate = jobject.arrivedDate;
            this.serviceType = jobject.serviceType;
            this.payMethod = jobject.payMethod;
            this.issueUser = jobject.issueUser;
            this.issueTime = jobject.issueTime;
            this.generateReturnTicket = jobject.generateReturnTicket;
            this.partShipDate = jobject.partShipDate;
        }
    }
}
