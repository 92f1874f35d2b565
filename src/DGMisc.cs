using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Small text helpers.
/// </summary>
public static class DGMisc
{
	/// <summary>
	/// Base64 of the UTF-8 bytes of the text.
	/// </summary>
	public static string EncodeBase64(string s)
	{
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
	}

	/// <summary>
	/// UTF-8 text back from base64.
	/// </summary>
	public static string DecodeBase64(string s)
	{
		return Encoding.UTF8.GetString(Convert.FromBase64String(s));
	}

	/// <summary>
	/// Turns \uXXXX escapes left in a name into their characters, e.g. "\uD64D" becomes "홍".
	/// </summary>
	public static string DecodeEncodedNonAsciiCharacters(string s)
	{
		return Regex.Replace(s, @"\\u([0-9a-fA-F]{4})",
			m => ((char)int.Parse(m.Groups[1].Value, NumberStyles.HexNumber)).ToString());
	}
}
