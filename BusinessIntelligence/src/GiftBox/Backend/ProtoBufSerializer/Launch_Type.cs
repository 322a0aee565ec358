using ProtoBuf;

namespace GiftBox.Backend.ProtoBufSerializer
{
    /// <summary>
    /// ALWAYS is zero, so a message without this field behaves as ALWAYS.
    /// </summary>
    [ProtoContract]
    public enum Launch_Type : int
    {
        [ProtoEnum(Name = "ALWAYS")]
        ALWAYS = 0,
        [ProtoEnum(Name = "INSTALLED")]
        INSTALLED = 1,
        [ProtoEnum(Name = "NOTINSTALLED")]
        NOTINSTALLED = 2,

        /// <summary>
        /// Names the store UI (AppDeals) uses: each pair filters shown apps the same way as
        /// INSTALLED / NOTINSTALLED.
        /// </summary>
        PRE_INSTALL = INSTALLED,
        Uninstall = INSTALLED,
        LAUNCH_PC = INSTALLED,
        ON_DEMAND = NOTINSTALLED,
        Install = NOTINSTALLED,
        LAUNCH_SERVER = NOTINSTALLED,
    }
}
