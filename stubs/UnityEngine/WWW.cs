// Stand-in for UnityEngine.WWW, WWWForm and AssetBundle (Unity engine): file:// addresses are read from disk at once, http(s) ones are
// sent with HttpClient (a WWWForm as a POST form). The environment variable UNITY_WWW_MAP="prefix=replacement;prefix2=replacement2"
// rewrites the first matching address prefix before fetching, so fixed addresses can point at this machine. While
// Application.internetReachability is NotReachable an http(s) address fails, as on a device with no connection. The game clock
// runs frames faster than real time, so while a request is out, game time since it was sent does not run ahead of real time.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		Task<HttpResponseMessage> request;
		byte[] data;
		string failure, cacheFile;
		bool done;
		readonly double sentAt = Time.timeD;
		readonly Stopwatch clock = Stopwatch.StartNew();

		public WWW(string url) : this(url, (WWWForm)null) { }

		public WWW(string url, WWWForm form)
		{
			string target = Map(url);
			try
			{
				if (Application.internetReachability == NetworkReachability.NotReachable && url.StartsWith("http", StringComparison.OrdinalIgnoreCase))
				{
					failure = "Could not resolve host: no internet connection";
					done = true;
				}
				else if (target.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					string path = Uri.UnescapeDataString(target.Substring(7));
					if (File.Exists(path)) data = File.ReadAllBytes(path); else failure = "Couldn't open file " + path;
					done = true;
				}
				else if (form == null) request = client.GetAsync(target);
				else request = client.PostAsync(target, new ByteArrayContent(form.data) { Headers = { { "Content-Type", "application/x-www-form-urlencoded" } } });
			}
			catch (Exception e) { failure = e.Message; done = true; } // a malformed address ends in an error, as in Unity
		}

		/// <summary>Applies UNITY_WWW_MAP to an address.</summary>
		static string Map(string url)
		{
			foreach (string rule in (Environment.GetEnvironmentVariable("UNITY_WWW_MAP") ?? "").Split(';'))
			{
				int eq = rule.IndexOf('=');
				if (eq > 0 && url.StartsWith(rule.Substring(0, eq), StringComparison.Ordinal)) return rule.Substring(eq + 1) + url.Substring(eq);
			}
			return url;
		}

		/// <summary>Answers from the cache under persistentDataPath when this url and version were fetched before; else fetches and keeps the answer there.</summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			string hash = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(url)));
			string file = Path.Combine(Application.persistentDataPath, "UnityCache", hash + "_" + version);
			return File.Exists(file) ? new WWW("file://" + file) : new WWW(url) { cacheFile = file };
		}

		public bool isDone
		{
			get
			{
				if (!done && request != null)
				{
					double ahead = Time.timeD - sentAt - clock.Elapsed.TotalSeconds;
					if (ahead > 0) ((IAsyncResult)request).AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(ahead));
					if (request.IsCompleted) Finish();
				}
				return done;
			}
		}

		void Finish()
		{
			done = true;
			if (request.IsFaulted || request.IsCanceled) { failure = request.Exception?.GetBaseException().Message ?? "Request aborted"; return; }
			HttpResponseMessage r = request.Result;
			if (!r.IsSuccessStatusCode) { failure = (int)r.StatusCode + " " + r.ReasonPhrase; return; }
			data = r.Content.ReadAsByteArrayAsync().Result;
			if (cacheFile != null) { Directory.CreateDirectory(Path.GetDirectoryName(cacheFile)); File.WriteAllBytes(cacheFile, data); }
		}

		public override bool keepWaiting => !isDone;
		public float progress => isDone ? 1f : 0f;
		public string error => isDone ? failure : null;
		public byte[] bytes => isDone && failure == null ? data ?? new byte[0] : new byte[0];
		public string text => TextAsset.Decode(bytes);

		public Texture2D textureNonReadable
		{
			get
			{
				if (!isDone || failure != null) return null;
				var t = new Texture2D(2, 2, TextureFormat.RGBA32, false);
				t.LoadImage(bytes);
				return t;
			}
		}

		/// <summary>Only data starting with a Unity asset bundle signature is a bundle (no bundle contents are read here).</summary>
		public AssetBundle assetBundle
		{
			get
			{
				string head = Encoding.ASCII.GetString(bytes.Take(8).ToArray());
				return head.StartsWith("UnityFS") || head.StartsWith("UnityWeb") || head.StartsWith("UnityRaw") ? new AssetBundle() : null;
			}
		}

		public void Dispose() => data = null;
	}

	public class WWWForm
	{
		readonly List<string> fields = new List<string>();

		public void AddField(string fieldName, string value) => fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? ""));

		/// <summary>The form as application/x-www-form-urlencoded bytes.</summary>
		public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields));
	}

	public class AssetBundle : Object
	{
		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
