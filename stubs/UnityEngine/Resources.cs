// Stand-in for UnityEngine.Resources and TextAsset (Unity engine): text assets are the files under <app folder>/Resources;
// as in Unity the path leaves out the file's last extension (.txt, .bytes, ...), so "deals/daily" is deals/daily.txt
// and "backgrounds/b1.jpg" is backgrounds/b1.jpg.bytes.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static Object Load(string path, Type type)
		{
			if (!type.IsAssignableFrom(typeof(TextAsset))) return null; // only text assets are kept as files here
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path), dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
				.FirstOrDefault(f => !f.EndsWith(".meta") && string.Equals(Path.GetFileNameWithoutExtension(f), stem, StringComparison.OrdinalIgnoreCase));
			return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
		}

		// loaded assets are plain objects here: the garbage collector frees them once unused
		public static void UnloadUnusedAssets() { }
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; }
		public string text => Decode(bytes);

		public TextAsset(byte[] bytes) { this.bytes = bytes; }

		/// <summary>UTF-8 (or the encoding its byte order mark names), without the mark.</summary>
		internal static string Decode(byte[] data) => data == null ? null : new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd();
	}
}
