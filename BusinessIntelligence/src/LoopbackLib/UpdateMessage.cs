namespace LoopbackLib
{
    /// <summary>
    /// Update raised by LoopbackManager: Contract names what the bytes hold ("UpdateEvent" for a
    /// service push, "AppItem" for a JSON app item whose status changed).
    /// </summary>
    public class UpdateMessage
    {
        public string Contract { get; private set; }

        /// <summary>
        /// Carries whatever object the creator passed; LoopbackManager always passes null.
        /// </summary>
        public object reserved { get; private set; }

        public byte[] BinaryContent { get; private set; }

        public UpdateMessage(string contract, object reserved, byte[] binaryContent)
        {
            Contract = contract;
            this.reserved = reserved;
            BinaryContent = binaryContent;
        }
    }
}
