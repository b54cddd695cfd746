using System;
using System.Security.Cryptography;
using System.Text;

public static class AVUtility {

	/// <summary>
	/// Scrambles a prefs key or value one way: the flipped text is hashed, so the same input always
	/// gives the same output and nothing turns it back.
	/// </summary>
	public static string ScrambleStringFlip(string text) {
		char[] flipped = text.ToCharArray();
		Array.Reverse(flipped);
		return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(flipped)));
	}
}
