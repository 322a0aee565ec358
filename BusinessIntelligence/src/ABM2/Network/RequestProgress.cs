/*
 * Immutable progress value holding a percentage and an optional message; the message stays null
 * when the one-argument constructor is used.
 */
namespace ABM2.Network
{
    /// <summary>
    /// Request Progress Information
    /// </summary>
    internal class RequestProgress
    {
        public int Percent { get; private set; }
        public string Message { get; private set; }

        public RequestProgress(int percent)
        {
            Percent = percent;
        }

        public RequestProgress(int percent, string message)
        {
            Percent = percent;
            Message = message;
        }

    }

}
