/*
 * Stores strings, ints and bools in PlayerPrefs as Base64 of their UTF-8 text. Ints and bools are
 * written in their ToString form and parsed back when read, and each set is flushed at once.
 */
using UnityEngine;
using System;
using System.Text;

/// <summary>
/// Small settings kept on the device (PlayerPrefs), stored encoded so they are not plain text.
/// </summary>
public static class PlistReadWriter
{
	public static string GetDecodeString(string key, string defaultValue)
	{
		string stored = PlayerPrefs.GetString(key, string.Empty);
		// A missing entry, an empty entry, or one that is not valid Base64 all give the default.
		if (string.IsNullOrEmpty(stored))
			return defaultValue;
		try
		{
			return Encoding.UTF8.GetString(Convert.FromBase64String(stored));
		}
		catch (FormatException)
		{
			return defaultValue;
		}
	}

	public static void SetEncodeString(string key, string value)
	{
		PlayerPrefs.SetString(key, Convert.ToBase64String(Encoding.UTF8.GetBytes(value ?? string.Empty)));
		PlayerPrefs.Save();
	}

	public static int GetDecodeInt(string key, int defaultValue)
	{
		int value;
		// A missing entry gives null, which TryParse rejects, so the default is returned; text
		// that is not a number gives the default too.
		return int.TryParse(GetDecodeString(key, null), out value) ? value : defaultValue;
	}

	public static void SetEncodeInt(string key, int value)
	{
		SetEncodeString(key, value.ToString());
	}

	public static bool GetDecodeBoolean(string key, bool defaultValue)
	{
		bool value;
		return bool.TryParse(GetDecodeString(key, null), out value) ? value : defaultValue;
	}

	public static void SetEncodeBoolean(string key, bool value)
	{
		SetEncodeString(key, value.ToString());
	}
}
