/*
 * Derives AES key material from a fixed seed string and a name, and uses it to encrypt and decrypt
 * Base64 text. The character codes of the name are summed to pick a start position in the seed,
 * and sixteen seed characters are gathered from stepped positions. GenerateKeyIV turns their UTF-8
 * bytes into a 16-byte IV and a 32-byte key. GetKV decrypts a JSON payload with that material and
 * returns its Id and Key fields. AesEncryptString(str, seedName) reaches the same material through
 * GetKey, so GetKV can read back its output of a JSON plaintext with the same name.
 */
namespace CydaVia.Utils
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;

    using Newtonsoft.Json.Linq;

    public static class KVBox
    {
        public static KeyValuePair<String, String> GetKV(String seedName, String secret)
        {
            string seed = "<KEY_SEED_PLACEHOLDER>";
            int seedCode = GetHashCode(seedName);
            if (seedCode < 0)
            {
                seedCode = -seedCode;
            }
            // The sign flip keeps the remainder non-negative, because C# % keeps the sign of the
            // dividend. The start index is 0 to 7; for example, "Ab" sums to 65+98 = 163, and 163
            // % 8 = 3.
            int seedIndex = seedCode % 8;

            string s = seed.Substring(seedIndex, 1);
            // The steps add 14+13+...+1 = 105 to the start index, taking 15 characters in all, and
            // the next line takes a 16th. The seed must therefore hold at least start+107
            // characters, or Substring throws.
            for (int i = 14; i > 0; i--)
            {
                seedIndex += i;
                s += seed.Substring(seedIndex, 1);
            }
            s += seed.Substring(seedIndex+1, 1);

            List<byte[]> tmpkeyIV = GenerateKeyIV(Encoding.UTF8.GetBytes(s));

            // Decryption throws on text that is not Base64 or fails padding, and JObject.Parse
            // throws if the plaintext is not a JSON object.
            var tmpjson = JObject.Parse(AesDecryptString(secret, tmpkeyIV[0], tmpkeyIV[1]));

            // Value<string> returns null for a missing "Id" or "Key" property.
            return new KeyValuePair<string, string>(tmpjson.Value<string>("Id"), tmpjson.Value<string>("Key"));
        }

        /// <summary>
        /// This must stay identical to the derivation in GetKV; otherwise text encrypted through
        /// AesEncryptString(str, seedName) will no longer decrypt through GetKV.
        /// </summary>
        public static string GetKey(String seedName)
        {
          string seed = "<KEY_SEED_PLACEHOLDER>";
          int seedCode = GetHashCode(seedName);
          if (seedCode < 0)
          {
            seedCode = -seedCode;
          }
          int seedIndex = seedCode % 8;

          string s = seed.Substring(seedIndex, 1);
          for (int i = 14; i > 0; i--)
          {
            seedIndex += i;
            s += seed.Substring(seedIndex, 1);
          }
          s += seed.Substring(seedIndex + 1, 1);

          return s;
        }

        private static int GetHashCode(String s) 
        {
            // Adds up the UTF-16 code units, so names with the same characters in any order get
            // the same code; "AB" and "BA" both give 131.
            return s.Sum(c => c);
        }

        private static List<byte[]> GenerateKeyIV(byte[] key)
        {
            try
            {
                int key_Lenth = 32;
                var source = key.ToArray();
                byte[] AES_Key = new byte[32];
                byte[] AES_IV = new byte[16];

                // With fewer than 16 bytes the IV repeats the input cyclically; for example, 5
                // bytes give IV[7] = source[2].
                if (source.Length >= 16)
                {
                    Array.Copy(source, AES_IV, 16);
                }
                else
                {
                    for (int i = 0; i < 16; i++)
                    {
                        AES_IV[i] = source[i % source.Length];
                    }
                }
                // The key is the IV reversed, written twice: Key[31] = IV[0], Key[16] = IV[15],
                // Key[15] = IV[0] and Key[0] = IV[15].
                for (int j = 0; j < key_Lenth; j++)
                {
                    AES_Key[key_Lenth - j - 1] = AES_IV[j % 16];
                }
                return new List<byte[]> { AES_Key, AES_IV };
            }
            catch (Exception ex)
            {
                Console.WriteLine("Create Redeem Key error: " + ex.Message);
                // On any exception the result is an empty list instead of the key and IV pair.
                return new List<byte[]>();
            }
        }

        /// <summary>
        /// Aes encrypt string
        /// </summary>
        /// <param name="str">Input string</param>
        /// <param name="key">Key from GenerateKeyIV function use String.Encoding.<see cref="Encoding"/></param>
        /// <param name="iv">IV from GenerateKeyIV function use String.Encoding.<see cref="Encoding"/></param>
        /// <returns>Encrypted string</returns>
        public static string AesEncryptString(string str, byte[] key, byte[] iv)
        {
            string encrypted = string.Empty;
            byte[] btDataString = Encoding.UTF8.GetBytes(str);
            // AesCryptoServiceProvider defaults to CBC mode with PKCS7 padding, and a 32-byte key
            // selects AES-256.
            using (AesCryptoServiceProvider aes = new AesCryptoServiceProvider())
            {
                aes.Key = key;
                aes.IV = iv;
                encrypted = System.Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(btDataString, 0, btDataString.Length));
            }
            return encrypted;
        }

        public static string AesEncryptString(string str, string seedName)
        {
            string keyStr = GetKey(seedName);
            List<byte[]> tmpkeyIV = GenerateKeyIV(Encoding.UTF8.GetBytes(keyStr));;
            return AesEncryptString(str, tmpkeyIV[0], tmpkeyIV[1]);
        }

        /// <summary>
        /// Aes unencrypt string
        /// </summary>
        /// <param name="str">Base64 encoded string</param>
        /// <param name="key">Key from GenerateKeyIV function use String.Encoding.<see cref="Encoding"/></param>
        /// <param name="iv">IV from GenerateKeyIV function use String.Encoding.<see cref="Encoding"/></param>
        /// <returns>Unencrypted string</returns>
        public static string AesDecryptString(string base64Content, byte[] key, byte[] iv)
        {
            string decrypted = string.Empty;
            // Convert.FromBase64String throws FormatException on text that is not valid Base64.
            Byte[] toDecryptArray = Convert.FromBase64String(base64Content);
            using (AesCryptoServiceProvider aes = new AesCryptoServiceProvider())
            {
                byte[] resultArray;
                aes.Key = key;
                aes.IV = iv;
                resultArray = aes.CreateDecryptor().TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
                decrypted = Encoding.UTF8.GetString(resultArray);
            }
            return decrypted;
        }

    }
}
