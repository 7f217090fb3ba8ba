/*
 * Reads and writes PlayerPrefs strings, optionally XOR-ing the UTF-8 bytes with the key's bytes
 * repeated cyclically and Base64-encoding the result. Constructing an instance sets the static
 * Instance.
 */
using System;
using System.Text;
using UnityEngine;

/// <summary>
/// PlayerPrefs store. With isEncrypt a value is kept XOR-ed with the key string and Base64-coded.
/// </summary>
public class CSDataTool
{
	public static CSDataTool Instance;

	private byte[] mKey;

	public CSDataTool(string key) {
		mKey = Encoding.UTF8.GetBytes(key);
		Instance = this;
	}

	public string GetString(string key, string defaultValue, bool isEncrypt = false) {
		// Unencrypted reads and missing keys go straight to PlayerPrefs with the given default.
		if (!isEncrypt || !PlayerPrefs.HasKey(key))
			return PlayerPrefs.GetString(key, defaultValue);
		try {
			return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(PlayerPrefs.GetString(key))));
		} catch (FormatException) {
			return defaultValue;
		}
	}

	public void SetString(string key, string value, bool isEncrypt = false) {
		PlayerPrefs.SetString(key, isEncrypt ? Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(value))) : value);
	}

	public void SetInt(string key, int value, bool isEncrypt = false) {
		SetString(key, value.ToString(), isEncrypt);
	}

	private byte[] Xor(byte[] data) {
		// Changes the array in place, and XOR-ing twice with the same key gives back the input, so
		// this one routine both encodes and decodes.
		for (int i = 0; i < data.Length; i++)
			data[i] ^= mKey[i % mKey.Length];
		return data;
	}
}
