using System;
using System.Text;
using Windows.Data.Json;
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.Core;
using Windows.Storage.Streams;
using Newtonsoft.Json.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.ComponentModel.Design;

namespace LorneTor.LiveUpdatePage_v2.Managers
{
    /// <summary>
    /// AES-CBC with PKCS7 padding; the key and IV both come from the board product name, so a log
    /// can only be decrypted on a board reporting the same model.
    /// </summary>
    internal class AESEncryptManager
    {
        public const string az = "descripti";
        public const string az2 = "displa";

        private string className = "AESEncryptManager";

        // IV 이 바이트배열의 length 는 keyLength 와 갈아야 함.
        private byte[] IV;
        private readonly int keyLength = 16;

        private SymmetricKeyAlgorithmProvider _aesProvider = null;
        private CryptographicKey _aesKey = null;
        private static object _aesLock = new object();

        public AESEncryptManager()
        {

            string modelName = GetModelName();
            string prefix = az + modelName + az2;

            this.Init(prefix);
        }

        private string GetModelName()
        {
            string modelName = string.Empty;

            try
            {
                System.Management.ManagementObjectSearcher baseboardSearcher = new System.Management.ManagementObjectSearcher("root\\WMI", "SELECT BaseBoardProduct FROM MS_SystemInformation");

                foreach (System.Management.ManagementObject service in baseboardSearcher.Get())
                {
                    foreach (System.Management.PropertyData property in service.Properties)
                    {
                        // If several objects or properties come back, the last value wins. A null
                        // Value throws, is logged, and the value found so far is returned.
                        modelName = property.Value.ToString();
                    }
                }
                baseboardSearcher.Dispose();
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, this.className, ex.Message, nameof(this.GetModelName), ex.StackTrace);
            }
            return modelName;
        }

        /// <summary>
        /// If this fails, _aesKey stays null; Encrypt then returns "" and Decrypt returns "ERROR".
        /// </summary>
        public void Init(string key)
        {
            try
            {
                var keyBuffer = this.GenerateInternalKeyAndIV(key);

                // AES 인코딩을 위한 암호기입니다.
                _aesProvider = SymmetricKeyAlgorithmProvider.OpenAlgorithm(SymmetricAlgorithmNames.AesCbcPkcs7);

                // AesProvider 로 부터 대칭 키를 설정합니다.
                _aesKey = _aesProvider.CreateSymmetricKey(keyBuffer.AsBuffer());
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, this.className, ex.Message, nameof(this.Init), ex.StackTrace);
            }
        }

        public string Encrypt(string source)
        {
            string result = "";

            if (string.IsNullOrEmpty(source))
                return result;

            // The lock is static, so Encrypt calls are serialized across all instances; Decrypt
            // does not take it.
            lock (_aesLock)
            {
                try
                {
                    // Convert the input to an IBuffer, it's the required form for this API.
                    IBuffer binFromSource = CryptographicBuffer.ConvertStringToBinary(source, BinaryStringEncoding.Utf8);

                    // Encrypt with BASE64.
                    // 암호화를 수행합니다.
                    result = CryptographicBuffer.EncodeToBase64String(CryptographicEngine.Encrypt(_aesKey, binFromSource, IV.AsBuffer()));
                }
                catch (Exception ex)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, this.className, ex.Message, nameof(this.Encrypt), ex.StackTrace);
                }

                return result;
            }
        }

        public string Decrypt(string source)
        {
            string result = "";
            if (!string.IsNullOrEmpty(source))
            {
                try
                {
                    // Convert a BASE64-format string to an IBuffer object.
                    byte[] binFromSource = Convert.FromBase64String(source);

                    // Decrypt with IBuffer object.
                    IBuffer decryptedBinFromSource = CryptographicEngine.Decrypt(_aesKey, binFromSource.AsBuffer(), IV.AsBuffer());

                    // Convert the decrypted data to a string.
                    result = CryptographicBuffer.ConvertBinaryToString(BinaryStringEncoding.Utf8, decryptedBinFromSource);
                }
                catch (Exception ex)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, this.className, ex.Message, nameof(this.Decrypt), ex.StackTrace);

                    // Callers compare against this exact string. Bad Base64, a wrong key and bad
                    // padding all end up here.
                    result = "ERROR";
                }
            }
            else
                return "";

            return result;
        }

        /// <summary>
        /// Returns a 32-byte key and, as a side effect, sets the IV field. Taking key bytes
        /// b0..b15: key = b0..b14, b0..b15, 0; IV = b3..b15, b0, b1, b2.
        /// </summary>
        private byte[] GenerateInternalKeyAndIV(string key)
        {
            // 생성자 또는 Init 으로부터 전달 받은 key 를 내부 키로 변환합니다.
            byte[] internalKey;
            byte[] temp = Encoding.UTF8.GetBytes(key);

            // 초기화 벡터를 설정합니다.
            IV = new byte[this.keyLength];

            // 초기화 벡터와 키를 합한 32 바이트의 데이터를 보관할 바이트 배열을 생성합니다.
            byte[] internalKeyAndIV = new byte[this.keyLength * 2];

            // The input always holds the nonempty az and az2 constants, so the modulo below never
            // divides by zero.
            if (temp.Length >= this.keyLength)
            {
                // 전달 받은 키가 16바이트 이상이라면 처음 16바이트를 초기화 벡터로 설정합니다.
                Array.Copy(temp, IV, this.keyLength);
            }
            else
            {
                // 만약 전달 받은 키가 16바이트 미만이라면 초기화 벡터에 16바이트가 채워질 때까지 전달 받은 키를 반복합니다.
                for (int i = 0; i < this.keyLength; i++)
                {
                    // A shorter key repeats; 5 bytes "abcde" give "abcdeabcdeabcdea".
                    IV[i] = temp[(i % temp.Length)];
                }
            }

            // 생성된 초기화 벡터를 복사해둡니다.
            Array.Copy(IV, internalKeyAndIV, this.keyLength);

            // 생성된 초기화 벡터를 15 바이트 위치부터 한 번 더 덮어쓰기 합니다.
            Array.Copy(IV, 0, internalKeyAndIV, this.keyLength - 1, this.keyLength);

            // 초기화 벡터를 복사해둡니다.
            byte[] tempIV = new byte[IV.Length];
            Array.Copy(IV, tempIV, IV.Length);

            // 복사해둔 초기화 벡터를 3바이트 회전시켜 IV 를 만듭니다.
            for (int i = 0; i < IV.Length; i++)
            {
                // Rotates the IV left by 3 bytes; [0..15] becomes [3..15, 0, 1, 2].
                IV[i] = tempIV[((i + 3) % IV.Length)];
            }

            return internalKeyAndIV;
        }

        private byte[] HexStringToByteArray(string hexSource)
        {
            if (string.IsNullOrEmpty(hexSource))
                return null;

            // With an odd length, the last Substring call runs past the end and throws, so null is
            // returned.
            byte[] target = new byte[hexSource.Length / 2];

            try
            {
                for (int i = 0; i < hexSource.Length; i += 2)
                {
                    target[i / 2] = Convert.ToByte(hexSource.Substring(i, 2), 16);
                }
            }
            catch
            {
                return null;
            }

            return target;
        }
    }
}
