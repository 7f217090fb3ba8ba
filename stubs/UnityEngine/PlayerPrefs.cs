// Stand-in for the Unity engine (headless): PlayerPrefs kept in a JSON file in the data folder ($GAME_DATA_DIR, default ./.data).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	public static class PlayerPrefs {
		static Dictionary<string, string[]> prefs;

		internal static string DataDir() {
			var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
			return string.IsNullOrEmpty(dir) ? Path.Combine(Directory.GetCurrentDirectory(), ".data") : dir;
		}
		static string FilePath() { return Path.Combine(DataDir(), "playerprefs.json"); }
		static Dictionary<string, string[]> Prefs() {
			if (prefs == null) {
				var f = FilePath();
				prefs = File.Exists(f) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(f)) : new Dictionary<string, string[]>();
			}
			return prefs;
		}
		internal static void Forget() { prefs = null; }

		static string Get(string key, string type) { return Prefs().TryGetValue(key, out var v) && v[0] == type ? v[1] : null; }
		/// <summary>
		/// Each set, DeleteKey and DeleteAll writes the whole file at once, while Unity keeps
		/// changes in memory until Save is called or the application quits.
		/// </summary>
		static void Set(string key, string type, string value) { Prefs()[key] = new[] { type, value }; Save(); }

		public static int GetInt(string key, int defaultValue = 0) { var v = Get(key, "i"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
		public static float GetFloat(string key, float defaultValue = 0f) { var v = Get(key, "f"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, "s") ?? defaultValue; }
		public static void SetInt(string key, int value) { Set(key, "i", value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "f", value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s", value ?? ""); }
		public static bool HasKey(string key) { return Prefs().ContainsKey(key); }
		public static void DeleteKey(string key) { if (Prefs().Remove(key)) Save(); }
		public static void DeleteAll() { Prefs().Clear(); Save(); }
		public static void Save() {
			Directory.CreateDirectory(DataDir());
			var tmp = FilePath() + ".tmp";
			File.WriteAllText(tmp, JsonSerializer.Serialize(Prefs()));
			File.Move(tmp, FilePath(), true);
		}
	}
}
