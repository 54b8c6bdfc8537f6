using System;
using System.Security.Cryptography;
using System.Text;

namespace Cyvanix.AppSteroid.Util {
/// <summary>
/// Hides the strings the SDK keeps on the device: PlayerPrefs keys and values and the local
/// database rows. The same text always gives the same cipher text, because cipher texts also name
/// PlayerPrefs keys, and Decrypt gives back what Encrypt was given. AES (256-bit key, CBC, PKCS7)
/// over UTF-8 with a fixed key and IV, written as Base64.
/// </summary>
public static class Cipher {
	private static readonly byte[] key = Digest("Cyvanix.AppSteroid.Util.Cipher.Key", 32);
	private static readonly byte[] iv = Digest("Cyvanix.AppSteroid.Util.Cipher.IV", 16);

	/// <summary>
	/// Null and the empty string both give the empty string.
	/// </summary>
	public static string Encrypt(string text) {
		if (string.IsNullOrEmpty(text)) {
			return string.Empty;
		}

		using (var aes = Create())
		using (var encryptor = aes.CreateEncryptor()) {
			byte[] plain = Encoding.UTF8.GetBytes(text);
			return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
		}
	}

	/// <summary>
	/// The empty string, and text that is no cipher text of Encrypt, give the empty string, as
	/// nothing stored.
	/// </summary>
	public static string Decrypt(string text) {
		if (string.IsNullOrEmpty(text)) {
			return string.Empty;
		}

		try {
			using (var aes = Create())
			using (var decryptor = aes.CreateDecryptor()) {
				byte[] cipher = Convert.FromBase64String(text);
				return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
			}
		} catch (FormatException) {
			return string.Empty;
		} catch (CryptographicException) {
			return string.Empty;
		}
	}

	private static RijndaelManaged Create() {
		var aes = new RijndaelManaged();
		aes.BlockSize = 128;
		aes.KeySize = 256;
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		aes.Key = key;
		aes.IV = iv;
		return aes;
	}

	private static byte[] Digest(string label, int length) {
		using (var sha = SHA256.Create()) {
			byte[] digest = sha.ComputeHash(Encoding.UTF8.GetBytes(label));
			byte[] bytes = new byte[length];
			Array.Copy(digest, bytes, length);
			return bytes;
		}
	}
}
}
