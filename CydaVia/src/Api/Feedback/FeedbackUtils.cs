using CydaVia.Utils;

namespace CydaVia.Api.Feedback
{
    /// <summary>
    /// Encryption of the ASC feedback/agreement payloads: the content is encrypted with the per-call id,
    /// and the id itself with the key KVBox derives for this class.
    /// </summary>
    public static class FeedbackUtils
    {
        private const string ClassName = "FeedbackUtils";

        public static string EncryptContent(byte[] content, string id)
        {
            return DataCoderUtils.Coder(content, id);
        }

        public static string EncryptData(string id)
        {
            return KVBox.AesEncryptString(id, ClassName);
        }
    }
}
