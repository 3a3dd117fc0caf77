using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Linq ;


namespace Dorrefen
{
	/// <summary>
	/// AES-128 string encryption with a PBKDF2 key; output must match the other client byte for
	/// byte.
	/// </summary>
	public class SimpleAESUtil
	{
		/**
			 This function encrypts a field with a given password using an AES algorithm.
			 * Ich habe hier ind er Verschlüsselung selbst 16 Bytes gewählt , da ansonsten ein
			 * merkwürdiger Erwürfelungsalgoritmus entsteht ( ist nicht unbedingt fehler)
			 * 
			 * Achtung im java-Client muss die Verschlüsselung exakt hier mit 16 Bytes gewählt werden.
			 * 
			 * passwordSalt = use specific
			 * hashiterations
			 */
		public string EncryptString(string plainText, string password, string passwordSalt, int hashIterations , string rndInit)
		{

			// Same password, salt and iteration count always give the same key.
			byte[] key = CreateKey(password, passwordSalt, hashIterations);
			
			// rndInit must be exactly 16 UTF-8 bytes, or setting the IV throws.
			byte[] rndInitVector = CreateRndInitVector(rndInit) ;

			byte[] encrypted = EncryptStringToBytes_Aes(plainText, key, rndInitVector);

			// Result is Base64 of the raw ciphertext; the IV is not stored with it, so decryption
			// needs the same rndInit.
			string enc = Convert.ToBase64String(encrypted);
			
			return enc;
			
		}


		public string DecryptString(string encryptedString, string password, string passwordSalt, int hashIterations , string rndInit)
		{

			byte[] key = CreateKey(password, passwordSalt, hashIterations);
			
			byte[] rndInitVector = CreateRndInitVector(rndInit) ;

			// Throws FormatException on invalid Base64.
			byte[] encrypted = Convert.FromBase64String(encryptedString) ;
			string decrypted = DecryptStringFromBytes_Aes(encrypted, key, rndInitVector);
			return decrypted;
		}

		private byte[] CreateKey(string passWord, string salt, int hashIterations)
		{
			byte[] saltBytes = Encoding.UTF8.GetBytes(salt);	
			// Casts each char to one byte, so characters above 255 lose their high byte; this
			// differs from UTF-8 and must match the other client.
			byte[] key = passWord.ToCharArray().Select(c => (byte)c).ToArray() ;
			
			var rfc = new Rfc2898DeriveBytes(key, saltBytes, hashIterations);

			// 16 bytes gives AES-128, e.g. PBKDF2-SHA1 over password and salt with the given
			// iterations.
			byte[] keybytes = rfc.GetBytes(16);   // 128bit key
			return keybytes;
		}

		private byte[] CreateRndInitVector( string rndInit)
		{
			byte[] rndInitbytes = Encoding.UTF8.GetBytes(rndInit);  // die Länge des Initvektor muss exakt 16 Bytes im AESManaged sein, sonst firstwurfel und fehler und nicht gleich mit falscher Javaimplementierung
			
			return rndInitbytes ;
		}

		

		/// <summary>
		/// Uses the AesManaged defaults, CBC with PKCS7 padding; empty plaintext throws.
		/// </summary>
		private byte[] EncryptStringToBytes_Aes(string plainText, byte[] Key, byte[] IV)
		{
			// Check arguments.
			if (plainText == null || plainText.Length <= 0) throw new ArgumentNullException("plainText");
			if (Key == null || Key.Length <= 0) throw new ArgumentNullException("Key");
			if (IV == null || IV.Length <= 0) throw new ArgumentNullException("Key");

			// Declare the stream used to encrypt to an in memory
			// array of bytes.
			byte[] encrypted;

			// Create an AesManaged object
			// with the specified key and IV.
			using (AesManaged aesAlg = new AesManaged()) {
				aesAlg.Key = Key;
				aesAlg.IV = IV;

				System.Security.Cryptography.ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

				// Create the streams used for encryption.
				using (MemoryStream msEncrypt = new MemoryStream())
				{
					using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write)) 
					{
						// The writer must be disposed before reading the stream so the final
						// padded block is flushed.
						using (StreamWriter swEncrypt = new StreamWriter(csEncrypt)) 
						{
							//Write all data to the stream.
							swEncrypt.Write(plainText);
						}
						encrypted = msEncrypt.ToArray();
					}
				}
			}

			// Return the encrypted bytes from the memory stream.
			return encrypted;
		}


		/// <summary>
		/// A wrong key or IV usually throws CryptographicException on padding, or returns garbage.
		/// </summary>
		private string DecryptStringFromBytes_Aes(byte[] cipherText, byte[] Key, byte[] IV)
		{
			// Check arguments.
			if (cipherText == null || cipherText.Length <= 0) throw new ArgumentNullException("cipherText");
			if (Key == null || Key.Length <= 0) throw new ArgumentNullException("Key");
			if (IV == null || IV.Length <= 0) throw new ArgumentNullException("Key");

			// Declare the string used to hold
			// the decrypted text.
			string plaintext = null;

			// Create an AesManaged object
			// with the specified key and IV.
			using (AesManaged aesAlg = new AesManaged()) {
				aesAlg.Key = Key;
				aesAlg.IV = IV;

				// Create a decrytor to perform the stream transform.
				System.Security.Cryptography.ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

				// Create the streams used for decryption.
				using (MemoryStream msDecrypt = new MemoryStream(cipherText))
				{
					using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read)) 
					{
						using (StreamReader srDecrypt = new StreamReader(csDecrypt)) 
						{
							// Read the decrypted bytes from the decrypting stream
							// and place them in a string.
							plaintext = srDecrypt.ReadToEnd();
						}
					}
				}




			}

			return plaintext;
		}

	}

}
