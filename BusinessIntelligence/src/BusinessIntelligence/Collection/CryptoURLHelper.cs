/*
 * Encrypts and decrypts text and bytes with AES and RSA, carrying results as Base64 strings.
 * GetCode, CreateCode, GetCode2 and CreateCode2 go through AESEncrypt or AESDecrypt, which derive
 * a 32-byte key and a 16-byte IV from a byte seed in GenerateKeyIV and run the transform in
 * PerformCryptography. The first pair seeds from InitHeader, the second from the UTF-8 bytes of
 * IH. RSAEncrypt and RSADecrypt import an XML key through FromXmlString and use PKCS#1 v1.5
 * padding. Failures are swallowed and surface as an empty string or null.
 */
using System;
using System.IO;
using System.Xml;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
namespace BusinessIntelligence.Collection
{
	/// <summary>Utility class for encryption and decryption of byte, used in base 64 at this moment.</summary>
	internal sealed class CryptoURLHelper : IDisposable
	{
		public string GetCode(string source)
		{
			string tmp = string.Empty;
			try
			{
				byte[] data = Convert.FromBase64String(source);
				// InitHeader is reversed here and reversed again in GenerateKeyIV, so the seed is
				// used in its stored order. A null from AESDecrypt makes GetString throw, which
				// the catch turns into an empty result.
				byte[] decrypt = AESDecrypt(data, InitHeader.Reverse().ToArray());
				tmp = Encoding.UTF8.GetString(decrypt);
			}
			catch
			{
			}

			return tmp;
		}
		public string CreateCode(string url)
		{
			string tmp = string.Empty;
			try
			{
				byte[] bytedata = Encoding.UTF8.GetBytes(url);
				// If AESEncrypt returns null, ToBase64String throws and the result stays empty.
				tmp = Convert.ToBase64String(AESEncrypt(bytedata, InitHeader.Reverse().ToArray()));
			}
			catch
			{
			}

			return tmp;
		}
		public byte[] GetCode2(string source, string IH)
		{
			string tmp = string.Empty;
			byte[] decrypt = null;
			byte[] IHBytes = Encoding.UTF8.GetBytes(IH);

			try
			{
				byte[] data = Convert.FromBase64String(source);
				decrypt = AESDecrypt(data, IHBytes);
			}
			catch
			{
				// Invalid Base64 returns null here; a failed decryption also ends as null, passed
				// back from PerformCryptography.
				return null;
			}

			return decrypt;
		}
		public string CreateCode2(byte[] data, string IH)
		{
			string tmp = string.Empty;
			byte[] IHBytes = Encoding.UTF8.GetBytes(IH);

			try
			{
				tmp = Convert.ToBase64String(AESEncrypt(data, IHBytes));
			}
			catch
			{
				// A null from AESEncrypt makes ToBase64String throw, so any failure returns
				// string.Empty.
				return string.Empty;
			}

			return tmp;
		}
		public string RSAEncrypt(string publicKey, string content)
		{
			var encryptedContent = string.Empty;
			try
			{
				using (var publicKeyContainer = RSA.Create())
				{
					publicKeyContainer.ImportParameters(FromXmlString(publicKey));

					// PKCS#1 v1.5 limits content to the key size in bytes minus 11, for example
					// 245 UTF-8 bytes for a 2048-bit key; longer content throws and yields an
					// empty string.
					encryptedContent = Convert.ToBase64String(publicKeyContainer.Encrypt(Encoding.UTF8.GetBytes(content), RSAEncryptionPadding.Pkcs1));
				}
			}
			catch (Exception)
			{
				encryptedContent = string.Empty;
			}
			
			return encryptedContent;
		}
		public string RSADecrypt(string privateKey, string encryptedContent)
		{
			var content = string.Empty;
			try
			{
				using (var privateKeyContainer = RSA.Create())
				{
					privateKeyContainer.ImportParameters(FromXmlString(privateKey));
					
					content = Encoding.UTF8.GetString(privateKeyContainer.Decrypt(Convert.FromBase64String(encryptedContent), RSAEncryptionPadding.Pkcs1));
				}
			}
			catch (Exception)
			{
				content = string.Empty;
			}

			return content;
		}
		/// <summary>
		/// Reads an RSAKeyValue document into RSAParameters. Child elements with empty text become
		/// null and unknown elements are ignored. Any other root element throws, which the RSA
		/// methods catch.
		/// </summary>
		private RSAParameters FromXmlString(string xmlString)
		{
			RSAParameters parameters = new RSAParameters();

			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(xmlString);
			if (xmlDoc.DocumentElement.Name.Equals("RSAKeyValue"))
			{
				foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes)
				{
					switch (node.Name)
					{
						case "Modulus": parameters.Modulus = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
						case "Exponent": parameters.Exponent = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
						case "P": parameters.P = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
						case "Q": parameters.Q = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
						case "DP": parameters.DP = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
						case "DQ": parameters.DQ = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
						case "InverseQ": parameters.InverseQ = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
						case "D": parameters.D = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
						default: break;
					}
				}
			}
			else
			{
				throw new Exception("Invalid XML RSA key.");
			}

