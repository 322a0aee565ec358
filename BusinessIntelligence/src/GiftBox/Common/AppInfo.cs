/*
 * Defines the protobuf contract for a stored app feed, plus a plain holder that pairs an app item
 * with a view-page string.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ProtoBuf;

namespace GiftBox.Common
{
    [ProtoContract]
    public class AppFeeds
    {
        public AppFeeds()
        {
            this.feedmetadata = new Dictionary<string, FeedMetadata>();
            this.apps = new List<string>();
            // New instances start at format version 2. The ProtoMember numbers, not the property
            // names, identify the fields on the wire.
            this.myFormatVer = 2;
        }
        [ProtoMember(1)]
        public string name { get; set; }
        [ProtoMember(2)]
        public Dictionary<string, FeedMetadata> feedmetadata { get; set; }
        [ProtoMember(3)]
        public List<string> apps { get; set; }
        [ProtoMember(4)]
        public int myFormatVer { get; set; }
    }

    public class AppItemForBI
    {
        public AppItem installAppItem;
        public string biViewPage;
    }
}
