/*
 * Encrypts and decrypts captcha strings with AES through SimpleAESUtil, using a fixed password,
 * salt and iteration count. Encryption draws a fresh 16-digit IV and puts it in front of the
 * ciphertext, joined by an underscore. Decryption splits that token apart again, so the two
 * methods form a round trip.
 */
using System;
using System.Security.Cryptography;
using System.Text;


namespace Dorrefen
{
	public class CaptchaCryptoTool
	{
		private const string STEAM_CAPTCHA_PASSWORD = "CAPTCHA_PASSWORD_PLACEHOLDER";
		private const string STEAM_CAPTCHA_SALT = "CAPTCHA_SALT_PLACEHOLDER";
		// number shouldn't be too high, as it produces heavy CPU load
		private const int HASH_ITERATIONS = 10;

		private SimpleAESUtil aesUtil;

		public CaptchaCryptoTool ()
		{
			aesUtil = new SimpleAESUtil ();
		}

		public string DecryptCaptcha (string encryptedString)
		{
			// Splits at the first underscore. For input without one, IndexOf returns -1 and
			// Substring throws ArgumentOutOfRangeException.
			int indexTokenSeparator = encryptedString.IndexOf ("_");
			string iv = encryptedString.Substring (0, indexTokenSeparator);
			string captchaString = encryptedString.Substring (indexTokenSeparator + 1);

			string captchaResult = aesUtil.DecryptString (captchaString, 
				                       STEAM_CAPTCHA_PASSWORD, 
				                       STEAM_CAPTCHA_SALT, 
				                       HASH_ITERATIONS, 
				                       iv);
			return captchaResult;
		}

		public string EncryptCaptcha (string plainString)
		{
			// chose a 16 byte iv ( for this we need 16 random numbers between 0 and 9
			string iv = CreateRandomDigits (16);

			string encryptedPlainText = aesUtil.EncryptString (plainString, 
				                            STEAM_CAPTCHA_PASSWORD, 
				                            STEAM_CAPTCHA_SALT, 
				                            HASH_ITERATIONS, 
				                            iv);

			string encryptedPlainWithIvAsToken = iv + "_" + encryptedPlainText;
			return encryptedPlainWithIvAsToken;
		}

		private static string CreateRandomDigits (int count)
		{
			var randomBytes = new byte[count];
			new RNGCryptoServiceProvider ().GetBytes (randomBytes);
			var digits = new StringBuilder (count);
			foreach (var randomByte in randomBytes) {
				// Reduces each random byte to one decimal digit, e.g. byte 253 gives '3', so the
				// IV is 16 ASCII digit characters.
				digits.Append ((char)('0' + randomByte % 10));
			}
			return digits.ToString ();
		}
	}
}
