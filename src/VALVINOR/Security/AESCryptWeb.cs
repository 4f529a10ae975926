/*
 * Encrypts and decrypts UTF-8 text with Rijndael in CBC mode, with PKCS7 padding and 256-bit
 * blocks, and carries the ciphertext as base64. It also generates random alphanumeric strings for
 * use as IVs. Key and IV arrive as strings and become bytes through UTF-8, so a round trip needs
 * the same pair on both sides. The block size fixes the IV at 32 bytes, and generateIV(32) gives
 * exactly that, since each of its characters is one UTF-8 byte.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace VALVINOR.Security {
	
	public class AESCryptWeb {
		
		private static readonly string passwordChars = "0123456789abcdefghijklmnopqrstuvwxyz";
		
		/// <summary>
		/// Encrypt a plaintext to base64 using RJ256, CBC
		/// </summary>
		/// <param name="prm_key">Key as UTF8</param>
		/// <param name="prm_iv">IV as UTF8</param>
		/// <param name="prm_text_to_encrypt">Text to encrypt</param>
		/// <returns></returns>
		public static string EncryptRJ256(string prm_key, string prm_iv, string prm_text_to_encrypt) {
			string plainText = prm_text_to_encrypt;
			RijndaelManaged aesAlg = new RijndaelManaged();
			aesAlg.Padding = PaddingMode.PKCS7;
			aesAlg.Mode = CipherMode.CBC;
			aesAlg.KeySize = 256;
			// A 256-bit block makes the output a whole number of 32-byte blocks: a 5-byte text
			// becomes 32 bytes, which is 44 base64 characters, while a 32-byte text gains a full
			// padding block and becomes 64 bytes.
			aesAlg.BlockSize = 256;
			
			byte[] encrypted;
			byte[] Key = new byte[0];
			byte[] IV = new byte[0];
			
			Key = Encoding.UTF8.GetBytes(prm_key);
			IV = Encoding.UTF8.GetBytes(prm_iv);
			
			ICryptoTransform encryptor = aesAlg.CreateEncryptor(Key, IV);
			MemoryStream msEncrypt = new MemoryStream();
			CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);
			byte[] dataToEncrypt = Encoding.UTF8.GetBytes(plainText);
			csEncrypt.Write(dataToEncrypt,0,dataToEncrypt.Length);
		    // Writes the final padded block; without this the last block would be missing from the
		    // bytes read below.
		    csEncrypt.FlushFinalBlock();
			encrypted = msEncrypt.ToArray();
			
			return Convert.ToBase64String(encrypted);
		}
		
		/// <summary>
		/// Decrypt a text using RJ256, CBC
		/// </summary>
		/// <param name="prm_key">Key as UTF8</param>
		/// <param name="prm_iv">IV as UTF8</param>
		/// <param name="prm_text_to_decrypt">Text in base64 to Decrypt</param>
		/// <returns></returns>
		public static string DecryptRJ256(string prm_key, string prm_iv, string prm_text_to_decrypt) {
			string plainToken = prm_text_to_decrypt;
			RijndaelManaged aesAlg = new RijndaelManaged();
			aesAlg.Padding = PaddingMode.PKCS7;
			aesAlg.Mode = CipherMode.CBC;
			aesAlg.KeySize = 256;
			aesAlg.BlockSize = 256;
			
			byte[] Key = new byte[0];
			byte[] IV = new byte[0];
			
			Key = Encoding.UTF8.GetBytes(prm_key);
			IV = Encoding.UTF8.GetBytes(prm_iv);
			
			ICryptoTransform dencryptor = aesAlg.CreateDecryptor(Key, IV);
			
			// Malformed base64 throws FormatException here, before any decryption starts.
			byte[] newPlainToken = Convert.FromBase64String(plainToken); 
			// Padding only ever removes bytes, so the ciphertext length is enough room for the
			// plaintext.
			byte[] plainBuffer = new byte[newPlainToken.Length];
				
			MemoryStream msDencrypt = new MemoryStream(newPlainToken);
			CryptoStream csDencrypt = new CryptoStream(msDencrypt, dencryptor, CryptoStreamMode.Read);
			//数値をbyte配列に取得
			int total = 0, n;
			while ((n = csDencrypt.Read(plainBuffer, total, plainBuffer.Length - total)) > 0) total += n;
			// total counts the bytes gathered by the loop above, which keeps reading until Read
			// returns 0 because one call may return fewer bytes than requested.
			return Encoding.UTF8.GetString(plainBuffer, 0, total);
		}
		
		public static string generateIV(int iLength) {
			string password = string.Empty;
		    RandomNumberGenerator random = RandomNumberGenerator.Create();
		    byte[] randomByte = new byte[1];
		    // With 36 characters the limit is 256 - 4 = 252, so bytes 252 to 255 are drawn again;
		    // each character then comes from exactly 7 byte values, and none is favoured. A byte
		    // of 100 gives index 100 % 36 = 28, the letter s.
		    int limit = 256 - (256 % passwordChars.Length);
		 
		    for (int nloop = 0; nloop < iLength; nloop++)
		    {
		      do {
		        random.GetBytes(randomByte);
		      } while (randomByte[0] >= limit);
		      password += passwordChars[randomByte[0] % passwordChars.Length];
		  	}
		 
		    return password;
		}
	}
}
