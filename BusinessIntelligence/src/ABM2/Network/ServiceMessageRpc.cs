/*
 * Immutable packet decoded by GiftBoxRpc: type, result byte, ticket, header and optional payload.
 * Header is 12 bytes for data packets, the whole packet for control packets, and null when Connect
 * raises a disconnect itself.
 */
namespace ABM2.Network
{
    public class ServiceMessageRpc
    {
        public PacketType ContentType { get; private set; }

        public byte Result { get; private set; }

        public uint Ticket { get; private set; }

        public byte[] Header { get; private set; }

        public byte[] BinaryContent { get; private set; }

        public ServiceMessageRpc(PacketType type, byte result, uint ticket, byte[] header, byte[] buffer)
        {
            ContentType = type;
            Result = result;
            Ticket = ticket;
            Header = header;
            BinaryContent = buffer;
        }
    }
}
