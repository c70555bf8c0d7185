using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The save file's format: AES under the key below, a fresh IV before the data, all as Base64 text.
/// </summary>
public static class Encrypt
{
	static readonly byte[] key = Encoding.UTF8.GetBytes("pee.save.file.key.32.bytes.long!");

	public static string encryptData(string toEncrypt)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = key;
			byte[] data = aes.EncryptCbc(Encoding.UTF8.GetBytes(toEncrypt), aes.IV);
			byte[] all = new byte[aes.IV.Length + data.Length];
			aes.IV.CopyTo(all, 0);
			data.CopyTo(all, aes.IV.Length);
			return Convert.ToBase64String(all);
		}
	}

	public static string decryptData(string toDecrypt)
	{
		byte[] all = Convert.FromBase64String(toDecrypt);
		using (Aes aes = Aes.Create())
		{
			aes.Key = key;
			return Encoding.UTF8.GetString(aes.DecryptCbc(all.AsSpan(16), all.AsSpan(0, 16)));
		}
	}
}
