// Stand-in for Prime31's iCloud plug-in (iCloudBinding, iCloudManager) and Apple's iCloud key-value store behind it: the store's keys
// are kept in a JSON file (env ICLOUD_STORE or iCloudBinding.storePath) that several data folders share, as devices share one account.
// Each data folder (device) keeps what it last saw of the store; a difference found at start or on resume raises keyValueStoreDidChangeEvent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Prime31
{
	public static class iCloudBinding
	{
		public static string storePath = Environment.GetEnvironmentVariable("ICLOUD_STORE");
		static readonly Dictionary<string, string> memory = new Dictionary<string, string>();

		static string SeenPath { get { return Path.Combine(Application.persistentDataPath, "icloud-seen.json"); } }

		static Dictionary<string, string> Read(string path)
		{
			return File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
		}

		static void Set(string path, string key, string value)
		{
			var d = Read(path);
			d[key] = value;
			File.WriteAllText(path, JsonSerializer.Serialize(d));
		}

		public static string getString(string key)
		{
			string value;
			return (storePath == null ? memory : Read(storePath)).TryGetValue(key, out value) ? value : null;
		}

		public static void setString(string key, string value)
		{
			if (storePath == null) { memory[key] = value; return; }
			Set(storePath, key, value);
			Set(SeenPath, key, value);
		}

		// fetches what other devices changed since this one last looked and tells iCloudManager's listeners the changed keys
		public static bool synchronize()
		{
			if (storePath == null) return false;
			var store = Read(storePath);
			var seen = Read(SeenPath);
			string old;
			var keys = store.Where(p => !seen.TryGetValue(p.Key, out old) || old != p.Value).Select(p => (object)p.Key).ToList();
			if (keys.Count > 0)
			{
				File.WriteAllText(SeenPath, JsonSerializer.Serialize(store));
				iCloudManager.Changed(keys);
			}
			return true;
		}
	}

	// The plug-in's manager object: it checks the store at start and when the app resumes.
	public class iCloudManager : MonoBehaviour
	{
		static iCloudManager instance;
		static Action<List<object>> changed;

		static iCloudManager() { EngineLoop.Resetting += () => changed = null; }

		public static event Action<List<object>> keyValueStoreDidChangeEvent
		{
			add { if (instance == null) { var go = new GameObject("prime31"); DontDestroyOnLoad(go); instance = go.AddComponent<iCloudManager>(); } changed += value; }
			remove { changed -= value; }
		}
		public static event Action ubiquityIdentityDidChangeEvent;
		public static event Action entitlementsMissingEvent;

		internal static void Changed(List<object> keys)
		{
			if (changed != null) changed(keys);
		}

		void Start() { iCloudBinding.synchronize(); }

		void OnApplicationPause(bool paused) { if (!paused) iCloudBinding.synchronize(); }
	}
}