			return parameters;
		}
		/// <summary>
		/// Writes every parameter and leaves an element empty where its value is null, so
		/// FromXmlString reads it back as null.
		/// </summary>
		private string ToXmlString(RSAParameters parameters, bool includePrivateParameters)
		{
			return string.Format("<RSAKeyValue><Modulus>{0}</Modulus><Exponent>{1}</Exponent><P>{2}</P><Q>{3}</Q><DP>{4}</DP><DQ>{5}</DQ><InverseQ>{6}</InverseQ><D>{7}</D></RSAKeyValue>", parameters.Modulus != null ? Convert.ToBase64String(parameters.Modulus) : null,
					parameters.Exponent != null ? Convert.ToBase64String(parameters.Exponent) : null,
					parameters.P != null ? Convert.ToBase64String(parameters.P) : null,
					parameters.Q != null ? Convert.ToBase64String(parameters.Q) : null,
					parameters.DP != null ? Convert.ToBase64String(parameters.DP) : null,
					parameters.DQ != null ? Convert.ToBase64String(parameters.DQ) : null,
					parameters.InverseQ != null ? Convert.ToBase64String(parameters.InverseQ) : null,
					parameters.D != null ? Convert.ToBase64String(parameters.D) : null);
		}
		private byte[] AESEncrypt(byte[] source, byte[] key)
		{
			byte[] result;
			using (var aesContainer = Aes.Create())
			{
				byte[] aesKey = new byte[32];
				byte[] aesIV = new byte[16];

				GenerateKeyIV(key, aesKey, aesIV);

				using (ICryptoTransform cryptoTransform = aesContainer.CreateEncryptor(aesKey, aesIV))
				{
					result = PerformCryptography(cryptoTransform, source);
				}

			}
			return result;
		}
		private byte[] AESDecrypt(byte[] encrypted, byte[] key)
		{
			byte[] result;
			using (var aesContainer = Aes.Create())
			{
				byte[] aesKey = new byte[32];
				byte[] aesIV = new byte[16];

				GenerateKeyIV(key, aesKey, aesIV);

				using (ICryptoTransform cryptoTransform = aesContainer.CreateDecryptor(aesKey, aesIV))
				{
					result = PerformCryptography(cryptoTransform, encrypted);
				}
			}
			return result;
		}
		/// <summary>
		/// Fills aesIV from the reversed seed and builds aesKey from it. A seed of 16 bytes or more
		/// gives its first 16 reversed bytes. A shorter seed repeats, so reversed bytes a,b,c give
		/// a,b,c,a,b,c and so on for all 16. An empty seed makes the modulo divide by zero.
		/// </summary>
		private void GenerateKeyIV(byte[] key, byte[] aesKey, byte[] aesIV)
		{
			byte[] keyReverse = key.Reverse().ToArray();

			if (keyReverse.Length >= 16)
			{
				Array.Copy(keyReverse, aesIV, 16);
			}
			else
			{
				for (int i = 0; i < 16; i++)
				{
					aesIV[i] = keyReverse[i % keyReverse.Length];
				}
			}

			// After both copies, aesKey bytes 0 to 14 hold IV bytes 0 to 14 and bytes 15 to 30
			// hold IV bytes 0 to 15. The second copy overwrites index 15, and byte 31 keeps its
			// default value.
			Array.Copy(aesIV, aesKey, 16);
			Array.Copy(aesIV, 0, aesKey, 15, 16);
		}
		/// <summary>
		/// Any exception, such as bad padding on decrypt, is swallowed and returns null, which
		/// callers turn into an empty string or null.
		/// </summary>
		private byte[] PerformCryptography(ICryptoTransform cryptoTransform, byte[] data)
		{
			byte[] result = null;
			using (MemoryStream ms = new MemoryStream())
			{
				try
				{
					using (CryptoStream cs = new CryptoStream(ms, cryptoTransform, CryptoStreamMode.Write))
					{
						cs.Write(data, 0, data.Length);
						// FlushFinalBlock writes the last padded block. The buffer is read before
						// disposing the CryptoStream closes the MemoryStream.
						cs.FlushFinalBlock();

						result = ms.ToArray();
					}
				}
				catch(Exception)
				{
				}
			}
			return result;
		}
		private byte[] InitHeader = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
		public void Dispose()
		{
			GC.SuppressFinalize(this);
		}
	}
}
