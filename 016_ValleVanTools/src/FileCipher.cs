/*
 * Encrypts and decrypts whole files with Rijndael, deriving both the key and the IV from a
 * password. Each method reports success as a bool and logs any exception through Debug.Write. Both
 * methods shape the password the same way, so a file decrypts only with the password that
 * encrypted it. The output file is created or overwritten before any data is processed.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace ValleVan.Tools
{
    public static class FileCipher
    {
        public static bool EncryptFile(string inputFile, string outputFile, string password)
        {
            bool ret = false;
            try
            {
                UnicodeEncoding UE = new UnicodeEncoding();
				// Need 16 characters (256 bit key), therefore must adjust password length
				while (password.Length > 0 && password.Length < 16)
					password += password;
				if(password.Length>16) 
					password = password.Substring(0, 16);
                byte[] key = UE.GetBytes(password);		

                string cryptFile = outputFile;
                using (FileStream fsCrypt = new FileStream(cryptFile, FileMode.Create))
                {

                RijndaelManaged RMCrypto = new RijndaelManaged();
				// The block size follows the key length, 256 bits for the 32-byte key.
				// CreateEncryptor also receives the key as the IV, and the IV length must equal
				// this block size.
				RMCrypto.BlockSize = key.Length * 8; // con la password a 8, solo 64 bit (Crypt failed! System.Security.Cryptography.CryptographicException: Il codificatore è troppo grande per la dimensione del blocco di cifratura.)
                using (FileStream fsIn = new FileStream(inputFile, FileMode.Open))
                using (CryptoStream cs = new CryptoStream(fsCrypt,
                    RMCrypto.CreateEncryptor(key, key),
                    CryptoStreamMode.Write))
                {
                    int data;
                    // Bytes are copied one at a time. Closing the CryptoStream flushes the final
                    // padded block, so the ciphertext is complete before the file is closed.
                    while ((data = fsIn.ReadByte()) != -1)
                        cs.WriteByte((byte)data);

                    fsIn.Close();
                    cs.Close();
                    fsCrypt.Close();
                }
                }

                ret = true;
            }
            catch (Exception ex)
            {
                Debug.Write("FileCipher.EncryptFile [" + inputFile + "] exception\r\n" + ex.ToString());
            }

            return ret;
        }
        public static bool DecryptFile(string inputFile, string outputFile, string password)
        {
            bool ret = false;
            try
            {
                UnicodeEncoding UE = new UnicodeEncoding();
				// Need 16 characters (256 bit key), therefore must adjust password length
				while (password.Length > 0 && password.Length < 16)
					password += password;
				if(password.Length>16) 
					password = password.Substring(0, 16);				
                byte[] key = UE.GetBytes(password);

                // Decryption must use the same shaped key, block size and IV as EncryptFile.
                using (FileStream fsCrypt = new FileStream(inputFile, FileMode.Open))
                {

                RijndaelManaged RMCrypto = new RijndaelManaged();
				RMCrypto.BlockSize = key.Length * 8;
                using (CryptoStream cs = new CryptoStream(fsCrypt,
                    RMCrypto.CreateDecryptor(key, key),
                    CryptoStreamMode.Read))
                using (FileStream fsOut = new FileStream(outputFile, FileMode.Create))
                {
                    int data;
                    // ReadByte through the decryptor returns -1 at the end of input. A wrong
                    // password or damaged data normally shows up as a padding
                    // CryptographicException, which is caught below and makes the method return
                    // false.
                    while ((data = cs.ReadByte()) != -1)
                        fsOut.WriteByte((byte)data);

                    fsOut.Close();
                    cs.Close();
                    fsCrypt.Close();
                }
                }
                ret = true;
            }
            catch (Exception ex)
            {
                Debug.Write("FileCipher.DecryptFile [" + inputFile + "] exception\r\n" + ex.ToString());
            }
            return ret;
        }
    }
}
