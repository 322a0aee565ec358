/*
 * Flat record of one BI event in three groups: device identity, details of the calling app, and
 * the event itself. Subject, action, page and app id are held as ints rather than enum or string
 * types.
 */
using System;

namespace JalleMex.Collection.Recorder
{
    class BIEventData
    {
        #region Device part
        public string GUID { get; set; }
        public DateTime ClientTime { get; set; }
        public string DeviceUUID { get; set; }
        public string Model { get; set; }
        public int ProductType { get; set; }
        /// <summary>
        /// SN starts as "n/a" while the other strings start null, so a record that never sets it
        /// still carries a value.
        /// </summary>
        public string SN { get; set; } = "n/a";
        #endregion
        #region Caller APP part
        public string CallerAppName { get; set; }
        public DateTime ManufacturingDate { get; set; }
        public string Lang { get; set; }
        public string CallerAppVer { get; set; }
        public string CallerServiceVer { get; set; }
        public string CallerOSVer { get; set; }
        #endregion
        #region BI event defines
        public int Subject { get; set; }
        public string Category { get; set; }
        public int AppId { get; set; }
        public int Action { get; set; }
        public int Page { get; set; }
        public int Count { get; set; }
        public string Label { get; set; }
        public string Reserved { get; set; }
        public string Hash { get; set; }
        #endregion
    }
}
