/*
 * Supports the encrypted request and response scheme used by the endpoint classes.
 * EncryptionJsonString AES-encrypts a JSON string through KVBox, and GetRequestJsonObject wraps
 * the result in an envelope with strJSON and Request_Date entries. DecryptJsonString reverses this
 * for replies. The key is loaded lazily into the static EncryptionKey and then reused by both
 * directions. The IV is rebuilt on every call from the date passed in, so one request must use the
 * same date to encrypt and decrypt. The logging helpers route to FileLogger3, tagged with the
 * caller's member name.
 */
using CydaVia.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Windows.Data.Json;
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.Core;
using Windows.Storage;

namespace CydaVia.Api.WarrantyExtend
{
    public static class MMHelper
    {
        static public readonly string ClassName = "MMHelper";
        static public readonly CultureInfo EnUsCultureInfo = new CultureInfo("en-US");
        static public string EncryptionSecretString = "<ENCRYPTION_SECRET>";

        /// <summary>
        /// This field stays null until the first encrypt or decrypt call loads it, and that value
        /// is kept for the rest of the process.
        /// </summary>
        static public byte[] EncryptionKey = null;
        static public string ASUSWEP = "ASUSWEP";

        #region Fields

        static private readonly string API_PARAMETER_KEY_JSON = "strJSON";
        static private readonly string API_PARAMETER_KEY_REQUEST_DATE = "Request_Date";

        static public readonly bool isDebug = false;

        #endregion

        #region MethodsWriteLog

        /// <summary>
        /// CallerMemberName fills in the name of the calling method, so call sites pass only the
        /// message.
        /// </summary>
        public static void WriteLog(string message, [CallerMemberName]string caller = "")
        {
            FileLogger3.WriteApiLog(message, "MMHelper:" + caller);
        }

        public static void WriteExceptionLog(Exception ex, [CallerMemberName]string caller = "")
        {
            FileLogger3.WriteApiExceptionLog(ex, "MMHelper", caller);
        }

        public static void WriteDebugLog(string message, [CallerMemberName]string caller = "")
        {
      
        }
        #endregion

        public static JsonObject GetRequestJsonObject(string requestParamString, DateTime today)
        {
            JsonObject ret = new JsonObject();
            var encryptedData = EncryptionJsonString(requestParamString, today);

            // The pair's Value holds the ciphertext and its Key holds the dd-MM-yyyy date, as
            // EncryptionJsonString returns (date, ciphertext).
            ret.Add(API_PARAMETER_KEY_JSON, JsonValue.CreateStringValue(encryptedData.Value));
            ret.Add(API_PARAMETER_KEY_REQUEST_DATE, JsonValue.CreateStringValue(encryptedData.Key));

            return ret;
        }

        public static string GetDecryptedResponseString(string responseString, DateTime today)
        {
            return DecryptJsonString(responseString, today);
        }

        public static KeyValuePair<string, string> EncryptionJsonString(string jsonString, DateTime today)
        {
            // The secret is fetched only once. Every later call skips this block and reuses the
            // cached bytes.
            if (EncryptionKey == null)
            {
                var apiSecret = ApiUtility.GetApiSecret(ClassName, EncryptionSecretString);
                EncryptionKey = Encoding.UTF8.GetBytes(apiSecret.Value);
                WriteDebugLog("Key = " + apiSecret.Value);
            }

            // The IV is derived from the ddMMyyyy form of the date, while the envelope carries the
            // dd-MM-yyyy form. A receiver has to convert one form to the other to rebuild the IV.
            var iv = GetIV(today.ToString("ddMMyyyy", EnUsCultureInfo));
            WriteDebugLog("IV = " + iv);
            byte[] EncryptionIV = Encoding.UTF8.GetBytes(iv);

            string Request_Date = today.ToString("dd-MM-yyyy", EnUsCultureInfo);
            String encryptedString = KVBox.AesEncryptString(jsonString, EncryptionKey, EncryptionIV);

            return new KeyValuePair<string, string>(Request_Date, encryptedString);
        }

        public static string DecryptJsonString(string encryptedJsonString, DateTime today)
        {
            if (EncryptionKey == null)
            {
                EncryptionKey = Convert.FromBase64String(ApiUtility.GetApiSecret(ClassName, EncryptionSecretString).Value);
            }

            var iv = GetIV(today.ToString("ddMMyyyy", EnUsCultureInfo));
            byte[] EncryptionIV = Encoding.UTF8.GetBytes(iv);
            String ret = KVBox.AesDecryptString(encryptedJsonString, EncryptionKey, EncryptionIV);

            return ret;
        }

        /// <summary>
        /// Builds the IV text: the fixed prefix field plus the date string, plus one character
        /// taken from an MD5 hash of them. The prefix is 7 characters, the date 8 and the extra
        /// character 1, giving 16 characters, which is 16 UTF-8 bytes and matches the AES block
        /// size.
        /// </summary>
        private static String GetIV(string dateTimeString)
        {
            string randStr = ASUSWEP + dateTimeString;

            var md5provider = System.Security.Cryptography.MD5.Create();
            var hash = md5provider.ComputeHash(Encoding.UTF8.GetBytes(randStr));
            // The hash is written as 32 uppercase hex digits, so every character is 0-9 or A-F.
            string Iv = String.Join("", hash.AsEnumerable().Select(b => b.ToString("x2"))).ToUpper();

            MetroEventSource.Log.FunctionInner("GetIV", randStr + " ==> " + Iv, "GetIV");
            // The last hex digit becomes an index from 0 to 15 into the hex text. For example, a
            // hash ending in '7' selects Iv[7], and one ending in 'C' selects Iv[12].
            char endChar = Iv[Iv.Length - 1];
            int idx = 0;
            if (endChar >= '0' && endChar <= '9')
            {
                idx = (endChar - '0');
            }
            else if (endChar >= 'A' && idx <= 'F')
            {
                idx = (endChar - 'A') + 10;
            }
            char targetChar = Iv[idx];
            MetroEventSource.Log.FunctionInner("GetIV", Iv + "[" + idx + "]" + " = " + targetChar, "GetIV");
            
            // The IV is the readable prefix-and-date text plus that single hex character, not the
            // hash itself.
            randStr += targetChar;
            return randStr;
        }
    }

}
