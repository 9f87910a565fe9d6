using System;
using System.Security.Cryptography;
using System.Text;
using System.Globalization;

namespace ValleVan.Tools
{
	/// <summary>
	/// Encodes/Decodes and checks SHA1-Hashes with a randomly created salt-value
	/// </summary>
	public class Hash
	{
		//size in bytes of the random salt value
		const int SaltValueSize = 4;
		
		public Hash()
		{
		}

		/// <summary>
		/// encodes a given string
		/// </summary>
		/// <param name = "orig" >the input to be encoded</param>
		/// <returns>the encoded string</returns>
		public string Encode(string orig)
		{
			string hashedValue="";

			hashedValue = HashPassword(orig, null, SHA1.Create());
			return hashedValue;
		}

		/// <summary>
		/// checks if a given string matches a given hash 
		/// </summary>
		/// <param name = "test">the string to compare with hash</param>
		/// <param name = "hashedValue">the hash to compare with</param>
		/// <returns></returns>
		public bool Check(string test, string hashedValue)
		{
			bool result = false;
			
			string hash = "";

			try
			{
				//use the first 8 characters of the hash as salt
				hash = HashPassword(test, hashedValue.Substring(0, 8), SHA1.Create());
				result = (hash == hashedValue);
			}
			catch (Exception) {
			}

			return result;
		}

		/// <summary>
		/// generates a random string of bytes
		/// </summary>
		/// <returns>a string with the generated salt value</returns>
		private static string GenerateSaltValue()
		{
			byte[] saltBytes = new byte[SaltValueSize];
			RandomNumberGenerator rand = RandomNumberGenerator.Create();

			if (rand != null) {
				//generate random bytes
				rand.GetBytes(saltBytes);
			}
			
			//convert to string
			string salt = "";
			foreach (byte b in saltBytes) {
				salt += b.ToString("X2", CultureInfo.InvariantCulture.NumberFormat);
			}

			return salt;
		}

		/// <summary>
		/// Hashes an instring using a given hash algorithm and a given salt value
		/// </summary>
		/// <param name="clearData">the string to hash</param>
		/// <param name="saltValue">a string with the salt</param>
		/// <param name="hash">the HashAlgorithm to use to do the calculation</param>
		/// <returns>the HashValue of clearData</returns>
		static string HashPassword(string clearData, string saltValue, HashAlgorithm hash) {
			UnicodeEncoding encoding = new UnicodeEncoding();

			if (clearData != null && hash != null && encoding != null) {
				if (saltValue == null || saltValue.Length != 8) {
					//if the salt has not the right length, generate a new one
					saltValue = Hash.GenerateSaltValue();
				}

				//hex string back to byte array
				byte[] saltData = new byte[SaltValueSize];
				saltData[0] = byte.Parse(saltValue.Substring(0 ,2), NumberStyles.HexNumber, CultureInfo.InvariantCulture.NumberFormat);
				saltData[1] = byte.Parse(saltValue.Substring(2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture.NumberFormat);
				saltData[2] = byte.Parse(saltValue.Substring(4, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture.NumberFormat);
				saltData[3] = byte.Parse(saltValue.Substring(6, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture.NumberFormat);

				//merge the salt with the clearData
				byte[] mergedData = new byte[SaltValueSize + encoding.GetByteCount(clearData)];

				//get the clear data as an array of bytes
				byte[] data = encoding.GetBytes(clearData);
				
				//put everything together
				saltData.CopyTo(mergedData, 0);
				data.CopyTo(mergedData, SaltValueSize);

				//calculate and get the hash value of the merged data
				byte[] hashValue = hash.ComputeHash(mergedData);

				//convert it to a string
				string hex = saltValue;
				foreach (byte b in hashValue) {
					hex += b.ToString("X2", CultureInfo.InvariantCulture.NumberFormat);
				}

				return hex;
			}

			return null;
		}
	}
}
