/*
 * Encrypts and decrypts data with AES in ECB mode with PKCS7 padding, using a key derived from a
 * string, and encodes the cipher text as Base64 or uppercase hex. Coder turns bytes or UTF-8 text
 * into cipher text, and Decoder or DecoderArray reverse the Base64 form. Because ECB does not use
 * the IV, the random IVs generated on each side have no effect, and the same input and key always
 * give the same output, which lets hex output serve as stable file names.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Security.Cryptography;
using System.Text;
using static CydaVia.Utils.FileLogger3;

namespace CydaVia.Utils
{
	public static class DataCoderUtils
	{
		/// <summary>
		/// Two uppercase hex digits per byte, so {0x0A, 0xFF} becomes "0AFF". Hex avoids the '/'
		/// that Base64 can produce, which file names cannot contain.
		/// </summary>
		private static string ByteArrayToHexString(byte[] byteArray)
		{
			StringBuilder sb = new StringBuilder();
			foreach (var item in byteArray)
			{
				sb.Append(item.ToString("X2"));
			}
			return sb.ToString();
		}

		/// <summary>
		/// Output length is the input rounded up to the next 16-byte block, with a full padding
		/// block added when the input is already a multiple: 10 bytes give 16, and 16 give 32.
		/// </summary>
		static byte[] EncryptBytesToBytes_Aes(byte[] data, byte[] Key, byte[] IV)
		{
			// Check arguments.  
			if (Key == null || Key.Length == 0)
				throw new ArgumentNullException("Key");
			if (IV == null || IV.Length == 0)
				throw new ArgumentNullException("IV");


			// Create an Aes object  
			// with the specified key and IV.  
			byte[] encrypted;
			using (var aesAlg = new AesCryptoServiceProvider())
			{
				aesAlg.Key = Key;
				aesAlg.IV = IV;
				aesAlg.Mode = CipherMode.ECB;
				aesAlg.Padding = PaddingMode.PKCS7;
				// Create an encryptor to perform the stream transform.  
				ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

				encrypted = encryptor.TransformFinalBlock(data, 0, data.Length);
			}
			return encrypted;
		}
		/// <summary>
		/// A GUID string becomes its 16 bytes. Any other string is cut or space-padded to 16
		/// characters and UTF-8 encoded, so "abc" becomes "abc" plus 13 spaces; a blank string is
		/// first replaced by a built-in default.
		/// </summary>
		private static byte[] GetByteArray(string p)
		{
			byte[] KEY = null;
			try
			{
				var guid = new Guid(p);
				KEY = guid.ToByteArray();
			}
			catch (Exception ex)
			{
				// Every non-GUID key is logged here before the fallback is used.
				WriteApiExceptionLog(ex, "Not UUID");
			}
			if (KEY == null)
			{
				if (String.IsNullOrWhiteSpace(p))
					p = "<DEFAULT_KEY_PLACEHOLDER>";
				if (p.Length >= 16)
					p = p.Substring(0, 16);
				else
					p = p.PadRight(16);
				KEY = System.Text.Encoding.UTF8.GetBytes(p);
			}
			return KEY;
		}

		public static string Coder(byte[] data, string p, bool base64 = true)
		{
			string output = string.Empty;
			using (var aes = new AesCryptoServiceProvider())
			{
				aes.Key = GetByteArray(p);
				aes.GenerateIV();//產生亂數的Byte[]

				var encryptedBytes = EncryptBytesToBytes_Aes(data, aes.Key, aes.IV);


				// base64 defaults to true; callers that build file names pass false to get hex.
				output = base64 ? Convert.ToBase64String(encryptedBytes, 0, encryptedBytes.Length) : ByteArrayToHexString(encryptedBytes);
			}
			return output;
		}

		public static string Coder(string str, string p, bool base64 = true)
		{
			string output = string.Empty;
			// Blank input is not encrypted and gives an empty string.
			if (!String.IsNullOrWhiteSpace(str))
				output = Coder(System.Text.Encoding.UTF8.GetBytes(str), p, base64);
			return output;
		}

		/// <summary>
		/// Empty cipher text throws, so the empty string that Coder returns for blank input cannot
		/// be decoded back. A wrong key usually shows up as a CryptographicException from the
		/// padding check.
		/// </summary>
		private static byte[] DecryptBytesFromBytes_Aes(byte[] cipherText, byte[] Key, byte[] IV)
		{
			if (cipherText == null || cipherText.Length == 0)
				throw new ArgumentNullException("cipherText");
			if (Key == null || Key.Length == 0)
				throw new ArgumentNullException("Key");
			if (IV == null || IV.Length == 0)
				throw new ArgumentNullException("IV");

			// Declare the array used to hold  
			// the decrypted bytes.  
			byte[] data = null;

			// Create an Aes object  
			// with the specified key and IV.  
			using (var aesAlg = new AesCryptoServiceProvider())
			{
				aesAlg.Key = Key;
				aesAlg.IV = IV;
				aesAlg.Mode = CipherMode.ECB;
				aesAlg.Padding = PaddingMode.PKCS7;

				// Create a decrytor to perform the stream transform.  
				ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

				data = decryptor.TransformFinalBlock(cipherText, 0, cipherText.Length);
			}

			return data;
		}

		/// <summary>
		/// Accepts only Base64, so hex output from Coder cannot be decoded here.
		/// </summary>
		public static byte[] DecoderArray(string str, string p)
		{
			byte[] output = null;
			var bytes = Convert.FromBase64String(str);
			using (var aes = new AesCryptoServiceProvider())
			{
				aes.Key = GetByteArray(p);
				aes.GenerateIV();//產生亂數的Byte[]

				output = DecryptBytesFromBytes_Aes(bytes, aes.Key, aes.IV);
			}
			return output;
		}
		public static string Decoder(string str, string p)
		{
			return System.Text.Encoding.UTF8.GetString(DecoderArray(str, p));
		}

		public static string SerializeJObject(JObject obj, string p)
		{
			return Coder(obj.ToString(), p);
		}

		public static JObject DeserializeJObject(string str, string p)
		{
			return JObject.Parse(Decoder(str, p));
		}
	}
}
