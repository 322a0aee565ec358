/*
 * Derives an AES-CBC key and IV from a string and converts strings to and from Base64 ciphertext.
 * The constructor is private. Init must run before Encrypt or Decrypt, because it creates the key
 * and also fills the IV field they both use. Errors are caught throughout: Encrypt then returns
 * just a trailing line break, and Decrypt returns ERROR.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using Windows.Security.Cryptography.Core;
using Windows.Security.Cryptography;
using Windows.Storage.Streams;

namespace BusinessIntelligence.Security
{
    internal sealed class AesEncryptDecrypt
    {
        /// <summary>
        /// Set only inside GenerateInternalKeyAndIV; it stays null until Init reaches that call.
        /// </summary>
        byte[] IV;
        SymmetricKeyAlgorithmProvider _aesProvider = null;
        CryptographicKey _aesKey = null;

        readonly int keyLength = 16; // hard-coded IV length for this method to 16

        private AesEncryptDecrypt()
        { }

        public void Init(string key)
        {
            try
            {
                // The IV field is filled as a side effect. This local holds the 32-byte key
                // buffer, not the IV.
                byte[] IV = this.GenerateInternalKeyAndIV(key);
                _aesProvider = SymmetricKeyAlgorithmProvider.OpenAlgorithm(SymmetricAlgorithmNames.AesCbcPkcs7);
                // The 32-byte buffer selects AES-256. If anything above throws, _aesKey stays
                // null.
                _aesKey = _aesProvider.CreateSymmetricKey(IV.AsBuffer());
            }
            catch (Exception e)
            { }
        }

        // private property to define a mutual exclusion lock for thread safety
        private static object _aesLock = new object();

        public string Encrypt(string source)
        {

            string keyStr = string.Empty;
            if (string.IsNullOrEmpty(source))
            {
                return keyStr;
            }

            lock (_aesLock)
            {
                try
                {
                    IBuffer buffMsg = CryptographicBuffer.ConvertStringToBinary(source, BinaryStringEncoding.Utf8);
                    IBuffer cryptData = CryptographicEngine.Encrypt(_aesKey, buffMsg, IV.AsBuffer());

                    keyStr = CryptographicBuffer.EncodeToBase64String(cryptData);
                }
                catch (Exception e)
                { }
                // The appended space and CRLF appear even when encryption failed, giving " \r\n"
                // alone.
                return keyStr + " \r\n";
            }
        }

        public string Decrypt(string source)
        {
            string plainText;
            if (!string.IsNullOrEmpty(source))
            {
                try
                {
                    // White space, including the CRLF that Encrypt appends, is skipped by
                    // FromBase64String. Other bad characters throw into the catch.
                    byte[] theBytes = System.Convert.FromBase64String(source);

                    IBuffer buffer = Windows.Security.Cryptography.Core.CryptographicEngine.Decrypt(_aesKey, theBytes.AsBuffer(), IV.AsBuffer());
                    plainText = Windows.Security.Cryptography.CryptographicBuffer.ConvertBinaryToString(BinaryStringEncoding.Utf8, buffer);
                }
                catch (Exception e)
                {
                    plainText = "ERROR";
                }
            }
            else
            {
                return string.Empty;
            }
            return plainText;
        }


        /// <summary>
        /// Key "abc" gives the IV a,b,c repeated to 16 bytes. Keys of 16 or more UTF-8 bytes keep
        /// only their first 16. An empty key divides by zero and throws, and so does a null one
        /// when GetBytes is called; Init catches both.
        /// </summary>
        private byte[] GenerateInternalKeyAndIV(string key)
        {
            // 將角色轉換成 utf8 bytes
            byte[] keyBytes = System.Text.Encoding.UTF8.GetBytes(key);
            IV = new byte[keyLength];
            byte[] returnKeyIV = new byte[keyLength * 2];

            // 如果角色 bytes 長度大於hard-coded IV 長度 (16), 角色 bytes 前面 16 bytes 當成 IV 用.
            if (keyBytes.Length >= keyLength)
            {
                Array.Copy(keyBytes, IV, keyLength);
            }
            else
            {
                // 如果角色 bytes 長度小於 hard-coded IV 長度 (16), 角色 bytes 重複 assign 到 IV 長度的 16 bytes
                for (int j = 0; j < keyLength; j++)
                {
                    IV[j] = keyBytes[j % keyBytes.Length];
                }
            }

            Array.Copy(IV, returnKeyIV, keyLength);
            // This copy lands at index 15. Bytes 0–14 hold IV[0..14], bytes 15–30 hold the whole
            // IV again and byte 31 stays zero.
            Array.Copy(IV, 0, returnKeyIV, keyLength - 1, keyLength);

            return returnKeyIV;
        }

        /// <summary>
        /// Parses hex pairs into bytes, e.g. "FF00" gives {0xFF, 0x00}. Null, empty, odd-length or
        /// non-hex input returns null.
        /// </summary>
        private byte[] HexStringToByteArray(string hexSource)
        {
            if (string.IsNullOrEmpty(hexSource))
            {
                return null;
            }
            byte[] sourceBytes = new byte[hexSource.Length / 2];
            try
            { 
            for (int i = 0; i < hexSource.Length; i += 2)
            {
                sourceBytes[i / 2] = System.Convert.ToByte(hexSource.Substring(i, 2), 16);
            } 
            }
            catch (Exception e)
            {
                 return null;
            }
            return sourceBytes;
        }

    }
}
