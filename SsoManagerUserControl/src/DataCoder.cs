/*
 * Encrypts and decrypts bytes, strings and JSON objects with AES, using a key built from a GUID
 * string. Coder turns plaintext into Base64 or upper-case hex ciphertext. DecoderArray and Decoder
 * reverse only the Base64 form. SerializeJObject and DeserializeJObject wrap those two calls
 * around Newtonsoft JSON text. Both directions use ECB mode with PKCS7 padding, so the same key
 * and plaintext always give the same ciphertext. Every call creates its own provider and keeps no
 * state between calls.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Security.Cryptography;
using System.Text;

namespace SsoManagerUserControl
{
    //Data Coder Interface 為了能夠互相對應所寫的 換了加密方法 可以在這修改這個類別就好
    public static class DataCoder
    {
        // This implements a simple method for converting a byte array to string.
        // It is encoded as upper-case letters. Use System.Globalization.NumberStyles.HexNumber
        // to read it back.
        private static string ByteArrayToHexString(byte[] byteArray)
        {
            // Each byte becomes exactly two characters, so the capacity fits exactly; for example
            // {0x0A, 0xFF} gives "0AFF".
            StringBuilder hex = new StringBuilder(byteArray.Length * 2);
            foreach (byte b in byteArray)
            {
                hex.Append(b.ToString("X2"));
            }

            return hex.ToString();
        }

        private static byte[] EncryptBytesToBytes_Aes(byte[] data, byte[] Key, byte[] IV)
        {
            // Check arguments.
            if (Key == null || Key.Length == 0)
                throw new ArgumentNullException("Key");
            if (IV == null || IV.Length == 0)
                throw new ArgumentNullException("IV");
            byte[] encrypted;

            // Create an AesCryptoServiceProvider object
            // with the specified key and IV.
            using (AesCryptoServiceProvider aesAlg = new AesCryptoServiceProvider())
            {
                aesAlg.Key = Key;
                aesAlg.IV = IV;
                // ECB encrypts each 16-byte block on its own and does not use the IV. PKCS7 pads
                // up to the next multiple of 16 and adds a whole block when the input is already
                // aligned: 5 bytes become 16, and 16 bytes become 32.
                aesAlg.Mode = CipherMode.ECB;
                aesAlg.Padding = PaddingMode.PKCS7;


                // Create an encryptor to perform the transform.
                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);


                // The whole input, including padding, is handled in one call; a null data array
                // throws here when its Length is read.
                encrypted = encryptor.TransformFinalBlock(data, 0, data.Length);
            }

            // Return the encrypted bytes.
            return encrypted;
        }



        public static string Coder(byte[] data, string keyGuid, bool base64 = true)
        {
            string str = string.Empty;
            using (AesCryptoServiceProvider aesAlg = new AesCryptoServiceProvider())
            {
                // The Guid constructor throws FormatException for a string it can't parse.
                // ToByteArray always yields 16 bytes, so the key is AES-128.
                var guid = new Guid(keyGuid);
                aesAlg.Key = guid.ToByteArray();
                // The random IV only satisfies the helper's argument checks. Because the mode is
                // ECB, the ciphertext depends only on the key and the data.
                aesAlg.GenerateIV();
                var encrypted = EncryptBytesToBytes_Aes(data, aesAlg.Key, aesAlg.IV);

                // For example, 16 bytes of ciphertext become 24 Base64 characters or 32 hex
                // characters.
                if (base64)
                    str = Convert.ToBase64String(encrypted, 0, encrypted.Length);
                else
                    str = ByteArrayToHexString(encrypted);
            }
            return str;
        }

        public static string Coder(string str, string keyGuid, bool base64 = true)
        {
            string encoded_str = string.Empty;
            // Null, empty or whitespace-only input returns string.Empty without parsing keyGuid,
            // so a bad key goes unnoticed for such input.
            if (!string.IsNullOrWhiteSpace(str))
            {
                encoded_str = Coder(Encoding.UTF8.GetBytes(str), keyGuid, base64);
            }
            return encoded_str;
        }

        private static byte[] DecryptBytesFromBytes_Aes(byte[] cipherText, byte[] Key, byte[] IV)
        {
            // Check arguments.
            if (cipherText == null || cipherText.Length == 0)
                throw new ArgumentNullException("cipherText");
            if (Key == null || Key.Length == 0)
                throw new ArgumentNullException("Key");
            if (IV == null || IV.Length == 0)
                throw new ArgumentNullException("IV");
            byte[] decrypted = null;

            // Create an AesCryptoServiceProvider object
            // with the specified key and IV.
            using (AesCryptoServiceProvider aesAlg = new AesCryptoServiceProvider())
            {
                aesAlg.Key = Key;
                aesAlg.IV = IV;
                aesAlg.Mode = CipherMode.ECB;
                aesAlg.Padding = PaddingMode.PKCS7;

                // Create a decrytor to perform the stream transform.
                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);



                // Padding is checked and stripped here; ciphertext whose length isn't a multiple
                // of 16 throws CryptographicException.
                decrypted = decryptor.TransformFinalBlock(cipherText, 0, cipherText.Length);
            }

            return decrypted;

        }

        public static byte[] DecoderArray(string str, string keyGuid)
        {
            byte[] decoded_array = null;
            using (AesCryptoServiceProvider aesAlg = new AesCryptoServiceProvider())
            {
                // Only Base64 is accepted, so hex output from Coder(..., false) throws
                // FormatException here. An empty string decodes to zero bytes, which the helper
                // rejects with ArgumentNullException.
                byte[] cipherBytes = Convert.FromBase64String(str);
                var guid = new Guid(keyGuid);
                aesAlg.Key = guid.ToByteArray();
                // A freshly generated IV still decrypts correctly because ECB ignores it.
                aesAlg.GenerateIV();
                decoded_array = DecryptBytesFromBytes_Aes(cipherBytes, aesAlg.Key, aesAlg.IV);
            }
            return decoded_array;
        }

        public static string Decoder(string str, string keyGuid)
        {
            return Encoding.UTF8.GetString(DecoderArray(str, keyGuid));
        }

        public static string SerializeJObject(JObject obj, string keyGuid)
        {
            // The JSON text is encrypted as UTF-8 and Base64-encoded; DeserializeJObject with the
            // same keyGuid restores it.
            return Coder(obj.ToString(), keyGuid);
        }

        public static JObject DeserializeJObject(string str, string keyGuid)
        {
            // JObject.Parse throws if the decrypted text is not a JSON object.
            return JObject.Parse(Decoder(str, keyGuid));
        }
    }
}
