/*
 * Defines one protobuf-serialized tracking event. Value equality covers six fields: subject,
 * category, app ID, action, label and page. EventCount, GUID, EventClientTime, Reserved and the
 * format version do not count. As a result, two records of the same event that differ in count,
 * time or GUID compare equal.
 */
using System;
using System.Reflection;

using ProtoBuf;

namespace BusinessIntelligence.ProtoBuf
{
    [ProtoContract]
    internal class BITrackingEventDataSet
    {

        /// <summary>
        /// Two nulls are equal and one null is unequal. Otherwise the six identifying fields are
        /// compared, with ordinal == for the two strings.
        /// </summary>
        public static bool operator ==(BITrackingEventDataSet x, BITrackingEventDataSet y)
        {
            bool bEqual = false;

            // check if the objects are the same object or both objects are null
            if (object.ReferenceEquals(x, null))
            {
                return object.ReferenceEquals(y, null);
            };

            if (object.ReferenceEquals(y, null))
            {
                return false;
            }

            if ((x.EventSubject == y.EventSubject) &&
                (x.EventCategory == y.EventCategory) && (x.EventAppID == y.EventAppID) &&
                (x.EventAction == y.EventAction) && (x.EventLabel == y.EventLabel) &&
                (x.EventPage == y.EventPage)
                )
            {
                bEqual = true;
            }

            return bEqual;

        }

        /// <summary>
        /// Mirrors ==, so for any pair x != y is the opposite of x == y, including the null cases.
        /// </summary>
        public static bool operator !=(BITrackingEventDataSet x, BITrackingEventDataSet y)
        {
            bool bNotequal = false;
            if (object.ReferenceEquals(x, null) || object.ReferenceEquals(y, null))
            {
                return !object.ReferenceEquals(x, y);
            }

            if ((x.EventSubject != y.EventSubject) ||
                (x.EventCategory != y.EventCategory) || (x.EventAppID != y.EventAppID) ||
                (x.EventAction != y.EventAction) || (x.EventLabel != y.EventLabel) ||
                (x.EventPage != y.EventPage)
                )
            {
                bNotequal = true;
            }

            return bNotequal;
        }


        /// <summary>
        /// Uses the same six-field test as ==. A null argument or an object of another type returns
        /// false.
        /// </summary>
        public override bool Equals(object obj)
        {

            bool bEqual = false;

            if (null == obj)
            {
                return bEqual;
            }

            BITrackingEventDataSet p = obj as BITrackingEventDataSet;
            if (null == p)
            {
                return bEqual;
            }

            if ((this.EventSubject == p.EventSubject) &&
                (this.EventCategory == p.EventCategory) && (this.EventAppID == p.EventAppID) &&
                (this.EventAction == p.EventAction) && (this.EventLabel == p.EventLabel) &&
                (this.EventPage == p.EventPage)
                )
            {
                bEqual = true;
            }

            return bEqual;
        }

        /// <summary>
        /// The type has no public fields, only auto-properties, so GetFields returns nothing. Every
        /// instance therefore hashes to 0, which matches Equals for equal events.
        /// </summary>
        public override int GetHashCode()
        {
            var myType = typeof(BITrackingEventDataSet);
            int hashcode = 0;
            foreach (var field in myType.GetFields())
            {
                hashcode = hashcode ^ field.GetHashCode();
            }
            return hashcode;
        }

        [ProtoMember(1)]
        public int EventSubject { get; set; }

        [ProtoMember(2)]
        public string EventCategory { get; set; }

        [ProtoMember(3)]
        public int EventAppID { get; set; }

        [ProtoMember(4)]
        public int EventAction { get; set; }

        [ProtoMember(5)]
        public int EventPage { get; set; }

        [ProtoMember(6)]
        public int EventCount { get; set; }

        [ProtoMember(7)]
        public string EventLabel { get; set; }

        [ProtoMember(8)]
        public int myFormatVer { get; set; }

        [ProtoMember(9)]
        public string GUID { get; set; }

        [ProtoMember(10)]
        public DateTime EventClientTime { get; set; }

        [ProtoMember(11)]
        public string Reserved { get; set; }

        /// <summary>
        /// EventCategory and EventLabel are left null. Two new events still compare equal, because
        /// string == treats two nulls as equal.
        /// </summary>
        public BITrackingEventDataSet()
        {
            this.myFormatVer = 3;
            this.GUID = string.Empty;
            this.EventClientTime = new DateTime(1900, 1, 1);
            this.Reserved = string.Empty;
        }

    }
}
