/*
 * Holds an update's header and binary payload, which only the constructor sets.
 */
namespace LoopbackLibGalteno
{
    public class UpdateMessage
    {
        public byte[] Header { get; private set; } = null;
        public byte[] BinaryContent { get; private set; } = null;

        public UpdateMessage(byte[] header, byte[] binary)
        {
            // Both arrays are kept by reference, not copied.
            Header = header;
            BinaryContent = binary;
        }
    }
}
