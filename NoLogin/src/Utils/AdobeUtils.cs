/*
 * Checks a binary blob tied to a serial number, and reads typed registry values. CheckAdobeData
 * reads a four-byte UTF-8 version tag through GetMethodVersionData and branches on it. For "0910"
 * it encrypts a fixed marker with the serial number as the password and compares the result with
 * the remaining bytes. For "0920" it decrypts the remaining bytes with the serial number and
 * checks fields of the resulting JSON. Encryption (CoderCBC) and decryption (_DecoderCBC,
 * DecoderCBC) both use GenerateKeyIV, so one password string always yields the same AES-256 key
 * and IV. The public CheckAdobeQualification returns string.Empty without reading its arguments.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Text;

namespace NoLogin.Utils
{
    public static class AdobeUtils
    {
        /// <summary>
        /// Length of the version tag. The "0910"/"0920" cases, Skip(4) and data.Length - 4 all
        /// assume it is 4.
        /// </summary>
        private const int versionByteCount = 4;
        public static string CheckAdobeQualification(string sn, bool isMB)
        {
            return string.Empty;
        }

        private static byte[] GetMethodVersionData(byte[] data)
        {
            byte[] result = new byte[versionByteCount];
            Array.Copy(data, result, versionByteCount);

            return result;
        }
        private static string CheckAdobeData(string sn, byte[] data, bool isMB)
        {
            string result = string.Empty;

            byte[] ver = GetMethodVersionData(data);
            string verString = Encoding.UTF8.GetString(ver);

            // An unknown tag, or a failed check in either case, leaves result as string.Empty,
            // which is the only failure value.
            switch (verString)
            {
                //0910 : type:Default
                case "0910":
                    //檢查
                    if (!string.IsNullOrWhiteSpace(sn))
                    {
                        // The IV is also derived from sn, so a given sn always produces the same
                        // ciphertext, and that is what lets SequenceEqual compare the bytes
                        // directly.
                        byte[] _chkStr = CoderCBC("EXAMPLE.MARKER", sn);
                        if (data.Skip(4).SequenceEqual(_chkStr))
                        {
                            result = "Default";
                            return result;
                        }
                    }
                    break;
                //0920 : 加密時效+Type.sn:json
                case "0920":
                    // Copies everything after the tag. A blob of exactly four bytes gives an empty
                    // array.
                    byte[] tmpBytes = new byte[data.Length - 4];
                    Array.Copy(data, 4, tmpBytes, 0, tmpBytes.Length);
                    result = CheckAdobeData0920(sn, tmpBytes, isMB);
                    break;
            }

            return result;
        }
        private static string CheckAdobeData0920(string sn, byte[] data, bool isMB)
        {
            string result = string.Empty;
            try
            {
                // DecoderCBC returns an empty string when decryption fails, and JObject.Parse then
                // throws, so the case ends in the catch below with result still empty.
                string decoder = DecoderCBC(data, sn);
                JObject jobj = JObject.Parse(decoder);
                jobj.Value<string>("Validity");
                string title = jobj.Value<string>("Title");
                string deviceType = jobj.Value<string>("DeviceType");

                if (title == "EXAMPLE.MARKER")
                {
                    // When isMB is false, any DeviceType passes; when it is true, only "MB" does.
                    // On success the whole decrypted JSON text is returned, not a single field.
                    if ((deviceType == "MB" && isMB) || !isMB)
                        result = decoder;
                }

            }
            catch(Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "Check 0920", "CheckAdobeData0920");
            }

            return result;
        }
        /// <summary>取得 sn 預處理結果
        /// </summary>
        /// <param name="sn">序號</param>
        /// <returns>序號預處理結果</returns>
        private static string GetPreProcessedLocalSn(string sn)
        {
            // The insertion index is the second character read as a hex digit, or 15 if it is not
            // one. For "A3BCDE" the digit is 3, giving "A3B&CDE", and a second character 'B' would
            // give 11.
            if (!string.IsNullOrWhiteSpace(sn))
            {
                int insertIndex = 15;
                char c = sn.ToLower()[1];
                if (c >= '0' && c <= '9')
                {
                    insertIndex = (c - '0');
                }
                else
                    if (c >= 'a' && c <= 'f')
                    {
                        insertIndex = (c - 'a' + 10);
                    }
                return sn.Insert(insertIndex, "&");
            }
            else
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Hex-encodes the AES ciphertext of sn under a fixed password. With PKCS7, an sn of up to
        /// 15 UTF-8 bytes becomes one 16-byte block, which is 32 hex characters.
        /// </summary>
        private static string GetUniqueId(string sn)
        {
            string internalKey = "<UNIQUE_ID_KEY>";

            string result = ByteArrayToHexString(CoderCBC(sn, internalKey));
            return result;
        }

        /// <summary>
        /// Fills the caller's 16-byte aesIV and 32-byte aesKey. The IV is the first 16 key bytes,
        /// or the key repeated when it is shorter ("abc" gives "abcabcabcabcabca"). Because
        /// aesKey[31 - i] = aesIV[i % 16], the AES key is that IV reversed, written twice. An empty
        /// key makes i % newKey.Length divide by zero.
        /// </summary>
        private static void GenerateKeyIV(byte[] key, byte[] aesKey, byte[] aesIV)
        {
            int padLen = 32;
            byte[] newKey = key.ToArray();

            if (newKey.Length >= 16)
            {
                Array.Copy(newKey, aesIV, 16);
            }
            else
            {
                for (int i = 0; i < 16; i++)
                {
                    aesIV[i] = newKey[i % newKey.Length];
                }
            }
            for (int i = 0; i < padLen; i++)
            {
                aesKey[padLen - i - 1] = aesIV[i % 16];
            }
        }
        /// <summary>
        /// Uses AES-256 CBC with PKCS7 in a single TransformFinalBlock call. Input whose length is
        /// not a multiple of 16, or whose padding does not decrypt correctly, throws
        /// CryptographicException.
        /// </summary>
        private static byte[] _DecoderCBC(byte[] data, string p)
        {
            byte[] bytes = data;
            var r = System.Text.Encoding.UTF8;
            System.Security.Cryptography.RijndaelManaged c = new System.Security.Cryptography.RijndaelManaged();
            byte[] key = new byte[32];
            byte[] iv = new byte[16];
            GenerateKeyIV(r.GetBytes(p), key, iv);
            c.Key = key;
            c.IV = iv;
            c.Mode = System.Security.Cryptography.CipherMode.CBC;
            c.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
            var d = c.CreateDecryptor();


            var t = d.TransformFinalBlock(bytes, 0, bytes.Length);
            return t;
        }
        /// <summary>進行 Aes 解密
        /// </summary>
        /// <param name="data">欲解密資料</param>
        /// <param name="p">解密密碼</param>
        /// <returns>解密結果</returns>
        private static string DecoderCBC(byte[] data, string p)
        {
            string result = string.Empty;
            try
            {
                byte[] decryBytes = _DecoderCBC(data, p);
                result = Encoding.UTF8.GetString(decryBytes);
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "Check adobe qualification", "DecoderCBC");
            }

            return result;
        }
        /// <summary>
        /// Mirrors _DecoderCBC. PKCS7 always adds padding, so 14 input bytes give 16 output bytes
        /// and 16 give 32.
        /// </summary>
        private static byte[] CoderCBC(byte[] bytes, string p)
        {
            Encoding encoding = Encoding.UTF8;
            System.Security.Cryptography.RijndaelManaged rijndaelManaged = new System.Security.Cryptography.RijndaelManaged();
            byte[] key = new byte[32];
            byte[] iv = new byte[16];
            GenerateKeyIV(encoding.GetBytes(p), key, iv);
            rijndaelManaged.Key = key;
            rijndaelManaged.IV = iv;
            rijndaelManaged.Mode = System.Security.Cryptography.CipherMode.CBC;
            rijndaelManaged.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
            var cryptoTransForm = rijndaelManaged.CreateEncryptor();
            var transFormFinal = cryptoTransForm.TransformFinalBlock(bytes, 0, bytes.Length);

            return transFormFinal;
        }
        private static byte[] CoderCBC(string str, string p)
        {
            if (string.IsNullOrEmpty(str))
            {
                return null;
            }

            return CoderCBC(Encoding.UTF8.GetBytes(str), p);
        }

        /// <summary>取得登錄檔變數
        /// </summary>
        /// <returns>登錄檔變數</returns>
        public static T GetRegistryProperty<T>(string path, string property)
        {
            // GetValue returns null when the key is missing and default(T) when only the value is
            // missing. A stored value of another type also falls through to default(T).
            var value = Microsoft.Win32.Registry.GetValue
                (path, property, default(T));

            if ((value != null) && typeof(T).IsInstanceOfType(value))
                return (T)value;
            else
                return default(T);
        }
        private static string ByteArrayToHexString(byte[] byteArray)
        {
            StringBuilder hex = new StringBuilder();
            foreach (byte item in byteArray)
            {
                // "X2" writes two uppercase digits per byte, so 0x0A becomes "0A".
                hex.Append(item.ToString("X2"));
            }

            return hex.ToString();
        }
    }
}
