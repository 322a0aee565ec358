/*
 * Provides the same encode and decode calls as DataCoder, built on RijndaelManaged instead of
 * AesCryptoServiceProvider. The settings match: a 16-byte GUID key, ECB and PKCS7. With the
 * default 128-bit block size, both classes produce identical ciphertext for the same key and
 * input. They differ in how they treat empty input: here null or empty strings yield null instead
 * of string.Empty.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace SsoManagerUserControl
{
    public static class DataCoderFipsNotCompatible
    {
        // This implements a simple method for converting a byte array to string.
        // It is encoded as upper-case letters. Use System.Globalization.NumberStyles.HexNumber
        // to read it back.
        private static string ByteArrayToHexString(byte[] byteArray)
        {
            StringBuilder hex = new StringBuilder(byteArray.Length * 2);
            foreach (byte b in byteArray)
            {
                hex.Append(b.ToString("X2"));
            }

            return hex.ToString();
        }

        public static string Coder(byte[] bytes, string keyGuid, bool base64 = true)
        {
            byte[] key;
            byte[] encrypted;
            string str = string.Empty;

            // No IV is set because ECB does not use one; the default 128-bit block size makes this
            // AES-128 with the 16-byte GUID key.
            using (RijndaelManaged aesAlg = new RijndaelManaged())
            {
                var guid = new Guid(keyGuid);
                key = guid.ToByteArray();

                aesAlg.Mode = CipherMode.ECB;
                aesAlg.Key = key;
                aesAlg.Padding = PaddingMode.PKCS7;

                ICryptoTransform encrypt = aesAlg.CreateEncryptor();
                encrypted = encrypt.TransformFinalBlock(bytes, 0, bytes.Length);
            }
            if (base64)
                return Convert.ToBase64String(encrypted, 0, encrypted.Length);
            else
                return ByteArrayToHexString(encrypted);
        }

        public static string Coder(string str, string keyGuid, bool base64 = true)
        {
            // Only null or empty returns null. Whitespace-only strings are encrypted here, while
            // DataCoder returns string.Empty for them.
            if (string.IsNullOrEmpty(str))
                return null;
            return Coder(Encoding.UTF8.GetBytes(str), keyGuid, base64);
        }

        public static byte[] DecoderArray(string str, string keyGuid)
        {
            byte[] key;
            byte[] decrypted;
            // For null or empty input, Decoder passes this null straight to Encoding.GetString,
            // which throws ArgumentNullException.
            if (string.IsNullOrEmpty(str))
                return null;
            // Only Base64 is accepted, so hex output from Coder(..., false) throws
            // FormatException.
            byte[] cipherBytes = Convert.FromBase64String(str);

            using (RijndaelManaged aesAlg = new RijndaelManaged())
            {
                var guid = new Guid(keyGuid);
                key = guid.ToByteArray();

                aesAlg.Mode = CipherMode.ECB;
                aesAlg.Key = key;
                aesAlg.Padding = PaddingMode.PKCS7;
                ICryptoTransform decrypt = aesAlg.CreateDecryptor();
                decrypted = decrypt.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length);
            }
            return decrypted;
        }

        public static string Decoder(string str, string keyGuid)
        {
            return Encoding.UTF8.GetString(DecoderArray(str, keyGuid));
        }

        public static string SerializeJObject(JObject obj, string keyGuid)
        {
            return Coder(obj.ToString(), keyGuid);
        }

        public static JObject DeserializeJObject(string str, string keyGuid)
        {
            return JObject.Parse(Decoder(str, keyGuid));
        }

    }
}
