using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Helpers for the saved coin balance: the PlayerPrefs key of its hash, and the hash itself.
/// </summary>
public static class Utilities
{
	public static string moneyVerifyField = "moneyVerify";

	/// <summary>
	/// MD5 of the text's UTF-8 bytes, as lowercase hex.
	/// </summary>
	public static string Md5Sum(string text)
	{
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
	}
}
