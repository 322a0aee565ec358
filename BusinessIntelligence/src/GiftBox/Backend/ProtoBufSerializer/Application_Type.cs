using ProtoBuf;

namespace GiftBox.Backend.ProtoBufSerializer
{
    /// <summary>
    /// DESKTOP_APP is zero and is therefore what an unset protobuf field reads back as.
    /// </summary>
    [ProtoContract]
    public enum Application_Type : int
    {
        [ProtoEnum(Name = "DESKTOP_APP")]
        DESKTOP_APP = 0,
        [ProtoEnum(Name = "STORE_APP")]
        STORE_APP = 1,
        [ProtoEnum(Name = "WEB_APP")]
        WEB_APP = 2,
        [ProtoEnum(Name = "MEDIA_APP")]
        MEDIA_APP = 3,
        [ProtoEnum(Name = "WEB_LINK")]
        WEB_LINK = 4,
        [ProtoEnum(Name = "AFFILIATE_PROGRAM")]
        AFFILIATE_PROGRAM = 5,
        [ProtoEnum(Name = "IRON_SOURCE_DESKTOP")]
        IRON_SOURCE_DESKTOP = 6,
        [ProtoEnum(Name = "IRON_SOURCE_WEB_APP")]
        IRON_SOURCE_WEB_APP = 7,
        [ProtoEnum(Name = "IRON_SOURCE_WEB_LINK")]
        IRON_SOURCE_WEB_LINK = 8,
        [ProtoEnum(Name = "DRIVER")]
        DRIVER = 9,

        /// <summary>
        /// Names the store UI (AppDeals) uses: links and deals are opened, not downloaded, and
        /// bundles and add-on content keep their status when a download starts.
        /// </summary>
        WebLink = WEB_LINK,
        NgDeals = AFFILIATE_PROGRAM,
        APPLICATION_TYPE_ASDEALS = AFFILIATE_PROGRAM,
        APPLICATION_TYPE_APPS = WEB_APP,
        BUNDLE = 10,
        DLC = 11,
    }
}
