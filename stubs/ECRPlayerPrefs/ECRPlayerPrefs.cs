// Working replacement for ECRPlayerPrefs (encrypted PlayerPrefs): each value is stored in UnityEngine.PlayerPrefs
// as Base64 of its typed text XOR-ed with a key derived from the pref name.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class ECRPlayerPrefs
{
	const string secret = "ecr-prefs-7f3b";

	static byte[] Xor(byte[] data, string key)
	{
		byte[] k = Encoding.UTF8.GetBytes(secret + key);
		byte[] r = new byte[data.Length];
		for (int i = 0; i < data.Length; i++) r[i] = (byte)(data[i] ^ k[i % k.Length] ^ (i * 31));
		return r;
	}

	static void Set(string key, char type, string text)
	{
		PlayerPrefs.SetString(key, Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(type + text), key)));
	}

	// The stored text of the given type, or null when absent, unreadable or of another type.
	static string Get(string key, char type)
	{
		if (!PlayerPrefs.HasKey(key)) return null;
		string text;
		try { text = Encoding.UTF8.GetString(Xor(Convert.FromBase64String(PlayerPrefs.GetString(key, "")), key)); }
		catch (FormatException) { return null; }
		return text.Length > 0 && text[0] == type ? text.Substring(1) : null;
	}

	public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
	public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
	public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }

	public static int GetInt(string key, int defaultValue)
	{
		int v;
		return int.TryParse(Get(key, 'i'), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
	}
	public static float GetFloat(string key, float defaultValue)
	{
		float v;
		return float.TryParse(Get(key, 'f'), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
	}
	public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }
}
