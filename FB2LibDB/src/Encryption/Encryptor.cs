using System.Security.Cryptography;
using System.Text;

namespace FB2LibDB.Encryption;

/// <summary>
/// Keeps saved passwords encrypted for the current user (as Base64) and hashes user passwords.
/// </summary>
public class Encryptor
{
	public static string Encrypt(string text)
	{
		return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(text), null, DataProtectionScope.CurrentUser));
	}

	public static string Decrypt(string text)
	{
		return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(text), null, DataProtectionScope.CurrentUser));
	}

	/// <summary>
	/// SHA-256 of the UTF-8 text as lowercase hex; users are stored and compared by it.
	/// </summary>
	public static string GetHash(string text)
	{
		using var sha = SHA256.Create();
		return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
	}
}
