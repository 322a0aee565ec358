/*
 * Protobuf contract for a feed's title, description, image and color. protobuf-net runs the
 * constructor before reading, so myFormatVer stays 2 unless the data carries field 5.
 */
using ProtoBuf;

namespace GiftBox.Common
{
    [ProtoContract]
    public class FeedMetadata
    {
        public FeedMetadata(){
            myFormatVer = 2;
        }

        [ProtoMember(1)]
        public string title { get; set; }

        [ProtoMember(2)]
        public string description { get; set; }

        [ProtoMember(3)]
        public string img { get; set; }

        [ProtoMember(4)]
        public string color { get; set; }

        [ProtoMember(5)]
        public int myFormatVer { get; set; }

    }
}
