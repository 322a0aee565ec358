/*
 * Immutable message handed to UpdateMessageReceived subscribers; ABMNetworkRpc fills it with the
 * packet type and payload and leaves reserved null.
 */
namespace ABM2.Network
{
    /// <summary>
    /// Service Message
    /// </summary>
    public class ServiceMessage
    {
        public PacketType ContentType { get; private set; }

        public object reserved { get; private set; }
        public byte[] BinaryContent { get; private set; }

        public ServiceMessage(PacketType type, object reserved, byte[] buffer)
        {
            ContentType = type;
            this.reserved = reserved;
            BinaryContent = buffer;
        }
    }
}
