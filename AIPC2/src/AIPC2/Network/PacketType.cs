namespace AIPC2.Network
{
    /// <summary>
    /// Each marker is stored in one byte; the values sit between 0xE1 and 0xEB.
    /// </summary>
    public enum PacketType : byte
    {
        Validation = 0xEB,
        Request = 0xE1,
        Reply = 0xE2,
        Progress = 0xE3,
        Update = 0xE4,
        /// <summary>
        /// Connect and disconnect notices, which carry no packet type of their own.
        /// </summary>
        Result = 0xE5
    }
}
