/*
 * Builds per-user file names and reads and writes per-user files, using the customer id as the
 * DataCoderUtils key. Each name is a fixed label encrypted with that key and hex-encoded, so a
 * given user always gets the same names while different keys give different names. File contents
 * are stored as Base64 cipher text, and each Read method must be given the same cusid as the
 * matching Write.
 */
using System.IO;

namespace CydaVia.Utils
{
    public static class UserDataCacheHelper
    {
        public static string GetUserDataDirectoryName(string cusid)
        {
            // Has no .bin suffix, unlike the file names below.
            return CydaVia.Utils.DataCoderUtils.Coder("UserSpace", cusid, false);
        }

        public static string GetUserImageFileName(string cusid)
        {
            return CydaVia.Utils.DataCoderUtils.Coder("UserImage", cusid, false) + ".bin";
        }

        public static string GetUserProfileFileName(string cusid)
        {
            return CydaVia.Utils.DataCoderUtils.Coder("UserProfile", cusid, false) + ".bin";
        }

        public static string GetUserProfileExtraFileName(string cusid)
        {
            return CydaVia.Utils.DataCoderUtils.Coder("UserProfileExtra", cusid, false) + ".bin";
        }

        public static string GetUserProductsFileName(string cusid)
        {
            return CydaVia.Utils.DataCoderUtils.Coder("Products", cusid, false) + ".bin";
        }

        public static string GetUserProductImageFileName(string sn, string cusid)
        {
            // The serial number itself is the plaintext, so each product gets its own name for
            // each user.
            return CydaVia.Utils.DataCoderUtils.Coder(sn, cusid, false) + ".bin";
        }

        public static string GetUserRedeemProfileFileName(string cusid)
        {
            return CydaVia.Utils.DataCoderUtils.Coder("UserRedeemProfile", cusid, false) + ".bin";
        }

        public static void WriteStringUserData(string cusid, string content, string filePath)
        {
            // Blank content is written as an empty file.
            File.WriteAllText(filePath, CoderStringBase64(content, cusid));
        }

        public static void WriteBinaryUserData(string cusid, byte[] data, string filePath)
        {
            var jsonBase64 = CydaVia.Utils.DataCoderUtils.Coder(data, cusid);
            File.WriteAllText(filePath, jsonBase64);
        }

        /// <summary>
        /// Returns the decrypted bytes; a file written by WriteStringUserData also decodes here, as
        /// its UTF-8 bytes.
        /// </summary>
        public static byte[] ReadBinaryUserData(string cusid, string filePath)
        {
            return CydaVia.Utils.DataCoderUtils.DecoderArray(File.ReadAllText(filePath), cusid);
        }

        public static string ReadStringUserData(string cusid, string filePath)
        {
            return DecoderStringBase64(File.ReadAllText(filePath), cusid);
        }

        private static string CoderStringBase64(string content, string cusid)
        {
            return CydaVia.Utils.DataCoderUtils.Coder(content, cusid);
        }

        private static string DecoderStringBase64(string content, string cusid)
        {
            return CydaVia.Utils.DataCoderUtils.Decoder(content, cusid);
        }
    }
}
