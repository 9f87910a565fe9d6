/*
 * Encrypts and decrypts a string with a pass phrase (AES, key and IV derived from the phrase
 * and a random salt); the result is base64 text: salt, IV and cipher text. PythonFile keeps
 * the sources of .pyx files this way.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ValleVan.Tools
{
	public static class StringCipher
	{
		private const int SaltSize = 16;
		private const int Iterations = 1000;

		public static string Encrypt(string plainText, string passPhrase)
		{
			byte[] salt = new byte[SaltSize];
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
				rng.GetBytes(salt);
			using (Aes aes = CreateAes(passPhrase, salt))
			using (MemoryStream ms = new MemoryStream())
			{
				ms.Write(salt, 0, salt.Length);
				ms.Write(aes.IV, 0, aes.IV.Length);
				using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
				{
					byte[] plain = Encoding.UTF8.GetBytes(plainText);
					cs.Write(plain, 0, plain.Length);
				}
				return Convert.ToBase64String(ms.ToArray());
			}
		}

		public static string Decrypt(string cipherText, string passPhrase)
		{
			byte[] all = Convert.FromBase64String(cipherText);
			byte[] salt = new byte[SaltSize];
			Array.Copy(all, salt, SaltSize);
			using (Aes aes = CreateAes(passPhrase, salt))
			{
				byte[] iv = new byte[aes.BlockSize / 8];
				Array.Copy(all, SaltSize, iv, 0, iv.Length);
				aes.IV = iv;
				int start = SaltSize + iv.Length;
				using (ICryptoTransform dec = aes.CreateDecryptor())
					return Encoding.UTF8.GetString(dec.TransformFinalBlock(all, start, all.Length - start));
			}
		}

		private static Aes CreateAes(string passPhrase, byte[] salt)
		{
			Aes aes = Aes.Create();
			using (Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(passPhrase, salt, Iterations))
				aes.Key = key.GetBytes(32);
			return aes;
		}
	}
}
