/*
 * Declares an installation status enum and two protobuf-net contract enums, one for the kind of
 * application entry and one for when it may be launched. Protobuf encodes enum values by number,
 * so the contract enums' explicit numbers must stay fixed for data that is already serialized.
 * Each ProtoEnum Name repeats its member name.
 */
using ProtoBuf;

namespace RalraLor.ZenleRen.AppUtil
{
    /// <summary>
    /// Not marked for protobuf; its explicit numbers 0 to 11 fix the value each status converts to.
    /// </summary>
    public enum AppStatus
    {
        NotInstalled = 0,
        Downloading = 1,
        Downloaded = 2,
        Installing = 3,
        Installed = 4,
        DownloadFailed = 5,
        InstallFailed = 6,
        Pending = 7,
        InstalledNoLaunch = 8,
        SignaturePass = 9,
        BadSignature = 10,
        NoSignature = 11
    }

    /// <summary>
    /// Marked as a protobuf contract; values 0 to 9 are set explicitly.
    /// </summary>
    [ProtoContract]
    public enum Application_Type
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
        DRIVER = 9
    }

    /// <summary>
    /// Another protobuf contract enum; ALWAYS = 0 is the value used when no other is set.
    /// </summary>
    [ProtoContract]
    public enum Launch_Type
    {
        [ProtoEnum(Name = "ALWAYS")]
        ALWAYS = 0,
        [ProtoEnum(Name = "INSTALLED")]
        INSTALLED = 1,
        [ProtoEnum(Name = "NOTINSTALLED")]
        NOTINSTALLED = 2
    }
}
