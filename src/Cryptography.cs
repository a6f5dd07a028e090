using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace AutoAlert
{
	/// <summary>
	/// Encrypts and decrypts a file in place with DES, keyed by the bytes of the key text. A key
	/// that is not 8 bytes long, or a weak DES key, throws.
	/// </summary>
	public class Cryptography
	{
		public void EncryptFile(string path, string key)
		{
			DES Des = CreateDES(key);
			Transform(path, Des.CreateEncryptor());
		}

		public void DecryptFile(string path, string key)
		{
			DES Des = CreateDES(key);
			Transform(path, Des.CreateDecryptor());
		}

		private DES CreateDES(string key)
		{
			DES Des = DES.Create();
			Des.Key = Encoding.ASCII.GetBytes(key);
			Des.IV = Des.Key;
			return Des;
		}

		/// <summary>
		/// The whole file is transformed in memory before it is written back, so a failure leaves
		/// it as it was.
		/// </summary>
		private void Transform(string path, ICryptoTransform Transformer)
		{
			byte[] Input = File.ReadAllBytes(path);
			byte[] Output = Transformer.TransformFinalBlock(Input, 0, Input.Length);
			File.WriteAllBytes(path, Output);
		}
	}
}
