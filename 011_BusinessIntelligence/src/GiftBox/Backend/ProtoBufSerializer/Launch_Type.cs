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
    }
}
