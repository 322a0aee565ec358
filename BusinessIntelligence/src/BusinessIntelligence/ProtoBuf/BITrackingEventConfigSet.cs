/*
 * Defines a protobuf group of events that share a UI language, UAP version, service version and
 * caller OS version. Equality covers exactly those four strings. The event list and format version
 * do not count, so groups holding different events compare equal. The copy constructor builds a
 * group with another group's four keys and a supplied event list.
 */
using System.Collections.Generic;

using ProtoBuf;


namespace BusinessIntelligence.ProtoBuf
{
    [ProtoContract]
    internal class BITrackingEventConfigSet
    {

        /// <summary>
        /// Two nulls are equal and one null is unequal. Otherwise the four key strings are compared
        /// with ordinal string ==.
        /// </summary>
        public static bool operator ==(BITrackingEventConfigSet x, BITrackingEventConfigSet y)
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

            if ((x.UI_Language == y.UI_Language) &&
                (x.UAP_Version == y.UAP_Version) && (x.Service_Version == y.Service_Version) &&
                (x.CallerOSVersion == y.CallerOSVersion)
                )
            {
                bEqual = true;
            }

            return bEqual;

        }

        /// <summary>
        /// Mirrors ==, so for any pair x != y gives the opposite of x == y, including the null
        /// cases.
        /// </summary>
        public static bool operator !=(BITrackingEventConfigSet x, BITrackingEventConfigSet y)
        {
            bool bNotequal = false;
            if (object.ReferenceEquals(x, null) || object.ReferenceEquals(y, null))
            {
                return !object.ReferenceEquals(x, y);
            }

            if ((x.UI_Language != y.UI_Language) ||
                (x.UAP_Version != y.UAP_Version) || (x.Service_Version != y.Service_Version) ||
                (x.CallerOSVersion != y.CallerOSVersion)
                )
            {
                bNotequal = true;
            }

            return bNotequal;
        }


        /// <summary>
        /// Applies the same four-field test as ==. A null argument or a non-group object returns
        /// false.
        /// </summary>
        public override bool Equals(object obj)
        {

            bool bEqual = false;

            if (null == obj)
            {
                return bEqual;
            }

            BITrackingEventConfigSet p = obj as BITrackingEventConfigSet;
            if (null == p)
            {
                return bEqual;
            }

            if ((this.UI_Language == p.UI_Language) &&
                (this.UAP_Version == p.UAP_Version) && (this.Service_Version == p.Service_Version) &&
                (this.CallerOSVersion == p.CallerOSVersion)
                )
            {
                bEqual = true;
            }

            return bEqual;
        }

        /// <summary>
        /// GetFields returns only public fields, and this type declares only auto-properties. The
        /// loop therefore runs zero times and every instance hashes to 0, which keeps equal groups
        /// at equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            var myType = typeof(BITrackingEventConfigSet);
            int hashcode = 0;
            foreach (var field in myType.GetFields())
            {
                hashcode = hashcode ^ field.GetHashCode();
            }
            return hashcode;
        }

        [ProtoMember(1)]
        public string UI_Language { get; set; }

        [ProtoMember(2)]
        public string UAP_Version { get; set; }

        [ProtoMember(3)]
        public string Service_Version { get; set; }

        [ProtoMember(4)]
        public string CallerOSVersion { get; set; }

        [ProtoMember(5)]
        public List<BITrackingEventDataSet> Client_Events { get; set; }

        [ProtoMember(6)]
        public int myFormatVer { get; set; }

        /// <summary>
        /// All four key strings start empty, not null, so two new groups compare equal.
        /// </summary>
        public BITrackingEventConfigSet()
        {
            this.Client_Events = new List<BITrackingEventDataSet>();
            this.UI_Language = string.Empty;
            this.UAP_Version = string.Empty;
            this.Service_Version = string.Empty;
            this.CallerOSVersion = string.Empty;
            this.myFormatVer = 1;
        }

        /// <summary>
        /// Stores k by reference, so later changes to that list show through this group. A null p
        /// throws here.
        /// </summary>
        public BITrackingEventConfigSet(BITrackingEventConfigSet p, List<BITrackingEventDataSet> k)
        {
            this.UI_Language = p.UI_Language;
            this.UAP_Version = p.UAP_Version;
            this.Service_Version = p.Service_Version;
            this.CallerOSVersion = p.CallerOSVersion;
            this.Client_Events = k;
            this.myFormatVer = 1;
        }

    }
}
