// Stand-in for UnityEngine.PlayerPrefs (Unity engine): the keys live in PlayerPrefs.json under Application.persistentDataPath,
// read on first use, written by Save (EngineLoop.Quit calls it, as Unity saves at quit); EngineLoop.Reset drops what was not saved.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;
		static string file;

		static PlayerPrefs() { EngineLoop.Resetting += () => prefs = null; }

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs == null)
				{
					file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
					prefs = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				}
				return prefs;
			}
		}

		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out string v) ? v : defaultValue;
		public static void SetString(string key, string value) => Prefs[key] = value ?? "";
		public static void DeleteKey(string key) => Prefs.Remove(key);

		public static void Save()
		{
			if (prefs == null) return; // nothing read, nothing changed
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, JsonSerializer.Serialize(prefs));
		}
	}
}
