// Stand-in for the M2H "Localization" package: Language.Get looks a key up in the sheet of the
// current language (file Resources/Languages/<code>_<sheet>.xml under the working directory,
// entries <entry name="KEY">text</entry>) and falls back to the key when the sheet or key is missing.
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

public enum LanguageCode { EN }

public static class Language {
	const string PrefKey = "M2H_lastLanguage";
	static LanguageCode current = LanguageCode.EN;
	static bool loaded;
	static readonly Dictionary<string, Dictionary<string, string>> sheets = new Dictionary<string, Dictionary<string, string>>();

	public static string Get(string key) {
		return Get(key, "Default");
	}

	public static string Get(string key, string sheet) {
		if (string.IsNullOrEmpty(key)) return key;
		string value;
		return Sheet(sheet).TryGetValue(key, out value) ? value : key;
	}

	public static void SwitchLanguage(LanguageCode code) {
		current = code;
		loaded = true;
		sheets.Clear();
		PlayerPrefs.SetString(PrefKey, code.ToString());
	}

	static Dictionary<string, string> Sheet(string sheet) {
		if (!loaded) {
			loaded = true;
			string last = PlayerPrefs.GetString(PrefKey, current.ToString());
			if (System.Enum.IsDefined(typeof(LanguageCode), last)) current = (LanguageCode)System.Enum.Parse(typeof(LanguageCode), last);
		}
		Dictionary<string, string> entries;
		if (sheets.TryGetValue(sheet, out entries)) return entries;
		entries = new Dictionary<string, string>();
		string path = Path.Combine("Resources", "Languages", current + "_" + sheet + ".xml");
		if (File.Exists(path)) {
			XmlDocument doc = new XmlDocument();
			doc.Load(path);
			foreach (XmlElement e in doc.GetElementsByTagName("entry")) entries[e.GetAttribute("name")] = e.InnerText;
		}
		sheets[sheet] = entries;
		return entries;
	}
}
